public enum CarColor
{
	White,
	Red,
	Blue,
	Yellow,
	Green,
	Black
}
