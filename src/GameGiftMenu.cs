/*
 * Runs the gift reward screen. GetGift rolls a money amount, adds it to the player's saved total
 * and sends coins flying outward, then shows the new total after 0.5 s and the back button after 1
 * s. CloseMenu hides the panel and puts the big money, the coins and the labels back to their
 * starting state, so the next opening starts fresh.
 */
using UnityEngine;

public class GameGiftMenu : MonoBehaviour 
{
	[SerializeField]
	private UILabel gameMoney_UILabel;
	[SerializeField]
	private GameObject bigMoney;
	[SerializeField]
	private UILabel getMoneyCount_UILabel;
	[SerializeField]
	private TweenScale getMoneyCount_TweenScale;
	[SerializeField]
	private TweenPosition[] smallMoney_TweenPositions;
	[SerializeField]
	private GameObject backButton;
	[SerializeField]
	private GameManager gameManager;

	private int getMoneyCount;
	
	public void OpenMenu()
	{
		gameObject.SetActive(true);
	}
	
	public void CloseMenu()
	{
		gameObject.SetActive(false);
		ResetSmallMoneys();
		bigMoney.SetActive(true);
		getMoneyCount_UILabel.gameObject.SetActive( false );
		backButton.SetActive( false );
		gameMoney_UILabel.gameObject.SetActive( false );
	}

	public void GetGift()
	{
		bigMoney.SetActive(false);
		getMoneyCount_UILabel.gameObject.SetActive(true);
		// Integer Random.Range excludes its upper bound, so the reward is 150 to 399.
		getMoneyCount = Random.Range(150, 400);
		getMoneyCount_UILabel.text = "+" + getMoneyCount;
		getMoneyCount_TweenScale.ResetToBeginning();
		getMoneyCount_TweenScale.Play();

		foreach( TweenPosition t in smallMoney_TweenPositions )
		{
			t.gameObject.SetActive(true);
			// Each coin flies to its own random spot, with x from -380 to 380 and y from -270 to
			// 270.
			t.to = new Vector3(Random.Range(-380, 381), Random.Range(-270, 271), 0);
			t.ResetToBeginning();
			t.Play();
		}

		PlayerInformation.Money += getMoneyCount;

		Invoke("ShowPlayerMoney", 0.5f);
		Invoke("OpenBackButton", 1.0f);
	}

	void ResetSmallMoneys()
	{
		foreach( TweenPosition t in smallMoney_TweenPositions )
		{
			t.transform.localPosition = Vector3.zero;
			t.gameObject.SetActive(false);
		}
	}

	void OpenBackButton()
	{
		backButton.SetActive(true);
	}

	void ShowPlayerMoney()
	{
		gameManager.PlayGetMoneySound();
		gameMoney_UILabel.gameObject.SetActive( true );
		TweenScale tweenScale = gameMoney_UILabel.GetComponent<TweenScale>();

		tweenScale.ResetToBeginning();
		tweenScale.Play();

		gameMoney_UILabel.text = PlayerInformation.Money.ToString();
	}
}
