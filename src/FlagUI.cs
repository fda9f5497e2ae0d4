/*
 * Shows one pooled off-screen indicator: an icon sprite for the flag type and a tinted arrow.
 * Initialize sets the sprite and arrow tint from the type. Show, Hide, ShowEffect, FixTextureAngle
 * and Recycle are driven by the owning Flag.
 */
using UnityEngine;

public class FlagUI:MonoBehaviour
{
	[SerializeField]
	private UISprite uiSprite;
	[SerializeField]
	private UISprite arrow_uiSprite;
	[SerializeField]
	private FlagType realFlagType;
	[SerializeField]
	private TweenScale flagUI_TweenScale;
	[SerializeField]
	private AudioClip showSound;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Initialize(FlagType flagType, bool isHideRealFlag)
	{
		this.realFlagType = flagType;
		isHideRealFlag = false;	//每次使用都不能為True

		if(isHideRealFlag)
			ShowUnknownFlag();
		else
			ShowRealFlag();

		// The listed item types tint the arrow one colour; every other type, including SafePoint,
		// gets the car colour.
		switch(flagType)
		{
			case FlagType.Heart:
			case FlagType.Shotgun:
			case FlagType.MachineGun:
			case FlagType.RPG:
			case FlagType.Grenade:
			case FlagType.AK47:
				SetItemColor();	//當使用物件素材 != 32x64的時候使用
			break;

			default:
				SetCarColor();	//當使用載具素材 == 32x64的時候使用
			break;
		}

		uiSprite.transform.localEulerAngles = new Vector3(0, 0, 270);
	}

	public void ShowUnknownFlag()
	{
		uiSprite.spriteName = "Question_circle_blue";
		SetUnknownPointColor();
	}

	public void ShowRealFlag()
	{
		// The sprite name comes from the enum name. For example, Shotgun becomes Shotgun_UI, while
		// SafePoint uses Arrow.
		uiSprite.spriteName = FlagTypeNameToUIName(realFlagType.ToString());

		if(realFlagType == FlagType.SafePoint)
			SetSafePointColor();
		else
			SetDefaultColor();
	}

	public void ShowEffect()
	{
		// Rewinding first lets the scale tween replay from its start each time the flag reappears.
		flagUI_TweenScale.ResetToBeginning();
		flagUI_TweenScale.Play();
		AudioManager.PlayAudioClip_OneShot(showSound, Vector3.zero, 1f, 1f, 1);
	}

	private void SetSafePointColor()
	{
		uiSprite.color = Color.green;
	}

	private void SetUnknownPointColor()
	{
		uiSprite.color = new Color(1, 1, 1);
	}

	private void SetItemColor()
	{
		arrow_uiSprite.color = new Color(114f/255f, 1f, 223f/255f);
	}

	private void SetCarColor()
	{
		arrow_uiSprite.color = new Color(1f, 114f/255f, 112f/255f);
	}

	private void SetDefaultColor()
	{
		uiSprite.color = Color.white;
	}

	public void FixTextureAngle()
	{
		// Sets the world rotation, undoing the rotation the arrow received, so the icon stays
		// upright.
		uiSprite.transform.eulerAngles = new Vector3(0, 0, 0);
	}

	public void Recycle()
	{
		// Returns this object to the shared flag UI pool instead of destroying it.
		GamePool.flagUIPool.Recycle(gameObject);
	}

	public string FlagTypeNameToUIName(string name)
	{
		switch(name)
		{
			case "SafePoint":
				return "Arrow";
			case "UnknownPoint":
				return "Question_circle_blue";
		}

		return name + "_UI";
	}
}
