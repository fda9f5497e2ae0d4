/*
 * Spawns and replaces the player's car and finds a valid spawn point for it. FindInstantiatePoint
 * raycasts once per frame until it hits ground tagged Lawn, Desert or Road, then passes the hit
 * point to the callback. CreatePlayer stores a point and swaps in a new car there, and
 * PlayerCarChange reuses the stored point.
 */
using UnityEngine;
using System.Collections;

public class PlayerCreater : MonoBehaviour {
	[SerializeField]
	GameObject[] 	     car_Prefabs;
	[SerializeField]
	public Car		nowCar;
	public Vector3		instantiatePoint;
	[SerializeField]
	MapsManager mapsManager;
	[SerializeField]
	GameCamera gameCamera;
	[SerializeField]
	Vector2 instantiateRangeX = new Vector2(100,2900);
	[SerializeField]
	Vector2 instantiateRangeZ = new Vector2(100,2900);
	[SerializeField]
	Vector2 mapSizeX = new Vector2(0,4000);
	[SerializeField]
	Vector2 mapSizeZ = new Vector2(0,4000);
	RaycastHit rayHit;
	[SerializeField]
	LayerMask layer;
	public void ActivePlayerControl(){
		nowCar.ActivePlayerControl ();
	}

	public void PlayerCarChange(){
		if (nowCar) {
			nowCar.ForceDestroyObj ();
		}
		InstantiateCar ();
	}

	public void CreatePlayer(Vector3 _position){
		instantiatePoint = _position;
		if (nowCar) {
			nowCar.ForceDestroyObj ();
		}
		InstantiateCar ();
	}

	void InstantiateCar(){
		Vector3 position = instantiatePoint;
		position.y+=1;
		// The car appears one unit above the point. Its prefab is chosen by
		// PlayerInformation.usingCarIndex, so that index must be within car_Prefabs.
		GameObject instance = Instantiate (car_Prefabs [PlayerInformation.usingCarIndex], position, Quaternion.identity) as GameObject;
		nowCar = instance.GetComponent<Car> ();
		nowCar.Initialize (false, 100);
	}

	public void FindInstantiatePoint(Vector3 centerPosition, GameResetSystem.DelegateMoveCameraAndInstantiatePlayer MoveCameraAndInstantiatePlayer){
		StartCoroutine (FindInstantiatePoint2 (centerPosition, MoveCameraAndInstantiatePlayer));
	}

	IEnumerator FindInstantiatePoint2(Vector3 centerPosition, GameResetSystem.DelegateMoveCameraAndInstantiatePlayer MoveCameraAndInstantiatePlayer){
		Vector3 randomPosition = centerPosition;
		bool finish = false;
		// The first pass tests centerPosition itself. After that, each frame tries a random x and
		// z inside instantiateRangeX and instantiateRangeZ. There is no attempt limit, so the
		// callback runs only once a valid hit is found.
		while (!finish) {
			randomPosition.y = 100;
			if(Physics.Raycast(randomPosition, Vector3.down, out rayHit, 110, layer)){
				switch(rayHit.collider.tag){
				case "Lawn":
				case "Desert":
				case "Road":
					if (Physics.Raycast (randomPosition, Vector3.down, out rayHit, 110, layer)) {
						//在正确位置实例化
						randomPosition = rayHit.point;
						finish = true;
					}
					break;
				}
			}
			if (!finish) {
				randomPosition = new Vector3 (Random.Range (instantiateRangeX.x, instantiateRangeX.y), 100, Random.Range (instantiateRangeZ.x, instantiateRangeZ.y));
			}
			yield return null;
		}
		MoveCameraAndInstantiatePlayer (randomPosition);
	}
}
