/*
 * Plays one random voice clip from the requested category at the object's position, half a second
 * after the request. New requests are ignored until that clip's length has passed. isSpeaking is
 * set on request and cleared by SpeakEnd once the clip has had time to finish, or at once by
 * StopSpeak. Each clip array needs at least one entry, because the random index is used to read
 * from it.
 */
using UnityEngine;

public class PersonSpeak : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] voice_EatSomething;
    [SerializeField]
    private AudioClip[] voice_Hurt;
    [SerializeField]
    private AudioClip[] voice_Kill;
    [SerializeField]
    private AudioClip[] voice_Normal;

    private AudioClip nowAudioClip;
    private bool isSpeaking = false;

    void SpeakEnd()
    {
        isSpeaking = false;
    }

    /// <summary>
    /// Cancels only a clip still waiting out its 0.5 s delay. PlayClipAtPoint plays through its own
    /// temporary source, so a clip already sounding runs to its end.
    /// </summary>
    public void StopSpeak()
    {
        isSpeaking = false;
        CancelInvoke("DelayPlay");
    }

    public void PlayEatSomething()
    {
        if (!isSpeaking)
        {
            isSpeaking = true;
            nowAudioClip = voice_EatSomething[Random.Range(0, voice_EatSomething.Length)];

            Invoke("DelayPlay", 0.5f);
        }
    }

    public void PlayHurt()
    {
        if (!isSpeaking)
        {
            isSpeaking = true;
            nowAudioClip = voice_Hurt[Random.Range(0, voice_Hurt.Length)];

            Invoke("DelayPlay", 0.5f);
        }
    }

    public void PlayKill()
    {
        if (!isSpeaking)
        {
            isSpeaking = true;
            nowAudioClip = voice_Kill[Random.Range(0, voice_Kill.Length)];

            Invoke("DelayPlay", 0.5f);
        }
    }

    public void PlayNormal()
    {
        if (!isSpeaking)
        {
            isSpeaking = true;
            nowAudioClip = voice_Normal[Random.Range(0, voice_Normal.Length)];

            Invoke("DelayPlay", 0.5f);
        }
    }

    /// <summary>
    /// New requests are unblocked exactly the clip's length after playback starts.
    /// </summary>
    private void DelayPlay()
    {
        AudioSource.PlayClipAtPoint(nowAudioClip, transform.position);
        Invoke("SpeakEnd", nowAudioClip.length);
    }
}
