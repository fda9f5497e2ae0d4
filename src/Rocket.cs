/*
 * A pooled projectile. Active arms it with an owner id and a damage value, launches it along its
 * forward axis with smoke taken from the pool, and schedules RocketDestroy after duration seconds.
 * RocketDestroy can be reached by that timer or by OnTriggerEnter, and the beDestroy guard lets it
 * run only once per activation. It spawns the area-damage object with the same damage and id, then
 * returns the rocket to its pool.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    [SerializeField]
    private int moveSpeed = 90;
    [SerializeField]
    private int duration = 3;
    /// <summary>
    /// A CarBody hit whose Car.id equals this value is ignored, so the rocket passes through its
    /// owner's car.
    /// </summary>
    public int id;
    [SerializeField]
    private GameObject areaDamage;
    private bool move;
    private int damage;
    private bool beDestroy;
    private ParticleControl particleControl;
    [SerializeField]
    private AudioClip crashSound;

    public void Active(int id, int damage)
    {
        this.id = id;
        this.damage = damage;

        // Cleared on every activation because a pooled rocket keeps the flag from its last use,
        // and while the flag is set, triggers and the timer do nothing.
        beDestroy = false;
        move = true;
        particleControl = GamePool.rocketSmokePool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>();//生成烟雾
        particleControl.Active(transform);
        rigidbody.velocity = transform.forward * moveSpeed;
        // Drops any timer left from an earlier activation so only one destroy is pending.
        CancelInvoke("RocketDestroy");
        Invoke("RocketDestroy", duration);

    }


    private void RocketDestroy()
    {
        if (!beDestroy)
        {
            CancelInvoke("RocketDestroy");

            beDestroy = true;
            GameObject go = Instantiate(areaDamage, transform.position, areaDamage.transform.rotation) as GameObject;
            go.GetComponent<AreaDamage>().Active(damage, id);
            // Detached so the smoke no longer follows the rocket once the rocket goes back to the
            // pool.
            particleControl.transform.parent = null;
            particleControl.DelayRecycle();
            GamePool.rocketPool.Recycle(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!beDestroy)
        {
            switch (other.tag)
            {
                case "CarBody":
                    Car car = other.attachedRigidbody.GetComponent<Car>();
                    if (id != car.id)
                    {
                        AudioManager.PlayAudioClip_OneShot(crashSound, transform.position, 150, 1, 1);
                        RocketDestroy();
                    }
                    break;
                // These tags let the rocket fly on untouched.
                case "SoundTrigger":
                case "River":
                case "Item":
                case "Grenade":
                case "QiPaoTrigger":

                    break;
                case "Wall":
                case "Flat":
                case "Water":
                case "Finish":
                case "District":
                case "FireLine":
                case "Bank":
                case "Island":

                    RocketDestroy();

                    break;
                // Any tag not listed above also ends the rocket.
                default:
                    RocketDestroy();

                    break;
            }

        }
    }
}
