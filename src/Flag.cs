/*
 * Keeps an off-screen indicator for a world object. Each frame it measures the distance to the
 * object tagged GameCamera and checks whether the object's screen point lies inside the screen. It
 * shows the pooled FlagUI only when the object is within 300 units but off screen. While shown,
 * the indicator is rotated toward the object and placed on the screen border along that angle.
 * Initialize must run before Update, because it sets active and fetches the cameras, the UI and
 * the screen rect.
 */
using UnityEngine;

//地圖上的Flag, 用來顯示NGUI的FlagUI
public class Flag:MonoBehaviour
{
	[SerializeField]
	private FlagType flagType;
	[SerializeField]
	private Transform target;

	private FlagUI flagUI;
	private Transform flagUITransform;
	private Transform myTransform;

	//先計算點和螢幕中心的夾角角度, 用來判定要畫在哪個邊上
	private float nowAngle;

	//-----

	private Camera nguiCamera;
	private Camera mainCam;
	/// <summary>
	/// When set, the icon inside the arrow is turned back upright after the arrow is rotated.
	/// </summary>
	private bool needFixTextureAngle;
	private bool visible;

	/// <summary>
	/// These constants are the values used for state and oldState.
	/// </summary>
	private const int hide = 0;
	private const int show = 1;

	private bool active;
	private bool outRange;
	/// <summary>
	/// Holds outRange from the previous frame, so the show effect can play when the object comes
	/// into range.
	/// </summary>
	private bool oldOutRange;
	/// <summary>
	/// Set the first time the object is on screen, which switches the UI to the real flag sprite
	/// once.
	/// </summary>
	private bool discovered;
	private int state;
	private int oldState;
	private Camera gameCamera;
	/// <summary>
	/// Taken once in Initialize from the screen size at that moment.
	/// </summary>
	private Rect screenRect;

	public void Initialize(FlagType flagType, bool needFixTextureAngle, bool isHideRealFlag)
	{
		this.flagType = flagType;
		this.needFixTextureAngle = needFixTextureAngle;

		active = true;

		nguiCamera = GameObject.FindWithTag("NGUICamera").GetComponent<Camera>();

		flagUI = GameObject.FindWithTag("FlagUIManager").GetComponent<FlagUIManager>().InstantiateFlagUI(flagType, isHideRealFlag);
		flagUITransform = flagUI.transform;

		mainCam = Camera.main;
		target = GameObject.FindWithTag("GameCamera").transform;
		myTransform = transform;

		// The UI starts hidden; CheckState shows it.
		flagUITransform.gameObject.SetActive(false);

		outRange = true;
		oldOutRange = true;
		state = hide;
		oldState = state;
		discovered = false;
		visible = false;

		gameCamera = Camera.main;

		screenRect = new Rect(0, 0, Screen.width, Screen.height);
	}

	private void Update()
	{
		if(active)
		{
			// CheckDistance and CheckVisible must run before CheckState, which derives state from
			// their results.
			CheckDistance();
			CheckVisible();
			CheckState();

			if(!visible && state == show)
			{
				LookAtTarget();
				MoveAlongBorder(nowAngle);

				if(needFixTextureAngle)
					FixTextureAngle();
			}
		}
	}

	private void CheckVisible()
	{
		Vector3 screenPoint = mainCam.WorldToScreenPoint(myTransform.position);

		// Only the x and y of the screen point are compared with the rect.
		if(!screenRect.Contains(screenPoint))
			visible = false;
		else
		{
			visible = true;

			if(!discovered)
			{
				discovered = true;
				flagUI.ShowRealFlag();
			}
		}
	}

	private void CheckDistance()
	{
		if(target)
		{
			// The squared distance is compared with 300², so no square root is needed.
			if((target.position - myTransform.position).sqrMagnitude > 90000)
				outRange = true;	//Distance > 300
			else
				outRange = false;	//Distance <= 300
		}
	}

	private void CheckState()
	{
		if(GameManager.gameState != GameState.End)
		{
			// The indicator is hidden when out of range or on screen, and shown otherwise. The pop
			// effect plays on a shown frame whose previous frame was out of range.
			if(outRange)
				state = hide;
			else if(visible)
				state = hide;
			else
			{
				state = show;

				if(oldOutRange)
					flagUI.ShowEffect();
			}

			oldOutRange = outRange;
			// Show and Hide are called only when state changes, not every frame.
			if(oldState != state)
			{
				oldState = state;

				if(oldState == show)
					flagUI.Show();
				else
					flagUI.Hide();
			}
		}
		else
		{
			// Once the game has ended, the UI is forced hidden.
			state = hide;
			if(oldState != state)
			{
				oldState = state;
				flagUI.Hide();
			}
		}
	}

	private void FixTextureAngle()
	{
		flagUI.FixTextureAngle();
	}

