/*
 * Plays a weapon's fire clip and its reload clips, each as a one-shot attached to the weapon's
 * transform through AudioManager. A reload is a timed sequence of clip steps scheduled with Invoke
 * by method name, and the matching Stop method cancels whatever steps are still pending.
 */
using UnityEngine;

public class WeaponAudio : MonoBehaviour {
    [SerializeField]
    private AudioClip fire;
    [SerializeField]
    private AudioClip dryFire;
    [SerializeField]
    private AudioClip clipOut;
    [SerializeField]
    private AudioClip clipIn;
    [SerializeField]
    private AudioClip slidePull;
    [SerializeField]
    private AudioClip slideRelease;
    [SerializeField]
    private AudioClip chain;

    private Transform myTransform;
    /// <summary>
    /// Shared by all sequences. Each Play...Reload call overwrites it, and every pending step reads
    /// it when the step fires, not when it was scheduled.
    /// </summary>
    private float volume;

    void Start() {
        myTransform = transform;
    }

    public void PlayFire() {
        AudioManager.PlayAudioClip_OneShotAsChild(fire, myTransform, 30, 0.8f, 1);
    }

    public void PlayThrowGrenade() {
        AudioManager.PlayAudioClip_OneShotAsChild(fire, myTransform, 30, 0.8f, 1);
    }

    public void PlayPistolReload(float volume) {
        this.volume = volume;
        // Zero volume schedules nothing but still stores the zero.
        if (volume == 0) {
            return;
        }
        Invoke("PlayDryFire", 0.5f);
        // Steps fall 1 s apart starting at 0.5 s, so the pistol sequence ends at 4.5 s.
        Invoke("PlayClipOut", 1.5f);
        Invoke("PlayClipIn", 2.5f);
        Invoke("PlaySlidePull", 3.5f);
        Invoke("PlaySlideRelease", 4.5f);
    }

    public void StopPistolReload() {
        // CancelInvoke by name removes every pending call of that method on this component,
        // whichever sequence scheduled it.
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlaySlidePull");
        CancelInvoke("PlaySlideRelease");
    }

    public void PlayMachineGunReload(float volume) {
        this.volume = volume;
        if (volume == 0) {
            return;
        }
        Invoke("PlayDryFire", 0.5f);
        Invoke("PlayClipOut", 1.5f);
        // Later steps are spaced 2 s apart and a chain clip is added, so the machine gun sequence
        // ends at 9.5 s.
        Invoke("PlayClipIn", 3.5f);
        Invoke("PlayChain", 5.5f);
        Invoke("PlaySlidePull", 7.5f);
        Invoke("PlaySlideRelease", 9.5f);
    }

    public void StopMachineGunReload() {
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlayChain");
        CancelInvoke("PlaySlidePull");
        CancelInvoke("PlaySlideRelease");
    }

    public void PlayShotgunReload(float volume) {
        this.volume = volume;
        if (volume == 0) {
            return;
        }
        Invoke("PlayDryFire", 0.5f);
        // The shotgun steps land at 0.5, 1, 2 and 3 s, with no slide pull.
        Invoke("PlayClipOut", 1);
        Invoke("PlayClipIn", 2);
        Invoke("PlaySlideRelease", 3);
    }

    public void StopShotgunReload() {
        CancelInvoke("PlayDryFire");
        CancelInvoke("PlayClipOut");
        CancelInvoke("PlayClipIn");
        CancelInvoke("PlaySlideRelease");
    }

    public void PlayRPGReload(float volume) {
        this.volume = volume;
        if (volume == 0) {
            return;
        }
        Invoke("PlaySlideRelease", 0.5f);
    }

    public void StopRPGReload() {
        CancelInvoke("PlaySlideRelease");
    }

    private void PlayDryFire() {
        AudioManager.PlayAudioClip_OneShotAsChild(dryFire, myTransform, 1f, volume, 1f);
    }

    private void PlayClipOut() {
        AudioManager.PlayAudioClip_OneShotAsChild(clipOut, myTransform, 1f, volume, 1);
    }

    private void PlayClipIn() {
        AudioManager.PlayAudioClip_OneShotAsChild(clipIn, myTransform, 1f, volume, 1f);
    }

    private void PlaySlidePull() {
        AudioManager.PlayAudioClip_OneShotAsChild(slidePull, myTransform, 1, volume, 1);
    }

    private void PlaySlideRelease() {
        AudioManager.PlayAudioClip_OneShotAsChild(slideRelease, myTransform, 1, volume, 1);
    }

    private void PlayChain() {
        AudioManager.PlayAudioClip_OneShotAsChild(chain, myTransform, 1, volume, 1);
    }
}
