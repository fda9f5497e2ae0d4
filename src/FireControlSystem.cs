/*
 * Drives a vehicle turret. A trigger sphere sized to the weapon's range collects entering
 * transforms into a list, the first listed one becomes the target, and after a random reaction
 * delay the turret turns toward it and the weapon fires each frame. Initialize or
 * Initialize_BYOWeapon must run before Update can rely on myTransform and the collider, and
 * GetWeapon swaps the weapon and restarts the reaction delay. For non-AI cars, each shot may aim
 * at a predicted intercept point instead of the target's core, depending on a roll against
 * hitRate.
 */
using UnityEngine;
using System.Collections;

public class FireControlSystem:MonoBehaviour
{
	public Weapon weapon;
	private float range;
	private float outRange;
	public Transform target;
	public SimpleCarController targetSimpleCarController;
	public SphereCollider sphereCollider;
	/// <summary>
	/// Transforms that entered the trigger, in entry order. Index 0 is the current target,
	/// duplicates are skipped on entry, and pruning works from the front.
	/// </summary>
	private ArrayList enemyList = new ArrayList();

	[SerializeField]
	private Transform turret;

	private Transform myTransform;

	/// <summary>
	/// Set by BeDestroy. While it is true, Update does nothing and new trigger entries are ignored.
	/// </summary>
	private bool beDestroy;
	private int id;

	/// <summary>
	/// lastReactionTime, discoverEnemy and wasReaction hold the reaction delay. The timer restarts
	/// on every frame without a target, and aiming and firing wait until wasReaction turns true.
	/// </summary>
	private float lastReactionTime;
	private bool discoverEnemy;
	private bool wasReaction;
	private float reactionTime;
	private bool isAI;

	private CarAudio carAudio;

	//-----

	private int hitRate;
	/// <summary>
	/// Holds the last seen weapon.isReady value. A change from ready to not ready marks a shot and
	/// triggers a new precise-shot roll.
	/// </summary>
	private bool isWeaponReady;
	private bool isPreciseShot;

	[SerializeField]
	private WeaponType defaultWeapon;
	[SerializeField]
	private WeaponType disposableWeapon;

	//-----

	private void Start()
	{
		carAudio = transform.parent.GetComponent<CarAudio>();
	}

	/// <summary>
	/// Order matters here. Stale entries are pruned before a target is picked, and the reaction
	/// timer must see the current target before aiming and firing.
	/// </summary>
	void Update ()
	{
		if(!beDestroy)
		{
			CheckOutRangeEnemy();
			GetEnemy();
			ReactionTime();

			if(wasReaction)
			{
				AimTarget();
				Fire();
			}
		}
	}

	/// <summary>
	/// Keeps an already assigned weapon. Only when none is set does it spawn the disposable weapon,
	/// or the default one if disposableWeapon is None.
	/// </summary>
	public void Initialize_BYOWeapon(int id, bool isAI, int hitRate)
	{
		this.isAI = isAI;
		this.id = id;
		this.hitRate = hitRate;
		beDestroy = false;
		myTransform = transform;

		if(weapon == null)
		{
			if(disposableWeapon == WeaponType.None)
				InstantiateWeapon(id, defaultWeapon);
			else
				InstantiateWeapon(id, disposableWeapon);
		}

		SetFireControlSystem();
	}

	/// <summary>
	/// Stores both weapon types and spawns a new weapon every time, preferring the disposable type
	/// over the default.
	/// </summary>
	public void Initialize(int id, WeaponType _defaultWeapon, WeaponType _disposableWeapon, bool isAI, int hitRate)
	{
		this.isAI = isAI;
		this.id = id;
		this.hitRate = hitRate;
		beDestroy = false;
		myTransform = transform;

		defaultWeapon = _defaultWeapon;
		disposableWeapon = _disposableWeapon;

		if(disposableWeapon == WeaponType.None)
			InstantiateWeapon(id, defaultWeapon);
		else
			InstantiateWeapon(id, disposableWeapon);

		SetFireControlSystem();
	}

