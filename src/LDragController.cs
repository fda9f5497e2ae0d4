/*
 * Arbitrates between drag areas: LDrag asks before moving and clears its flag on release, and with
 * isUnidirection an active drag on one axis blocks the other.
 */
using UnityEngine;

public class LDragController : MonoBehaviour
{
	public bool isUnidirection;//如果启用，不能双向滑动。假定水平滑动，第一根手指触控水平区域，第二根手指则无法触发竖直区域的滑动。

	public bool isHorizontalDragging;//水平区域是否正在滑动
	public bool isVerticalDragging;//竖直区域是否正在滑动
	public bool isZooming;

	public bool RequestHorizontalDragging()
	{
		if (isUnidirection && isVerticalDragging) return false;
		isHorizontalDragging = true;
		return true;
	}

	public bool RequestVerticalDragging()
	{
		if (isUnidirection && isHorizontalDragging) return false;
		isVerticalDragging = true;
		return true;
	}
}
