using UnityEngine;

/// <summary>What the "mine" jobs' tests do on their pages besides tapping: dragging a list.</summary>
public static class MinePages
{
    /// <summary>Drags the list's scroll view up by `distance` (a finger moving up: later rows come into view).</summary>
    public static void DragUp(UIList list, float distance)
    {
        var drag = list.transform.parent.Find("Drag").gameObject;
        for (float done = 0; done < distance; done += 100)
        {
            UICamera.Drag(drag, new Vector2(0, 100), 2);
            Harness.Frames(0.1f);
        }
    }
}
