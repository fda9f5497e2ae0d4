/*
 * Drives a shrinking zone. A car entering its trigger gets PoisonStop, and a car leaving gets
 * PoisonStart unless it is flagged beDestroy. SetPosionGasPosition places the zone and prepares
 * the material before Active starts it. On each FixedUpdate while active, the zone shrinks from
 * maxSize toward minSize, drifts toward a target picked every 180 seconds, animates its textures
 * and keeps safePoint on its centre. Pause freezes it, and Reset hides it and restores the
 * first-target flag.
 */
using UnityEngine;

public class PoisonGas : MonoBehaviour {
	[SerializeField]
	float maxSize = 25;
	float minSize = 1;
	[SerializeField]
	SafePoint safePoint;
	[SerializeField]
	Vector3 centerPosition;
	Transform myTransform;
	float nowSize;
	[SerializeField]
	Vector2 moveRangeX;
	[SerializeField]
	Vector2 moveRangeY;
	[SerializeField]
	float moveSpeed = 1;
	[SerializeField]
	Vector3 targetPosition;
	[SerializeField]
	float toMinimumSizeUsedTime_Minute;
	float reduceSpeedPerSecond;
	bool active;
	/// <summary>
	/// Stays true until the first ChangeCenterPoint call, so picking the initial target does not
	/// broadcast a safety-point change.
	/// </summary>
	bool once = true;

	#region MATERIAL
	[SerializeField]
	Material myMaterial;
	[SerializeField]
	float textureScale;
	float textureScaleRate;
	Vector2 scaleVector2;
	Vector2 offsetVector2;
	[SerializeField]
	Vector2 offsetVector2Speed;
	[SerializeField]
	Renderer wuRenderer;
	[SerializeField]
	Renderer wu2Renderer;
	[SerializeField]
	float wu2Speed;
	Vector2 wu2OffsetVector2;
	#endregion

	public void SetPosionGasPosition(Vector3 position){
		myTransform = transform;

		#region MATERIAL
		myMaterial.mainTextureScale = new Vector2 (textureScale, textureScale);
		// Texture tiling tracks size. With textureScale 50 and maxSize 25 the rate is 2, so at
		// nowSize 10 the tiling is 20.
		textureScaleRate = textureScale / maxSize;
		#endregion

		position.y = 10;
        // The offset comes from MyRandom with maxSize*100-200 (2300 for the default 25). The x and
        // z are then clamped into moveRangeX and moveRangeY.
        position = MyRandom.SpheresSideRandomPoint2D(maxSize * 100 - 200) + position;
        position.x = position.x < moveRangeX.x ? moveRangeX.x : position.x > moveRangeX.y ? moveRangeX.y : position.x;
        position.z = position.z < moveRangeY.x ? moveRangeY.x : position.z > moveRangeY.y ? moveRangeY.y : position.z;
        myTransform.position = position;
	}

	public void Pause(){
		active = false;
	}

	public void Active(){
		myTransform = transform;
		active = true;
		gameObject.SetActive (true);
		Invoke ("ShowRenderer", 1);
		nowSize = maxSize;
		// With maxSize 25, minSize 1 and 4 minutes, the rate is 24/240 = 0.1 size per second. At 0
		// minutes the float division gives infinity, and the first step clamps straight to
		// minSize.
		reduceSpeedPerSecond = (maxSize - minSize) / (toMinimumSizeUsedTime_Minute * 60);
		// Picks a target at once and again every 180 seconds. Reset cancels this repeat, so a
		// later Active does not stack a second one.
		InvokeRepeating ("ChangeCenterPoint", 0, 180);
	}

	public void Reset(){
		gameObject.SetActive (false);
		HideRenderer ();
		once = true;
		active = false;
		CancelInvoke ("ChangeCenterPoint");
	}

	void FixedUpdate(){
		if(active){

			// Inside FixedUpdate, Time.deltaTime is the fixed step, so shrinking follows physics
			// time.
			nowSize -= reduceSpeedPerSecond * Time.deltaTime;
			nowSize = nowSize < minSize ? minSize : nowSize;
			myTransform.localScale = new Vector3 (nowSize, 1, nowSize);

			Move ();
            MaterialScale();
            MaterialOffset();
            RotateWu();
            SafePointFollowPoisonGas();
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.attachedRigidbody != null) {
			Car otherCar = other.attachedRigidbody.GetComponent<Car> ();
			otherCar.PoisonStop ();
		}
	}

	void OnTriggerExit(Collider other){
		if (other.attachedRigidbody == null)
			return;
		Car otherCar = other.attachedRigidbody.GetComponent<Car> ();
		if (!otherCar.beDestroy) {
            otherCar.PoisonStart();
		}
	}

	void ChangeCenterPoint(){
		targetPosition = centerPosition + MyRandom.BetweenTwoCubesRandomPoint2D ((int)(moveRangeX.x * 0.5f), (int)(moveRangeX.y * 0.5f));
		if (!once) {
			SendBroadcast (GameBroadcastEventType.TheSafetyPointChange, string.Empty);
		} else {
			once = false;
		}
	}

	void SendBroadcast(GameBroadcastEventType gameBroadcastEventType, string who){
		GameObject bs = GameObject.FindWithTag ("BroadcastSystem");
		if (bs) {
			bs.GetComponent<BroadcastSystem> ().AddNewBroadcastMessage (gameBroadcastEventType, who);
		}
	}

	void Move(){
		Vector3 normalVector3 = (targetPosition - myTransform.position).normalized;
		normalVector3.y = 0;
		// Movement stops once within 1 unit of the target.
		if ((targetPosition - myTransform.position).sqrMagnitude > 1)
			myTransform.Translate (normalVector3 * moveSpeed * Time.deltaTime);
	}

	void SafePointFollowPoisonGas(){
		Vector3 unvisiblePostion = myTransform.position;
		// safePoint sits at the zone's centre, at height 1.5.
		unvisiblePostion.y = 1.5f;
		safePoint.transform.position = unvisiblePostion;
	}

	void MaterialScale(){
		// Texture scaling, scrolling and the second renderer's scroll all freeze once the zone
		// reaches minSize.
		if (nowSize != minSize) {
			scaleVector2.x = textureScaleRate * nowSize;
			scaleVector2.y = textureScaleRate * nowSize;
			myMaterial.mainTextureScale = scaleVector2;
		}
	}

	void MaterialOffset(){
		if (nowSize != minSize) {
			offsetVector2.x += Time.deltaTime * offsetVector2Speed.x;
			offsetVector2.y += Time.deltaTime * offsetVector2Speed.y;
			// Each offset wraps back to 0 after passing 1.
			offsetVector2.x = offsetVector2.x > 1 ? 0 : offsetVector2.x;
			offsetVector2.y = offsetVector2.y > 1 ? 0 : offsetVector2.y;
			myMaterial.mainTextureOffset = offsetVector2;
		}
	}

	void RotateWu(){
		if (nowSize != minSize) {
			wu2OffsetVector2.x += Time.deltaTime * wu2Speed;
			wu2OffsetVector2.x = wu2OffsetVector2.x > 1 ? 0 : wu2OffsetVector2.x;
			wu2Renderer.material.mainTextureOffset = wu2OffsetVector2;
		}
	}

	void ShowRenderer(){
		wuRenderer.enabled = true;
		wu2Renderer.enabled = true;
	}

	void HideRenderer(){
		wuRenderer.enabled = false;
		wu2Renderer.enabled = false;
	}
}
