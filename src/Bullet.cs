using UnityEngine;

//子彈: 沿前方飛行, 打中別人的車身就扣血, 打中或超過時間就回收
public class Bullet : MonoBehaviour
{
	[SerializeField]
	private float moveSpeed = 150;
	[SerializeField]
	private float duration = 1;

	private int id;
	private int damage;
	private bool beDestroy;

	public void Active(int id, int damage)
	{
		this.id = id;
		this.damage = damage;
		beDestroy = false;

		rigidbody.velocity = transform.forward * moveSpeed;
		GamePool.bulletSmokePool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>().Active();
		CancelInvoke("Recycle");
		Invoke("Recycle", duration);
	}

	private void OnTriggerEnter(Collider other)
	{
		if(beDestroy || !other.CompareTag("CarBody"))
			return;

		Car car = other.attachedRigidbody.GetComponent<Car>();

		if(car.id != id)
		{
			car.BeHit(damage, id);
			GamePool.sparkParticlePool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>().Active();
			Recycle();
		}
	}

	private void Recycle()
	{
		beDestroy = true;
		CancelInvoke("Recycle");
		GamePool.bulletPool.Recycle(gameObject);
	}
}
