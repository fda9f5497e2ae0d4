/*
 * Shows one of three network rankings chosen by leaderboardNum. Open resets the scroll view and,
 * unless a fetch succeeded within the last 10 seconds, covers the UI with bgs and starts a
 * GameNetwork coroutine, passing this component so it can call back the success or failure method.
 * Success builds one row per entry, marks the local player's row and fills the player's own row,
 * then starts a 10-second cooldown during which Open and Close keep the existing rows.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour
{
	[SerializeField] int leaderboardNum;
	[SerializeField] GameObject leaderboardPlayerInfo_Prefab;
	[SerializeField] Transform instantiatePoint;
	[SerializeField] LeaderboardPlayerInfo myLeaderboardPlayerInfo;

	[SerializeField] GameObject bgs;
	[SerializeField] UIPanel uiPanel;
	Vector3 instantiatePoint_OriginLocalPosition;
	Vector2 uiPanel_Offset;

	[SerializeField] UILabel connecting_UILabel;
	/// <summary>
	/// False during the cooldown after a successful fetch; gates both refetching and clearing.
	/// </summary>
	bool canUpdate = true;
	bool wasInitialize;
	/// <summary>
	/// First field of the local player's row, or "--" when the player is not listed.
	/// </summary>
	string playerNum;

	public void Open()
	{
		//用来防止某些情况下 Open函数没被调用而直接调用Close函数
		Initialize();

		gameObject.SetActive(true);
	}

	public void Close()
	{
		// Rows are cleared only when a refetch will follow, so reopening within the cooldown shows
		// the same list.
		if (canUpdate)
		{
			ClearPlayerInfos();
			myLeaderboardPlayerInfo.Clear();
		}

		gameObject.SetActive(false);
	}

	void Initialize()
	{
		connecting_UILabel.GetComponent<UILocalize>().key = "Connecting...";//设置为本地汉字
		connecting_UILabel.gameObject.SetActive(false);
		connecting_UILabel.gameObject.SetActive(true);//为了让UILocalize组件重新工作

		// Originals are captured once, so later resets return to the first-opened state rather
		// than a scrolled one.
		if (!wasInitialize)
		{
			wasInitialize = true;

			//以下记录Prefab在OnStart刻时的默认值
			instantiatePoint_OriginLocalPosition = instantiatePoint.localPosition;//实例化点的原本位置
			uiPanel_Offset = uiPanel.clipOffset;//UIPanel裁切框滚动视野偏移的默认值
		}

		instantiatePoint.localPosition = instantiatePoint_OriginLocalPosition;//实例化点位置重置
		uiPanel.clipOffset = uiPanel_Offset;//UIPanel裁切框滚动视野偏移重置

		if (canUpdate)
		{
			bgs.SetActive(true);//显示遮住背景的BG，防止玩家在更新时操作
			GetPlayerInfoFromNetwork();//重新更新数据
		}
	}

	void GetPlayerInfoFromNetwork()
	{
		switch (leaderboardNum)
		{
			// Coroutines are started by name on the object tagged GameNetwork.
			case 0: GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateSurvivedTimesRank", this); break;
			case 1: GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateWeekSurvivedTimesRank", this); break;
			case 2: GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateKilledEnemyRank", this); break;
		}
	}

	/// <summary>
	/// 更新排行榜信息成功
	/// </summary>
	/// <param name="playerInfoss">玩家姓名|玩家設備号|排行分数/</param>
	public void GetPlayerInfoFromNetworkSucceed(string playerInfoss)
	{
		string[] playerInfos = playerInfoss.Split("/".ToCharArray());
		canUpdate = false;
		// Cancelling first restarts the cooldown instead of stacking timers when results arrive
		// again.
		CancelInvoke("Wait");
		Invoke("Wait", 10);//10秒之内禁止更新数据
		InstantiatePlayerInfos(playerInfos);
		switch (leaderboardNum)
		{
			case 0: myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.surviveQuantity.ToString(), true); break;
			case 1: myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.weekSurviveQuantity.ToString(), true); break;
			case 2: myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.totalKillsQuantity.ToString(), true); break;
		}
		bgs.SetActive(false);//收起遮住背景的BG
	}

	/// <summary>
	/// 更新排行榜信息失敗
	/// </summary>
	public void GetPlayerInfoFromNetworkFailed()
	{
		// canUpdate is left true here, so the next Open fetches again.
		connecting_UILabel.GetComponent<UILocalize>().key = "Connection fails，Please retry";//设置为本地汉字
		connecting_UILabel.gameObject.SetActive(false);
		connecting_UILabel.gameObject.SetActive(true);//为了让UILocalize组件重新工作
	}

	public void InstantiatePlayerInfos(string[] playerInfos)
	{
		playerNum = "--";
		// The last element is skipped because entries end with "/", leaving an empty string after
		// Split; e.g. "A|x|50/B|y|40/" gives two rows at y 0 and -74.5.
		for (int i = 0; i < playerInfos.Length - 1; i++)
		{
			string[] info = playerInfos[i].Split("|".ToCharArray());
			GameObject newPlayerInfo = Object.Instantiate(leaderboardPlayerInfo_Prefab) as GameObject;
			newPlayerInfo.transform.parent = instantiatePoint;//设置父位置
			newPlayerInfo.transform.localPosition = new Vector3(0, i * -74.5f, 0);
			newPlayerInfo.transform.localScale = Vector3.one;

			// Matches the second field against the local player's network ID.
			if (PlayerInformation.GetPlayerNetworkID() == info[1])
			{
				newPlayerInfo.GetComponent<LeaderboardPlayerInfo>().Initialize(info[0], info[2], true);
				playerNum = info[0];
			}
			else
			{
				newPlayerInfo.GetComponent<LeaderboardPlayerInfo>().Initialize(info[0], info[2], false);
			}
		}
	}

	public void ClearPlayerInfos()
	{
		// Removes every child of instantiatePoint.
		for (int i = instantiatePoint.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(instantiatePoint.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 允许更新
	/// </summary>
	void Wait()
	{
		canUpdate = true;
	}
}
