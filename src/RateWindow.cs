/*
 * Shows a rating prompt. Rate opens the store page for iPhone or for other platforms and then
 * closes the window. Closing always resets the game through GameManager.
 */
using UnityEngine;

public class RateWindow : MonoBehaviour {
	
	[SerializeField]
	GameManager gameManager;

	public void OpenMenu(){
		gameObject.SetActive (true);
	}

	public void CloseMenu(){
		gameObject.SetActive (false);
		gameManager.ResetGame ();
	}

	public void Rate(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("itms-apps://itunes.apple.com/app/id0000000000");
		} else {
			Application.OpenURL ("market://details?id=com.example.game");
		}
		CloseMenu ();
	}

	/// <summary>
	/// Always returns false.
	/// </summary>
	public bool IsShow(){
		return false;
	}
}
