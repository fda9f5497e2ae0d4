/*
 * Takes an HP bar from the object tagged HpUIManager and forwards HP values to it; InstantiateHpUI
 * must run before SetHp.
 */
using UnityEngine;

public class CarUIs : MonoBehaviour
{
	private HpUIManager hpUIManager;
	private HpUI hpUI;

	public void InstantiateHpUI(int numberPerLayer, int maxHp)
	{
		hpUI = GameObject.FindWithTag("HpUIManager").GetComponent<HpUIManager>().InstantiateHpUI();
		
		hpUI.Initialize(numberPerLayer, maxHp, transform);
	}

	public void SetHp(int nowHp)
	{
		hpUI.SetNowHp(nowHp);
	}

	public void RecycleHpUI()
	{
		if(hpUI)
		{
			hpUI.Recycle();
			// Cleared so that a repeated call does nothing.
			hpUI = null;
		}
	}
}
