public enum DragEffect
{
	None,
	InertiaAndSpring,
	InertiaAndSpringAndCenter,
	FastMove
}
