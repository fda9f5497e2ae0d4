/*
 * Physics side of a car. Control scripts call Drive each frame with a forward flag and a steer
 * value (they send -1, 0 or 1), and Drive only stores the torque, the brake flag and the steer
 * input. FixedUpdate then measures forward speed, pushes the body down, eases the steer angle
 * toward a speed-limited target, and writes torque, brakes and steer to each axle's WheelColliders
 * and Wheel components. Update watches for the car being stuck or upside down: AutoBackUp forces
 * two seconds of reverse and AutoRollover applies a growing roll torque. BeDestroy stops driving
 * and holds the driven wheels braked.
 */
using System;
using UnityEngine;

/// <summary>
/// One axle's pair of wheels. The steering flag makes UpdateWheels write the steer angle, and the
/// motor flag makes it write torque and brakes.
/// </summary>
[System.Serializable]
public class AxleInfo
{
    public Wheel leftWheel;
    public Wheel rightWheel;
    public bool motor; // is this wheel attached to motor?
    public bool steering; // does this wheel apply steer angle?
}

public class SimpleCarController : MonoBehaviour
{
    private Transform myTransform;//物体的Transform

    private Rigidbody myRigidbody;//物体的刚体组件

	/// <summary>
	/// Torque Drive applies. It equals maxMotorTorque normally and three times that between
	/// StartTurbo and StopTurbo.
	/// </summary>
	public float CurrentMotorTorque { get; set; }//当前扭矩

    public float CurrentSpeed { get; set; }//当前速度

    public float CurrentSteerAngle { get; private set; }//当前转向角度

	public float SpeedFactor { get; private set; }//速度比例

    [SerializeField]private AxleInfo[] axleInfos;//车轮轮轴信息

    [SerializeField] private float maxMotorTorque;//最大马达扭矩

	/// <summary>
	/// Applied each physics step as a constant downward world-space force; it also sets how fast
	/// the self-righting torque grows in AutoRollover.
	/// </summary>
	[SerializeField]private int downForce = 45000;//下压力

    /// <summary>
    /// The steering cap reached at speed 11.11 and above. At a standstill or in reverse the cap is
    /// 28 degrees whatever this is set to.
    /// </summary>
    [SerializeField] public float maxSteerAngle = 28;//最大转向角度

    [SerializeField] private float steeringResponseSpeed = 200;//转向速度

    /// <summary>
    /// Fraction of the steering cap left at full speed. curvedSpeedFactor blends the scale from 1
    /// down to this value.
    /// </summary>
    [SerializeField] [Range(0, 1)] private float maxSpeedSteerAngle = 0.23f;//高速时汽车的转向角度比例

    [Range(0f, 0.5f)]
    [SerializeField] private float maxSpeedSteerResponse = 0.5f;//高速时汽车的转向速度比例

	/// <summary>
	/// Written each second by AICarControl and on obstacle hits. Drive applies half reverse torque
	/// when speed is at or above it.
	/// </summary>
	[SerializeField] public float maxSpeed = 60;//汽车的最大速度

    [SerializeField] private float antiRoll = 5000;//增加稳定性的防滚装置

    [SerializeField] private Vector3 centerOfMass = new Vector3(0, 0, 0.5f);//质心位置
    
    private float currentSteerSpeed;//当前转向速度

    private float minSteerAngleDifference;//最小转向角度
    
    private float steerAngleRadio;//速度和转弯角度的比值
    
    private float currentMaxAngle;//当前最大的转弯角度

    private float curvedSpeedFactor;//加速度的变化

    private bool reversing;//是否倒车

    private float maxReversingSpeed;//倒车时的最大速度

    private bool beDestroy;//是否被销毁

	[SerializeField]private TurboEffect turboEffect;//特效分发

    #region 用于驱动的变量
    
    private float motor;//使用时的扭矩
    
    private float steerInput;//转向输入
    
    private bool isBraking;//是否刹车
    
    #endregion

    #region 车辆自动回正转向的参数和方法

    private float cantForwardTime;//车辆卡了时间
    /// <summary>
    /// While true, Drive reverses whatever the input. AutoBackUp sets it after one second stuck,
    /// and StopAutoBackUp clears it two seconds later.
    /// </summary>
    [SerializeField]private bool autoBackUp;//车辆自动回正

