/*
 * Holds the player's profile as static fields and saves each change to PlayerPrefs straight away.
 * This covers money, the chosen car and colour, owned cars, survival and kill counts, free-gift
 * time, the tutorial flag, the network id and the weekly reset. LoadGameDatas reads everything
 * back once per run, and each setter writes its key and calls PlayerPrefs.Save.
 */
using UnityEngine;
using System;

public class PlayerInformation : MonoBehaviour {

	/// <summary>
	/// Money is kept in memory as -(value+36) and decoded the same way. Setting 100 stores -136,
	/// and the getter returns -(-136+36) = 100. Saves write the decoded amount.
	/// </summary>
	static int money = 0;
	public static int Money{
		get {
			return -(money+36);
		}
		set { 
			money = -(value+36);
			PlayerPrefs.SetInt ("Money", Money);
			PlayerPrefs.Save ();
		}
	}
	public static int usingCarIndex = 0;
	public static CarColor usingCarColor = CarColor.White;

	public static int theBestSurviveScore = 0;
	public static int surviveQuantity = 0;
	public static int weekSurviveQuantity = 0;
	public static int totalKillsQuantity = 0;
	public static void ChooseCar(int _usingCarIndex, CarColor _usingCarColor){
		usingCarIndex = _usingCarIndex;
		usingCarColor = _usingCarColor;
		PlayerPrefs.SetInt ("UsingCarIndex", usingCarIndex);
		PlayerPrefs.SetInt ("UsingCarColor", (int)usingCarColor);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Each character marks one car index as owned. The default sets only index 0, and BuyCar
	/// writes "1" at the bought index.
	/// </summary>
	public static string ownCars = "1000000000000000000000000000000000000000";
	public static void BuyCar(int carIndex){
		ownCars = FormatConvetor.ReplaceIndex(ownCars, carIndex, "1");
		PlayerPrefs.SetString ("OwnCars", ownCars);
		PlayerPrefs.Save ();
	}
	//免费礼物
	public static int nextFreeGiftNeedSecond = 10800;
	public static string theLastGotFreeGiftDateTime;
	public static void SetFreeGiftTime(string newStringDateTime)
	{
		theLastGotFreeGiftDateTime = newStringDateTime;
		PlayerPrefs.SetString ("TheLastGotFreeGiftDateTime", theLastGotFreeGiftDateTime);
		PlayerPrefs.Save ();
	}

	static bool wasLoadedDatas = false;
	public static void LoadGameDatas(){
		// The static flag turns repeat calls into no-ops, so values changed after the first load
		// are not overwritten from storage.
		if (!wasLoadedDatas) {
			wasLoadedDatas = true;

			nextFreeGiftNeedSecond = 10800;
			// This goes through the Money setter, which saves the value straight back.
			Money = PlayerPrefs.GetInt ("Money", 0);
			ownCars = PlayerPrefs.GetString ("OwnCars", "1000000000000000000000000000000000000000");

			usingCarIndex = PlayerPrefs.GetInt ("UsingCarIndex", 0);
			usingCarColor = (CarColor)PlayerPrefs.GetInt ("UsingCarColor", 0);

			theBestSurviveScore = PlayerPrefs.GetInt ("TheBestSurviveScore", 100);
			surviveQuantity = PlayerPrefs.GetInt ("SurviveQuantity", 0);
			weekSurviveQuantity = PlayerPrefs.GetInt ("WeekSurviveQuantity", 0);
			totalKillsQuantity = PlayerPrefs.GetInt ("TotalKillsQuantity", 0);
			theLastGotFreeGiftDateTime = PlayerPrefs.GetString ("TheLastGotFreeGiftDateTime", "01/01/2016 00:00:00");

			wasTutorialFinished = PlayerPrefs.GetInt ("TutorialFinished", 0)==0?false:true;
		}
	}

	public static void AddSurviveQuantity(int quantity){
		surviveQuantity += quantity;
		// Survivals also count toward the weekly total, which AddWeekSurviveQuantity saves itself.
		AddWeekSurviveQuantity (quantity);
		PlayerPrefs.SetInt ("SurviveQuantity" , surviveQuantity);
		PlayerPrefs.Save ();
	}

	public static void AddWeekSurviveQuantity(int quantity){
		weekSurviveQuantity += quantity;
		PlayerPrefs.SetInt ("WeekSurviveQuantity" , weekSurviveQuantity);
		PlayerPrefs.Save ();
	}

	public static void AddTotalKillsQuantity(int quantity){
		totalKillsQuantity += quantity;
		PlayerPrefs.SetInt ("TotalKillsQuantity" , totalKillsQuantity);
		PlayerPrefs.Save ();
	}

	public static void SetTheBestSurviveScore(int score){
		// Scores below 1 are stored as 1, so 0 or -5 both become 1.
		theBestSurviveScore = score<1?1:score;
		PlayerPrefs.SetInt ("TheBestSurviveScore" , theBestSurviveScore);
		PlayerPrefs.Save ();
	}

	public static bool wasTutorialFinished = false;
	public static void TutorialFinish(){
		wasTutorialFinished = true;
		PlayerPrefs.SetInt ("TutorialFinished" , 1);
		PlayerPrefs.Save ();
	}

	static string playerNetworkID = string.Empty;
	public static void SetPlayerNetworkID(string id){
		playerNetworkID = id;
		// An id containing "/" is cleared in memory, but the raw id is still written. The next
		// GetPlayerNetworkID reloads it, sees the slash and stores an empty id.
		if (playerNetworkID.Contains ("/")) {
			playerNetworkID = string.Empty;
		}
		PlayerPrefs.SetString ("NetworkID", id);
		PlayerPrefs.Save ();
	}
	public static string GetPlayerNetworkID(){
		// Loads from PlayerPrefs only when nothing is cached. An empty result is written back
		// empty through SetPlayerNetworkID.
		if (playerNetworkID == string.Empty) {
			playerNetworkID = PlayerPrefs.GetString ("NetworkID", string.Empty);
		}
		if (playerNetworkID == string.Empty || playerNetworkID.Contains("/")) {
			playerNetworkID = string.Empty;
			SetPlayerNetworkID (string.Empty);
		}
		return playerNetworkID;
	}

	public static void SetLastMondayDateTime(DateTime todayDateTime){
		string lastMondayDateTimeString = PlayerPrefs.GetString ("LastMondayDateTime", string.Empty);
		// Converting through the short date string drops the time of day, so day counts compare
		// midnight to midnight.
		todayDateTime = TimeTools.StringToDateTime (todayDateTime.ToShortDateString ());
		DateTime lastMondayDateTime;
		if (lastMondayDateTimeString == string.Empty) {
			lastMondayDateTime = TimeTools.GetLastDay (todayDateTime, DayOfWeek.Monday);
			PlayerPrefs.SetString ("LastMondayDateTime", lastMondayDateTime.ToString());
		} else {
			lastMondayDateTime = TimeTools.StringToDateTime (lastMondayDateTimeString);
		}
		// If the stored Monday is 8 days before today, passedDays is 8 and the weekly count
		// resets. At 6 days it is kept.
		int passedDays = (todayDateTime - lastMondayDateTime).Days;
		if (passedDays >= 7) {//如果超过或等于7天，set新的LastMonday，设每周记录为0
			lastMondayDateTime = TimeTools.GetLastDay (todayDateTime, DayOfWeek.Monday);
			PlayerPrefs.SetString ("LastMondayDateTime", lastMondayDateTime.ToString ());
			weekSurviveQuantity = 0;
			PlayerPrefs.SetInt ("WeekSurviveQuantity", weekSurviveQuantity);
		}
		PlayerPrefs.Save ();
	}
}
