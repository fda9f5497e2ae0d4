/*
 * Shows the result screen and fills its labels with values that callers pass in, writing the rank
 * as "#n" and the money as "+n".
 */
using UnityEngine;

//结算界面: 名次、击杀、获得金钱、存活时间
public class GameOverMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel survivor_UILabel;
	[SerializeField]
	private UILabel kill_UILabel;
	[SerializeField]
	private UILabel getMoney_UILabel;
	[SerializeField]
	private UILabel time_UILabel;
	[SerializeField]
	private GameObject newScore;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
		// Hiding the record marker on close keeps it off a later result screen unless NewScore is
		// called again.
		newScore.SetActive(false);
	}

	public void SetSurvivor(int survivor)
	{
		survivor_UILabel.text = "#" + survivor;
	}

	public void SetKill(int kill)
	{
		kill_UILabel.text = kill.ToString();
	}

	public void SetGetMoney(int money)
	{
		getMoney_UILabel.text = "+" + money;
	}

	public void SetTime(string time)
	{
		time_UILabel.text = time;
	}

	//刷新最佳名次
	public void NewScore()
	{
		newScore.SetActive(true);
	}
}
