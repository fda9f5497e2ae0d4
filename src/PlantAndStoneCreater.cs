/*
 * Keeps a pool of scenery objects (stones, buildings, trees, cacti and beach props) around the
 * player and removes those left behind. Start launches the endless Create coroutine, which tries
 * to add one object every second frame near the player until 100 exist. It also starts a
 * half-second CheckDistance sweep that destroys anything more than 200 units from the player.
 * PresetPlant is the reset path: it prunes around the camera, then seeds objects around a given
 * point until 10 exist. Both spawners share the transforms list, the spacing rule and the choice
 * of prefab by the tag under a downward ray.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlantAndStoneCreater : MonoBehaviour {
	[SerializeField]
	GameObject[] tree_Prefabs;
	[SerializeField]
	GameObject[] cactus_Prefabs;
	[SerializeField]
	GameObject[] stone_Prefabs;
	[SerializeField]
	GameObject[] lawnBuilding_Prefabs;
	[SerializeField]
	GameObject[] desertBuilding_Prefabs;
	[SerializeField]
	GameObject[] sandbeach_Prefab;
	[SerializeField]
	GameCamera gameCamera;
	RaycastHit hit;
	[SerializeField]
	LayerMask layer;
	/// <summary>
	/// Holds every object spawned here. Its count caps both spawners (10 in PresetPlant2, 100 in
	/// Create), and both distance sweeps destroy objects and remove their entries.
	/// </summary>
	List<Transform> transforms = new List<Transform> ();
	void Start(){
		StartCoroutine ("Create");
		InvokeRepeating ("CheckDistance", 0.5f, 0.5f);
	}

	/// <summary>
	/// The camera-based prune runs first, so objects far from the camera are gone before
	/// PresetPlant2 counts toward 10.
	/// </summary>
	public void PresetPlant(Vector3 position, GameResetSystem.DelegateFindInstantiatePoint DelegateFindInstantiatePoint){
		CheckDistance_GameCamera ();
		StartCoroutine (PresetPlant2 (position, DelegateFindInstantiatePoint));
	}

	IEnumerator PresetPlant2(Vector3 position, GameResetSystem.DelegateFindInstantiatePoint DelegateFindInstantiatePoint){
		int maxFailureLoopCount = 100;
		int nowFailureLoopCount = 0;
		// The callback runs in the same frame, before any spawning, so whatever it starts runs
		// alongside the seeding loop.
		DelegateFindInstantiatePoint ();
		while (transforms.Count < 10) {
			bool canInstantiate = true;
			bool succee = false;
			Vector3 v3 = position;
			// Integer Random.Range excludes its upper bound, so each offset is -75 to 75
			// inclusive.
			v3.x += Random.Range (-75, 76);
			v3.z += Random.Range (-75, 76);
			for (int i = 0; i < transforms.Count; i++) {
				// A squared distance under 400 means the candidate is closer than 20 units to an
				// existing object, so it is rejected.
				if ((transforms [i].position - v3).sqrMagnitude < 400) {
					canInstantiate = false;
					break;
				}
			}
			if (canInstantiate) {
				v3.y = 100;
				// The ray starts at height 100 and reaches 110 units down, so it can hit ground on
				// the layer mask from y=100 down to y=-10. A hit on any tag not listed spawns
				// nothing and counts as a failure.
				if (Physics.Raycast (v3, Vector3.down, out hit, 110, layer)) {
					int randomNum = 0;
					GameObject go;
					switch (hit.collider.tag) {
					case "Lawn":
						// The roll is 1 to 100: 1-10 spawns a stone (10%), 11-50 a building (40%)
						// and 51-100 a tree (50%). Buildings keep their prefab scale.
						randomNum = Random.Range (1, 101);
						if (randomNum <= 10) {
							//stone
							go = Instantiate (stone_Prefabs [Random.Range (0, stone_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomScale (1f, 1.4f, go);
						} else if (randomNum > 10 && randomNum <= 50) {
							//building
							go = Instantiate (lawnBuilding_Prefabs [Random.Range (0, lawnBuilding_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
						} else {
							//plant
							go = Instantiate (tree_Prefabs [Random.Range (0, tree_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomScale (1f, 1.5f, go);
						}
						RandomAngle (go);
						transforms.Add (go.transform);
						succee = true;
						break;
					case "Desert":
						// Same split as Lawn, using desert buildings and cacti.
						randomNum = Random.Range (1, 101);
						if (randomNum <= 10) {
							//stone
							go = Instantiate (stone_Prefabs [Random.Range (0, stone_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomScale (1f, 1.4f, go);
						} else if (randomNum > 10 && randomNum <= 50) {
							//building
							go = Instantiate (desertBuilding_Prefabs [Random.Range (0, desertBuilding_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
						} else {
							//plant
							go = Instantiate (cactus_Prefabs [Random.Range (0, cactus_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomScale (1f, 1.5f, go);
						}
						RandomAngle (go);
						transforms.Add (go.transform);
						succee = true;
						break;
					case "Mountain":
						go = Instantiate (tree_Prefabs [Random.Range (0, tree_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
						RandomAngle (go);
						RandomScale (1f, 1.5f, go);
						transforms.Add (go.transform);
						succee = true;
						break;
					case "Sandbeach":
						go = Instantiate (sandbeach_Prefab [Random.Range (0, sandbeach_Prefab.Length)], hit.point, Quaternion.identity) as GameObject;
						RandomScale (1f, 1.4f, go);
						RandomAngle (go);
						transforms.Add (go.transform);
						succee = true;
						break;
					}
				}
			}
			// Each rejected, missed or untagged attempt adds to the counter, and successes never
			// reset it. The loop therefore ends after 100 failures in total, even if fewer than 10
			// objects exist.
			if (!succee) {
				nowFailureLoopCount++;
				if (nowFailureLoopCount == maxFailureLoopCount)
					break;
			}
			yield return null;
		}
	}

	void RandomAngle(GameObject go){
		// The integer range is 1 to 4, which picks one of four yaw angles a quarter turn apart.
		int i = Random.Range (1, 5);
		switch (i) {
		case 1:
			go.transform.eulerAngles = new Vector3 (0, 0, 0);
			break;
		case 2:
			go.transform.eulerAngles = new Vector3 (0, 90, 0);
			break;
		case 3:
			go.transform.eulerAngles = new Vector3 (0, 180, 0);
			break;
		case 4:
			go.transform.eulerAngles = new Vector3 (0, 270, 0);
			break;
		}
	}

	void RandomScale(float min, float max,GameObject go){
		// Float Random.Range includes both ends. One value scales all three axes, so proportions
		// are kept.
		float f = Random.Range (min, max);
		go.transform.localScale = new Vector3 (f, f, f);
	}

	IEnumerator Create(){
		while (true) {
			// While there is no player nothing spawns, but the loop keeps waiting.
			if (gameCamera.player != null) {
			if (transforms.Count < 100) {
				// The candidate is a MyRandom offset built from 75 and 100, added to the player's
				// current position.
				Vector3 v3 = MyRandom.BetweenTwoSpheresRandomPoint2D (75f, 100f)+gameCamera.player.position;
				bool can = true;
				for (int i = 0; i < transforms.Count; i++) {
					if ((transforms [i].position - v3).sqrMagnitude < 400) {
						can = false;
					}
				}
				if (can) {
					v3.y = 100;
					if (Physics.Raycast (v3, Vector3.down, out hit, 110, layer)) {
						int randomNum = 0;
						GameObject go;
						switch (hit.collider.tag) {
						case "Lawn":
							randomNum = Random.Range (1, 101);
							if (randomNum <= 10) {
								//stone
								go = Instantiate (stone_Prefabs [Random.Range (0, stone_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
								RandomScale (1f, 1.4f, go);
							} else if (randomNum > 10 && randomNum <= 50) {
								//building
								go = Instantiate (lawnBuilding_Prefabs [Random.Range (0, lawnBuilding_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							} else {
								//plant
								go = Instantiate (tree_Prefabs [Random.Range (0, tree_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
								RandomScale (1f, 1.5f, go);
							}
							RandomAngle (go);
							transforms.Add (go.transform);
							break;
						case "Desert":
							randomNum = Random.Range (1, 101);
							if (randomNum <= 10) {
								//stone
								go = Instantiate (stone_Prefabs [Random.Range (0, stone_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
								RandomScale (1f, 1.4f, go);
							} else if (randomNum > 10 && randomNum <= 50) {
								//building
								go = Instantiate (desertBuilding_Prefabs [Random.Range (0, desertBuilding_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							} else {
								//plant
								go = Instantiate (cactus_Prefabs [Random.Range (0, cactus_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
								RandomScale (1f, 1.5f, go);
							}
							RandomAngle (go);
							transforms.Add (go.transform);
							break;
						case "Mountain":
							go = Instantiate (tree_Prefabs [Random.Range (0, tree_Prefabs.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomAngle (go);
							RandomScale (1f, 1.5f, go);
							transforms.Add (go.transform);
							break;
						case "Sandbeach":
							go = Instantiate (sandbeach_Prefab [Random.Range (0, sandbeach_Prefab.Length)], hit.point, Quaternion.identity) as GameObject;
							RandomScale (1f, 1.4f, go);
							RandomAngle (go);
							transforms.Add (go.transform);
							break;
						}
					}
				}
			}
		}
		// With two yields, there is one attempt every second frame. Failed attempts are not
		// counted here, so the coroutine simply tries again.
		yield return null;
		yield return null;
		}
	}

	void CheckDistance(){
		if (gameCamera.player != null) {
			// Walking the list backwards stops RemoveAt from shifting entries that are still to be
			// checked. 200 * 200 = 40000, so objects more than 200 units from the player are
			// removed.
			for (int i = transforms.Count - 1; i >= 0; i--) {
				if ((transforms [i].position - gameCamera.player.position).sqrMagnitude > 200 * 200) {
					Destroy (transforms [i].gameObject);
					transforms.RemoveAt (i);
				}
			}
		}
	}

	void CheckDistance_GameCamera(){
		// Same sweep, measured from the camera. It does not check for a player, so it still runs
		// when none exists.
		for (int i = transforms.Count - 1; i >= 0; i--) {
			if ((transforms [i].position - gameCamera.transform.position).sqrMagnitude > 200 * 200) {
				Destroy (transforms [i].gameObject);
				transforms.RemoveAt (i);
			}
		}
	}
}
