public enum FlagType
{
	SafePoint,
	Heart,
	Shotgun,
	MachineGun,
	RPG,
	Grenade,
	AK47
}
