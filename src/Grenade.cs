/*
 * Active sets the throw velocity and schedules the explosion; Update then moves the grenade by
 * hand under gravity until it reaches height 0, and Explode spawns the area-damage prefab at that
 * spot and destroys the grenade.
 */
using UnityEngine;

//手榴彈: 向前拋出, 落地後停住, 引信時間到就爆炸
public class Grenade : MonoBehaviour
{
	[SerializeField]
	private float throwSpeed = 15;
	[SerializeField]
	private float upSpeed = 8;
	[SerializeField]
	private float fuseTime = 2;
	[SerializeField]
	private GameObject areaDamage;

	private int id;
	private int damage;
	private Vector3 velocity;

	public void Active(int id, int damage)
	{
		this.id = id;
		this.damage = damage;

		Vector3 forward = transform.forward;
		// Flattening forward keeps the horizontal speed at throwSpeed however the grenade is
		// pitched, so upSpeed alone sets the lift.
		forward.y = 0;
		velocity = forward.normalized * throwSpeed + Vector3.up * upSpeed;
		Invoke("Explode", fuseTime);
	}

	private void Update()
	{
		if(velocity == Vector3.zero)
			return;

		velocity += Physics.gravity * Time.deltaTime;
		Vector3 position = transform.position + velocity * Time.deltaTime;

		if(position.y <= 0)	//地面高度為0
		{
			position.y = 0;
			velocity = Vector3.zero;
		}

		transform.position = position;
	}

	private void Explode()
	{
		GameObject go = Instantiate(areaDamage, transform.position, areaDamage.transform.rotation) as GameObject;
		go.GetComponent<AreaDamage>().Active(damage, id);
		Destroy(gameObject);
	}
}
