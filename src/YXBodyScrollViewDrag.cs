/*
 * Turns horizontal drags on a page body into sliding the whole frame sideways to reveal a left
 * sidebar or a right message center, while vertical drags stay with the page's scroll view.
 * OnDragStart resets per-gesture state and marks the body scroll view as dragging. OnDrag fixes
 * the gesture's axis from its first event, then calls MoveYXFrame, which moves the frame transform
 * and shrinks the camera viewport in step. OnDragEnd opens, closes or snaps back the panels and
 * re-enables vertical scrolling. Update keeps camera and frame at rest while no drag is active.
 */
using UnityEngine;

public class YXBodyScrollViewDrag : MonoBehaviour {

    public enum MultiScrollType
    {
        Self = 0,
        FrameBody = 1,
    }
    public GameObject scrollView;
    private const float dragDelayTime = 0.02f;

    private const float moveSpeed = 0.8f;

    private UIScrollView pageScrollView;

    private bool multiScroll = false;
    private UIDragScrollView selfDragScript;
    private UIDragScrollView bodyDragScript;
    private MultiScrollType currentScrollType = MultiScrollType.FrameBody;

    private float scrollBarHoldTime = 0.5f;

    private bool draging = false;
    private Vector2 startPos;
    private float deltaTime = 0;

    GameObject scrollBar;
    UISprite scrollBarSprite;

    Transform yxFrame_transfrom;

    YXPage yxPage;

    float moveX = 0;
    float moveY = 0;

    YXPage.ScrollDirection side;
    YXPage.ScrollDirection endside;

    Camera camera;

    void Start()
    {
        if (scrollView == null)
        {
            // Without an assigned target, the nearest parent UIScrollView is used; the page and
            // page scroll view are then looked up from it.
            scrollView = GetComponentInParent<UIScrollView>().gameObject;
        }
        yxFrame_transfrom = YXFrame.Instanse().transform;
        yxPage = scrollView.gameObject.GetComponentInChildren<YXPage>();
        // Looks up the viewport camera by the object name "Camera"; this is the camera MoveYXFrame
        // resizes.
        camera = GameObject.Find("Camera").GetComponent<Camera>();
        pageScrollView = scrollView.GetComponent<UIScrollView>();
    }

    /// <summary>
    /// The two scripts are stored only when multiScroll is true; passing false keeps whatever
    /// scripts were stored before.
    /// </summary>
    public void setMultiScrollParam(bool multiScrollV, UIDragScrollView selfDragScriptV = null, UIDragScrollView bodyDragScriptV = null)
    {
        multiScroll = multiScrollV;
        if (multiScroll)
        {
            selfDragScript = selfDragScriptV;
            bodyDragScript = bodyDragScriptV;
        }
    }

    void OnClick()
    {
        // Stops any spring animation on the body scroll view when the body is tapped.
        scrollView.GetComponent<SpringPanel>().enabled = false;
    }

    void OnDrag(Vector2 delta)
    {
        draging = true;

        // deltaTime sums frame times over the gesture. On the first OnDrag it equals
        // Time.deltaTime, so only that event takes the else branch and records moveX and moveY;
        // every later event compares the axes.
        deltaTime = deltaTime + Time.deltaTime;

        if (deltaTime > Time.deltaTime)
        {
            // A gesture whose first movement was mostly vertical stays vertical: no later event in
            // it moves the frame.
            if (Mathf.Abs(moveX) < Mathf.Abs(moveY))
            {
                return;
            }
            // Each event must also be strongly horizontal: a delta of (10, 2) moves the frame (10
            // > 8), but (10, 3) does not (10 < 12).
            if (Mathf.Abs(delta.x) > 4*Mathf.Abs(delta.y))
            {
                switch (yxPage.sideBarType)
                {
                    case YXPage.SideBarType.None:
                        break;

                    case YXPage.SideBarType.Left:
                        // Left-only pages pass MinX 0, so leftward drags stop at the rest
                        // position; Right-only pages pass MaxX 0 likewise.
                        MoveYXFrame(YXFrame.Instanse().pageMoveToRightX, 0, delta);
                        break;

                    case YXPage.SideBarType.Right:
                        MoveYXFrame(0, YXFrame.Instanse().pageMoveToLeftX, delta);
                        break;

                    case YXPage.SideBarType.Both:
                        MoveYXFrame(YXFrame.Instanse().pageMoveToRightX, YXFrame.Instanse().pageMoveToLeftX, delta);
                        break;
                }
            }
        } 
        else
        {
            moveX = moveX + delta.x;
            moveY = moveY + delta.y;
        }
    }

