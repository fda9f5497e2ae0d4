using UnityEngine;

//爆炸範圍傷害: 範圍內每台車(攻擊者除外)各受一次傷害
public class AreaDamage : MonoBehaviour
{
	[SerializeField]
	private float radius = 10;

	public void Active(int damage, int id)
	{
		foreach(Car car in FindObjectsOfType<Car>())
		{
			if(car.id != id && !car.beDestroy && (car.transform.position - transform.position).sqrMagnitude <= radius * radius)
				car.BeHit(damage, id);
		}

		GamePool.explosionPool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>().Active();
		Destroy(gameObject);
	}
}
