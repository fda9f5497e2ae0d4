/*
 * Turns touch and arrow-key input into the forward flag and steer value passed to
 * SimpleCarController.Drive each frame. A touch that begins on the left half of the screen steers
 * left, and one on the right half steers right, unless it lands on a layer-8 collider under the
 * NGUI camera. Each side follows one finger until that finger lifts. Holding both directions sets
 * forward false, which Drive treats as reverse or brake. CheckFront is a sphere probe that sets
 * avoidance flags and a speed cap of 60 or 30.
 */
using UnityEngine;

public class PlayerCarControl : MonoBehaviour {

	/// <summary>
	/// 99 marks a free slot. Each slot holds one fingerId until that finger's touch ends or is
	/// cancelled, so a second finger on the same half is ignored.
	/// </summary>
	private int leftTouchID = 99;//左键touchid
	private int rightTouchID = 99;//右键touchid

	private SimpleCarController simpleCarController;//汽车主控制脚本
	private float steerInput;//汽车转向输入
	private bool turnLeft;//左转
	private bool turnRight;//右转

	private bool forward;//汽车是否前进

	private Camera nguiCamera;//NGUI的摄像机

	[SerializeField]private LayerMask layer = 2049;//需要检测的obstacle层

	private Transform checkFrontPoint;//汽车检测射线点物体上的点
	
	private bool isAvoidObstacles;//是否在避开障碍物
	
	[SerializeField]private bool avoidTurnLeft;//避开障碍物左转
	[SerializeField]private bool avoidTurnRight;//避开障碍物右转

	private RaycastHit hit;//射线碰撞点
	
	// Use this for initialization
	void Start () {
		simpleCarController = this.GetComponent<SimpleCarController>();

		checkFrontPoint = GetComponent<Car>().checkFrontPoint;

		nguiCamera = GameObject.FindWithTag("NGUICamera").GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update () {
		
		Steer();
		simpleCarController.Drive(forward, steerInput);
	}

	//驱动车辆方向
	private void Steer()
	{
		for (int i = 0; i<Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				RaycastHit hit;
				
				// The ray goes 50 units against layer 8 only. A touch that hits something there is
				// left to the UI and claims no steering slot.
				if (!Physics.Raycast(nguiCamera.ScreenPointToRay(Input.touches[i].position), out hit, 50, 1<<8))
				{
					if (Input.touches[i].position.x < Screen.width*0.5f)
					{
						if (leftTouchID == 99)
						{
							leftTouchID = Input.touches[i].fingerId;
							turnLeft = true;
						}
					}
					else
					{
						if (rightTouchID == 99)
						{
							rightTouchID = Input.touches[i].fingerId;
							turnRight = true;
						}
					}
				}
			}		
			else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				// Because of the else-if, an ending touch frees at most one slot.
				if (Input.touches[i].fingerId == leftTouchID)
				{
					leftTouchID = 99;
					turnLeft = false;
				}
				else if (Input.touches[i].fingerId == rightTouchID)
				{
					rightTouchID = 99;
					turnRight = false;
				}
			}
		}
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))	//左转
		{
			turnLeft = true;
		}
		else if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			turnLeft = false;
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))	//右转
		{
			turnRight = true;
		}
		else if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			turnRight = false;
		}
		
		forward = true;

		if (!turnLeft && !turnRight)
		{
			steerInput = 0;
		}
		else if (turnLeft&&!turnRight)
		{
			steerInput = -1;
		}
		else if (!turnLeft&&turnRight)
		{
			steerInput = 1;
		}
		else if (turnLeft&&turnRight)
		{
			// With both directions held the car reverses or brakes, and steerInput keeps whatever
			// value it had on the previous frame.
			forward = false;
		}
	}

	//前方障碍物球体检测
	//并且转向避开障碍物
	private void CheckFront()
	{
		avoidTurnLeft = false;
		avoidTurnRight = false;
		isAvoidObstacles = false;

		// The cap is reset to 60 on every probe and drops to 30 only while something outside the
		// ignored tags lies within 30 units ahead. Unlike AICarControl.CheckFront, Road is not
		// ignored here.
		simpleCarController.maxSpeed = 60;
		
		if (Physics.SphereCast(checkFrontPoint.position, 2, checkFrontPoint.forward, out hit , 30, layer))
		{
			switch (hit.collider.tag)
			{
				case "Lawn":
				case "Desert":
				case "Mountain":	//碰撞到草地 沙地 山 不进行避让
					break;
				default:
					//海螺球计算
					Vector3 d = Vector3.zero;
					Vector3 m = hit.point - checkFrontPoint.position;
					Vector3 n = hit.normal;
					d = Vector3.Reflect(m, n);
					d.y = 0;
					Vector3 l = Vector3.Cross(m, d);
					
					if (l.y >= 0)
					{
						avoidTurnRight = true;
					}
					else if (l.y < 0)
					{
						avoidTurnLeft = true;
					}
					
					isAvoidObstacles = true;
					simpleCarController.maxSpeed = 30;
					break;
			}
		}
	}
}
