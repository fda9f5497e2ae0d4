/*
 * Switches the leaderboard panel between three online boards and a personal stats page. Every Open
 * method first runs CloseAll, then turns on one view and its matching board_Up marker. Opening the
 * menu shows the total survive board. The personal page refills its three labels from
 * PlayerInformation each time it opens.
 */
using UnityEngine;

public class GameLeaderboardMenu : MonoBehaviour 
{
	[SerializeField]
	private UILabel theBestSurviveScore;
	[SerializeField]
	private UILabel surviveQuantity;
	[SerializeField]
	private UILabel totalKillsQuantity;

	[SerializeField]
	private Leaderboard totalSurviveCount_Leaderboard;
	[SerializeField]
	private Leaderboard weekSurviveCount_Leaderboard;
	[SerializeField]
	private Leaderboard totalKilled_Leaderboard;

	[SerializeField]
	private GameObject person;
	[SerializeField]
	private GameObject board_Up01;
	[SerializeField]
	private GameObject board_Up02;
	[SerializeField]
	private GameObject board_Up03;
	[SerializeField]
	private GameObject board_Up04;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
		OpenTotalSurviveCount();
	}
	
	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides every board, the personal page and all four markers; each Open method then turns one
	/// view back on.
	/// </summary>
	public void CloseAll()
	{
		totalSurviveCount_Leaderboard.Close();
		weekSurviveCount_Leaderboard.Close();
		totalKilled_Leaderboard.Close();
		person.SetActive(false);
		board_Up01.SetActive(false);
		board_Up02.SetActive(false);
		board_Up03.SetActive(false);
		board_Up04.SetActive(false);
	}
	
	public void OpenTotalSurviveCount()
	{
		CloseAll();
		board_Up01.SetActive(true);
		totalSurviveCount_Leaderboard.Open();
	}
	
	public void OpenWeekSurviveCount()
	{
		CloseAll();
		board_Up02.SetActive(true);
		weekSurviveCount_Leaderboard.Open();
	}
	
	public void OpenTotalKilled()
	{
		CloseAll();
		board_Up03.SetActive(true);
		totalKilled_Leaderboard.Open();
	}
	
	public void OpenPerson()
	{
		CloseAll();
		board_Up04.SetActive(true);
		// The labels are refreshed on every visit, so numbers saved since the last visit appear.
		SetTheBestSurviveScore();
		SetSurviveQuantity();
		SetTotalKillsQuantity();
		person.SetActive(true);
	}

	void SetTheBestSurviveScore()
	{
		theBestSurviveScore.text = PlayerInformation.theBestSurviveScore.ToString();
	}
	
	void SetSurviveQuantity()
	{
		surviveQuantity.text = PlayerInformation.surviveQuantity.ToString();
	}

	void SetTotalKillsQuantity()
	{
		totalKillsQuantity.text = PlayerInformation.totalKillsQuantity.ToString();
	}
}
