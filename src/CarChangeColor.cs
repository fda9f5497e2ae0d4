/*
 * Puts one of the configured colour entries' material on every MeshRenderer under the car and
 * records that entry's CarColor in usingColor. The colour is chosen either by stepping through the
 * array in order or by looking up a given colour.
 */
using UnityEngine;

public class CarChangeColor : MonoBehaviour {

    [SerializeField]private CarColorInfo[] carColorInfos;
    public CarColor usingColor;

	private int colorIndex = 0;

    void Start()
    {
        if (carColorInfos.Length > 0)
        {
            // Only records the first colour; no material is applied here.
            usingColor = carColorInfos[0].carColor;
        }
    }

	public void ChangeColor()
	{
		Material mat = carColorInfos[colorIndex].material;
		usingColor = carColorInfos[colorIndex].carColor;

		// The index advances after the entry is read and wraps to 0. With three entries,
		// successive calls apply 0, 1, 2, 0.
		colorIndex ++;
		colorIndex = colorIndex >= carColorInfos.Length ? 0 : colorIndex;

		MeshRenderer[] children = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer child in children)
		{
			child.material = mat;
		}
	}
	
	public void ChangeColor(CarColor carColor)
	{
		Material mat = null;

        // Linear search; the first matching entry wins.
        for (int i = 0; i < carColorInfos.Length; i++)
        {
            if(carColorInfos[i].carColor == carColor)
            {
                mat = carColorInfos[i].material;
                usingColor = carColorInfos[i].carColor;
                break;
            }
        }

		MeshRenderer[] children = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer child in children)
		{
			child.material = mat;
		}
	}
}