    void MoveYXFrame(int MaxX, int MinX, Vector2 delta)
    {
        // Turns off vertical scrolling while the frame slides; OnDragEnd turns it back on if the
        // page's BodyScrollviewState allows it.
        pageScrollView.enabled = false;         //when drag siderbar close InfScrollView.
        // percant is the frame's open fraction before this step: with MaxX 600 and x 300 it is
        // 0.5, and with MinX -600 and x -300 it is -0.5.
        float percant = 0;
        switch(yxPage.sideBarType)
        {
            case YXPage.SideBarType.Left:
                percant = (float)yxFrame_transfrom.localPosition.x / MaxX;
                break;
            case YXPage.SideBarType.Right:
                percant = (float)yxFrame_transfrom.localPosition.x / Mathf.Abs(MinX);
                break;
            case YXPage.SideBarType.Both:
                if (yxFrame_transfrom.localPosition.x >= 0)
                {
                    percant = (float)yxFrame_transfrom.localPosition.x / MaxX;
                }
                else
                {
                    percant = (float)yxFrame_transfrom.localPosition.x / Mathf.Abs(MinX);
                }
                break;
        }

        if (delta.x > 0)
        {
            if (yxFrame_transfrom.localPosition.x < MaxX)
            {
                // Step is 0.8 of the finger movement, capped at 100: a delta of 50 moves 40, and
                // 150 moves 100. x can pass MaxX by part of one step; the next rightward event
                // pins it to MaxX.
                float dx = ((delta.x * moveSpeed) < 100) ? (delta.x * moveSpeed) : 100;
                yxFrame_transfrom.localPosition = new Vector3(yxFrame_transfrom.localPosition.x + dx, 0, 0);
            }
            else
            {
                yxFrame_transfrom.localPosition = new Vector3(MaxX, 0, 0);
                camera.rect = new Rect(0.1f, 0.1f, 1f, 0.8f);
            }
            if(percant > 0)
            {
                // The viewport shrinks by 10% top and bottom at full opening: percant 0.5 gives
                // (0.05, 0.05, 1, 0.9), and -0.5 gives (-0.05, 0.05, 1, 0.9), shifting left
                // instead of right.
                camera.rect = new Rect(0.1f * percant, 0.1f * percant, 1f, 1f - 0.2f * percant);
            }
            else
            {
                camera.rect = new Rect(0.1f * percant, 0.1f * (-percant), 1f, 1f + 0.2f * percant);
            }
            // Last movement direction, which OnDragEnd uses to tell opening from closing.
            side = YXPage.ScrollDirection.Right;
        }
        else
        {
            if (yxFrame_transfrom.localPosition.x > MinX)
            {
                float dx = ((delta.x * moveSpeed) < -100) ? -100 : (delta.x * moveSpeed);
                yxFrame_transfrom.localPosition = new Vector3(yxFrame_transfrom.localPosition.x + dx, 0, 0);
            }
            else
            {
                yxFrame_transfrom.localPosition = new Vector3(MinX, 0, 0);
                camera.rect = new Rect(0, 0, 1f, 1f);
            }
            if (percant > 0)
            {
                camera.rect = new Rect(0.1f * percant, 0.1f * percant, 1f, 1f - 0.2f * percant);
            }
            else
            {
                camera.rect = new Rect(0.1f * percant, 0.1f * (-percant), 1f, 1f + 0.2f * percant);
            }
            side = YXPage.ScrollDirection.Left;
        }
    }

    void OnDragStart()
    {
        scrollView.GetComponent<YXBodyScrollView>().SetDraging(true);
        draging = true;
        startPos = UICamera.currentTouch.pos;
        deltaTime = 0;
        moveX = 0;
        moveY = 0;
    }

