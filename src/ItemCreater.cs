/*
 * Drops a random depot item on the ground near a center: a point within ±range on x and z is cast
 * down from 100 units above, and only a ground hit places the item.
 */
using UnityEngine;

//在指定中心點的範圍內, 於地面上隨機生成物品
public class ItemCreater : MonoBehaviour
{
	[SerializeField]
	private WeaponsAndItemsDepot weaponsAndItemsDepot;
	[SerializeField]
	private LayerMask groundLayer;

	public void InstantiateItem(Vector3 center, float range)
	{
		Vector3 point = center + new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
		RaycastHit hit;

		if(Physics.Raycast(point + Vector3.up * 100, Vector3.down, out hit, 200, groundLayer))
		{
			GameObject item = weaponsAndItemsDepot.GetRandomWeaponsAndItems();
			item.transform.position = hit.point;
		}
	}
}
