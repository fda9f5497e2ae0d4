/*
 * Drives a computer car toward the object tagged GameCamera. Three timed loops set flags, and
 * Update turns those flags into a steer value for SimpleCarController.Drive. CalculateAngle picks
 * left or right from the target's bearing. CalculateDistance sets the speed cap from the distance
 * to the target. CheckFront sphere-casts ahead; on a hit with anything not in its ignored tags, it
 * sets avoidance flags that take priority over chasing and cuts the cap to 30. Forward is set true
 * on every frame, so this car never asks for reverse.
 */
using UnityEngine;
 
public class AICarControl : MonoBehaviour {
	
	private SimpleCarController simpleCarController;//汽车主控制脚本
	private float steerInput;//汽车转向输入
	private bool turnLeft;//左转
	private bool turnRight;//右转

	private Transform myTransform;//汽车Transform
	public Transform target;//追赶目标
	/// <summary>
	/// Delay before the next CalculateAngle run: 0 while the target is more than 20 degrees off the
	/// heading, otherwise maxReactionTime, which Start picks once between 0 and 0.5 s.
	/// </summary>
	private float reactionTime;//汽车ai反应时间
	private float maxReactionTime;//最大反应时间

	private bool forward;//汽车是否前进

	[SerializeField]private LayerMask layer = 2049;//需要检测的obstacle层

	private Transform checkFrontPoint;//汽车检测射线点物体上的点
	
	private bool isAvoidObstacles;//是否在避开障碍物

	private bool avoidTurnLeft;//避开障碍物左转
	private bool avoidTurnRight;//避开障碍物右转
	
	private RaycastHit hit;//射线碰撞点

	void Start () {
		myTransform = transform;
		simpleCarController = this.GetComponent<SimpleCarController>();

		target = GameObject.FindWithTag("GameCamera").transform;
		checkFrontPoint = GetComponent<Car>().checkFrontPoint;
		
		maxReactionTime = UnityEngine.Random.Range(0, 0.5f);
		reactionTime = 0;

		// CalculateAngle reschedules itself at its end, so this single call starts a loop for the
		// object's life. The distance check runs each second and the obstacle probe every 0.1 s.
		Invoke("CalculateAngle", reactionTime);
		
		InvokeRepeating("CalculateDistance", 1, 1);
		InvokeRepeating("CheckFront", 0.1f, 0.1f);
	}

	void Update () {
		Steer();
		simpleCarController.Drive(forward, steerInput);
	}
	
	//驱动车辆方向
	private void Steer()
	{
		forward = true;
		
		//障碍物情况的转向处理
		if (isAvoidObstacles)
		{
			//直走
			if (!avoidTurnLeft && !avoidTurnRight)
			{
				// CheckFront sets at most one avoidance flag per probe, and while it is avoiding,
				// these flags replace the chase flags from CalculateAngle.
				steerInput = 0;
			}
			else if (avoidTurnLeft&&!avoidTurnRight)	//左转
			{
				steerInput = -1;
			}
			else if (!avoidTurnLeft && avoidTurnRight)	//右转
			{
				steerInput = 1;
			}
		}
		//正常行驶的转向处理
		else
		{
			if (!turnLeft && !turnRight)
			{
				steerInput = 0;
			}
			else if (turnLeft && !turnRight)
			{
				steerInput = -1;
			}
			else if (!turnLeft && turnRight)
			{
				steerInput = 1;
			}
		}
	}

	//计算AI汽车应该左转还是右转
	private void CalculateAngle()
	{
		//假设默认直走
		turnLeft = false;
		turnRight = false;
		
		if (target)
		{
			//目标是否在左边
			bool isTargetLeft = false;
			//计算当前朝向和目标朝向的夹角
			float angle = Vector3.Angle(myTransform.forward, target.position - myTransform.position);
			
			//计算目标位置是在汽车的左边还是右边
			if (myTransform.InverseTransformPoint(target.position).x < 0)
			{
				isTargetLeft = true;
			}
			else
			{
				isTargetLeft = false;
			}
			
			//大于20度则进行转向
			if (angle > 20)
			{
				// Worked case: a target at local x = -4 and 35 degrees off the heading sets
				// turnLeft, so Steer sends -1 and the next angle check is scheduled with no delay.
				reactionTime = 0;
				if (isTargetLeft)
				{
					turnLeft = true;
				}
				else
				{
					turnRight = true;
				}
			}
			//小于20度汽车保持反应时间维持之前的方向
			else
			{
				reactionTime = maxReactionTime;
				turnLeft = false;
				turnRight = false;				
			}
		}
		
		Invoke("CalculateAngle", reactionTime);
	}
	
	//计算追赶时和靠近目标时的车速
	private void CalculateDistance()
	{
		if (!isAvoidObstacles&&target)
		{
			// Squared length against 50*50 avoids a square root. Beyond 50 units the cap is 90,
			// nearer it is 60. The check is skipped while avoiding, so the 30 set by CheckFront
			// holds until a check runs with no obstacle.
			if ((target.position-myTransform.position).sqrMagnitude > 50 * 50)
			{
				simpleCarController.maxSpeed = 90;
			}
			else
			{
				simpleCarController.maxSpeed = 60;
			}
		}
	}
	
	//前方障碍物半径为2球体检测
	//并且转向避开障碍物
	private void CheckFront()
	{
		// Flags are cleared on every probe, so avoidance lasts only while the sphere cast keeps
		// hitting something.
		avoidTurnLeft = false;
		avoidTurnRight = false;
		isAvoidObstacles = false;
		
		if (Physics.SphereCast(checkFrontPoint.position, 2, checkFrontPoint.forward, out hit , 30, layer))
		{
			switch (hit.collider.tag)
			{
				case "Lawn":
				case "Desert":
				case "Mountain":
				case "Road":	//碰撞到草地 沙地 山 不进行避让
				case "QiPaoTrigger":
					break;
				default:
					//海螺球计算
					Vector3 d = Vector3.zero;
					// m runs from the probe point to the hit. Reflecting m off the surface and
					// flattening it gives d, and the sign of Cross(m, d).y shows which side of m
					// the bounce lies on, seen from above. Example: m=(0,0,10) and d=(5,0,-5) give
					// y = 10*5 = 50, so the car turns right; a bounce toward -x gives a negative y
					// and a left turn.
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
