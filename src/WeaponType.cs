/// <summary>
/// Weapon kinds; None is 0, so a default value means no weapon.
/// </summary>
public enum WeaponType
{
	None,
	Pistol,
	Shotgun,
	MachineGun,
	RPG,
	Grenade,
	AK47,
	TankGun
}
