/*
 * Spawns a health-bar prefab under this UI object at unit scale and returns its HpUI.
 */
using UnityEngine;

//在UI下生成車輛的血條
public class HpUIManager : MonoBehaviour
{
	[SerializeField]
	private GameObject hpUI_Prefab;

	public HpUI InstantiateHpUI()
	{
		GameObject go = Instantiate(hpUI_Prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;

		return go.GetComponent<HpUI>();
	}
}
