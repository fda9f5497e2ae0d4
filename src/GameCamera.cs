using UnityEngine;

//游戏摄像机: 跟随玩家, 菜单时模糊背景, 胜利时拉近
public class GameCamera : MonoBehaviour
{
	public Transform player;
	[SerializeField]
	private GameObject blur;
	[SerializeField]
	private float followSpeed = 5;

	private Camera myCamera;
	private float normalSize;

	void Awake()
	{
		myCamera = GetComponentInChildren<Camera>();
		normalSize = myCamera.fieldOfView;
	}

	void LateUpdate()
	{
		if(!player)
		{
			GameObject go = GameObject.FindWithTag("Player");
			if(!go)
				return;
			player = go.transform;
		}
		transform.position = Vector3.Lerp(transform.position, player.position, followSpeed * Time.deltaTime);
	}

	public void OpenBlur()
	{
		blur.SetActive(true);
	}

	public void CloseBlur()
	{
		blur.SetActive(false);
	}

	public void SetMinSize(float size)
	{
		myCamera.fieldOfView = size;
	}

	public void Reset()
	{
		myCamera.fieldOfView = normalSize;
	}
}
