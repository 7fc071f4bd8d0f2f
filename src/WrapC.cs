using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 列表行复用 (this project's copy of NGUI's UIWrapContent, vertical only): the rows under this
/// object sit itemSize apart going down; when a row leaves the panel's view by more than half the
/// rows' span it jumps to the other end, and onInitializeItem(row, wrapIndex, realIndex) lets the
/// list fill it. realIndex is 0 for the top row and negative below it; rows only move to
/// realIndex values within minIndex..maxIndex (both 0: no limit). Init collects the rows; the
/// list calls WrapContent whenever its panel moves.
/// </summary>
public class WrapC : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex = 0;
    public int maxIndex = 0;
    public OnInitializeItem onInitializeItem;

    private UIPanel mPanel;
    private List<Transform> mChildren = new List<Transform>();

    public void Init()
    {
        mPanel = GetComponentInParent<UIPanel>();
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; ++i)
        {
            mChildren.Add(transform.GetChild(i));
        }
        // Top row first, as the list created them.
        mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
    }

    public void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0)
        {
            return;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        float ext2 = extents * 2f;
        float centerY = GetViewCenterY();
        bool allWithinRange = true;

        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            if (t == null)
            {
                continue;
            }
            float distance = t.localPosition.y - centerY;
            if (distance < -extents || distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += distance < -extents ? ext2 : -ext2;
                int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    t.localPosition = pos;
                    UpdateItem(t, i);
                }
                else
                {
                    allWithinRange = false;
                }
            }
        }
        // While rows still wait outside the range, the scroll view must not spring back to the
        // few rows that exist.
        UIScrollView scrollView = mPanel.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.restrictWithinPanel = !allWithinRange;
        }
    }

    private void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null)
        {
            onInitializeItem(item.gameObject, index, Mathf.RoundToInt(item.localPosition.y / itemSize));
        }
    }

    /// <summary>
    /// The centre of the panel's clip region (clipOffset + baseClipRegion centre, in panel space)
    /// expressed in this object's space.
    /// </summary>
    private float GetViewCenterY()
    {
        float y = mPanel.clipOffset.y + mPanel.baseClipRegion.y;
        for (Transform t = transform; t != null && t != mPanel.transform; t = t.parent)
        {
            y -= t.localPosition.y;
        }
        return y;
    }
}
