using UnityEngine;

//地图上生成的物体, 重新显示地图时一起显示
public class GameObjectCheck : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
