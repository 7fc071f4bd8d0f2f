/*
 * Pages a clipped UIPanel sideways with left and right buttons, moving at most limit units per
 * press through SpringPanel. The items must be registered in itemCache with the rightmost item
 * last, because TurnLeft measures the scroll range from that item. The clip offset is read on
 * every press, so the range stays correct after manual dragging.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudyList : MonoBehaviour
{
    public GameObject leftBtn;
    public GameObject rightBtn;
    private List<GameObject> itemCache = new List<GameObject>();
    private Vector2 pOffset;
    private Vector4 pRange;
    private Vector3 oriPos;
    /// <summary>
    /// Largest distance, in panel units, that one button press scrolls.
    /// </summary>
    public float limit = 100f;

    private Vector3 targetPos;
    
    public void AddCache(GameObject go)
    {
        itemCache.Add(go);
    }

    public void ClearCache()
    {
        itemCache.Clear();
    }
	// Use this for initialization
	void Start () {
        pOffset = this.gameObject.GetComponent<UIPanel>().clipOffset;
        pRange = this.gameObject.GetComponent<UIPanel>().baseClipRegion;
        oriPos = this.gameObject.transform.localPosition;

        targetPos = oriPos;

        UIEventListener.Get(leftBtn).onClick = (go) =>
        {
            this.TurnLeft();
        };

        UIEventListener.Get(rightBtn).onClick = (go) =>
        {
            this.TurnRight();
        };
	}

    public void TurnLeft()
    {
        if (itemCache.Count == 0)
        {
            return;
        }

        targetPos = this.gameObject.transform.localPosition;

        // The last cached item's right edge sets the right end of the scroll range.
        GameObject lastObj = itemCache[itemCache.Count - 1];

        // Clip offset at which the last item's right edge meets the panel's right edge. A value of
        // 0 or less means the content fits and there is nowhere to scroll.
        float finalOffSet = lastObj.transform.localPosition.x + lastObj.GetComponent<UIWidget>().width/2 - pRange.z/2;
        
        pOffset = this.gameObject.GetComponent<UIPanel>().clipOffset;
        

        if (finalOffSet <= 0) {
           
            return;
        }
        // When less than one limit is left, the panel moves only the remaining distance. Example:
        // offset 200, end 250, limit 100: 300 >= 250, so the panel shifts by -50.
        if (pOffset.x + limit >= finalOffSet)
        {

            Vector3 realTargetPos = new Vector3(targetPos.x + (pOffset.x - finalOffSet), targetPos.y, targetPos.z);

            SpringPanel.Begin(this.gameObject, realTargetPos, 10);

        }
        if (pOffset.x + limit < finalOffSet)
        {
            Vector3 realTargetPos = new Vector3(targetPos.x - limit, targetPos.y, targetPos.z);

            SpringPanel.Begin(this.gameObject, realTargetPos, 10);
        }
    }

    public void TurnRight()
    {

        if (itemCache.Count == 0)
        {
            return;
        }

        targetPos = this.gameObject.transform.localPosition;
        
        pOffset = this.gameObject.GetComponent<UIPanel>().clipOffset;

        P.LogGreen("pOffset: " + pOffset);
        // An offset of 0 or less means the panel is already at its start.
        if (pOffset.x <= 0)
        {
            //已经是最左边了
            return;
        }
        if (pOffset.x >= limit)
        {
            
            Vector3 realTargetPos = new Vector3(targetPos.x + limit, targetPos.y, targetPos.z);

            SpringPanel.Begin(this.gameObject, realTargetPos, 10);

        }
        // Moves back only the remaining offset. Example: an offset of 60 with limit 100 shifts the
        // panel by +60, landing exactly at 0.
        if (pOffset.x < limit)
        {
            Vector3 realTargetPos = new Vector3(targetPos.x + pOffset.x, targetPos.y, targetPos.z);

            SpringPanel.Begin(this.gameObject, realTargetPos, 10);

        }
    }
}
