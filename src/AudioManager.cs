using UnityEngine;

//播放音效: 每次建立一個帶AudioSource的物件, 單次音效播完後自動刪除
public static class AudioManager
{
	public static AudioSource PlayAudioClip_OneShot(AudioClip clip, Vector3 position, float minDistance, float volume, float pitch)
	{
		GameObject go = new GameObject("OneShotAudio");
		go.transform.position = position;
		return Play(go, clip, minDistance, volume, false);
	}

	public static AudioSource PlayAudioClip_OneShotAsChild(AudioClip clip, Transform parent, float minDistance, float volume, float pitch)
	{
		return Play(Child(parent), clip, minDistance, volume, false);
	}

	public static AudioSource PlayAudioClip_LoopAsChild(AudioClip clip, Transform parent, float minDistance, float volume, float pitch)
	{
		return Play(Child(parent), clip, minDistance, volume, true);
	}

	private static GameObject Child(Transform parent)
	{
		GameObject go = new GameObject("Audio");
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	private static AudioSource Play(GameObject go, AudioClip clip, float minDistance, float volume, bool loop)
	{
		AudioSource audioSource = go.AddComponent<AudioSource>();
		audioSource.clip = clip;
		audioSource.loop = loop;
		audioSource.minDistance = minDistance;
		audioSource.volume = volume;
		audioSource.Play();

		if(!loop)
			Object.Destroy(go, clip ? clip.length : 0);

		return audioSource;
	}
}
