/*
 * Active places it startDistance toward negative X and height above the player; Update then flies
 * it at speed toward the point height above the player, following the player as they move.
 */
using UnityEngine;

//胜利时飞到玩家上空的直升机
public class Helicopter : MonoBehaviour
{
	[SerializeField]
	private float height = 30;
	[SerializeField]
	private float startDistance = 300;
	[SerializeField]
	private float speed = 40;

	private Transform target;

	public void Active()
	{
		target = GameObject.FindWithTag("Player").transform;
		transform.position = target.position + new Vector3(-startDistance, height, 0);
		gameObject.SetActive(true);
	}

	public void Reset()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(target)
			transform.position = Vector3.MoveTowards(transform.position, target.position + Vector3.up * height, speed * Time.deltaTime);
	}
}