    private float rolloverTime;//回正时间
    [SerializeField]private float rolloverForce;//回正时的力
    private bool autoRollover;
    private float nowRolloverAngle;//当前的倾斜度

    #endregion

    private void Start()
    {
        CurrentMotorTorque = maxMotorTorque;

        beDestroy = false;

        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();

        // 设置质心位置
        myRigidbody.centerOfMass = centerOfMass;
    }

    private void FixedUpdate()
    {
		// Speed values come first because the steer cap and steer rate below depend on this step's
		// speed.
		CalculateSpeedValues();
		AddDownForce();

        CalculateCurrentSteer();//计算当前转弯角度
        UpdateWheels();//更新轮子
    }

    private void Update ()
    {
        if (!beDestroy)
        {
            AutoBackUp();
            AutoRollover();
        }
    }

	//添加下压力减缓行驶时的震动
	private void AddDownForce()
	{
		myRigidbody.AddForce(new Vector3(0, -downForce, 0));
	}

	//驱动
	public void Drive(bool forward, float steerInput)
	{
		// Only stores motor, isBraking and steerInput; FixedUpdate applies them to the wheels on
		// the next physics step.
		if (!beDestroy)
		{
			//ai或玩家前进
			if (forward && !autoBackUp)
			{
				//最大速度限制
				if (CurrentSpeed < maxSpeed)
				{
					motor = CurrentMotorTorque; 
				}
				else
				{
					// At or above the cap the car gets half reverse torque, so its speed swings
					// around maxSpeed instead of settling exactly on it.
					motor = -CurrentMotorTorque * 0.5f;
				}
			}
			//后退和自动回正
			else
			{
				forward = false;
				
				if (CurrentSpeed > -20)
				{
					// Reverse torque until the car is moving backward faster than 20, then it
					// coasts.
					motor = -CurrentMotorTorque;
				}
				else
				{
					motor = 0;
				}
			}
			
			//刹车
			if (CurrentSpeed > 1)
			{
				if (!forward)
				{
					isBraking = true;
				}
				else
				{
					isBraking = false;
				}
			}
			else if (CurrentSpeed < -1)
			{
				if (!forward)
				{
					isBraking = false;
				}
				else
				{
					isBraking = true;
				}
			}
			else
			{
				isBraking = false;
			}
			
			this.steerInput = steerInput;
		}
		else
		{
			motor = 0;
			this.steerInput = 0;
		}
	}
    
    //计算当前应转弯的角度
    private void CalculateCurrentSteer()
    {
        //当前转向速度，速度越大转向越慢
        currentSteerSpeed = Mathf.Lerp(steeringResponseSpeed, steeringResponseSpeed * maxSpeedSteerResponse, curvedSpeedFactor);
        
        //因为速度对角度的影响，28度减去最大角度得到角度差
        minSteerAngleDifference = 28 - maxSteerAngle;

        //将速度和旋转角度建立联系，这样转向的时候就知道减去多少角度
        //在11.11的线性状态下，速度每增加1，角度值需要减去minSteerAngleDifference/11.11
        steerAngleRadio = minSteerAngleDifference / 11.11f;
        
        //根据速度求出要减去的角度值，减去多过则为最小角度，小于0则为0
        float minCurrentMaxAngle = steerAngleRadio * CurrentSpeed;
        // Worked: with maxSteerAngle 20, the difference is 8 and the ratio is 0.72 per speed unit.
        // At speed 5 the reduction is 3.6, giving 24.4; at speed 20 the reduction of 14.4 is
        // clamped to 8, giving 20. A negative speed clamps the reduction to 0, so reversing keeps
        // 28. With the default of 28 the angle stays at 28.
        minCurrentMaxAngle = minCurrentMaxAngle > minSteerAngleDifference ? minSteerAngleDifference:
                             minCurrentMaxAngle < 0 ? 0:
                                                      minCurrentMaxAngle;
        //28度减去需要减去的准确角度得到最终角度
        minCurrentMaxAngle = 28 - minCurrentMaxAngle;



        // The cap is then scaled down with speed. At curvedSpeedFactor 0.75 and a ratio of 0.23,
        // 24.4 becomes 24.4*(1-0.75*0.77), about 10.3.
        currentMaxAngle = Mathf.Lerp(minCurrentMaxAngle, minCurrentMaxAngle * maxSpeedSteerAngle, curvedSpeedFactor);

        //无转弯输入时，增加回正速度
        if (steerInput==0)
        {
            currentSteerSpeed *= 2;
        }
        //向相反方向转弯时，增加转弯速度
        if (Mathf.Sign(steerInput)!=Mathf.Sign(CurrentSteerAngle))
        {
            // Mathf.Sign(0) is 1, so with no input and a negative angle both multipliers apply
            // (x8), while a positive angle gets only x2. At 200 degrees per second and a
            // fixedDeltaTime of 0.02, the angle moves 4 degrees per step.
            currentSteerSpeed *= 4;
        }
        
        //求出当前实际转弯角度
        CurrentSteerAngle = Mathf.MoveTowards(CurrentSteerAngle, steerInput*currentMaxAngle, Time.fixedDeltaTime*currentSteerSpeed);
    }

