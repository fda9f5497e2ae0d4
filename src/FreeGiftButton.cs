using UnityEngine;

//主菜单的免费礼物按钮: 可领取时显示按钮, 否则显示倒计时
public class FreeGiftButton : MonoBehaviour
{
	[SerializeField]
	private FreeGiftTimer freeGiftTimer;
	[SerializeField]
	private GameObject giftButton;
	[SerializeField]
	private UILabel leftTime_UILabel;

	void Update()
	{
		giftButton.SetActive(freeGiftTimer.canGetGift);
		leftTime_UILabel.text = freeGiftTimer.getNetworkTimeCompleted && !freeGiftTimer.canGetGift ? FormatConvetor.TimeFormatTo_hh_mm_ss(freeGiftTimer.leftSecond) : "";
	}
}
