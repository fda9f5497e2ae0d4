/*
 * Pins a health label over a target: each LateUpdate projects the target plus offset through the
 * main camera, hides the bar when that point is behind the camera or off screen, and otherwise
 * moves this object to the same screen point under the NGUI camera.
 */
using UnityEngine;

//車輛血條: 跟著車在螢幕上的位置, 車在畫面外就隱藏
public class HpUI : MonoBehaviour
{
	[SerializeField]
	private GameObject bar;
	[SerializeField]
	private UILabel hp_UILabel;
	[SerializeField]
	private Vector3 offset = new Vector3(0, 3, 0);

	private int maxHp;
	private Transform target;
	private Camera mainCam;
	private Camera nguiCamera;

	public void Initialize(int numberPerLayer, int maxHp, Transform target)
	{
		this.maxHp = maxHp;
		this.target = target;
		mainCam = Camera.main;
		nguiCamera = GameObject.FindWithTag("NGUICamera").GetComponent<Camera>();
		SetNowHp(maxHp);
		// Places the bar now instead of waiting for the next frame.
		LateUpdate();
	}

	public void SetNowHp(int hp)
	{
		hp_UILabel.text = hp + "/" + maxHp;
	}

	private void LateUpdate()
	{
		if(!target)
			return;

		Vector3 screenPoint = mainCam.WorldToScreenPoint(target.position + offset);
		bool visible = screenPoint.z > 0 && new Rect(0, 0, Screen.width, Screen.height).Contains(screenPoint);

		if(bar.activeSelf != visible)
			bar.SetActive(visible);

		if(visible)
		{
			screenPoint.z = 0;
			transform.position = nguiCamera.ScreenToWorldPoint(screenPoint);
		}
	}

	public void Recycle()
	{
		Destroy(gameObject);
	}
}