    //更新轮子
    private void UpdateWheels()
    {
        foreach (AxleInfo axleInfo in axleInfos)
        {
            //可转弯则更新轮子的转向
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.wheelCollider.steerAngle = CurrentSteerAngle;
                axleInfo.rightWheel.wheelCollider.steerAngle = CurrentSteerAngle;
            }
            //可驱动则更新轮子的动力和刹车
            if (axleInfo.motor)
            {
                //未销毁时
                if (!beDestroy)
                {
                    //未刹车
                    if (!isBraking)
                    {
                        axleInfo.leftWheel.wheelCollider.brakeTorque = 0;
                        axleInfo.rightWheel.wheelCollider.brakeTorque = 0;

                        axleInfo.leftWheel.wheelCollider.motorTorque = motor;
                        axleInfo.rightWheel.wheelCollider.motorTorque = motor;
                    }
                    //刹车
                    else
                    {
                        // While braking, motorTorque is not written, so it keeps the last value
                        // set.
                        axleInfo.leftWheel.wheelCollider.brakeTorque = 3000;
                        axleInfo.rightWheel.wheelCollider.brakeTorque = 3000;
                    }
                }
                else
                {
                    axleInfo.leftWheel.wheelCollider.brakeTorque = 3000;
                    axleInfo.rightWheel.wheelCollider.brakeTorque = 3000;
                }
            }
            //视觉上更新轮子
            axleInfo.leftWheel.UpdateWheel(isBraking, CurrentSpeed, CurrentSteerAngle);
            axleInfo.rightWheel.UpdateWheel(isBraking, CurrentSpeed, CurrentSteerAngle);
        }
    }

    //防滚转扭矩 增加过弯稳定性，使汽车不至于倾覆
    private void AntiRollBar(AxleInfo axleInfo)
	{
		WheelHit wheelHit;

		float leftTravel = 1;
		float rightTravel = 1;
		
		bool groundLeft = axleInfo.leftWheel.wheelCollider.GetGroundHit(out wheelHit);
		if (groundLeft)
		{
			// Fraction of suspension extended, from the wheel to the ground point, minus the
			// radius. An airborne wheel counts as fully extended (1).
			leftTravel = (-axleInfo.leftWheel.transform.InverseTransformPoint(wheelHit.point).y - axleInfo.leftWheel.wheelCollider.radius) / axleInfo.leftWheel.wheelCollider.suspensionDistance;
		}
		
		bool groundRight = axleInfo.rightWheel.wheelCollider.GetGroundHit(out wheelHit);
		if (groundRight)
		{
			rightTravel = (-axleInfo.rightWheel.transform.InverseTransformPoint(wheelHit.point).y - axleInfo.rightWheel.wheelCollider.radius) / axleInfo.rightWheel.wheelCollider.suspensionDistance;
		}
		
		// Example: left 0.8 and right 0.4 with antiRoll 5000 give 2000; the left wheel is pushed
		// down by 2000 and the right one up by 2000, resisting the roll.
		float antiRollForce = (leftTravel - rightTravel) * antiRoll;

		if (groundLeft)
		{
			rigidbody.AddForceAtPosition(axleInfo.leftWheel.transform.up * -antiRollForce,
				axleInfo.leftWheel.transform.position);
		}

		if (groundRight)
		{
			rigidbody.AddForceAtPosition(axleInfo.rightWheel.transform.up * antiRollForce,
				axleInfo.rightWheel.transform.position);
		}
	}
    
    //改变加速度变化的值
    private float CurveFactor(float factor)
    {
        // Ease-out curve: 0.5 maps to 0.75, and 0 and 1 map to themselves.
        return 1 - (1-factor)*(1-factor);
    }
    
    //计算当前汽车速度
    private void CalculateSpeedValues()
    {
        CurrentSpeed = myTransform.InverseTransformDirection(myRigidbody.velocity).z;
        // Absolute forward speed as a 0..1 share of the cap. For example, 30 out of 60 gives 0.5.
        SpeedFactor = Mathf.InverseLerp(0, reversing? maxReversingSpeed : maxSpeed, CurrentSpeed<0 ? -CurrentSpeed : CurrentSpeed);
        curvedSpeedFactor = reversing ? 0 : CurveFactor(SpeedFactor);
    }
    
    //发生碰撞，车辆被卡住等时自动回正
    private void AutoBackUp()
    {
        if (!autoBackUp)
        {
            // Time accumulates only while speed stays within ±1, and any faster frame resets it.
            if (CurrentSpeed<1&&CurrentSpeed>-1)
            {
                cantForwardTime += Time.deltaTime;
            }
            else
            {
                cantForwardTime = 0;
            }

            if (cantForwardTime>1)
            {
                cantForwardTime = 0;
                autoBackUp = true;

                if (!IsInvoking("StopAutoBackUp"))
                {
                    // The IsInvoking guard keeps a single pending StopAutoBackUp call.
                    Invoke("StopAutoBackUp", 2);
                }
            }
        }
    }
    
    //自动回正
    private void AutoRollover()
    {
        // Tilt from upright: 0 when level, 180 when upside down. Above 90 counts as overturned.
        nowRolloverAngle = Vector3.Angle(Vector3.down, -myTransform.up);
        
        if (!autoRollover)
        {
            if (nowRolloverAngle>90)
            {
                rolloverTime += Time.deltaTime;
            }
            else
            {
                rolloverTime = 0;
            }
            
            if (rolloverTime>3)
            {
                autoRollover = true;
                // Starts from zero and then grows by downForce*4 per second (180000 per second at
                // the default downForce), so the torque builds until the car turns past 90
                // degrees.
                rolloverForce = 0;
            }
        }
        else
        {
            Vector3 a = myTransform.InverseTransformDirection(Vector3.down);
            
            rolloverForce += Time.deltaTime * downForce * 4;
            
            // The side the world's down direction falls on in local x picks the roll direction.
            if (a.x >= 0)
            {
                myRigidbody.AddRelativeTorque(0, 0, (rolloverForce), ForceMode.Force);
            }
            else if (a.x < 0)
            {
                myRigidbody.AddRelativeTorque(0, 0, (-rolloverForce), ForceMode.Force);
            }
            
            if (nowRolloverAngle<90)
            {
                autoRollover = false;
            }
        }
    }
    
    //停止回正状态
    private void StopAutoBackUp()
    {
        autoBackUp = false;
    }
    
    //被击爆
    public void BeDestroy()
    {
        // From here on Drive zeroes torque and steer, the driven wheels hold 3000 brake torque,
        // and self-recovery stops.
        beDestroy = true;
        
        //停止轮子的效果
        foreach (AxleInfo axleInfo in axleInfos)
        {
            axleInfo.leftWheel.BeDestroy();
            axleInfo.rightWheel.BeDestroy();
        }
    }

    //启动火箭
    public void StartTurbo()
    {
        // maxMotorTorque/500*1000 equals twice maxMotorTorque, so the total is three times as
        // much: 500 becomes 1500. The new value takes effect at the next Drive call.
        CurrentMotorTorque = maxMotorTorque / 500 * 1000 + maxMotorTorque;
        turboEffect.Play();
    }

    //停止火箭
    public void StopTurbo()
    {
        CurrentMotorTorque = maxMotorTorque;
        turboEffect.Stop();
    }
}
