/*
 * Moves movementTarget along one local axis while a finger or the mouse drags across colliders on
 * the given layer. After release it lets the target coast, spring back inside [min, max], or snap
 * to slots spaced separationDistance apart. Update reads input, tracks the owning finger and
 * samples a release speed into slideTensionL via TensionX/TensionY. LateUpdate then moves the
 * target from that shared state, after every Update has read input. Movement starts only once
 * lDragController grants the axis, and FastMove commits a slot on release that LerpToPosition
 * eases toward.
 */
using UnityEngine;

public class LDrag : MonoBehaviour
{
	/// <summary>
	/// Sign applied to finger motion; -1 makes the target move against the finger.
	/// </summary>
	[SerializeField] int reverse = 1;
	[SerializeField] DragDirection dragDirection;
	[SerializeField] DragEffect dragEffect;
	[SerializeField] float inertiaAttenuationSpeed = 0.7f;
	[SerializeField] LDragController lDragController;
	[SerializeField] bool dontRebound;
	[SerializeField] bool dontOverStep;
	Ray ray;
	RaycastHit hit;
	[SerializeField] LayerMask layer;
	[SerializeField] Camera cam;
	/// <summary>
	/// Signed drag speed, positive when recent samples moved toward smaller coordinates; it drives
	/// coasting after release and is decayed each LateUpdate by the active DragEffect.
	/// </summary>
	[SerializeField] float slideTensionL;
	[SerializeField] Transform movementTarget;
	Vector3 movementTargetPosition;
	/// <summary>
	/// Offset that keeps the grabbed point under the finger: goal = hit * reverse * slideMultiplier
	/// + slideDif. A target at 2 grabbed at hit 0.5 gives 1.5, so moving the hit to 0.8 aims the
	/// target at 2.3.
	/// </summary>
	float slideDif;
	/*
	 *关于水平滑屏的代码
	 */
	[SerializeField] float slideMultiplier = 1;
	[SerializeField] float slideTriggerDistance = 0.05f;
	/// <summary>
	/// 99 marks that no finger owns the drag; only the finger whose fingerId is stored here is
	/// tracked.
	/// </summary>
	private int slideTouchIDMark = 99;
	/// <summary>
	/// True while no drag is in progress, which lets LateUpdate coast or snap the target.
	/// </summary>
	bool fingerExit;
	bool slideDirection;
	/// <summary>
	/// The two hit points before slideTouchNowPosition, used to average the release speed;
	/// Vector3.zero means empty.
	/// </summary>
	Vector3 oldPosition;
	Vector3 ooldPosition;
	/// <summary>
	/// Bounds for the target's local coordinate on the drag axis.
	/// </summary>
	[SerializeField] float min;
	[SerializeField] float max;
	bool touchMoving;
	bool nowSlideDirection;
	int mulriple;
	Vector3 slideTouchNowPosition;
	/*
	 *关于吸附的代码
	 */
	[SerializeField] float lerpToCenterMinSlideTensionL = 0.05f;
	[SerializeField] LDragFastMove lDragFastMove;
	[SerializeField] AudioClip sound;
	/// <summary>
	/// Slot committed by FastMove; slot k sits at local -k * separationDistance, so higher indices
	/// lie toward negative coordinates.
	/// </summary>
	int index;
	public int indexMin;
	public int indexMax;
	public int separationDistance;
	int isLeftOrRight;
	bool moveToNextPosition;
	int draggingDirection;
	Vector3 fastMovePosition;
	/// <summary>
	/// Slot nearest the current position, clamped to [indexMin, indexMax]; oldIndex holds its
	/// previous value for change detection.
	/// </summary>
	public int nowIndex;
	public int oldIndex;

	void Awake()
	{
		// Start in the released state so LateUpdate holds or snaps the target before any touch.
		fingerExit = true;
		// Seeds the snap goal with the current pose so LerpToPosition keeps the target still until
		// the first FastMove.
		fastMovePosition = movementTarget.localPosition;
	}

	void Update()
	{
		if (dragDirection == DragDirection.Horizontal)
		{
			Drag_Horizontal();
		}
		else if (dragDirection == DragDirection.Vertical)
		{
			Drag_Vertical();
		}
		// Uses the position left by the previous LateUpdate, so LerpToCenter later this frame aims
		// at a slot computed before this frame's movement.
		CalculateNowIndex();
	}

	void LateUpdate()
	{
		if (dragDirection == DragDirection.Horizontal)
		{
			SlideX();
		}
		else if (dragDirection == DragDirection.Vertical)
		{
			SlideY();
		}
	}

