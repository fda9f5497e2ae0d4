public enum GameItemType
{
	Heart,
	Weapon
}
