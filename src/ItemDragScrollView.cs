using UnityEngine;

/// <summary>
/// 列表项拖动: on a list item, drags the list's scroll view like UIDragScrollView. initPos is the
/// panel's starting position: a list pulled down past it (its drag effect may have no spring) is
/// sprung back there when the drag ends.
/// </summary>
public class ItemDragScrollView : UIDragScrollView
{
    public Vector3 initPos;

    void OnDragEnd()
    {
        if (scrollView != null && scrollView.transform.localPosition.y < initPos.y)
        {
            SpringPanel.Begin(scrollView.gameObject, initPos, 13f);
        }
    }
}
