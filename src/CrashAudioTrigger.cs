/*
 * Plays a crash sound when the trigger touches objects tagged Untagged, CarBody, Lawn or Desert,
 * then locks itself for 0.25 seconds so a burst of contacts gives one sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrashAudioTrigger : MonoBehaviour
{
    [SerializeField]
    private AudioClip crash;

    private bool isLock;

    [SerializeField]
    private float volume = 0.5f;
    [SerializeField]
    private float minDistance = 25;


    void OnTriggerEnter(Collider other)
    {
        Crash(other);
    }

    private void Crash(Collider other)
    {
        // While locked, every contact is ignored until Unlock clears the flag.
        if (!isLock)
            switch (other.tag)
            {
                case "Untagged":
                case "CarBody":
                case "Lawn":
                case "Desert":
                    AudioManager.PlayAudioClip_OneShot(crash, transform.position, minDistance, volume, 1);
                    isLock = true;
                    Invoke("Unlock", 0.25f);

                    break;

                default:
                    break;
            }
    }


    void Unlock()
    {
        isLock = false;
    }
}