	void Drag_Horizontal()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				// A new touch claims the drag only when none is active and its ray hits the layer
				// within 1000 units; further fingers are ignored.
				if (slideTouchIDMark == 99)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						slideTouchIDMark = Input.touches[i].fingerId;
						slideTouchNowPosition = hit.point;
						// Clears the old speed so a fresh grab does not keep coasting.
						slideTensionL = 0;
						fingerExit = false;
						movementTargetPosition = movementTarget.position;
						slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
					}
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Moved)
			{
				if (Input.touches[i].fingerId == slideTouchIDMark)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						if (!touchMoving)
						{
							// Movement starts only after the hit has moved more than
							// slideTriggerDistance along x and lDragController grants horizontal
							// dragging; with no controller assigned the drag does not start.
							if (Mathf.Abs(slideTouchNowPosition.x - hit.point.x) > slideTriggerDistance && lDragController && lDragController.RequestHorizontalDragging())
							{
								touchMoving = true;
								movementTargetPosition = movementTarget.position;
								// Recomputed here so the target does not jump by the distance
								// already covered before the threshold was passed.
								slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
							}
						}
						if (touchMoving)
						{
							// Called before the history shift so TensionX sees the previous
							// samples; the shift then pushes the newest hit in.
							TensionX(slideTouchNowPosition.x, hit.point.x);
							ooldPosition = oldPosition;
							oldPosition = slideTouchNowPosition;
							slideTouchNowPosition = hit.point;
						}
					}
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				if (Input.touches[i].fingerId == slideTouchIDMark)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						if (touchMoving)
						{
							// A last sample on lift gives the release speed used for coasting or
							// by FastMove.
							TensionX(slideTouchNowPosition.x, hit.point.x);
						}
					}
					// The release steps below run whether or not the final raycast hits.
					slideTouchIDMark = 99;
					if (lDragController)
					{
						// Frees the axis so the controller can grant the other one.
						lDragController.isHorizontalDragging = false;
					}
					if (dragEffect == DragEffect.FastMove)
					{
						// Picks the snap slot from the release speed just computed.
						FastMove();
					}
					fingerExit = true;
					touchMoving = false;
					// Zeroed history is read by TensionX as empty on the next drag.
					oldPosition = Vector3.zero;
					ooldPosition = Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Estimates speed along x as the average of up to three earlier samples minus newPosition,
	/// times slideMultiplier; a change of direction resets the speed to 0 instead, so a reversal
	/// starts fresh.
	/// </summary>
	void TensionX(float oldPos, float newPosition)
	{
		nowSlideDirection = false;
		mulriple = 3;
		// Equal positions leave the direction false.
		if (oldPos - newPosition < 0)
		{
			nowSlideDirection = false;
		}
		else if (oldPos - newPosition > 0)
		{
			nowSlideDirection = true;
		}

		if (nowSlideDirection != slideDirection)
		{
			slideDirection = nowSlideDirection;
			slideTensionL = 0;
		}
		else
		{
			// Each zero history entry counts as empty and is dropped from the average, a real
			// sample at exactly 0 included. E.g. ooldPosition 0, oldPosition 1.0, oldPos 1.2,
			// newPosition 1.5 gives (1.0 + 1.2) / 2 - 1.5 = -0.4.
			if (ooldPosition.x == 0)
			{
				mulriple--;
			}
			if (oldPosition.x == 0)
			{
				mulriple--;
			}
			slideTensionL = ((ooldPosition.x + oldPosition.x + oldPos) / mulriple - newPosition) * slideMultiplier;
		}
	}

	/// <summary>
	/// Applies this frame's movement on x, then decays slideTensionL according to dragEffect.
	/// </summary>
	void SlideX()
	{
		if (fingerExit)
		{
			if (dragEffect == DragEffect.FastMove)
			{
				LerpToPosition();
			}
			else
			{
				Vector3 p = movementTarget.position;
				// Coasting: positive speed moves the target toward smaller x, scaled by 15 per
				// second.
				p.x -= slideTensionL * Time.deltaTime * 15 * reverse;
				movementTarget.position = p;

				// Past a bound the speed is dropped and the target eases back toward the nearest
				// bound by 10 × deltaTime of the gap per frame; this is the spring.
				if (movementTarget.localPosition.x < min || movementTarget.localPosition.x > max)
				{
					slideTensionL = 0;
					p = movementTarget.localPosition;
					p.x = Mathf.Lerp(p.x, (p.x < min) ? min : (p.x > max) ? max : p.x, Time.deltaTime * 10);
					movementTarget.localPosition = p;
				}
			}
		}
		else if (touchMoving)
		{
			// Clamps local x each frame so the target stays inside [min, max] while held.
			if (dontOverStep)
			{
				Vector3 p = movementTarget.position;
				// Follows the finger smoothly rather than exactly, closing 10 × deltaTime of the
				// gap per frame.
				p.x = Mathf.Lerp(p.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
				movementTarget.position = p;

				p = movementTarget.localPosition;
				p.x = (p.x < min) ? min : (p.x > max) ? max : p.x;
				movementTarget.localPosition = p;
			}
			else
			{
				Vector3 p = movementTarget.position;
				p.x = Mathf.Lerp(p.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
				movementTarget.position = p;
			}
		}

		if (dragEffect == DragEffect.None)
		{
			// With no effect, touching or crossing a bound stops the motion and pins the target to
			// that bound.
			if (movementTarget.localPosition.x <= min || movementTarget.localPosition.x >= max)
			{
				slideTensionL = 0;
				Vector3 p = movementTarget.localPosition;
				p.x = (p.x < min) ? min : (p.x > max) ? max : p.x;
				movementTarget.localPosition = p;
			}
			else
			{
				// Lerping by speed * deltaTime / |t| takes a fixed amount off the magnitude each
				// frame, a linear slowdown: t = 2, speed 0.7, deltaTime 0.02 gives 2 × 0.993 =
				// 1.986. Mathf.Lerp clamps the fraction to 1, so t stops at 0 instead of changing
				// sign.
				slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
			}
		}

		else if (dragEffect == DragEffect.InertiaAndSpring)
		{
			slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
		}

		else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
		{
			slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
			if (fingerExit)
			{
				// Once released and slow enough, coasting is cut and the target eases toward the
				// nearest slot, repeating each frame until the next grab.
				if (Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
				{
					slideTensionL = 0;
					LerpToCenter();
				}
			}
		}
	}

	/// <summary>
	/// Mirror of Drag_Horizontal on y, granted through RequestVerticalDragging and released via
	/// isVerticalDragging.
	/// </summary>
	void Drag_Vertical()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				if (slideTouchIDMark == 99)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						slideTouchIDMark = Input.touches[i].fingerId;
						slideTouchNowPosition = hit.point;
						slideTensionL = 0;
						fingerExit = false;
						movementTargetPosition = movementTarget.position;
						slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
					}
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Moved)
			{
				if (Input.touches[i].fingerId == slideTouchIDMark)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						if (!touchMoving)
						{
							if (Mathf.Abs(slideTouchNowPosition.y - hit.point.y) > slideTriggerDistance && lDragController && lDragController.RequestVerticalDragging())
							{
								touchMoving = true;
								movementTargetPosition = movementTarget.position;
								slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
							}
						}
						if (touchMoving)
						{
							TensionY(slideTouchNowPosition.y, hit.point.y);
							ooldPosition = oldPosition;
							oldPosition = slideTouchNowPosition;
							slideTouchNowPosition = hit.point;
						}
					}
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				if (Input.touches[i].fingerId == slideTouchIDMark)
				{
					ray = cam.ScreenPointToRay(Input.touches[i].position);
					if (Physics.Raycast(ray, out hit, 1000, layer))
					{
						if (touchMoving)
						{
							TensionY(slideTouchNowPosition.y, hit.point.y);
						}
					}
					slideTouchIDMark = 99;
					if (lDragController)
					{
						lDragController.isVerticalDragging = false;
					}
					if (dragEffect == DragEffect.FastMove)
					{
						FastMove();
					}
					fingerExit = true;
					touchMoving = false;
					oldPosition = Vector3.zero;
					ooldPosition = Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Same speed estimate as TensionX, on y.
	/// </summary>
	void TensionY(float oldPos, float newPosition)
	{
		nowSlideDirection = false;
		mulriple = 3;
		if (oldPos - newPosition < 0)
		{
			nowSlideDirection = false;
		}
		else if (oldPos - newPosition > 0)
		{
			nowSlideDirection = true;
		}

		if (nowSlideDirection != slideDirection)
		{
			slideDirection = nowSlideDirection;
			slideTensionL = 0;
		}
		else
		{
			if (ooldPosition.y == 0)
			{
				mulriple--;
			}
			if (oldPosition.y == 0)
			{
				mulriple--;
			}
			slideTensionL = ((ooldPosition.y + oldPosition.y + oldPos) / mulriple - newPosition) * slideMultiplier;
		}
	}

	/// <summary>
	/// Same as SlideX on y; min and max then bound the local y.
	/// </summary>
	void SlideY()
	{
		if (fingerExit)
		{
			if (dragEffect == DragEffect.FastMove)
			{
				LerpToPosition();
			}
			else
			{
				Vector3 p = movementTarget.position;
				p.y -= slideTensionL * Time.deltaTime * 15 * reverse;
				movementTarget.position = p;

				if (movementTarget.localPosition.y < min || movementTarget.localPosition.y > max)
				{
					slideTensionL = 0;
					p = movementTarget.localPosition;
					p.y = Mathf.Lerp(p.y, (p.y < min) ? min : (p.y > max) ? max : p.y, Time.deltaTime * 10);
					movementTarget.localPosition = p;
				}
			}
		}
		else if (touchMoving)
		{
			if (dontOverStep)
			{
				Vector3 p = movementTarget.position;
				p.y = Mathf.Lerp(p.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
				movementTarget.position = p;

				p = movementTarget.localPosition;
				p.y = (p.y < min) ? min : (p.y > max) ? max : p.y;
				movementTarget.localPosition = p;
			}
			else
			{
				Vector3 p = movementTarget.position;
				p.y = Mathf.Lerp(p.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
				movementTarget.position = p;
			}
		}

		if (dragEffect == DragEffect.None)
		{
			if (movementTarget.localPosition.y <= min || movementTarget.localPosition.y >= max)
			{
				slideTensionL = 0;
				Vector3 p = movementTarget.localPosition;
				p.y = (p.y < min) ? min : (p.y > max) ? max : p.y;
				movementTarget.localPosition = p;
			}
			else
			{
				slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
			}
		}

		else if (dragEffect == DragEffect.InertiaAndSpring)
		{
			slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
		}

		else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
		{
			slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
			if (fingerExit)
			{
				if (Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
				{
					slideTensionL = 0;
					LerpToCenter();
				}
			}
		}
	}

	/// <summary>
	/// Chooses the snap slot from the local x position and the release speed; LerpToPosition then
	/// eases toward it each LateUpdate.
	/// </summary>
	public void FastMove()
	{
		isLeftOrRight = 1;
		moveToNextPosition = false;
		// 0 when the target lies toward negative x of the current slot (toward higher indices),
		// else 2.
		if (movementTarget.localPosition.x < -index * separationDistance)
		{
			isLeftOrRight = 0;
		}
		else
		{
			isLeftOrRight = 2;
		}
		if (isLeftOrRight == 0)
		{
			// Halfway line to the neighbouring slot: with separationDistance 100 and index 2 the
			// slot is at -200 and the line at -250.
			if (movementTarget.localPosition.x <= (-index - 1) * separationDistance + separationDistance * 0.5f)
			{
				moveToNextPosition = true;
			}
		}
		else if (isLeftOrRight == 2)
		{
			if (movementTarget.localPosition.x >= (-index + 1) * separationDistance - separationDistance * 0.5f)
			{
				moveToNextPosition = true;
			}
		}

		// 0 when the finger was moving toward negative x at release, 2 toward positive x, 1 when
		// still.
		if (slideTensionL > 0)
		{
			draggingDirection = 0;
		}
		else if (slideTensionL < 0)
		{
			draggingDirection = 2;
		}
		else
		{
			draggingDirection = 1;
		}

		// A flick that agrees with the displacement advances one slot, capped at indexMax; e.g.
		// index 2 at -230 with positive speed goes to 3 (-300).
		if (isLeftOrRight == 0 && draggingDirection == 0)
		{
			index = (index >= indexMax) ? index : index += 1;
			fastMovePosition.x = -index * separationDistance;
		}
		else if (isLeftOrRight == 2 && draggingDirection == 2)
		{
			index = (index <= indexMin) ? index : index -= 1;
			fastMovePosition.x = -index * separationDistance;
		}
		else if (moveToNextPosition)
		{
			if (isLeftOrRight == 0)
			{
				index = (index >= indexMax) ? index : index += 1;
				fastMovePosition.x = -index * separationDistance;
			}
			else if (isLeftOrRight == 2)
			{
				index = (index <= indexMin) ? index : index -= 1;
				fastMovePosition.x = -index * separationDistance;
			}
		}
		else
		{
			fastMovePosition.x = -index * separationDistance;
		}

		if (lDragFastMove)
		{
			// Publishes the chosen slot for other components.
			lDragFastMove.fastMoveIndex = index;
		}
	}

	public void LerpToPosition()
	{
		movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, fastMovePosition, Time.deltaTime * 10f);
	}

	public void CalculateNowIndex()
	{
		// Example: separationDistance 100 and local x -260 give -260 / -100 = 2.6, rounded to 3.
		nowIndex = Mathf.RoundToInt((dragDirection == DragDirection.Vertical ? movementTarget.localPosition.y : movementTarget.localPosition.x) / -separationDistance);
		nowIndex = nowIndex < indexMin ? indexMin : nowIndex > indexMax ? indexMax : nowIndex;

		// The clip plays once per slot change, at this object's position.
		if (nowIndex != oldIndex)
		{
			oldIndex = nowIndex;

			if (sound)
			{
				AudioSource.PlayClipAtPoint(sound, transform.position);
			}
		}
	}

	public void LerpToCenter()
	{
		// Aims at nowIndex's slot on the drag axis and keeps the other two coordinates; eases at 5
		// × deltaTime, slower than the other snaps.
		Vector3 position = dragDirection == DragDirection.Vertical ? new Vector3(movementTarget.localPosition.x, nowIndex * -separationDistance, movementTarget.localPosition.z)
			: new Vector3(nowIndex * -separationDistance, movementTarget.localPosition.y, movementTarget.localPosition.z);
		movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, position, Time.deltaTime * 5);
	}

	/// <summary>
	/// Mouse version of Drag_Horizontal on button 0: press, hold and release map to Began, Moved
	/// and Ended, with no finger ownership.
	/// </summary>
	void MouseDrag_Horizontal()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				slideTouchNowPosition = hit.point;
				slideTensionL = 0;
				fingerExit = false;
				movementTargetPosition = movementTarget.position;
				slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				if (!touchMoving)
				{
					if (Mathf.Abs(slideTouchNowPosition.x - hit.point.x) > slideTriggerDistance && lDragController && lDragController.RequestHorizontalDragging())
					{
						touchMoving = true;
						movementTargetPosition = movementTarget.position;
						slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
					}
				}
				if (touchMoving)
				{
					TensionX(slideTouchNowPosition.x, hit.point.x);
					ooldPosition = oldPosition;
					oldPosition = slideTouchNowPosition;
					slideTouchNowPosition = hit.point;
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				if (touchMoving)
				{
					TensionX(slideTouchNowPosition.x, hit.point.x);
				}
			}
			if (lDragController)
			{
				lDragController.isHorizontalDragging = false;
			}
			if (dragEffect == DragEffect.FastMove)
			{
				FastMove();
			}
			fingerExit = true;
			touchMoving = false;
			oldPosition = Vector3.zero;
			ooldPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Mouse version of Drag_Vertical.
	/// </summary>
	void MouseDrag_Vertical()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				slideTouchNowPosition = hit.point;
				slideTensionL = 0;
				fingerExit = false;
				movementTargetPosition = movementTarget.position;
				slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				if (!touchMoving)
				{
					if (Mathf.Abs(slideTouchNowPosition.y - hit.point.y) > slideTriggerDistance && lDragController && lDragController.RequestVerticalDragging())
					{
						touchMoving = true;
						movementTargetPosition = movementTarget.position;
						slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
					}
				}
				if (touchMoving)
				{
					TensionY(slideTouchNowPosition.y, hit.point.y);
					ooldPosition = oldPosition;
					oldPosition = slideTouchNowPosition;
					slideTouchNowPosition = hit.point;
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000, layer))
			{
				if (touchMoving)
				{
					TensionY(slideTouchNowPosition.y, hit.point.y);
				}
			}
			slideTouchIDMark = 99;
			if (lDragController)
			{
				lDragController.isVerticalDragging = false;
			}
			if (dragEffect == DragEffect.FastMove)
			{
				FastMove();
			}
			fingerExit = true;
			touchMoving = false;
			oldPosition = Vector3.zero;
			ooldPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Jumps straight to a slot and zeroes the other two local coordinates. index and
	/// fastMovePosition are synced so snapping stays there; oldIndex is not, so the next
	/// CalculateNowIndex plays the clip if the slot changed.
	/// </summary>
	public void SetNowIndex(int index)
	{
		switch (dragDirection)
		{
			case DragDirection.Horizontal: movementTarget.localPosition = new Vector3(index * -separationDistance, 0, 0); break;
			case DragDirection.Vertical: movementTarget.localPosition = new Vector3(0, index * -separationDistance, 0); break;
		}
		nowIndex = index;
		this.index = index;
		fastMovePosition = movementTarget.localPosition;
	}
}