	/// <summary>
	/// Resetting the reaction state makes the turret wait a fresh random delay before firing the
	/// new weapon. It needs carAudio, which Start fetches.
	/// </summary>
	public void GetWeapon(int id)
	{
		lastReactionTime = Time.time;
		discoverEnemy = false;
		wasReaction = false;
		InstantiateWeapon(id, defaultWeapon);
		SetFireControlSystem();
		carAudio.PlayGetWeapon();
	}

	public void GetWeapon(int id, WeaponType weaponType)
	{
		lastReactionTime = Time.time;
		discoverEnemy = false;
		wasReaction = false;
		InstantiateWeapon(id, weaponType);
		SetFireControlSystem();
		carAudio.PlayGetWeapon();
	}

	/// <summary>
	/// The delay is rolled once per discovered target: 0.25–1.1 s for non-AI and 0.25–2.1 s for AI.
	/// lastReactionTime holds the last frame without a target, so if that frame was at 10.0 s and
	/// the delay is 0.8 s, wasReaction turns true on the first frame after 10.8 s.
	/// </summary>
	private void ReactionTime()
	{
		if(target == null)
		{
			lastReactionTime = Time.time;
			discoverEnemy = false;
			wasReaction = false;

			return;
		}

		if(!discoverEnemy)
		{
			discoverEnemy = true;

			if(!isAI)
				reactionTime = Random.Range(0.25f, 1.1f);
			else
				reactionTime = Random.Range(0.25f, 2.1f);
		}

		if(!wasReaction && Time.time - lastReactionTime > reactionTime)
			wasReaction = true;
	}

	/// <summary>
	/// The local weapon is the new object from the depot found by tag; this.weapon still refers to
	/// the old one until the last line, which lets the old weapon be thrown down first.
	/// </summary>
	private void InstantiateWeapon(int id, WeaponType weaponType)
	{
		GameObject weapon = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().GetWeapon(weaponType);
		weapon.transform.parent = turret;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = Vector3.zero;

		if(this.weapon)
			this.weapon.ThrowDown();

		this.weapon = weapon.GetComponent<Weapon>();
	}

	/// <summary>
	/// The trigger radius equals the weapon range, but enemies are dropped only beyond range + 10,
	/// so a target just outside the sphere is kept. Example: range 30 gives radius 30 and a drop
	/// distance of 40, compared as the squared value 1600.
	/// </summary>
	private void SetFireControlSystem()
	{
		weapon.Initialize(id, isAI);
		range = weapon.range;
		outRange = range + 10f;
		sphereCollider.radius = range;
		sphereCollider.enabled = true;

		// A fresh weapon starts out ready, with no precise shot pending.
		isWeaponReady = true;
		isPreciseShot = false;
	}

	private void AimTarget()
	{
		if(target != null)
		{
			turret.LookAt(target);
			// LookAt may tilt the turret; keeping only the local yaw turns it horizontally.
			turret.localEulerAngles = new Vector3(0, turret.localEulerAngles.y, 0);

			if(isAI)
				weapon.LookAtCarCore(target);
			else
			{
				// The roll happens only on the ready-to-not-ready edge, once per shot. With
				// hitRate 70, Random.Range(1, 101) yields 1–100, and 69 of those values are below
				// 70, so the shot is precise.
				if(isWeaponReady != weapon.isReady)
				{
					isWeaponReady = weapon.isReady;

					if(!isWeaponReady)
					{
						if(hitRate > Random.Range(1, 101))
							isPreciseShot = true;
						else
							isPreciseShot = false;
					}
				}

				if(isPreciseShot)
					weapon.LookAtPosition(TrajectoryComputation(target, weapon.firePoint, targetSimpleCarController.CurrentSpeed, weapon.bulletSpeed));
				else
					weapon.LookAtCarCore(target);
			}
		}
	}

	private void Fire()
	{
		if(target != null)
			weapon.Fire();
	}

	private void OnTriggerEnter(Collider other)
	{
		// Each new transform entering the sphere is appended; one already listed is skipped.
		if(!beDestroy && !IsSameEnemy(other.transform))
			enemyList.Add(other.transform);
	}

	private bool IsSameEnemy(Transform newEnemy)
	{
		// Linear reference comparison over the whole list.
		if(enemyList.Count > 0)
		{
			foreach(Transform enemy in enemyList)
			{
				if(newEnemy == enemy)
					return true;
			}
		}

		return false;
	}

