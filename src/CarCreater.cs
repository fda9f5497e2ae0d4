/*
 * Spawns cars at random ground points around the object tagged GameCamera while the game runs.
 * Active starts polling for that camera and starts the InstantiateCar loop. InstantiateCar either
 * starts InstantiateCar2 or reschedules itself, and InstantiateCar2 reschedules InstantiateCar
 * when it ends. FindInstantiatePoint passes its result back through instantiatePoint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CarCreater : MonoBehaviour
{
	private Transform player;

	[SerializeField]
	private Vector2 instantiateRangeX = new Vector2(100f, 2900f);
	[SerializeField]
	private Vector2 instantiateRangeZ = new Vector2(100f, 2900f);
	
	[SerializeField]
	private GameObject[] cars;

	private bool isFrist = true;
	private RaycastHit rayHit;
	[SerializeField]
	private LayerMask layer;

	private Vector3 instantiatePoint;
	
	public void Active()
	{
		// Until the camera is found, player is null and InstantiateCar only reschedules itself.
		InvokeRepeating("FindPlayer", 1f, 1f);

		InstantiateCar();
	}
	
	public void Reset()
	{
		// Ends the loop by dropping the pending call and any running search or spawn coroutine.
		CancelInvoke("InstantiateCar");
		StopAllCoroutines();
		isFrist = true;
	}
	
	private void FindPlayer()
	{
		GameObject tmp = GameObject.FindWithTag("GameCamera");
		
		if(tmp != null)
		{
			player = tmp.transform;
			CancelInvoke("FindPlayer");
		}
	}

	private void InstantiateCar()
	{
		// Spawns only in GameState.Start, with more left than live survivors and a known camera;
		// the coroutine then handles rescheduling.
		if(GameManager.gameState == GameState.Start && GameManager.leftSurvivorCount - GameManager.liveSurvivorCount > 0 && player)
		{
			StartCoroutine(InstantiateCar2());
			return;
		}

		if(isFrist)
		{
			Invoke("InstantiateCar", 1f);
		}
		else
		{
			Invoke("InstantiateCar", UnityEngine.Random.Range(2.5f, 5f));
		}
	}


	private IEnumerator InstantiateCar2()
	{

		yield return StartCoroutine(FindInstantiatePoint(player, 75));


		// Checked again because the search can span frames; Pause still lets the spawn go ahead.
		if(GameManager.gameState == GameState.Start || GameManager.gameState == GameState.Pause)
		{

			Quaternion rotation = Quaternion.identity;

			if(GameManager.leftSurvivorCount - GameManager.liveSurvivorCount > 0)
			{
				Vector3 position = instantiatePoint;
				position.y += 1f;
				int randomNum = 0;
				int carNum = 0;
				
				// Random.Range on ints excludes the maximum, so randomNum runs from 1 to 100 and
				// each branch's span width is its percent chance.
				randomNum = UnityEngine.Random.Range(1, 101);
				// Fewer survivors left shift the weight to later bands. Example: a count of 50
				// takes the 40 branch, and randomNum 60 falls in 53..70, so the index comes from
				// cars.Length-14 to cars.Length-11.
				if(GameManager.leftSurvivorCount >= 80)
				{
					if(randomNum >= 1 && randomNum <= 80)
					{
						carNum = UnityEngine.Random.Range(0, cars.Length-20); //0.8
					}
					else if(randomNum >= 81 && randomNum <= 100)
					{
						carNum = UnityEngine.Random.Range(cars.Length -20, cars.Length - 14); //0.2
					}
				}
				else if(GameManager.leftSurvivorCount >= 60)
				{
					if(randomNum >= 1 && randomNum <= 50)
					{
						carNum = UnityEngine.Random.Range(0, cars.Length-20); //0.5
					}
					else if(randomNum >= 51 && randomNum <= 80)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 20, cars.Length - 14); //0.3
					}
					else if(randomNum >= 81 && randomNum <= 100)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 14, cars.Length - 10); //0.2
					}

				}
				else if(GameManager.leftSurvivorCount >= 40)
				{
					if(randomNum >= 1 && randomNum <= 34)
					{
						carNum = UnityEngine.Random.Range(0, cars.Length-20); //0.34
					}
					else if(randomNum >= 35 && randomNum <= 52)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 20, cars.Length - 14); //0.18
					}
					else if(randomNum >= 53 && randomNum <= 70)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 14, cars.Length - 10); //0.18
					}
					else if(randomNum >= 71 && randomNum <= 88)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 10, cars.Length - 6);//0.18
					}
					else if(randomNum >= 89 && randomNum <= 97)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 6, cars.Length - 3);//0.09
					}
					else if(randomNum >= 98 && randomNum <= 100)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 3, cars.Length);//0.03
					}
				}
				else if(GameManager.leftSurvivorCount >= 20)
				{
					if(randomNum >= 1 && randomNum <= 30)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 20, cars.Length - 14); //0.3
					}
					else if(randomNum >= 31 && randomNum <= 60)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 14, cars.Length - 10);//0.3
					}
					else if(randomNum >= 61 && randomNum <= 80)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 10, cars.Length - 6);//0.2
					}
					else if(randomNum >= 81 && randomNum <= 90)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 6, cars.Length - 3);//0.1
					}
					else if(randomNum >= 91 && randomNum <= 100)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 3, cars.Length);//0.1
					}
				}
				else
				{
					if(randomNum >= 1 && randomNum <= 30)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 14, cars.Length - 10);//0.30
					}
					else if(randomNum >= 31 && randomNum <= 60)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 10, cars.Length - 6);//0.30
					}
					else if(randomNum >= 61 && randomNum <= 80)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 6, cars.Length - 3);//0.20
					}
					else if(randomNum >= 81 && randomNum <= 100)
					{
						carNum = UnityEngine.Random.Range(cars.Length - 3, cars.Length);//0.20
					}
				}

				GameObject newCar = Instantiate(cars[carNum], position, rotation) as GameObject;

				newCar.GetComponent<Car>().Initialize(true, UnityEngine.Random.Range(1, 101));

				// Gives the car a random yaw, then launches it along its new forward at 80 units
				// per second.
				newCar.transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0f);
				newCar.rigidbody.velocity = newCar.transform.forward * 80f;
			}
		}

		// Runs after every attempt, whether or not a car spawned.
		Invoke("InstantiateCar", UnityEngine.Random.Range(2.5f, 5f));
	}

	private IEnumerator FindInstantiatePoint(Transform target, int range)
	{
		Vector3 randomPosition = Vector3.zero;
		bool finish = false;

		// Makes one try per frame, with no cap, until a point is accepted.
		while(finish == false)
		{
			randomPosition = MyRandom.SpheresSideRandomPoint2D(range) + target.position;

			if(!IsOutRange(randomPosition))
			{
				randomPosition.y = 100f;

				// The sphere cast from y 100 down 110 units checks the surface tag; any other tag,
				// or no hit, means a new point next frame.
				if(Physics.SphereCast(randomPosition, 10f, Vector3.down, out rayHit, 110f, layer))
				{

					switch(rayHit.collider.tag)
					{
					case "Lawn":
					case "Desert":
					case "Mountain":
					case "Road":
					case "Sandbeach":
					{
						
						// A thin ray finds the exact point under the center, since the sphere's
						// hit may lie off to the side.
						if(Physics.Raycast(randomPosition, Vector3.down, out rayHit, 110f, layer))
						{
							randomPosition = rayHit.point;
							finish = true;
						}
						
						break;
					}
					default:
						break;
					}
				}
			}

			yield return null;
		}

		instantiatePoint = randomPosition;
	}
	
	private bool IsOutRange(Vector3 position)
	{
		if(position.x < instantiateRangeX.x || position.x > instantiateRangeX.y)
			return true;
		
		if(position.z < instantiateRangeZ.x || position.z > instantiateRangeZ.y)
			return true;
		
		return false;
	}
}
