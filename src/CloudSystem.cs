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
        int count = Random.Range(1, 4);
        for (int i = 0; i < count; i++)
        {
            PersetInstantiateCloud();
        }
    }

    public void PersetInstantiateCloud()
    {
        Vector3 newRoadPosition = new Vector3(Random.Range(-90, 91), 40, Random.Range(-90, 91)) + gameCamera.position;
        newRoadPosition.y = 40;

        for (int i = 0; i < clouds.Count; i++)
        {
            //角落距离小于70，离开
            if ((clouds[i].position - newRoadPosition).sqrMagnitude < 4900)
            {
                return;
            }
        }

       

        newRoadPosition.x -= 30;
        newRoadPosition.z -= 30;

        GameObject newRoad = Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)],
                newRoadPosition,
                Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))) as GameObject;

        newRoad.GetComponent<Cloud>().Active(2);
        //加入管理列表
        clouds.Add(newRoad.transform);
    }
	
	public void InstantiateCloud ()
    {
        if (clouds.Count < maxCount)
        {
            Vector3 newRoadPosition = MyRandom.BetweenTwoSpheresRandomPoint2D(90, 300) + gameCamera.position ;
            newRoadPosition.y = 40;

            for (int i = 0; i < clouds.Count; i++)
            {
                //角落距离小于70，离开
                if ((clouds[i].position - newRoadPosition).sqrMagnitude < 4900)
                {
                    return;
                }
            }



            newRoadPosition.x -= 30;
            newRoadPosition.z -= 30;

            GameObject newRoad = Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)],
                    newRoadPosition,
                    Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0))) as GameObject;

            newRoad.GetComponent<Cloud>().Active(2);
            //加入管理列表
            clouds.Add(newRoad.transform);
        }
    }

    void CheckDistance()
    {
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
