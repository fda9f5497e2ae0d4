using UnityEngine;

//每局随机环境光(早晨、正午、黄昏)
public class AmbientSystem : MonoBehaviour
{
	[SerializeField]
	private Color[] ambientLights;

	public void RandomAmbientlLight()
	{
		RenderSettings.ambientLight = ambientLights[Random.Range(0, ambientLights.Length)];
	}
}
