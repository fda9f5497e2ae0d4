/*
 * Plays one car's sounds through AudioManager. The engine loop starts in Start. The brake and
 * breathing loops are kept in fields, so repeated Play calls do not stack them and the matching
 * Stop call removes them. The other sounds are one-shots, either attached to the car transform or
 * given only its current position.
 */
using UnityEngine;

public class CarAudio : MonoBehaviour {
	[SerializeField]private AudioClip carEngineStart;
	[SerializeField]private AudioClip carEngine;
	[SerializeField]private AudioClip carBrake;
	[SerializeField]private AudioClip carCrash;
	[SerializeField]private AudioClip carExplosion;

	[SerializeField]private AudioClip getItem;
	[SerializeField]private AudioClip getWeapon;

	[SerializeField]private AudioClip breathe;
	[SerializeField]private AudioClip beenPoison;

	[SerializeField]private AudioClip fellIntoWater;
	[SerializeField]private AudioClip bubbling;

	private AudioSource engine_AudioSource;
	private AudioSource brake_AudioSource;
	private AudioSource breathe_AudioSource;
	
	void Start()
	{
		engine_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(carEngine, transform, 1, 1, 1);
	}
	
	public void PlayBrake()
	{
		// The brake loop is a plain AudioSource added to the car itself rather than created by
		// AudioManager. PlayerBrakeStop removes only that component, and the null check lets
		// PlayBrake be called every frame while braking.
		if(!brake_AudioSource)
		{
			brake_AudioSource = gameObject.AddComponent<AudioSource>();
			brake_AudioSource.clip = carBrake;
			brake_AudioSource.loop = true;
			brake_AudioSource.minDistance = 1;
			brake_AudioSource.volume = 0.2f;
			brake_AudioSource.Play();
		}
	}

	public void PlayerBrakeStop()
	{
		if(brake_AudioSource)
			Destroy(brake_AudioSource);
	}
	
	public void PlayerEngineStart()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(carEngineStart, transform, 1, 1, 1);
	}
	
	public void PlayCrash()
	{
		// Crash and explosion receive the car's position at this moment, not its transform.
		AudioManager.PlayAudioClip_OneShot(carCrash, transform.position, 1, 0.2f, 1);
	}
	
	public void PlayExplosion()
	{
		AudioManager.PlayAudioClip_OneShot(carExplosion, transform.position, 150, 1, 1);
	}

	public void PlayGetItem()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(getItem, transform, 1, 0.5f, 1);
	}

	public void PlayGetWeapon()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(getWeapon, transform, 1, 0.5f, 1);
	}

	public void PlayBreathe()
	{
		if (!breathe_AudioSource)
		{
			// The reference is kept so later calls start nothing new. StopBreathe destroys the
			// whole GameObject that holds this source, not just the component.
			breathe_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(breathe, transform, 10, 1f, 1);
		}
	}

	public void StopBreathe()
	{
		if (breathe_AudioSource)
		{
			Destroy(breathe_AudioSource.gameObject);
		}
	}

	public void PlayBeenPoison()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(beenPoison, transform, 1f, 0.5f, 1);
	}

	public void PlayFellIntoWater()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(fellIntoWater, transform, 1f, 1, 1);
	}
	
	public void PlayBubbling()
	{
		AudioManager.PlayAudioClip_OneShotAsChild(bubbling, transform, 1f, 1, 1);
	}
}
