/*
 * Tilts a child body model to fake suspension: pitch follows the change in speed between physics
 * steps, and roll follows the steer angle. The two simulations share carBodyModelLocalEulerAngles.
 * Once a second, the component disables itself while the car is off-screen, which stops
 * FixedUpdate.
 */
using UnityEngine;

public class CarPhysicsSimulationAnimation : MonoBehaviour
{
	[SerializeField]
	private Transform carBodyModel;
	private Vector3 carBodyModelLocalEulerAngles;


	[SerializeField]
	private float maxX = 5f;
	[SerializeField]
	private float minX = -5f;
	[SerializeField]
	private float maxZ = 10f;
	[SerializeField]
	private float minZ = -10f;


	private SimpleCarController simpleCarController;


	private float lastSpeed;
	private float speedFluctuationDifference;


	private Transform myTransform;
	private Camera mainCam;


	private bool visible = true;

	private bool reset = true;
	
	private void Start()
	{
		simpleCarController = GetComponent<SimpleCarController>();
		myTransform = transform;
		mainCam = Camera.main;
		
		InvokeRepeating("CheckVisible", 1f, 1f);
	}
	
	private void FixedUpdate()
	{
		SimulationX();
		SimulationZ();
	}



	private void SimulationX()
	{

		speedFluctuationDifference = simpleCarController.CurrentSpeed - lastSpeed;
		lastSpeed = simpleCarController.CurrentSpeed;
		
		// maxX is both the gain and the clamp. Example: a speed gain of 0.5 gives 2*0.5*5 = 5, the
		// clamp keeps it at 5, and the pitch eases toward -5 degrees.
		float rotationAngle = 2f * speedFluctuationDifference * maxX;
		
		rotationAngle = (rotationAngle > maxX) ? maxX : (rotationAngle < minX) ? minX : rotationAngle;
		
		carBodyModelLocalEulerAngles.x = Mathf.LerpAngle(carBodyModelLocalEulerAngles.x, -rotationAngle, Time.deltaTime * 5f);

		carBodyModel.localEulerAngles = carBodyModelLocalEulerAngles;
	}

	private void SimulationZ()
	{
		// Steering uses the same scheme, with maxZ as both gain and clamp.
		float rotationAngle = 2f * simpleCarController.CurrentSteerAngle * maxZ;

		rotationAngle = (rotationAngle > maxZ) ? maxZ : (rotationAngle < minZ) ? minZ : rotationAngle;

		carBodyModelLocalEulerAngles.z = Mathf.LerpAngle(carBodyModelLocalEulerAngles.z, rotationAngle, Time.deltaTime * 5f);

		carBodyModel.localEulerAngles = carBodyModelLocalEulerAngles;
	}

	private void CheckVisible()
	{
		Rect cameraRenderRect = new Rect(0, 0, Screen.width, Screen.height);

		Vector3 screenPosition = mainCam.WorldToScreenPoint(myTransform.position);

		if(cameraRenderRect.Contains(screenPosition) == false)
		{
			visible = false;
			// Invoked methods still run on a disabled component, so CheckVisible can enable it
			// again.
			this.enabled = false;
		}
		else
		{
			visible = true;
			this.enabled = true;
		}
	}
}