	private void LookAtTarget()
	{
		// point2 is treated as a vector from the NGUI world origin. Its signed angle from up,
		// counter-clockwise about forward in the range 0–360, rotates the arrow about z.
		Vector3 point1 = WorldToUI(myTransform.position);
		Vector3 point2 = point1 - new Vector3(0, 1000f, 0);

		nowAngle = SignedAngleBetween(Vector3.up, point2, Vector3.forward);
		flagUITransform.eulerAngles = new Vector3(0, 0, nowAngle);
	}

	private void MoveAlongBorder(float nowAngle)
	{
		// The diagonals split the screen into eight sectors. Half of squreAngle bounds the top and
		// bottom edges around 0° and 180°, and half of rectAngle bounds the left and right edges
		// around 90° and 270°. On a 1920×1080 screen these halves are about 60.6° and 29.4°.
		float squreAngle = Vector2.Angle(new Vector2(Screen.width, Screen.height), new Vector2(-Screen.width, Screen.height));
		float rectAngle = Vector2.Angle(new Vector2(Screen.width, Screen.height), new Vector2(Screen.width, -Screen.height));
		float squreAngle2Half = squreAngle * 0.5f;
		float rectAngle2Half = rectAngle * 0.5f;
		float targetSideLength = 0;
		Vector3 nowScreenPosition = Vector3.zero;

		if(nowAngle >= 0 && nowAngle < squreAngle2Half)
		{
			// This is where a ray from the screen centre meets the top edge. Example: at 20° on
			// 1920×1080, the offset is 540·tan20° ≈ 197, giving x ≈ 763.
			targetSideLength = Screen.height * 0.5f * Mathf.Tan(nowAngle * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width * 0.5f - targetSideLength, Screen.height, 0);
		}
		else if(nowAngle > squreAngle2Half && nowAngle < 90)
		{
			targetSideLength = Screen.width * 0.5f * Mathf.Tan((90f - nowAngle) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(0, Screen.height * 0.5f + targetSideLength, 0);
		}
		else if(nowAngle > 90 && nowAngle < 90 + rectAngle2Half)
		{
			// Left edge below centre. Example: at 100° on 1920×1080, y = 540 − 960·tan10° ≈ 371.
			targetSideLength = Screen.width * 0.5f * Mathf.Tan((nowAngle - 90f) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(0, Screen.height * 0.5f - targetSideLength, 0);
		}
		else if(nowAngle > 90 + rectAngle2Half && nowAngle < 180)
		{
			targetSideLength = Screen.height * 0.5f * Mathf.Tan((180f - nowAngle) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width * 0.5f - targetSideLength, 0, 0);
		}
		else if(nowAngle > 180 && nowAngle < 180 + squreAngle2Half)
		{
			targetSideLength = Screen.height * 0.5f * Mathf.Tan((nowAngle - 180) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width * 0.5f + targetSideLength, 0, 0);
		}
		else if(nowAngle > 180 + squreAngle2Half && nowAngle < 270)
		{
			targetSideLength = Screen.width * 0.5f * Mathf.Tan(Mathf.Abs(nowAngle - 270) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width, Screen.height * 0.5f - targetSideLength, 0);
		}
		else if(nowAngle > 270 && nowAngle < 270 + rectAngle2Half)
		{
			targetSideLength = Screen.width * 0.5f * Mathf.Tan(Mathf.Abs(nowAngle - 270) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width, Screen.height * 0.5f + targetSideLength, 0);
		}
		else if(nowAngle > 270 + rectAngle2Half && nowAngle < 360)
		{
			targetSideLength = Screen.height * 0.5f * Mathf.Tan((360f - nowAngle) * Mathf.Deg2Rad);
			nowScreenPosition = new Vector3(Screen.width * 0.5f + targetSideLength, Screen.height, 0);
		}

		// The border point is in screen pixels; it is converted into NGUI world space for the UI
		// transform.
		flagUITransform.position = nguiCamera.ScreenToWorldPoint(nowScreenPosition);
	}

	//---------------------

	//回收UI
	public void RecycleFlagUI()
	{
		// The active guard makes repeated calls recycle the UI only once, and it also stops
		// Update.
		if(active)
		{
			active = false;
			flagUITransform.GetComponent<FlagUI>().Recycle();
		}
	}

	//圖片位置
	public Vector3 WorldToUI(Vector3 point)
	{
		// Projects through the game camera to screen pixels, then back through the NGUI camera. z
		// is zeroed so the result lies on the UI plane.
		Vector3 screenPosition = gameCamera.WorldToScreenPoint(point);
	    Vector3 screenPosition2 = nguiCamera.ScreenToWorldPoint(screenPosition);
	    screenPosition2.z = 0;
	    return screenPosition2;
	}

	//https://forum.unity3d.com/threads/getting-the-angle-between-two-3d-vectors.487343/
	public float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
	{
		// angle in [0,180]
		float angle = Vector3.Angle(a,b);
		// The sign comes from the side of the a–b plane the cross product points to, relative to
		// n.
		float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a,b)));

		// angle in [-179,180]
		float signed_angle = angle * sign;

		// Maps negative angles into (0, 360]: −30 becomes 330, and 0 becomes 360.
		return signed_angle <= 0 ? 360 + signed_angle : signed_angle;
	}
}
