/*
 * Runs one mounted weapon. Initialize must be called first: it fills the magazine, sets the
 * spare-magazine count and looks up the GameManager. Each Fire goes through Shot, which enforces
 * shotInterval and uses weaponType to spawn pooled bullets or rockets, an AK47 burst or a delayed
 * grenade, taking one round each time. An empty magazine either schedules Reloaded after
 * reloadingTime or, once the spares run out, asks the FireControlSystem two levels up to replace
 * the weapon. ThrowDown then detaches the weapon, makes it tumble and flicker, and destroys it two
 * seconds later.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
    [SerializeField]
    private WeaponType weaponType;
    public int range;
    [SerializeField]
    private float accuracy;
    [SerializeField]
    private int maxBandolier;
    [SerializeField]
    private int ammunitionQuantityPerBandolier;
    [SerializeField]
    private float shotInterval;
    [SerializeField]
    private float reloadingTime;
    [SerializeField]
    private int damage;
    public Transform firePoint;
    [SerializeField]
    private MeshRenderer myMeshRenderer;
    [SerializeField]
    private GameObject grenadePrefab;
    [SerializeField]
    private FireEffect fireEffect;
    
    /// <summary>
    /// Spare magazines. It counts down each time a magazine empties, and reaching -1 ends the
    /// weapon. With maxBandolier 2 and 10 rounds per magazine, magazines empty at 10, 20 and 30
    /// shots, so the weapon gets 3 magazines in all.
    /// </summary>
    private int nowBandolier;
    private int ammunitionQuantity;
    public bool reloading;//是否在换弹
    private bool beDestroy;//是否即将消失
    private bool beLock;
    private int id;
    private WeaponAudio weaponAudio;
    private bool isAI;
    private GameManager gameManager;
    public bool isReady;

    private float lastShotTime;
    private Car targetCar;
    private int ak47ShotCount;

    public float bulletSpeed = 150F;

    public void Initialize(int id, bool isAI) {
        weaponAudio = GetComponent<WeaponAudio>();
        this.isAI = isAI;
        this.id = id;
        beDestroy = false;
        ammunitionQuantity = ammunitionQuantityPerBandolier;
        nowBandolier = maxBandolier;
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        // AI shooters get double the serialized spread. The player gets zero, so every spread
        // check below skips the random yaw.
        if (isAI) {
            accuracy *= 2;
        } else {
            accuracy = 0;
        }
    }

    public void Fire() {
        Shot();
    }

    public void LookAtCarCore(Transform carCore) {
        firePoint.LookAt(carCore);
    }

    public void LookAtPosition(Vector3 position) {
        firePoint.LookAt(position);
    }

    private void Shot() {
        if (reloading) {
            return;
        }
        // A call that comes within shotInterval of the last shot fires nothing and clears isReady.
        // A call made while reloading returns before isReady is touched.
        if (Time.time - lastShotTime > shotInterval) {
            lastShotTime = Time.time;
            isReady = true;
            switch (weaponType) {
                case WeaponType.Shotgun:
                    ShotgunShot();
                    PlayFireSound();
                    PlayFireEffect();
                    ammunitionQuantity--;
                    break;
                case WeaponType.AK47:
                    // AK47Shot fires the first bullet now and re-invokes itself at 0.1 s gaps, so
                    // three bullets leave over 0.2 s while only one round is taken from the
                    // magazine.
                    ak47ShotCount = 3;
                    AK47Shot();
                    ammunitionQuantity--;
                    break;
                default:
                    Vector3 angles = firePoint.eulerAngles;
                    // With accuracy 5, the yaw is offset by a random value between -5 and 5.1
                    // degrees. Only the y angle changes.
                    angles.y += accuracy == 0 ? 0 : Random.Range(-accuracy, accuracy + 0.1f);
                    switch (weaponType) {
                        case WeaponType.RPG:
                        case WeaponType.TankGun:
                            GamePool.rocketPool.Spawn(firePoint.position, angles).GetComponent<Rocket>().Active(id, damage);
                            PlayFireSound();
                            PlayFireEffect();
                            ammunitionQuantity--;
                            break;
                        case WeaponType.Grenade:
                            // The grenade leaves 0.5 s later and takes its aim from firePoint at
                            // that moment, while the throw sound plays at once.
                            Invoke("ThrowGrenade", 0.5f);
                            PlayThrowGrenadeSound();
                            ammunitionQuantity--;
                            break;
                        default:
                            GamePool.bulletPool.Spawn(firePoint.position, angles).GetComponent<Bullet>().Active(id, damage);
                            PlayFireSound();
                            PlayFireEffect();
                            ammunitionQuantity--;
                            break;
                    }
                    break;
            }
            if (ammunitionQuantity == 0) {
                reloading = true;
                // The spare count drops before the check, so the last magazine is the one that
                // takes it to -1, and no reload is scheduled for it.
                nowBandolier--;
                if (nowBandolier == -1) {
                    // The weapon must sit two transform levels below a FireControlSystem, which
                    // receives this weapon's id.
                    transform.parent.parent.GetComponent<FireControlSystem>().GetWeapon(id);
                } else {
                    Invoke("Reloaded", reloadingTime);
                    if (!isAI) {
                        PlayReloadSound();
                        gameManager.WeaponReloading();
                    }
                }
            }
        } else {
            isReady = false;
        }
    }

    private void ShotgunShot() {
        Vector3 angles;
        // Fires five pellets, each with its own yaw offset between -20 and 20.1 degrees,
        // regardless of accuracy.
        for (int i = 0; i < 5; i++) {
            angles = firePoint.eulerAngles;
            angles.y += Random.Range(-20f, 20.1f);
            GamePool.bulletPool.Spawn(firePoint.position, angles).GetComponent<Bullet>().Active(id, damage);
        }
    }

    private void AK47Shot() {
        Vector3 angles = firePoint.eulerAngles;
        angles.y += accuracy == 0 ? 0 : Random.Range(-accuracy, accuracy + 0.1f);
        GamePool.bulletPool.Spawn(firePoint.position, angles).GetComponent<Bullet>().Active(id, damage);
        PlayFireSound();
        PlayFireEffect();
        ak47ShotCount--;
        if (ak47ShotCount > 0) {
            Invoke("AK47Shot", 0.1f);
        }
    }

    private void ThrowGrenade() {
        Vector3 angles = firePoint.eulerAngles;
        angles.y += accuracy == 0 ? 0 : Random.Range(-accuracy, accuracy + 0.1f);
        GameObject grenadeClone = Instantiate(grenadePrefab, firePoint.position, Quaternion.Euler(angles)) as GameObject;
        grenadeClone.GetComponent<Grenade>().Active(id, damage);
    }

    public void Reloaded() {
        ammunitionQuantity = ammunitionQuantityPerBandolier;
        reloading = false;
        if (!isAI) {
            gameManager.HideWeaponReloadingUI();
        }
    }

    /// <summary>
    /// Unparents first so the added Rigidbody moves the weapon on its own. For the player it also
    /// cancels any reload clips still queued and hides the reload UI, because the weapon may be
    /// dropped mid-reload.
    /// </summary>
    public void ThrowDown() {
        transform.parent = null;
        myMeshRenderer.transform.localScale = Vector3.one * 2;
        Rigidbody rigi = gameObject.AddComponent<Rigidbody>();
        // Integer Random.Range excludes its upper bound, so the sideways velocity is -10 to 9 on x
        // and z, with a fixed upward 10.
        rigi.AddForce(new Vector3(Random.Range(-10, 10), 10, Random.Range(-10, 10)), ForceMode.VelocityChange);
        rigi.AddTorque(new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), Random.Range(-100, 100)), ForceMode.VelocityChange);
        Flicker();
        DestroyObj();
        if (!isAI) {
            StopReloadSound();
            gameManager.HideWeaponReloadingUI();
        }
    }

    private void DelayAddCollider() {
        gameObject.AddComponent<BoxCollider>();
    }

    private void DestroyObj() {
        BeDestroy();
        Destroy(gameObject, 2);
    }

    public void BeDestroy() {
        beDestroy = true;
    }

    public void Lock() {
        beLock = true;
    }

    public void Unlock() {
        beLock = false;
    }

    /// <summary>
    /// Hides the mesh for 0.1 s, then shows it for 0.2 s, and repeats until the Destroy scheduled
    /// in DestroyObj removes the object.
    /// </summary>
    private void Flicker() {
        if (myMeshRenderer.enabled) {
            myMeshRenderer.enabled = false;
            Invoke("Flicker", 0.1f);
        } else {
            myMeshRenderer.enabled = true;
            Invoke("Flicker", 0.2f);
        }
    }

    private void PlayFireSound() {
        weaponAudio.PlayFire();
    }

    private void PlayFireEffect() {
        if (fireEffect) {
            fireEffect.Play();
        }
    }

    private void PlayThrowGrenadeSound() {
        weaponAudio.PlayThrowGrenade();
    }

    private void PlayReloadSound() {
        // AK47 reuses the pistol sequence, and Shotgun and RPG play at half volume. Grenade and
        // TankGun have no reload sound, and StopReloadSound mirrors this mapping.
        switch (weaponType) {
            case WeaponType.Pistol:
                weaponAudio.PlayPistolReload(1);
                break;
            case WeaponType.MachineGun:
                weaponAudio.PlayMachineGunReload(1);
                break;
            case WeaponType.Shotgun:
                weaponAudio.PlayShotgunReload(0.5f);
                break;
            case WeaponType.RPG:
                weaponAudio.PlayRPGReload(0.5f);
                break;
            case WeaponType.AK47:
                weaponAudio.PlayPistolReload(1);
                break;
        }
    }

    private void StopReloadSound() {
        switch (weaponType) {
            case WeaponType.Pistol:
                weaponAudio.StopPistolReload();
                break;
            case WeaponType.MachineGun:
                weaponAudio.StopMachineGunReload();
                break;
            case WeaponType.Shotgun:
                weaponAudio.StopShotgunReload();
                break;
            case WeaponType.RPG:
                weaponAudio.StopRPGReload();
                break;
            case WeaponType.AK47:
                weaponAudio.StopPistolReload();
                break;
        }
    }
}
