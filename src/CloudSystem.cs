/*
 * Keeps drifting clouds around the camera: from Awake it tries to spawn a cloud every half second
 * and culls far clouds every second. Each spawn picks a point at height 40, gives up if an
 * existing cloud lies within 70 units, then instantiates a random prefab with a random yaw and
 * starts it at speed 2. The clouds list is the registry that both spawning and culling read and
 * change.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudSystem : MonoBehaviour
{
    [SerializeField]
    private GameObject[] cloudPrefabs;
    [SerializeField]
    private Transform gameCamera;
    [SerializeField]
    private int maxCount;
    private List<Transform> clouds = new List<Transform>();
	// Use this for initialization
	void Awake ()
    {
        InvokeRepeating("InstantiateCloud", 0.5f, 0.5f);
        InvokeRepeating("CheckDistance", 1, 1);
    }

    public void PersetCloud()
    {
        // Tries 1 to 3 spawns, since the int overload of Random.Range excludes 4; rejected points
        // leave fewer clouds.
        int count = Random.Range(1, 4);
        for (int i = 0; i < count; i++)
        {
            PersetInstantiateCloud();
        }
    }

    public void PersetInstantiateCloud()
    {
        // Offsets are integers from -90 to 90 around the camera, and this path does not check
        // maxCount.
        Vector3 newCloudPosition = new Vector3(Random.Range(-90, 91), 40, Random.Range(-90, 91)) + gameCamera.position;
        newCloudPosition.y = 40;

        for (int i = 0; i < clouds.Count; i++)
        {
            //角落距离小于70，离开
            if ((clouds[i].position - newCloudPosition).sqrMagnitude < 4900)
            {
                return;
            }
        }

       

        // The distance test used the point before this 30-unit shift on x and z, so the stored
        // positions sit offset from the points that were tested.
        newCloudPosition.x -= 30;
        newCloudPosition.z -= 30;

        GameObject newCloud = Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)],
                newCloudPosition,
                Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))) as GameObject;

        newCloud.GetComponent<Cloud>().Active(2);
        //加入管理列表
        clouds.Add(newCloud.transform);
    }
	
	public void InstantiateCloud ()
    {
        // Spawns only while below maxCount; a rejected point simply waits for the next half-second
        // call.
        if (clouds.Count < maxCount)
        {
            Vector3 newCloudPosition = MyRandom.BetweenTwoSpheresRandomPoint2D(90, 300) + gameCamera.position ;
            newCloudPosition.y = 40;

            for (int i = 0; i < clouds.Count; i++)
            {
                //角落距离小于70，离开
                if ((clouds[i].position - newCloudPosition).sqrMagnitude < 4900)
                {
                    return;
                }
            }



            newCloudPosition.x -= 30;
            newCloudPosition.z -= 30;

            GameObject newCloud = Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)],
                    newCloudPosition,
                    Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))) as GameObject;

            newCloud.GetComponent<Cloud>().Active(2);
            //加入管理列表
            clouds.Add(newCloud.transform);
        }
    }

    void CheckDistance()
    {
        // Walks backwards so RemoveAt does not skip an element; a squared distance above 40000
        // means farther than 200 units from the camera, measured in 3D.
        for (int i = clouds.Count - 1; i >= 0; i--)
        {
            //角落距离
            if ((clouds[i].position - gameCamera.position).sqrMagnitude > 200 * 200)
            {
                Destroy(clouds[i].gameObject);
                clouds.RemoveAt(i);
            }
        }
    }
}
