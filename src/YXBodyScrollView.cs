/*
 * Drives pull-down-to-refresh for a vertical NGUI scroll panel. SetOffsetY must be called before
 * Start, because Start reads the panel position through the UIPanel reference that only SetOffsetY
 * assigns. Start reads the page's canDragDown flag and picks prefabs and drag settings from it.
 * Update then limits how far the panel can be pulled, shows a release hint once a drag reaches the
 * limit, and after release eases the panel back and raises OnDragDownForRefresh.
 */
using UnityEngine;

public class YXBodyScrollView : MonoBehaviour {

    public delegate void DelDragDownForRefresh();

    public event DelDragDownForRefresh OnDragDownForRefresh;

    public delegate void DelDragUpForRefresh();

    public event DelDragUpForRefresh OnDragUpForRefresh;

    const float oneStepMoveY = 20f;
    /// <summary>
    /// Pull distance at which the release hint appears, and the largest pull allowed when pulling
    /// down is enabled.
    /// </summary>
    const float MoveYLimit = 100f;
    private float holdTimeForRefreshing = 0.5f;
    const float HoldTime = 0.5f;

    private float offsetY = 0;
    private bool draging = false;
    private UIPanel panel;

    private GameObject updateWhenRelease;
    private GameObject updateWhenReleaseInstance;

    private GameObject dragUpWhenRelease;
    private GameObject dragUpWhenReleaseInstance;

    /// <summary>
    /// Moves the panel transform up by offsetY and the clip offset down by the same amount, so the
    /// visible content stays put while the origin shifts; offsetY is kept as the rest reference
    /// that Update measures the pull against.
    /// </summary>
    public void SetOffsetY(float offsetY)
    {
        this.offsetY = offsetY;
        panel = gameObject.GetComponent<UIPanel>();
        panel.transform.localPosition = new Vector3(0, panel.transform.localPosition.y + offsetY, 0);
        panel.clipOffset = new Vector2(0, panel.clipOffset.y - offsetY);
    }

    public void SetDraging(bool value)
    {
        draging = value;
    }

    public bool canDrag = true;
    private UIRect yxTopbar;
    private UIRect yxBottombar;
    [HideInInspector]
    public bool isRefreshing = false;

    private UIScrollBar scrollBar;
    private Vector3 initPos;
    private YXPage yxPage;
    private UIScrollView uiScrollView;
    // Use this for initialization
    void Start()
    {
        uiScrollView = gameObject.GetComponent<UIScrollView>();
        scrollBar = (UIScrollBar)uiScrollView.verticalScrollBar;
        yxPage = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().page.GetComponent<YXPage>();
        canDrag = yxPage.canDragDown;
        initPos = panel.transform.localPosition;
        if (canDrag == false)
        {
            // With pulling disabled, Momentum drag gives no spring-back overscroll, and no handler
            // is subscribed to the refresh event.
            gameObject.GetComponent<UIScrollView>().dragEffect = UIScrollView.DragEffect.Momentum;
            updateWhenRelease = (GameObject)Resources.Load("CommonPrefabs/CannotDragDown");
            dragUpWhenRelease = (GameObject)Resources.Load("CommonPrefabs/CannotDragUp");
        }
        else
        {
            uiScrollView.beyondInitPos = true;
            updateWhenRelease = (GameObject)Resources.Load("CommonPrefabs/UpdateWhenRelease");
            dragUpWhenRelease = (GameObject)Resources.Load("CommonPrefabs/UpdateDragUp");
            // Subscribed only here, and the release hint that fires the event is also created only
            // when canDrag is true.
            OnDragDownForRefresh += yxPage.OnDragDownForRefresh;
        }
        springPanel = gameObject.GetComponent<SpringPanel>();
    }

    SpringPanel springPanel;
    void Update()
    {
        // panelY is how far the panel has been pulled down past its rest offset: 0 at rest,
        // positive when pulled.
        float panelY = offsetY - panel.transform.localPosition.y;
        float MaxY;
        if (canDrag == false)
        {
            MaxY = 0;
        }
        else
        {
            MaxY = MoveYLimit;
        }
        // The SpringPanel is disabled so its animation does not compete with the clamped position
        // set here.
        if (panelY > MaxY)
        {
            springPanel.enabled = false;
            panel.transform.localPosition = initPos - new Vector3(0, MaxY, 0);
        }
       
        // Recomputed because the clamp above may have moved the panel.
        panelY = offsetY - panel.transform.localPosition.y;
        if (draging)
        {
            if (canDrag && (panelY >= MoveYLimit))
            {
                ShowDragDownWhenRelease(panelY);
            }
        }
        else
        {
            if (panelY > 0)
            {
                // Ease-back step per frame: pull 100 gives 20 + 4*(5-1) = 36, pull 25 gives 21,
                // and a pull of 20 or less snaps straight to rest; the step never exceeds the
                // pull, so the panel does not overshoot.
                float dp = (panelY > oneStepMoveY) ? (oneStepMoveY + 4 * (panelY / oneStepMoveY - 1)) : panelY;
                springPanel.enabled = false;
                panel.transform.localPosition = new Vector3(0, panel.transform.localPosition.y + dp, 0);
                panel.clipOffset = new Vector2(0, panel.clipOffset.y - dp);
            }
            // A hint still present at release means the pull reached MoveYLimit; destroying it
            // first makes the refresh fire once per release.
            if (updateWhenReleaseInstance != null)
            {
                Destroy(updateWhenReleaseInstance);
                OnDragDownForRefresh();
            }
            if (dragUpWhenReleaseInstance != null)
            {
                Destroy(dragUpWhenReleaseInstance);
            }
        }
    }

    /// <summary>
    /// Creates the hint once per pull, parented under the YXPage child at a fixed local position;
    /// later frames over the limit reuse it.
    /// </summary>
    private void ShowDragDownWhenRelease(float limitY)
    {
        if (canDrag)
        {
            if (updateWhenReleaseInstance == null)
            {
                updateWhenReleaseInstance = (GameObject)Instantiate(updateWhenRelease, Vector3.zero, Quaternion.identity);
                updateWhenReleaseInstance.transform.parent = GetComponentInChildren<YXPage>().gameObject.transform;
                updateWhenReleaseInstance.transform.localScale = Vector3.one;
                updateWhenReleaseInstance.transform.localPosition = new Vector3(-60, 50, 0);
            }
        }
    }

    void OnDestroy()
    {

        // Removes the page handler added in Start, so the event no longer refers to the page after
        // this view is gone.
        OnDragDownForRefresh -= yxPage.OnDragDownForRefresh;
    }
}
