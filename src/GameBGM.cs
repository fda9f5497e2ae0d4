/*
 * Plays looping background music with fades. VolumeUp raises the volume by Time.deltaTime per
 * frame up to a cap; VolumeDown lowers it to zero, then stops playback and calls a play delegate.
 * PlayMenuBGM and PlayGameBGM fade out any playing clip and re-enter through that delegate, then
 * start their clip with a cap of 0.5 or 0.25. Nothing plays unless GameOptions.BGM is 1.
 */
using UnityEngine;
using System.Collections;

public class GameBGM : MonoBehaviour
{
	[SerializeField]
	private AudioClip menuBGM;
	[SerializeField]
	private AudioClip gameBGM;

	[SerializeField]
	private AudioSource myAudioSource;

	/// <summary>
	/// This working volume is written to the source on each fade frame, and fades step from it
	/// rather than from the source.
	/// </summary>
	private float volume;

	/// <summary>
	/// Each fade checks these flags to stop the other fade.
	/// </summary>
	[SerializeField]
	private bool isVolumeUping;
	[SerializeField]
	private bool isVolumeDowning;

	[SerializeField, Range(0, 1)]
	private float maxVolume = 1;

	public delegate void DelegatePlay();

	public void Play()
	{
		if(GameOptions.BGM == 1)
		{
			// A silent source fades up to maxVolume. Otherwise volume is synced to the source, so
			// later fades start from it.
			if(myAudioSource.volume == 0)
				StartCoroutine("VolumeUp", maxVolume);
			else
				volume = myAudioSource.volume;

			myAudioSource.loop = true;
			myAudioSource.Play();
		}
	}

	private void Pause()
	{
		myAudioSource.Pause();
	}

	public void Stop()
	{
		myAudioSource.Stop();
	}

	public void SwitchBGM(DelegatePlay delegatePlay)
	{
		StartCoroutine("VolumeDown", delegatePlay);
	}

	public void PlayMenuBGM()
	{
		if(GameOptions.BGM == 1)
		{
			// Re-entry: once the fade-out stops the source, the delegate calls this method again
			// and it takes the else branch.
			if(myAudioSource.isPlaying)
				SwitchBGM(PlayMenuBGM);
			else
			{
				maxVolume = 0.5f;
				StartCoroutine("VolumeUp", maxVolume);
				myAudioSource.clip = menuBGM;
				myAudioSource.loop = true;
				myAudioSource.Play();
			}
		}
	}

	public void PlayGameBGM()
	{
		if(GameOptions.BGM == 1)
		{
			if(myAudioSource.isPlaying)
				SwitchBGM(PlayGameBGM);
			else
			{
				maxVolume = 0.25f;
				StartCoroutine("VolumeUp", maxVolume);
				myAudioSource.clip = gameBGM;
				myAudioSource.loop = true;
				myAudioSource.Play();
			}
		}
	}

	private IEnumerator VolumeUp(float _maxVolume)
	{
		if(isVolumeDowning)
		{
			isVolumeDowning = false;
			StopCoroutine("VolumeDown");
		}

		isVolumeUping = true;

		while(volume < _maxVolume)
		{
			// Volume rises about 1 per second, so a fade from 0 to the 0.25 cap takes about a
			// quarter second.
			volume += Time.deltaTime;

			if(volume > _maxVolume)
				volume = _maxVolume;

			myAudioSource.volume = volume;
			yield return null;

			// Checked after the yield, so a VolumeDown started meanwhile ends this loop.
			if(isVolumeDowning)
				break;
		}

		isVolumeUping = false;
	}

	private IEnumerator VolumeDown(DelegatePlay delegatePlay)
	{
		if(isVolumeUping)
		{
			isVolumeUping = false;
			StopCoroutine("VolumeUp");
		}

		isVolumeDowning = true;

		while(volume > 0)
		{
			volume -= Time.deltaTime;

			if(volume < 0)
				volume = 0;

			myAudioSource.volume = volume;
			yield return null;

			if(isVolumeUping)
				break;
		}

		isVolumeDowning = false;

		// If a fade-up took over during the fade-out, the stop and the delegate call are skipped.
		if(!isVolumeUping)
		{
			Stop();
			delegatePlay();
		}
	}
}
