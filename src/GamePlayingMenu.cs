/*
 * Runs the in-game HUD: the kill and money labels refresh from GameManager and PlayerInformation
 * on open and on each GetMoney call, a pickup label shows for a short time, and the reload and gas
 * warnings are plain show/hide toggles.
 */
using UnityEngine;

//游戏中的界面: 击杀与金钱、拾取提示、换弹与毒气警告
public class GamePlayingMenu : MonoBehaviour
{
	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private UILabel kills_UILabel;
	[SerializeField]
	private UILabel money_UILabel;
	[SerializeField]
	private UILabel item_UILabel;
	[SerializeField]
	private GameObject weaponReloading;
	[SerializeField]
	private GameObject warning_LeaveThePoisonGas;
	[SerializeField]
	private float itemShowTime = 2;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
		GetMoney();
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}

	public void GetMoney()
	{
		kills_UILabel.text = gameManager.playerKills.ToString();
		money_UILabel.text = PlayerInformation.Money.ToString();
	}

	public void GetItem(GameItemType gameItemType, WeaponType weaponType)
	{
		// A heart uses the "Heart" key and any other item is looked up by its weapon type's name,
		// so weaponType is ignored for hearts.
		item_UILabel.text = Localization.Get(gameItemType == GameItemType.Heart ? "Heart" : weaponType.ToString());
		item_UILabel.gameObject.SetActive(true);
		// Cancelling first restarts the timer, so a second pickup stays visible for a full
		// itemShowTime instead of hiding on the first pickup's schedule.
		CancelInvoke("HideItem");
		Invoke("HideItem", itemShowTime);
	}

	private void HideItem()
	{
		item_UILabel.gameObject.SetActive(false);
	}

	public void WeaponReloading()
	{
		weaponReloading.SetActive(true);
	}

	public void HideWeaponReloadingUI()
	{
		weaponReloading.SetActive(false);
	}

	public void ShowWarning_LeaveThePoisonGas()
	{
		warning_LeaveThePoisonGas.SetActive(true);
	}

	public void HideWarning_LeaveThePoisonGas()
	{
		warning_LeaveThePoisonGas.SetActive(false);
	}
}
