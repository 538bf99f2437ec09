/*
 * Decides between horizontal and vertical drags: each LDrag asks permission before moving. When
 * isUnidirection is set, a drag on one axis is refused while the other axis is flagged as
 * dragging.
 */
using UnityEngine;

public class LDragController : MonoBehaviour
{
    public bool isUnidirection;
    public bool isHorizontalDragging;
    public bool isVerticalDragging;
    public bool isZooming;

    /// <summary>
    /// 由外部请求拖动控制
    /// </summary>
    /// <returns>是否可以拖动</returns>
    public bool RequestHorizontalDragging()
    {
        if (isUnidirection)
        {
            if (isVerticalDragging)
                return false;
        }

        isHorizontalDragging = true;
        return true;
    }
    public bool RequestVerticalDragging()
    {
        if (isUnidirection)
        {
            if (isHorizontalDragging)
                return false;
        }

        isVerticalDragging = true;
        return true;
    }
}
