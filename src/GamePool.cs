/*
 * Awake creates one pool per prefab and exposes them as statics, so nothing may spawn from them
 * before this Awake runs. Spawn reuses the most recently recycled object that is still alive, or
 * else instantiates a new copy; Recycle deactivates an object and stacks it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

//物件池: 子彈、火箭、粒子與FlagUI重複使用, 不再重新生成
public class GamePool : MonoBehaviour
{
	public static Pool flagUIPool, treeParticlePool, bulletSmokePool, sparkParticlePool, explosionPool, rocketSmokePool, sprayOfWaterPool, rocketPool, bulletPool;

	[SerializeField]
	private GameObject flagUI, treeParticle, bulletSmoke, sparkParticle, explosion, rocketSmoke, sprayOfWater, rocket, bullet;

	private void Awake()
	{
		flagUIPool = new Pool(flagUI);
		treeParticlePool = new Pool(treeParticle);
		bulletSmokePool = new Pool(bulletSmoke);
		sparkParticlePool = new Pool(sparkParticle);
		explosionPool = new Pool(explosion);
		rocketSmokePool = new Pool(rocketSmoke);
		sprayOfWaterPool = new Pool(sprayOfWater);
		rocketPool = new Pool(rocket);
		bulletPool = new Pool(bullet);
	}

	public class Pool
	{
		private GameObject prefab;
		private Stack<GameObject> idle = new Stack<GameObject>();

		public Pool(GameObject prefab)
		{
			this.prefab = prefab;
		}

		public GameObject Spawn()
		{
			// This overload places the object at the prefab's own position and rotation.
			return Spawn(prefab.transform.position, prefab.transform.rotation);
		}

		public GameObject Spawn(Vector3 position, Vector3 eulerAngles)
		{
			return Spawn(position, Quaternion.Euler(eulerAngles));
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation)
		{
			// Objects destroyed while idle are popped and dropped until a live one appears; once
			// the stack is empty, the call falls through to Instantiate.
			while(idle.Count > 0)
			{
				GameObject go = idle.Pop();

				if(go)	//回收後可能隨父物件被刪除
				{
					go.transform.position = position;
					go.transform.rotation = rotation;
					go.SetActive(true);
					return go;
				}
			}

			return Object.Instantiate(prefab, position, rotation) as GameObject;
		}

		public void Recycle(GameObject go)
		{
			go.SetActive(false);
			idle.Push(go);
		}
	}
}
