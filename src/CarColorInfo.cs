using UnityEngine;

[System.Serializable]
public class CarColorInfo
{
	public CarColor carColor;
	public Material material;
}