	private void GetEnemy()
	{
		// The target follows list position 0. The car controller is fetched from the target's
		// parent only when the target changes.
		if(enemyList.Count > 0)
		{
			if(target != (Transform)enemyList[0])
			{
				target = (Transform)enemyList[0];
				targetSimpleCarController = target.parent.GetComponent<SimpleCarController>();
			}
		}
		else
			target = null;
	}

	private void CheckOutRangeEnemy()
	{
		// Removes destroyed or too-far entries from the front, stopping at the first entry inside
		// outRange. The i-- re-checks the element that shifted into the removed slot, and entries
		// behind the first in-range one are not examined this frame.
		for(int i=0; i<enemyList.Count; i++)
		{
			Transform enemy = enemyList[i] as Transform;

			if(enemy == null || (myTransform.position - enemy.position).sqrMagnitude > outRange * outRange)
			{
				enemyList.RemoveAt(i);
				i--;
			}
			else
				break;
		}
	}

	public void BeDestroy()
	{
		// Stops Update and the trigger, then passes destruction on to the weapon. The enemy list
		// and target are left unchanged.
		beDestroy = true;
		sphereCollider.enabled = false;
		weapon.BeDestroy();
	}

	//https://gamedev.stackexchange.com/questions/102405/unity-shooting-position-of-target
	//https://zh.wikihow.com/%E8%A8%88%E7%AE%97%E6%95%B5%E4%BA%BA%E5%BF%85%E4%B8%AD%E5%80%BC%E7%9A%84%E5%BC%B9%E9%81%93%E8%BB%8C%E8%B7%A1
	private Vector3 TrajectoryComputation(Transform target, Transform firePoint, float targetVelocity, float bulletVelocity)
	{
		// Treats the target as moving straight along its forward axis at targetVelocity and solves
		// for x, the distance it travels before a bullet can meet it. It returns the target
		// position when the target is stationary, and Vector3.zero when the discriminant is
		// negative.
		Vector3 result = Vector3.zero;
		if(targetVelocity == 0)
			return target.position;												//目標靜止, 無需提前量
		Vector3 P = firePoint.position - target.position;									//位移
		Vector3 PDirection = target.TransformDirection(Vector3.forward);
		float theta = Vector3.Angle(P, PDirection);											//0度 ~ 180度
		float distance = P.magnitude;														//位移 絕對值
		// The coefficients come from the law of cosines, (x·vb/vt)² = d² + x² − 2dx·cosθ,
		// rearranged as factor·x² + factor2·x + factor3 = 0. Example: d = 10, θ = 90°, vb/vt = 2
		// gives factor −3, factor2 0, factor3 100 and discriminant 1200, so the roots are ±5.77.
		float factor = 1-Mathf.Pow(bulletVelocity / targetVelocity, 2);						//1 - (子彈速度/敵人速度)^2
		float factor2 = -(2 * distance * Mathf.Cos(theta * Mathf.Deg2Rad));					//-(2 * 位移絕對值 * Cos(PT theta * Mathf.Deg2Rad))	(theta轉弧度)
		float factor3 = distance * distance;												//位移絕對值
		float factor_2 = factor2 * factor2 - 4 * factor * factor3;							//factor2^2 - 4 * factor * factor3

		if(factor_2 >= 0)
		{
			float x1 = (-factor2 + Mathf.Sqrt(factor2 * factor2 - 4 * factor * factor3)) / (2 * factor); //(-factor2 + Mathf.Sqrt(factor2 * factor2 - 4 * factor * factor3)) / (2 * factor)
			float x2 = (-factor2 - Mathf.Sqrt(factor2 * factor2 - 4 * factor * factor3)) / (2 * factor); //(-factor2 - Mathf.Sqrt(factor2 * factor2 - 4 * factor * factor3)) / (2 * factor)

			// Keeps the larger root. With a bullet faster than the target, factor is negative and
			// the root product d²/factor is negative, so this selects the positive root (5.77 in
			// the example).
			if(x1 < x2)
				x1 = x2;

			result = target.position + PDirection * x1;
		}

		return result;
	}
}
