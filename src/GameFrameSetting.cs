using UnityEngine;

public class GameFrameSetting : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 60;
	}
}
