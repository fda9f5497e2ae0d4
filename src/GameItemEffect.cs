/*
 * Animates a pickup by spinning it every frame, bobbing it with a position tween, or both, as
 * chosen by effect. Floating starts once in Start. Each Float call runs the tween in the direction
 * opposite to the previous call, between local y offsets of 0 and 0.3.
 */
using UnityEngine;

public class GameItemEffect : MonoBehaviour
{
	private enum Effect{Rotate, Float, RotateAndFloat}
	private Transform myTransform;
	[SerializeField]
	private Effect effect;
	[SerializeField]
	private Vector3 rotation = Vector3.up;
	[SerializeField]
	private float rotateSpeed = 1.0f;
	[SerializeField]
	private float maxFloatHeight = 1.0f;
	[SerializeField]
	private float minFloatHeight;
	[SerializeField]
	private float floatSpeed = 1.0f;
	private float nowFloatHeight;
	private int floatState = 0;
	[SerializeField]
	private TweenPosition tweenPosition;

	void Start () 
	{
		myTransform = transform;
		nowFloatHeight = myTransform.localPosition.y;

		switch(effect)
		{
		case Effect.Rotate:
			break;
		case Effect.Float:
			Float();
			break;
		case Effect.RotateAndFloat:
			Float();
			break;
		}
	}
	
	void Update()
	{
		switch(effect)
		{
		case Effect.Rotate:
			Rotate();
			break;
		case Effect.Float:
			break;
		case Effect.RotateAndFloat:
			Rotate();
			break;
		}
	}

	private void Rotate()
	{
		// Transform.Rotate takes degrees, scaled here per second. With the default vector (0,1,0)
		// and rotateSpeed 1, the item turns 1 degree a second.
		myTransform.Rotate( rotation * Time.deltaTime * rotateSpeed);
	}

	public void Float()
	{
		if(floatState == 0)
		{
			FloatUp();
		}
		else
		{
			FloatDown();
		}
	}

	private void FloatUp()
	{
		floatState = 1;
		tweenPosition.from = new Vector3(0,0,0);
		tweenPosition.to = new Vector3(0,0.3f,0);
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
	}

	private void FloatDown()
	{
		floatState = 0;
		tweenPosition.from = new Vector3(0,0.3f,0);
		tweenPosition.to = new Vector3(0,0,0);
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
	}
}
