/*
 * Shows a water spray and a looping sound while any collider overlaps this trigger. enterCount
 * counts overlaps so that only the first entry creates them and only the last exit removes them.
 */
using UnityEngine;

public class CarSprayOfWaterTrigger : MonoBehaviour
{
	[SerializeField]
	private GameObject sprayOfWater_Prefab;

	private int enterCount;
	private Transform sprayOfWater;
	private Transform myTransform;

	private bool isPlaying;
	
	[SerializeField]
	private AudioClip audioClip2;
	private AudioController audioController;
	
	private void Awake()
	{
		myTransform = transform;
	}
	
	private void OnTriggerEnter()
	{
		Play();
		enterCount++;
	}
	
	private void OnTriggerExit()
	{
		enterCount--;
		Stop();
	}
	
	
	private void Play()
	{
		// Runs before the increment, so zero means this is the first overlap.
		if(enterCount == 0)
		{
			GameObject som = Instantiate(sprayOfWater_Prefab, myTransform.position, myTransform.rotation) as GameObject;
			sprayOfWater = som.transform;
			sprayOfWater.parent = myTransform;
			
			audioController = AudioManager.PlayAudioClip_LoopAsChild(audioClip2, transform, 10f, 1f, 1f).gameObject.AddComponent<AudioController>();
		}
	}
	
	private void Stop()
	{
		if(enterCount == 0)
		{
			sprayOfWater.parent = null;
			
			// Detached and given 1 second before destruction, while the sound stops at once.
			Destroy(sprayOfWater.gameObject, 1f);

			Destroy(audioController.gameObject);
		}
	}
}
