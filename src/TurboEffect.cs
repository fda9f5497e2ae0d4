/*
 * Plays a car's turbo visuals and sound. Play starts the first particle system in turboParticles
 * and the main flame, plays a one-shot start sound, starts a looping turbo sound that fades up,
 * and plays a voice line from the PersonSpeak object found by tag in Awake. Stop ends the main
 * flame and fades the loop down.
 */
using UnityEngine;

public class TurboEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem mainTurboParticle;//主喷火
    [SerializeField]
    private ParticleSystem[] turboParticles;//喷火粒子
    [SerializeField]
    private AudioClip[] turboSounds;
    [SerializeField]
    private AudioClip turboStartSound;
    [SerializeField]
    private AudioClip turboSound;
    [SerializeField]
    private AudioClip turboStopSound;

    private AudioController turboAudioController;

    private int level;//特技等级


    /// <summary>
    /// Guards the main flame so repeated Play or Stop calls neither restart it nor stop it twice.
    /// </summary>
    private bool isPlaying;

    private PersonSpeak personSpeak;

    void Awake()
    {
        personSpeak = GameObject.FindWithTag("PersonSpeak").GetComponent<PersonSpeak>();
    }

    public void Play()
    {
        PlayTurboParticle();
        PlayMainTurboParticle();

        PlayStartTurboSound();
        PlayTurboSound();
        personSpeak.PlayKill();
    }




    public void Stop()
    {
        StopMainTurboParticle();
        StopTurboSound();
    }



    private void PlayMainTurboParticle()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            mainTurboParticle.Play();
        }
    }
    private void StopMainTurboParticle()
    {
        if (isPlaying)
        {
            isPlaying = false;
            mainTurboParticle.Stop();
        }
    }
    private void PlayTurboParticle()
    {
        // Only the first element is played, so the array needs at least one entry.
        turboParticles[0].Play();
    }

    private void PlayStartTurboSound()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(turboStartSound, transform, 1, .5f, 1);
    }
    private void PlayTurboSound()
    {
        // Reuses the loop while its AudioController still exists; once it is gone, the next Play
        // creates a new looping source and fades it up.
        if (!turboAudioController)
        {
            turboAudioController = AudioManager.PlayAudioClip_LoopAsChild(turboSound, transform, 1, .5f, 1).gameObject.AddComponent<AudioController>();
            turboAudioController.VolumeUpToMax(.5f);
        }

    }
    private void StopTurboSound()
    {
        if (turboAudioController)
        {
            turboAudioController.VolumeDownToMin(0, true);
        }

    }
    private void PlayStopTurboSound()
    {
        AudioManager.PlayAudioClip_OneShotAsChild(turboStopSound, transform, 1, .25f, 1);
    }
    private void ResetLevel()
    {
        level = 0;
    }
}
