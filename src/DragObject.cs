/*
 * Turns a horizontal swipe on this object into navigation: a right-to-left swipe opens the message
 * center, and a left-to-right swipe opens the side bar.
 */
using UnityEngine;

public class DragObject : MonoBehaviour {
    private bool draging;
    private Vector2 startPos;
    private float deltaTime;
    void Start()
    {
    
    }
    void OnDragStart()
    {
        draging = true;
         startPos = UICamera.currentTouch.pos;
         deltaTime = 0;
    }
    void OnDragEnd()
    {
        draging = false;
        Vector3 pos = (Vector3)UICamera.currentTouch.pos;
        // A swipe needs at least 50 px on one axis and more horizontal than vertical movement:
        // going from (300,400) to (200,420) is 100 across and 20 up, so the message center opens.
        if (Mathf.Abs(startPos.x - pos.x) >= 50f || Mathf.Abs(startPos.y - pos.y) >= 50f)
        { 
            if (Mathf.Abs(startPos.x - pos.x) > Mathf.Abs(startPos.y - pos.y))
                {
                    if (startPos.x > pos.x)
                    {
                       
                        YXFrame.Instanse().ShowMsgCenter(null);
                                            
                    }
                    else
                    {
                        YXFrame.Instanse().ShowSideBar();
                    }
                }
             
        }
    }
    void Update()
    {
        if (draging)
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > Time.deltaTime)
            {
                Vector3 deltaPos = Input.mousePosition;
                draging = false;
            }
        }
    }


}
