/*
 * Controls the main menu: showing or hiding it and its start button, switching between the two
 * scenes, and showing the title that matches the current localization language. Pressing Escape
 * calls the current Android activity's exitGame method.
 */
using UnityEngine;

public class GameMainMenu : MonoBehaviour 
{
	[SerializeField]
	private GameObject startGameButton;
	[SerializeField]
	private GameObject gameName_cn;
	[SerializeField]
	private GameObject gameName_en;

	void Start()
	{
		SetGameName();
	}

	public void OpenMenu()
	{
		gameObject.SetActive(true);
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}

	public void ChooseScene()
	{
		// Scene 0 loads scene 1; any other scene loads scene 0.
		if(Application.loadedLevel == 0)
		{
			Application.LoadLevel(1);
		}
		else
		{
			Application.LoadLevel(0);
		}
	}

	public void StartGameButtonOpen()
	{
		startGameButton.SetActive(true);
	}

	public void StartGameButtonClose()
	{
		startGameButton.SetActive(false);
	}

	public void SetGameName()
	{
		gameName_cn.SetActive(false);
		gameName_en.SetActive(false);

		// Both titles are hidden first, so a language other than these two shows no title.
		switch(Localization.language)
		{
		case "简体中文":
			gameName_cn.SetActive(true);
			break;
		case "English":
			gameName_en.SetActive(true);
			break;
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				jo.Call("exitGame");
		}
	}	
}
