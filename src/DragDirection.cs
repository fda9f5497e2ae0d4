public enum DragDirection
{
	Horizontal,
	Vertical
}
