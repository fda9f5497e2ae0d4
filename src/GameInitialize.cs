/*
 * On Awake it loads saved player data before reading the options, then applies the saved music and
 * shadow choices to the options menu. It then checks once a second until the gift timer has
 * network time, stores the last Monday date from it and stops checking.
 */
using UnityEngine;

public class GameInitialize : MonoBehaviour 
{
	[SerializeField]
	private GameOptionsMenu gameOptionsMenu;
	[SerializeField]
	private FreeGiftTimer freeGiftTimer;

	void Awake()
	{
		PlayerInformation.LoadGameDatas();
		GameOptions.Initialize();

		if(GameOptions.BGM == 0)
			gameOptionsMenu.CloseBGM();
		else
			gameOptionsMenu.OpenBGM();
		
		if(GameOptions.Shadow == 0)
			gameOptionsMenu.CloseShadows();
		else
			gameOptionsMenu.OpenCloseFitShadows();
		InvokeRepeating("SetLastMondayDateTime", 1f, 1f);
	}

	void SetLastMondayDateTime()
	{
		if(freeGiftTimer.getNetworkTimeCompleted)
		{
			PlayerInformation.SetLastMondayDateTime(freeGiftTimer.lastGotDateTime);
			CancelInvoke("SetLastMondayDateTime");
		}
	}
}
