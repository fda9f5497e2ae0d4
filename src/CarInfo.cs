/*
 * Holds per-car values as public fields for other components.
 */
using UnityEngine;

public class CarInfo : MonoBehaviour
{
	public string carName;
	public int hp;
	public int hitRate;
	public string stunt;
	public int money;
	public float cash;
}
