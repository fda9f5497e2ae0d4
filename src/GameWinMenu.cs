/*
 * Opening shows the win screen, starts the win label and grants the win money through GameManager,
 * once for each call.
 */
using UnityEngine;

//胜利界面: 胜利文字动画并奖励金钱, 按钮进入结算
public class GameWinMenu : MonoBehaviour
{
	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private WinLabel winLabel;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
		winLabel.Active();
		gameManager.WinAddMoney();
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}
}
