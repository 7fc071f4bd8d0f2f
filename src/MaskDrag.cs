using UnityEngine;

/// <summary>
/// 防止点击侧边栏时页面跟着滑动: sits on the colliders of an open side bar (isLeftSideBar) or
/// message centre and takes their drags, so the frame never follows the finger there. A clear
/// swipe back toward the page (left for the side bar, right for the message centre) closes it.
/// </summary>
public class MaskDrag : MonoBehaviour
{
    public bool isLeftSideBar;
    private Vector2 startPos;

    void OnDragStart()
    {
        startPos = UICamera.currentTouch.pos;
    }

    void OnDragEnd()
    {
        Vector2 pos = UICamera.currentTouch.pos;
        float dx = pos.x - startPos.x;
        float dy = pos.y - startPos.y;
        // Same threshold as DragObject: at least 50 pixels and mostly horizontal.
        if (Mathf.Abs(dx) < 50f || Mathf.Abs(dx) <= Mathf.Abs(dy))
        {
            return;
        }
        if (isLeftSideBar && dx < 0)
        {
            YXFrame.Instanse().HideSideBar();
        }
        else if (!isLeftSideBar && dx > 0)
        {
            YXFrame.Instanse().HideMsgCenter();
        }
    }
}
