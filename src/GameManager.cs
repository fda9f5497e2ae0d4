/*
 * Drives one round and the menus around it. Start sets StandBy and builds a random map after 1 s.
 * GameStart sets 100 survivors, opens the playing menu and activates the player and the resettable
 * objects. Deaths count leftSurvivorCount down until the player dies (GameOver) or one survivor
 * remains (Win). Both outcomes mark the state End, record stats, run slow motion and lead to the
 * results. ResetGame clears the round counters and rebuilds the map.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static GameState gameState;
	[SerializeField]
	private GameObject logo;
	[SerializeField]
	private GameMainMenu gameMainMenu;
	[SerializeField]
	private GamePlayingMenu gamePlayingMenu;
	[SerializeField]
	private GameObject gameResumeMenu;
	[SerializeField]
	private GameOverMenu gameOverMenu;
	[SerializeField]
	private GameWinMenu gameWinMenu;
	[SerializeField]
	private UILabel nowSurvivorCount_UIlabel;
	[SerializeField]
	private PlayerCreater playerCreater;
	[SerializeField]
	private GameResetSystem gameResetSystem;
	[SerializeField]
	private GameBGM gameBGM;
	[SerializeField]
	private GameCamera gameCamera;
	[SerializeField]
	private PlantAndStoneCreater plantAndStoneCreater;
	[SerializeField]
	private AudioClip gameOverSound;
	[SerializeField]
	private AudioClip getMoneySound;
	[SerializeField]
	private PoisonGas poisonGas;
	private int gameScore;
	private int getMoney;
	private float gameStartTime;
	private string gamePassTime;
	/// <summary>
	/// leftSurvivorCount is the shown number of survivors still in the match, and when the round
	/// ends it becomes the score.
	/// </summary>
	public static int leftSurvivorCount;
	public static int liveSurvivorCount;
	public static int gameDifficultyLevel = 1;
	[SerializeField]
	private GameTutorial gameTutorial;
	[SerializeField]
	private BroadcastSystem broadcastSystem;
	[SerializeField]
	private Helicopter helicopter;
	[SerializeField]
	private AmbientSystem ambientSystem;
	[SerializeField]
	private CloudSystem cloudSystem;
	[SerializeField]
	private RateWindow rateWindow;
	public int playerKills;
	private int idIndex;
	private int myID;

	void Start()
	{
		gameState = GameState.StandBy;
		Invoke("RandomBornPoint", 1.0f);
	}

	//////////////////////////游戏准备//////////////////////////
	//随机生成地图与开始出生位置
	void RandomBornPoint()
	{
		gameResetSystem.RandomMapAndShow();
		cloudSystem.PersetCloud();
	}

	public void StartGameButtonOpen()
	{
		gameMainMenu.StartGameButtonOpen();
	}

	public void DestroyLogo()
	{
		if(logo)
			Destroy(logo);
	}
	/////////////////////////////////////////////////////////

	public int GetID(bool isMine)
	{
		// The player's ID is remembered for IsMyID, and every other caller is counted as a live
		// survivor. The returned value is taken before the increment, so the first call after
		// Reset returns 0.
		if(isMine)
			myID = idIndex;
		else
			liveSurvivorCount ++;

		return idIndex++;
	}

	public bool IsMyID(int id)
	{
		if(id == myID)
			return true;
		else
			return false;
	}

	//////////////////////////游戏核心////////////////////////////
	public void SurvivorDie(bool isPlayerDie)
	{
		// Starting from 100, the 99th enemy death brings the count to 1 and wins. The player's own
		// death ends the round whatever the count.
		if(!isPlayerDie)
		{
			leftSurvivorCount--;
			liveSurvivorCount --;
			nowSurvivorCount_UIlabel.text = leftSurvivorCount.ToString();

			if(leftSurvivorCount == 1)
				Win();
		}
		else
		{
			GameOver();
		}
	}

	public void SurvivorDie_Simulation()
	{
		// Lowers only the shown count, not liveSurvivorCount, and can trigger Win in the same way.
		leftSurvivorCount--;
		nowSurvivorCount_UIlabel.text = leftSurvivorCount.ToString();
		
		if(leftSurvivorCount == 1)
			Win();
	}

	//玩家击败敌人
	public void PlayerKill()
	{
		playerKills ++;
		PlayerInformation.Money += 1;
		getMoney += 1;
		// Car 7 earns 2 per kill, cars 11 and 12 earn 3, and any other car earns 1. getMoney
		// mirrors what is added this round for the results screen.
		if(PlayerInformation.usingCarIndex == 7)
		{
			PlayerInformation.Money += 1;
			getMoney += 1;
		}
		else if(PlayerInformation.usingCarIndex == 11 || PlayerInformation.usingCarIndex == 12)
		{
			PlayerInformation.Money += 2;
			getMoney += 2;
		}
		gamePlayingMenu.GetMoney();
		PlayGetMoneySound();
	}

	//玩家胜利后再获得300
	public void WinAddMoney()
	{
		PlayerInformation.Money += 300;
		getMoney += 300;
	}

	//玩家获得武器物品
	public void GetItem(GameItemType gameItemType, WeaponType weaponType)
	{
		gamePlayingMenu.GetItem(gameItemType, weaponType);
	}

	public void WeaponReloading()
	{
		gamePlayingMenu.WeaponReloading();
	}

	public void HideWeaponReloadingUI()
	{
		gamePlayingMenu.HideWeaponReloadingUI();
	}

	public void ShowWarning_LeaveThePoisonGas()
	{
		gamePlayingMenu.ShowWarning_LeaveThePoisonGas();
	}

	public void HideWarning_LeaveThePoisonGas()
	{
		gamePlayingMenu.HideWarning_LeaveThePoisonGas();
	}
	////////////////////////////////////////////////////////////////

	///////////////////////////游戏结束/////////////////////////////
	//游戏开始
	public void GameStart()
	{
		gameBGM.PlayGameBGM();
		gameState = GameState.Start;
		gameStartTime = Time.time;
		leftSurvivorCount = 100;
		liveSurvivorCount = 1;
		nowSurvivorCount_UIlabel.text = leftSurvivorCount.ToString();
		gameMainMenu.CloseMenu();
		gamePlayingMenu.OpenMenu();
		playerCreater.ActivePlayerControl();
		gameResetSystem.ActiveAll();
		gameTutorial.CheckTutorialWasFinished();
		broadcastSystem.Welcome();
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.google.app.ads.controller.GameEvents"))
		{
			jc.CallStatic("gameStart");
		}
	}


	//暂停游戏
	public void GamePause()
	{
		Time.timeScale = 0;
		gameState = GameState.Pause;
		gameCamera.OpenBlur();
		gamePlayingMenu.CloseMenu();
		gameResumeMenu.SetActive(true);
	}

	//继续游戏
	public void GameResume()
	{
		Time.timeScale = 1;
		gameState = GameState.Start;
		gameCamera.CloseBlur();
		gameResumeMenu.SetActive(false);
		gamePlayingMenu.OpenMenu();
	}

	//计算游戏得分与存活时间
	void CalculateScoreAndTime()
	{
		// The score is the number of survivors left, so lower is better and a win scores 1. This
		// fills gameScore and gamePassTime before GameOver2 or Win2 shows them.
		gameScore = leftSurvivorCount;
		gamePassTime = FormatConvetor.TimeFormatTo_mm_ss((Time.time - gameStartTime));
		SetTheBestSurviveScore();
		SetSurviveQuantity();
		SetTotalKillsQuantity();
	}

	//游戏结束
	void GameOver()
	{
		// The End check makes any later death or Win in the same round do nothing. Invoke delays
		// run in scaled time, so at timeScale 0.25 the 0.25 s delay lasts 1 real second.
		if( gameState != GameState.End )
		{
			gameState = GameState.End;
			gameMainMenu.CloseMenu();
			CalculateScoreAndTime();
			
			CloseUpTimeStart();
			Invoke("CloseUpTimeCancel", 0.25f);
			Invoke("GameOver2", 0.25f);
			Invoke("PlayGameOverSound", 0.5f);
			using (AndroidJavaClass jc = new AndroidJavaClass("com.google.app.ads.controller.GameEvents"))
			{
				jc.CallStatic("gameOver", leftSurvivorCount);
			}
		}
	}

	//玩家获得胜利
	void Win()
	{
		// Uses the same End guard as GameOver. Slow motion lasts 0.5 scaled seconds, which is 2
		// real seconds at 0.25. The results menu opens only when Win2 is called.
		if(gameState != GameState.End)
		{
			gameState = GameState.End;
			gameMainMenu.CloseMenu();
			gamePlayingMenu.CloseMenu();
			gameWinMenu.OpenMenu();
			CalculateScoreAndTime();
			
			CloseUpTimeStart();
			helicopter.Active();
			poisonGas.Pause();
			playerCreater.nowCar.Win();
			gameCamera.SetMinSize(22);
			Invoke("CloseUpTimeCancel", 0.5f);
		}
	}


	//播放游戏结束音乐
	void PlayGameOverSound()
	{
		AudioSource.PlayClipAtPoint(gameOverSound, Vector3.zero);
	}

	public void PlayGetMoneySound()
	{
		AudioSource.PlayClipAtPoint(getMoneySound, Vector3.zero, 0.5f);
	}
	

	//游戏结束菜单
	void GameOver2()
	{
		gameCamera.OpenBlur();
		gamePlayingMenu.CloseMenu();
		gameOverMenu.SetSurvivor(gameScore);
		gameOverMenu.SetKill(playerKills);
		gameOverMenu.SetGetMoney(getMoney);
		gameOverMenu.SetTime(gamePassTime);
		gameOverMenu.OpenMenu();
	}

	//玩家获得胜利菜单
	public void Win2()
	{
		gameCamera.OpenBlur();
		gameWinMenu.CloseMenu();
		gameOverMenu.OpenMenu();
		gameOverMenu.SetSurvivor(gameScore);
		gameOverMenu.SetKill(playerKills);
		gameOverMenu.SetGetMoney(getMoney);
		gameOverMenu.SetTime(gamePassTime);
	}

	//返回游戏主菜单
	public void ResetGame()
	{
		// With a score of 80 or lower and the rate window allowing it, this call only swaps the
		// results menu for the rate window and skips the reset.
		if(gameScore <= 80 && rateWindow.IsShow())
		{
			gameOverMenu.CloseMenu();
			rateWindow.OpenMenu();
		}
		else
		{
			Reset();
			gameBGM.PlayMenuBGM();
			gameResetSystem.ResetAll();
			gameMainMenu.StartGameButtonClose();
			gameMainMenu.OpenMenu();
			gameOverMenu.CloseMenu();
			gameCamera.CloseBlur();
			ambientSystem.RandomAmbientlLight();
			cloudSystem.PersetCloud();
			RandomBornPoint();
			gameState = GameState.StandBy;
		}
	}

	void Reset()
	{
		gameScore = 0;
		getMoney = 0;
		idIndex = 0;
		playerKills = 0;
		HideWeaponReloadingUI();
		HideWarning_LeaveThePoisonGas();
	}
	///////////////////////////////////////////////////////////////

	//游戏结束开启慢动作
	void CloseUpTimeStart()
	{
		// Physics steps shrink with time, so they still run 50 times per real second: 0.02 × 0.25
		// = 0.005 s per step.
		Time.timeScale = 0.25f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
	//游戏结束慢动作取消
	void CloseUpTimeCancel()
	{
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}

	void SetTheBestSurviveScore()
	{
		// Lower is better, so ending with 5 survivors beats a best of 12, and the results menu is
		// told about the new record.
		if(gameScore < PlayerInformation.theBestSurviveScore)
		{
			PlayerInformation.SetTheBestSurviveScore(gameScore);
			gameOverMenu.NewScore();
		}
	}

	void SetSurviveQuantity()
	{
		// A score of 1 means the player was the last survivor, which counts as one survival.
		if(gameScore == 1)
		{
			PlayerInformation.AddSurviveQuantity(1);
		}
	}

	void SetTotalKillsQuantity()
	{
		PlayerInformation.AddTotalKillsQuantity(playerKills);
	}
}
