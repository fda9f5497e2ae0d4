/*
 * Handles one wheel's visuals and effects for a car whose SimpleCarController sits on the root
 * object. SimpleCarController calls UpdateWheel every physics step, which updates the skid state
 * and stores the brake flag. Update then, while the wheel is on screen, raycasts down to place the
 * wheel model and classify the surface. It also starts or stops the skid trail and looping brake
 * sound, and swaps the surface trail when the ground type changes. Visibility is checked once per
 * second; while off screen the raycast is skipped and trails and sound are removed.
 */
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class Wheel : MonoBehaviour
{

    private const int OnSky = -1;
    private const int OnRoad = 0;
    private const int OnLawn = 1;
    private const int OnDesert = 2;
	
    public WheelCollider wheelCollider;
	public Transform wheelModel;//轮胎模型

	public AudioClip brakeSound;//刹车声音
    private AudioSource brake_AudioSource;
	
    [SerializeField]private GameObject wheelTrail_Prefab;//轨迹物体预设
    private GameObject wheelTrail;//轨迹物体
    private bool isSkid;//是否打滑

    private Transform myTransform;//轮胎Transform

    private Camera mainCam;//轮胎最终绘制的摄像机

	private SimpleCarController simpleCarController;//汽车主控制脚本

	private Rigidbody myRigidbody;//汽车刚体

	public bool isGrounded=false;//是否在地面

	[SerializeField]private GameObject desertTrail_Prefab;//沙地轨迹预设
	[SerializeField]private GameObject lawnTrail_Prefab;//草地轨迹预设

	[SerializeField]private GameObject nowTrail = null;//当前地面轨迹预设

	private bool visible = true;//是否在可视区域

    private int OnWhat = OnSky;//车轮当前所在的地面
    private int OnWhat_Old = OnSky;//车轮上一次所在的地面

	private bool isBrake;//是否刹车

	private float rayLength;//射线长度
	private RaycastHit hit;//射线碰撞点
	private float suspensionDistance;//悬挂距离

	private WheelHit wHit;//碰撞轮框点

	private Rect screenRect = new Rect(0,0,Screen.width, Screen.height);//屏幕矩形

	private float skidActiveTime;//打滑开始时间
	
	void Awake ()
	{
		myTransform = transform;
		// Expects SimpleCarController on the root object of the hierarchy.
		simpleCarController = myTransform.root.GetComponent<SimpleCarController>();
		
		myRigidbody = simpleCarController.rigidbody;
		mainCam = Camera.main;

		screenRect = new Rect(0, 0, Screen.width, Screen.height);

		// Visibility is first checked after one second, so until then visible stays true.
		InvokeRepeating("CheckVisible", 1, 1);
		
		// Reach from the wheel transform to the lowest point the tyre can touch. For example,
		// radius 0.4, suspension 0.3 and center.y 0 give 0.7.
		rayLength = wheelCollider.radius + wheelCollider.suspensionDistance - wheelCollider.center.y;
	}

	//更新轮子的状态
	public void UpdateWheel(bool isBrake, float currentVelocity, float currentSteerAngle)
	{
		WheelSkid(currentVelocity, currentSteerAngle);
		this.isBrake = isBrake;
	}
	
	void Update ()
	{
		if (visible)
		{
			SuspensionDistance();

			//视觉上更新轮子
			if (wheelModel)
			{
				UpdateWheelModel();
			}
		}

		WheelEffect(isBrake);

		Trail();
	}
	
	//检测是否在视野
	void CheckVisible()
	{
		// Contains looks at the x and y of the screen point only.
		Vector3 p = mainCam.WorldToScreenPoint(myTransform.position);

		//在视野外
		if (!screenRect.Contains(p))
		{
			visible = false;
		}
		else
		{
			visible = true;
		}
	}

	//轮胎模型更新
	void UpdateWheelModel()
	{
		if(isGrounded)
		{
			// Grounded: the model sits the hit distance minus the radius below the wheel along
			// world down, so the tyre rests on the surface.
			wheelModel.position = myTransform.position - new Vector3(0,suspensionDistance-wheelCollider.radius,0);
		}
		else
		{
			wheelModel.position = myTransform.position - new Vector3(0, wheelCollider.radius - wheelCollider.suspensionDistance - wheelCollider.center.y, 0);
		}
	}

	//车轮悬挂距离
	void SuspensionDistance()
	{
		if (Physics.Raycast(myTransform.position, -myTransform.up, out hit, rayLength))
		{
			isGrounded = true;
			suspensionDistance = hit.distance;
			
			// A ground tag outside these five leaves OnWhat unchanged from the previous frame.
			if (hit.collider.CompareTag("Road"))
			{
				OnWhat = OnRoad;
			}
			else if (hit.collider.CompareTag("Lawn") || hit.collider.CompareTag("Mountain"))
			{
				OnWhat = OnLawn;
			}
			else if (hit.collider.CompareTag("Desert") || hit.collider.CompareTag("Sandbeach"))
			{
				OnWhat = OnDesert;
			}
		}
		else
		{
			isGrounded = false;

			OnWhat = OnSky;
		}
	}

    private void Trail()
    {
        if (visible)
        {
            // Only a change of surface replaces the trail. The old trail is detached and lives for
            // one more second, so it is not carried along with the wheel.
            if(OnWhat_Old != OnWhat)
            {
                OnWhat_Old = OnWhat;

                if(nowTrail)
                {
                    nowTrail.transform.parent = null;
                    Destroy(nowTrail, 1);
                }

                switch(OnWhat)
                {
                    case OnSky:
                    case OnRoad:
                        break;

                    case OnLawn:
                        if(lawnTrail_Prefab)
                        {
                            nowTrail = Instantiate(lawnTrail_Prefab, myTransform.position, Quaternion.Euler(lawnTrail_Prefab.transform.eulerAngles)) as GameObject;
                            nowTrail.transform.parent = myTransform;
                        }
                        break;

                    case OnDesert:
                        if(desertTrail_Prefab)
                        {
                            nowTrail = Instantiate(desertTrail_Prefab, myTransform.position, Quaternion.Euler(desertTrail_Prefab.transform.eulerAngles)) as GameObject;
                            nowTrail.transform.parent = myTransform;
                        }

                        break;
                }
            }
        }
        else
        {
            if(nowTrail)
            {
                nowTrail.transform.parent = null;
                Destroy(nowTrail, 1);
            }
            // Resetting to OnSky makes the current surface count as a change once the wheel is
            // visible again, which spawns a fresh trail.
            OnWhat_Old = OnSky;
        }
    }

    //判断车辆是否在地面
    void IsGrounded()
    {
        if (wheelCollider.isGrounded)
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    //车轮打滑处理
	void WheelSkid(float currentVelocity, float currentSteerAngle)
	{
		//判断是否在转向
		bool isSteer = (currentSteerAngle != 0 ? true : false);

		//判断速度是否一定速度以上
		bool isForward = (Mathf.Abs(currentVelocity) > 50 ? true : false);

		// A skid starts only at a speed above 50 with steering held for more than 0.25 s since the
		// last fast straight-line call. If the car reached that speed already steering, the
		// timestamp is older and the skid can start at once.
		if (isForward)
		{
			if (isSteer)
			{
				//在地面上且不在滑行，且转向时间0.25s以上
				if (isGrounded && !isSkid && Time.time - skidActiveTime > 0.25f)
				{
					isSkid = true;
				}
			}
			else
			{
				skidActiveTime = Time.time;
				isSkid = false;
			}
		}

		//打滑时
		if (isSkid)
		{
			//结束打滑减少出现异常情况
			if (Mathf.Abs(currentVelocity) < 30)
			{
				// Skid starts above 50 but ends only below 30, so it does not flicker near one
				// threshold.
				isSkid = false;
			}
			
			//结束打滑
			if (!isSteer)
			{
				isSkid = false;
			}
		}

		if (!isGrounded)
		{
			isSkid = false;
		}
	}

	//车轮效果处理
	void WheelEffect(bool isBrake)
	{
		if (visible)
		{
			//打滑或者刹车且在地面
			if (isBrake || isSkid)
			{
				// The trail and sound need braking or skidding, ground contact and visibility;
				// every other case removes both.
				if (isGrounded)
				{
					ShowWheelTrail();
					PlayBrakeSound();
				}
				else
				{
					BreakWheelTrail();
					StopBrakeSound();
				}
			}
			else
			{
				BreakWheelTrail();
				StopBrakeSound();
			}
		}
		else
		{
			BreakWheelTrail();
			StopBrakeSound();
		}
	}

	//显示车轮轨迹
	void ShowWheelTrail()
	{
		// Only one skid trail at a time; it follows the wheel as a child until BreakWheelTrail
		// releases it.
		if (wheelTrail_Prefab != null && wheelTrail == null)
		{
			wheelTrail = Instantiate(wheelTrail_Prefab, transform.position, transform.rotation) as GameObject;
			wheelTrail.transform.parent = transform;
		}
	}

	//移除车轮轨迹
	void BreakWheelTrail()
	{
		if (wheelTrail != null)
		{
			wheelTrail.transform.parent = null;
			// Left in the world for 10 s so the mark stays where it was laid. The cleared
			// reference lets the next skid spawn a new one.
			Destroy(wheelTrail, 10);
			wheelTrail = null;
		}
	}
	
	//播放刹车声音
	void PlayBrakeSound()
	{
		if (brakeSound && !brake_AudioSource)
		{
			brake_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(brakeSound, transform, 10, 0.05f, 1);
		}
	}

	//停止刹车声音
	void StopBrakeSound()
	{
		if (brake_AudioSource)
		{
			Destroy(brake_AudioSource.gameObject);
		}
	}

	//被击爆时的处理
	public void BeDestroy()
	{
		// Called from SimpleCarController.BeDestroy to end this wheel's current trail and brake
		// sound.
		BreakWheelTrail();
		StopBrakeSound();
 	}
}
