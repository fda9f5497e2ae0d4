/*
 * A pickup that gives a touching car a heart or a weapon and then removes itself. It registers
 * with the reset system on Start and removes itself after 60 seconds if nobody collects it.
 */
using UnityEngine;

public class GameItem : MonoBehaviour 
{
	[SerializeField]
	private GameItemType gameItemType;
	[SerializeField]
	private WeaponType weaponType;
	[SerializeField]
	private FlagType flagType;
	[SerializeField]
	private GameObject beHitEffect;
	[SerializeField]
	private AudioClip beHitSound;
	private bool beDestroy;
	public bool test;

	void Start () 
	{
		gameObject.AddComponent<Flag>().Initialize(flagType, true, true);
		GameResetSystem.AddNewGameItem(this);
		Invoke ("AutoDestroyObj", 60);
	}

	void OnTriggerEnter(Collider other)
	{
		// DestroyObj sets beDestroy before Destroy takes effect at the end of the frame, so a
		// second trigger in the same frame cannot hand out the item twice.
		if (beDestroy)
			return;

		switch(other.tag)
		{
		case "CarBody":
			Car car = other.attachedRigidbody.GetComponent<Car>();
			// A destroyed car cannot collect, and the item stays in place.
			if (car.beDestroy)
				break;

			if(gameItemType == GameItemType.Heart)
			{
				other.attachedRigidbody.GetComponent<Car>().GetHeart();
			}
			else if(gameItemType == GameItemType.Weapon)
			{
				other.attachedRigidbody.GetComponent<Car>().GetWeapon(weaponType);
			}
			DestroyObj();
			break;
		}
	}

	void BeHitEffect()
	{
		AudioSource.PlayClipAtPoint(beHitSound, transform.position);
		Instantiate(beHitEffect, transform.position, beHitEffect.transform.rotation);
	}

	public void DestroyObj()
	{
		beDestroy = true;
		GetComponent<Flag>().RecycleFlagUI();
		Destroy(gameObject);
	}

	void Update()
	{
		// Setting test to true plays the hit effect and destroys the item on the next frame.
		if(test)
		{
			test = false;
			BeHitEffect();
			DestroyObj();
		}
	}

	private void AutoDestroyObj()
	{
		if(gameObject)
		{
			GetComponent<Flag>().RecycleFlagUI();
			Destroy(gameObject);
		}
	}
}
