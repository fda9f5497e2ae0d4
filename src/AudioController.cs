using UnityEngine;

//音量淡入淡出, 淡出後可刪除物件
public class AudioController : MonoBehaviour
{
	[SerializeField]
	private float fadeSpeed = 1f;	//每秒音量變化

	private AudioSource audioSource;
	private float targetVolume;
	private bool destroyAtEnd;

	public void VolumeUpToMax(float maxVolume)
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = 0;
		targetVolume = maxVolume;
		destroyAtEnd = false;
	}

	public void VolumeDownToMin(float minVolume, bool destroyAtEnd)
	{
		audioSource = GetComponent<AudioSource>();
		targetVolume = minVolume;
		this.destroyAtEnd = destroyAtEnd;
	}

	private void Update()
	{
		if(!audioSource)
			return;

		audioSource.volume = Mathf.MoveTowards(audioSource.volume, targetVolume, fadeSpeed * Time.deltaTime);

		if(destroyAtEnd && audioSource.volume == targetVolume)
			Destroy(gameObject);
	}
}
