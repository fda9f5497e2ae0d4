/*
 * Shows the win banner. Active picks the letter entries for the current language, clears the label
 * and starts a coroutine that waits 1 s, then appends one entry every 0.5 s with a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinLabel : MonoBehaviour {
    [SerializeField]
    private UILabel win_UILabel;
    [SerializeField]
    private string[] text;
    [SerializeField]
    private AudioClip sound;

    public void Active() {
        // Any other language keeps the serialized text array.
        switch (Localization.language) {
            case "简体中文":
                text = new string[] { "幸", "存", "成", "功" };
                break;
            case "English":
                text = new string[] { "  W", " I", " N" };
                break;
        }
        win_UILabel.text = string.Empty;
        StopCoroutine("WinAnimation");
        StartCoroutine("WinAnimation");
    }

    public void Reset() {
        StopCoroutine("WinAnimation");
        win_UILabel.text = string.Empty;
    }

    private IEnumerator WinAnimation() {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < text.Length; i++) {
            win_UILabel.text += text[i];
            PlaySound();
            // The three English entries appear at 1, 1.5 and 2 s.
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void PlaySound() {
        AudioSource.PlayClipAtPoint(sound, Vector3.zero);
    }
}
