/*
 * Each button handler stores the choice through GameOptions, switches its button's look and
 * applies the choice at once, either by starting or stopping the menu music or by changing the
 * QualitySettings shadows.
 */
using UnityEngine;

//设置菜单: 背景音乐与阴影的开关按钮
public class GameOptionsMenu : MonoBehaviour
{
	[SerializeField]
	private GameBGM gameBGM;
	[SerializeField]
	private UIButtonEffect bgm_UIButtonEffect;
	[SerializeField]
	private UIButtonEffect shadow_UIButtonEffect;
	[SerializeField]
	private float shadowDistance = 100;

	public void OpenMenu()
	{
		gameObject.SetActive(true);
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}

	public void OpenBGM()
	{
		GameOptions.SetBGM(1);
		bgm_UIButtonEffect.SetButtonState_On();
		gameBGM.PlayMenuBGM();
	}

	public void CloseBGM()
	{
		GameOptions.SetBGM(0);
		bgm_UIButtonEffect.SetButtonState_Off();
		gameBGM.Stop();
	}

	public void OpenCloseFitShadows()
	{
		GameOptions.SetShadow(1);
		QualitySettings.shadowProjection = ShadowProjection.CloseFit;
		QualitySettings.shadowDistance = shadowDistance;
		shadow_UIButtonEffect.SetButtonState_On();
	}

	public void CloseShadows()
	{
		GameOptions.SetShadow(0);
		// Shadows are hidden by setting the shadow distance to zero; turning them back on restores
		// this component's shadowDistance, not an earlier quality value.
		QualitySettings.shadowDistance = 0;
		shadow_UIButtonEffect.SetButtonState_Off();
	}
}
