public enum CarColor
{
	White,
	Red,
	Blue
}