    void OnDragEnd()
    {
        scrollView.GetComponent<YXBodyScrollView>().SetDraging(false);
        Vector3 endPos = UICamera.currentTouch.pos; 
        // Frame left between rest positions: the last direction and the side x lies on decide
        // which panel to open or close.
        if (yxFrame_transfrom.localPosition.x != 0 &&yxFrame_transfrom.localPosition.x!=YXFrame.Instanse().pageMoveToRightX && yxFrame_transfrom.localPosition.x!=YXFrame.Instanse().pageMoveToLeftX)
        {
            if (side == YXPage.ScrollDirection.Right && yxFrame_transfrom.localPosition.x < 0)
            {
                YXFrame.Instanse().HideMsgCenter();
            }
            else if(side == YXPage.ScrollDirection.Right && yxFrame_transfrom.localPosition.x > 0)
            {
                if (yxPage.sideBarType == YXPage.SideBarType.Left || yxPage.sideBarType == YXPage.SideBarType.Both)
                {
                    // Opens only when the finger travelled at least 50 pixels horizontally from
                    // the drag start; shorter drags snap back to 0.
                    if (Mathf.Abs((float)(startPos.x - endPos.x)) >= 50)
                    {
                        YXFrame.Instanse().ShowSideBar();
                    }
                    else
                    {
                        yxFrame_transfrom.localPosition = new Vector3(0, 0, 0);
                        camera.rect = new Rect(0, 0, 1f, 1f);
                        // Toggling the scroll view's active state makes its components receive
                        // OnDisable and then OnEnable.
                        scrollView.SetActive(false);
                        scrollView.SetActive(true);
                    }
                }
            }
            else if (side == YXPage.ScrollDirection.Left && yxFrame_transfrom.localPosition.x < 0)
            {
                if (yxPage.sideBarType == YXPage.SideBarType.Right || yxPage.sideBarType == YXPage.SideBarType.Both)
                {
                    if (Mathf.Abs((float)(startPos.x - endPos.x)) >= 50)
                    {
                        YXFrame.Instanse().ShowMsgCenter(null);
                    }
                    else
                    {
                        yxFrame_transfrom.localPosition = new Vector3(0, 0, 0);
                        camera.rect = new Rect(0, 0, 1f, 1f);
                    }
                }
            }
            else if (side == YXPage.ScrollDirection.Left && yxFrame_transfrom.localPosition.x>0)
            {
                YXFrame.Instanse().HideSideBar();
            }
        }
        else if(yxFrame_transfrom.localPosition.x == 0)
        {
            // At the rest position any mask left on the frame is destroyed.
            Destroy(YXFrame.Instanse().maskInstence); //back to original pos.
        }
        else if(yxFrame_transfrom.localPosition.x == YXFrame.Instanse().pageMoveToRightX)
        {
            // At the fully open positions a mask is added only if none exists, so repeated drag
            // ends do not stack masks.
            if (YXFrame.Instanse().maskInstence == null)
            {
                YXFrame.Instanse().AddMarkNoBg(YXMarkType.LeftSideBar);
            }
        }
        else if (yxFrame_transfrom.localPosition.x == YXFrame.Instanse().pageMoveToLeftX)
        {
            if (YXFrame.Instanse().maskInstence == null)
            {
                YXFrame.Instanse().AddMarkNoBg(YXMarkType.MsgCenter);
            }
        }
        draging = false;

        if (currentScrollType == MultiScrollType.FrameBody)
        {
            // endside changes only when horizontal travel exceeds 30 pixels; smaller drags reuse
            // the value from the previous gesture.
            if (endPos.x - startPos.x > 30)
            {
                endside = YXPage.ScrollDirection.Right;
            }
            else if (endPos.x - startPos.x < -30)
            {
                endside = YXPage.ScrollDirection.Left;
            }
            YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().page.GetComponent<YXPage>().FrameBodyScroll(endside);
        }

        if(yxPage.BodyScrollviewState)
            pageScrollView.enabled = true;
    }

    void Update () 
    {            
        // Outside a drag, a frame at rest keeps the frame camera at full viewport.
        if (!draging && (yxFrame_transfrom.localPosition.x == 0))
        {
            if (YXFrame.Instanse().camera != null)
            {
                YXFrame.Instanse().camera.rect = new Rect(0, 0, 1, 1);
            }
        }
        if(!draging && yxPage.sideBarType == YXPage.SideBarType.Left)
        {
            // On Left-only pages a frame left at negative x is reset to 0 unless the message
            // center is open.
            if (yxFrame_transfrom.localPosition.x < 0 && YXFrame.Instanse().messageCenterOpened == false)
            {
                yxFrame_transfrom.localPosition = new Vector3(0, yxFrame_transfrom.localPosition.y, 0);
            }
        }
    }
}
