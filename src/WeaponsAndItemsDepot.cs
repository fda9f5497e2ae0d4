/*
 * Holds the pickup and weapon prefabs and hands out fresh instances. Each call instantiates a new
 * copy at the prefab's own position and rotation, leaving placement and parenting to the caller.
 */
using UnityEngine;

public class WeaponsAndItemsDepot : MonoBehaviour {
    public GameObject heartItem;
    public GameObject shotgunItem;
    public GameObject machineGunItem;
    public GameObject rpgItem;
    public GameObject grenadeItem;
    public GameObject ak47Item;

    public GameObject pistolWeapon;
    public GameObject shotgunWeapon;
    public GameObject machineGunWeapon;
    public GameObject rpgWeapon;
    public GameObject grenadeWeapon;
    public GameObject ak47Weapon;

    public GameObject GetWeapon(WeaponType weaponType) {
        switch (weaponType) {
            case WeaponType.Pistol:
                return Instantiate(pistolWeapon) as GameObject;
            case WeaponType.Shotgun:
                return Instantiate(shotgunWeapon) as GameObject;
            case WeaponType.MachineGun:
                return Instantiate(machineGunWeapon) as GameObject;
            case WeaponType.RPG:
                return Instantiate(rpgWeapon) as GameObject;
            case WeaponType.Grenade:
                return Instantiate(grenadeWeapon) as GameObject;
            case WeaponType.AK47:
                return Instantiate(ak47Weapon) as GameObject;
            // Types with no prefab here, such as TankGun, return null, so callers must check the
            // result.
            default:
                return null;
        }
    }

    public GameObject GetHeart() {
        return Instantiate(heartItem) as GameObject;
    }

    public GameObject GetRandomWeaponsAndItems() {
        // Integer Random.Range excludes 6, so rad is 0 to 5, each with a 1/6 chance. A heart is as
        // likely as any single weapon, and a pistol pickup never appears.
        int rad = Random.Range(0, 6);
        switch (rad) {
            case 0:
                return Instantiate(heartItem) as GameObject;
            case 1:
                return Instantiate(shotgunItem) as GameObject;
            case 2:
                return Instantiate(machineGunItem) as GameObject;
            case 3:
                return Instantiate(rpgItem) as GameObject;
            case 4:
                return Instantiate(grenadeItem) as GameObject;
            case 5:
                return Instantiate(ak47Item) as GameObject;
            default:
                return null;
        }
    }
}
