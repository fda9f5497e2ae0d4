using UnityEngine;

//汽车: 血量、受伤与爆炸、吃道具、毒气与溺水, 玩家与AI共用
public class Car : MonoBehaviour
{
	public int id;
	public bool isAI;
	public bool beDestroy;
	public Transform checkFrontPoint;

	[SerializeField]
	private int maxHp = 20;
	[SerializeField]
	private int hpNumberPerLayer = 10;
	[SerializeField]
	private int poisonDamage = 1;

	private int hp;
	private GameManager gameManager;
	private CarUIs carUIs;
	private CarAudio carAudio;
	private FireControlSystem fireControlSystem;
	private SimpleCarController simpleCarController;
	private PersonSpeak personSpeak;

	public void Initialize(bool isAI, int hitRate)
	{
		this.isAI = isAI;
		gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
		carUIs = GetComponent<CarUIs>();
		carAudio = GetComponent<CarAudio>();
		simpleCarController = GetComponent<SimpleCarController>();
		fireControlSystem = GetComponentInChildren<FireControlSystem>();
		personSpeak = GameObject.FindWithTag("PersonSpeak").GetComponent<PersonSpeak>();

		id = gameManager.GetID(!isAI);
		hp = maxHp;
		carUIs.InstantiateHpUI(hpNumberPerLayer, maxHp);
		fireControlSystem.Initialize_BYOWeapon(id, isAI, hitRate);

		if(isAI)
			GetComponent<AICarControl>().enabled = true;
		else
		{
			tag = "Player";
			GetComponent<CarChangeColor>().ChangeColor(PlayerInformation.usingCarColor);
		}
	}

	//玩家开始操控
	public void ActivePlayerControl()
	{
		GetComponent<PlayerCarControl>().enabled = true;
		carAudio.PlayerEngineStart();
		personSpeak.PlayNormal();
	}

	//被子弹、火箭或手雷击中
	public void BeHit(int damage, int attackerId)
	{
		if(beDestroy)
			return;

		hp -= damage;
		carUIs.SetHp(hp < 0 ? 0 : hp);
		carAudio.PlayCrash();

		if(hp > 0)
		{
			if(!isAI)
				personSpeak.PlayHurt();
			return;
		}

		if(isAI && gameManager.IsMyID(attackerId))
		{
			gameManager.PlayerKill();
			personSpeak.PlayKill();
		}
		GamePool.explosionPool.Spawn(transform.position, Vector3.zero).GetComponent<ParticleControl>().Active();
		carAudio.PlayExplosion();
		Die();
	}

	//吃到爱心回满血
	public void GetHeart()
	{
		hp = maxHp;
		carUIs.SetHp(hp);
		carAudio.PlayGetItem();

		if(!isAI)
		{
			gameManager.GetItem(GameItemType.Heart, WeaponType.None);
			personSpeak.PlayEatSomething();
		}
	}

	public void GetWeapon(WeaponType weaponType)
	{
		fireControlSystem.GetWeapon(id, weaponType);

		if(!isAI)
		{
			gameManager.GetItem(GameItemType.Weapon, weaponType);
			personSpeak.PlayEatSomething();
		}
	}

	//离开安全区, 每秒受毒气伤害
	public void PoisonStart()
	{
		if(IsInvoking("PoisonDamage"))
			return;

		InvokeRepeating("PoisonDamage", 1, 1);
		carAudio.PlayBreathe();

		if(!isAI)
			gameManager.ShowWarning_LeaveThePoisonGas();
	}

	public void PoisonStop()
	{
		CancelInvoke("PoisonDamage");
		carAudio.StopBreathe();

		if(!isAI)
			gameManager.HideWarning_LeaveThePoisonGas();
	}

	private void PoisonDamage()
	{
		carAudio.PlayBeenPoison();
		BeHit(poisonDamage, -1);
	}

	//掉进水里
	public void Drowned()
	{
		hp = 0;
		carUIs.SetHp(hp);
		carAudio.PlayFellIntoWater();
		carAudio.PlayBubbling();
		Die();
	}

	//胜利后停车, 不再受伤
	public void Win()
	{
		PoisonStop();
		beDestroy = true;
		fireControlSystem.BeDestroy();
		simpleCarController.BeDestroy();
	}

	private void Die()
	{
		beDestroy = true;
		PoisonStop();
		carAudio.PlayerBrakeStop();
		fireControlSystem.BeDestroy();
		simpleCarController.BeDestroy();
		carUIs.RecycleHpUI();
		gameManager.SurvivorDie(!isAI);

		if(isAI)
			Destroy(gameObject, 5);
	}

	//重置或换车时立即移除
	public void ForceDestroyObj()
	{
		carUIs.RecycleHpUI();
		Destroy(gameObject);
	}
}
