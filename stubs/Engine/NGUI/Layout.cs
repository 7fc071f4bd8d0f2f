// Stands in for NGUI's layout: UIGrid and UITable (Reposition lays the active children out: at Start, when
// called, and for UIGrid on the Update after repositionNow is set), and UIRoot (the UI's height in units).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Children per line before a new line starts; 0 = one line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Places the active children in hierarchy order: cell x to the right, line y downwards (top-left pivot).</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

public class UITable : MonoBehaviour
{
    /// <summary>Children per row before a new row starts; 0 = one row.</summary>
    public int columns = 0;
    public Vector2 padding = Vector2.zero;

    void Start() { Reposition(); }

    /// <summary>Places the active children by the size of their widgets, left to right and top to bottom (NGUI's variable-size layout).</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        int n = list.Count;
        Vector3[] bmin = new Vector3[n], bmax = new Vector3[n];
        int cols = columns > 0 ? columns : Mathf.Max(1, n);
        int rows = (n + cols - 1) / cols;
        float[] colMin = new float[cols], colMax = new float[cols], rowMin = new float[Mathf.Max(1, rows)], rowMax = new float[Mathf.Max(1, rows)];
        for (int i = 0; i < n; ++i)
        {
            Vector3 s = list[i].localScale;
            NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], out bmin[i], out bmax[i]);
            bmin[i] = new Vector3(bmin[i].x * s.x, bmin[i].y * s.y, 0f);
            bmax[i] = new Vector3(bmax[i].x * s.x, bmax[i].y * s.y, 0f);
            int c = i % cols, r = i / cols;
            colMin[c] = Mathf.Min(colMin[c], bmin[i].x); colMax[c] = Mathf.Max(colMax[c], bmax[i].x);
            rowMin[r] = Mathf.Min(rowMin[r], bmin[i].y); rowMax[r] = Mathf.Max(rowMax[r], bmax[i].y);
        }
        float xOffset = 0f, yOffset = 0f;
        for (int i = 0; i < n; ++i)
        {
            int c = i % cols, r = i / cols;
            Vector3 pos = list[i].localPosition;
            pos.x = xOffset - bmin[i].x + padding.x;
            pos.y = -yOffset - bmax[i].y - padding.y;
            list[i].localPosition = pos;
            xOffset += colMax[c] - colMin[c] + padding.x * 2f;
            if (c == cols - 1) { xOffset = 0f; yOffset += rowMax[r] - rowMin[r] + padding.y * 2f; }
        }
    }
}

/// <summary>
/// The root of the UI. The UI is manualHeight units tall whatever the screen (NGUI's fixed-size scaling);
/// its width follows the screen's aspect (Screen.width/height).
/// </summary>
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    internal int activeHeight { get { return Mathf.Max(2, manualHeight); } }

    /// <summary>Screen size in UI units for a panel under go.</summary>
    internal static Vector2 ScreenSizeInUnits(GameObject go)
    {
        float sw = Screen.width > 0 ? Screen.width : 720f;
        float sh = Screen.height > 0 ? Screen.height : 1280f;
        UIRoot root = go != null ? NGUITools.FindInParents<UIRoot>(go) : null;
        if (root == null) return new Vector2(sw, sh);
        float h = root.activeHeight;
        return new Vector2(h * sw / sh, h);
    }
}
