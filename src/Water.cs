/*
 * Drowns any entering car whose beDestroy is false. The entering collider must be attached to a
 * rigidbody that has a Car component.
 */
using UnityEngine;

/// <summary>
/// 游戏当中水的碰撞判定
/// </summary>
public class Water : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        Car car = other.attachedRigidbody.GetComponent<Car>();
        if (!car.beDestroy)
        {
            car.Drowned();
        }
    }
}
