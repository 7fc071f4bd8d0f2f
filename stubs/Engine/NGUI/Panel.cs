// Stands in for NGUI's panels and scrolling: UIPanel, UIScrollView (+ this project's patch beyondInitPos),
// UIDragScrollView, SpringPanel, UICenterOnChild (+ the patches picNum and DragTheLastOneHandle),
// UIWrapContent, UIProgressBar/UISlider/UIScrollBar.
// Geometry is NGUI's in UI units (no renderer): a clipped panel shows baseClipRegion moved by clipOffset;
// scrolling moves the panel's transform and shifts clipOffset the other way; content bounds come from the
// widgets under the scroll view. A drag arrives through UICamera.Drag (see Events.cs).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called whenever clipOffset changes (scrolling).</summary>
    public OnClippingMoved onClipMove;

    public Clipping clipping = Clipping.None;

    float mAlpha = 1f;
    int mDepth = 0;
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>Clip area (center x, center y, width, height) before clipOffset.</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

    /// <summary>NGUI 2 name of baseClipRegion.</summary>
    public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    internal bool hasClipping { get { return clipping != Clipping.None; } }

    /// <summary>Visible area in the panel's space: the clip area moved by clipOffset, or the screen.</summary>
    internal Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (hasClipping) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public float width { get { return GetViewSize().x; } }

    public float height { get { return GetViewSize().y; } }

    internal Vector2 GetViewSize()
    {
        if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
        return UIRoot.ScreenSizeInUnits(gameObject);
    }

    /// <summary>NGUI rebuilds its draw calls here; nothing is drawn, so only anchors are brought up to date.</summary>
    public void Refresh()
    {
        foreach (UIRect r in GetComponentsInChildren<UIRect>()) r.UpdateAnchors();
    }

    internal override Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w, x1 = x0 + cr.z, y1 = y0 + cr.w;
            Transform t = transform;
            return new Vector3[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
                                   t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
        }
    }

    /// <summary>Anchors of a clipped panel move its clip area (NGUI); an unclipped panel has nothing to anchor.</summary>
    internal override void OnAnchor()
    {
        if (!hasClipping) return;
        Transform t = transform;
        Transform par = t.parent;
        Vector3 pos = t.localPosition;
        Vector2 size = GetViewSize();
        Vector2 cr = mClipOffset;
        // A side without an anchor keeps its place; anchored sides come in the parent's space.
        float cx = mClipRange.x + pos.x + cr.x, cy = mClipRange.y + pos.y + cr.y;

        float lt = Side(leftAnchor, leftAnchor.GetSides(par), true, par, cx - 0.5f * size.x);
        float rt = Side(rightAnchor, rightAnchor.GetSides(par), true, par, cx + 0.5f * size.x);
        float bt = Side(bottomAnchor, bottomAnchor.GetSides(par), false, par, cy - 0.5f * size.y);
        float tt = Side(topAnchor, topAnchor.GetSides(par), false, par, cy + 0.5f * size.y);

        lt -= pos.x + cr.x; rt -= pos.x + cr.x; bt -= pos.y + cr.y; tt -= pos.y + cr.y;
        float w = Mathf.Max(2f, rt - lt), h = Mathf.Max(2f, tt - bt);
        mClipRange = new Vector4(Mathf.Lerp(lt, rt, 0.5f), Mathf.Lerp(bt, tt, 0.5f), w, h);
    }

    /// <summary>How far content spanning min..max must move to lie within the visible area (NGUI's ConstrainRect).</summary>
    internal Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float ox = cr.z * 0.5f, oy = cr.w * 0.5f;
        return NGUIMath.ConstrainRect(min, max, new Vector2(cr.x - ox, cr.y - oy), new Vector2(cr.x + ox, cr.y + oy));
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;

    /// <summary>Keep the content inside the panel's clip area after a drag.</summary>
    public bool restrictWithinPanel = true;

    public UIProgressBar verticalScrollBar;

    /// <summary>
    /// This project's NGUI patch: the content may be pulled past the position it had when this was switched
    /// on (pull-to-refresh); while it is past it, the scroll view does not pull it back (the page does).
    /// </summary>
    public bool beyondInitPos
    {
        get { return mBeyondInitPos; }
        set { if (value && !mBeyondInitPos) mInitPos = transform.localPosition; mBeyondInitPos = value; }
    }

    bool mBeyondInitPos;
    Vector3 mInitPos;
    UIPanel mPanel;
    UIProgressBar mBoundBar;
    bool mIgnoreCallbacks;
    bool mPressed;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    /// <summary>Content bounds (min, max) in this object's space, from the active widgets below it.</summary>
    internal bool GetBounds(out Vector3 min, out Vector3 max)
    {
        return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out min, out max);
    }

    void Start()
    {
        BindScrollBar();
    }

    // NGUI listens to the scroll bar: moving the bar scrolls the content.
    void BindScrollBar()
    {
        if (verticalScrollBar == mBoundBar) return;
        if (mBoundBar != null) EventDelegate.Remove(mBoundBar.onChange, OnScrollBar);
        mBoundBar = verticalScrollBar;
        if (mBoundBar != null) EventDelegate.Add(mBoundBar.onChange, OnScrollBar);
    }

    void OnScrollBar()
    {
        if (mIgnoreCallbacks || verticalScrollBar == null) return;
        mIgnoreCallbacks = true;
        SetDragAmount(NGUIMath.GetPivotOffset(UIWidget.Pivot.TopLeft).x, verticalScrollBar.value, false);
        mIgnoreCallbacks = false;
    }

    /// <summary>Scrolls to a relative place: 0,0 shows the top-left end of the content, 1,1 the bottom-right.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        DisableSpring();
        Vector3 bmin, bmax;
        if (!GetBounds(out bmin, out bmax) || bmin.x == bmax.x || bmin.y == bmax.y) return;

        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = bmin.x + hx, right = bmax.x - hx, bottom = bmin.y + hy, top = bmax.y - hy;
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);

        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars) UpdateScrollbars();
    }

    /// <summary>Puts the content back at its start (top-left).</summary>
    public void ResetPosition()
    {
        if (!gameObject.activeInHierarchy) return;
        SetDragAmount(0f, 0f, false);
        SetDragAmount(0f, 0f, true);
    }

    /// <summary>Scrolls to where the scroll bar points.</summary>
    public void UpdatePosition()
    {
        if (mIgnoreCallbacks || verticalScrollBar == null) return;
        mIgnoreCallbacks = true;
        SetDragAmount(0f, verticalScrollBar.value, false);
        UpdateScrollbars();
        mIgnoreCallbacks = false;
    }

    // The bar shows how far down the content is scrolled (0 top .. 1 bottom).
    internal void UpdateScrollbars()
    {
        UIProgressBar bar = verticalScrollBar;
        UIPanel p = panel;
        Vector3 bmin, bmax;
        if (bar == null || p == null || !GetBounds(out bmin, out bmax)) return;
        Vector4 clip = p.finalClipRegion;
        float hidden = (bmax.y - bmin.y) - clip.w;
        if (hidden <= 0f) return;
        float above = bmax.y - (clip.y + clip.w * 0.5f);
        bool was = mIgnoreCallbacks;
        mIgnoreCallbacks = true;
        bar.value = Mathf.Clamp01(above / hidden);
        mIgnoreCallbacks = was;
    }

    /// <summary>Moves the content by offset (panel space) keeping the clip area in place.</summary>
    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
        UpdateScrollbars();
    }

    void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    bool BeyondStart()
    {
        if (!mBeyondInitPos) return false;
        Vector3 pos = transform.localPosition;
        return (canMoveVertically && pos.y < mInitPos.y - 0.01f) || (canMoveHorizontally && pos.x > mInitPos.x + 0.01f);
    }

    /// <summary>Brings the content back within the panel: at once, or with a spring for MomentumAndSpring.</summary>
    internal bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        Vector3 bmin, bmax;
        if (p == null || !p.hasClipping || BeyondStart() || !GetBounds(out bmin, out bmax)) return false;
        Vector3 constraint = p.CalculateConstrainOffset(bmin, bmax);
        if (!canMoveHorizontally) constraint.x = 0f;
        if (!canMoveVertically) constraint.y = 0f;
        if (constraint.x * constraint.x + constraint.y * constraint.y <= 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            Vector3 pos = transform.localPosition + constraint;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            SpringPanel.Begin(gameObject, pos, 13f);
        }
        else MoveRelative(constraint);
        return true;
    }

    // A finger went down (true) or up (false) on something that drags this view.
    internal void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        BindScrollBar();
        mPressed = pressed;
        if (pressed)
        {
            DisableSpring();
            UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
            if (center != null) center.OnDragStarted();
        }
        else
        {
            if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
            UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
            if (center != null && center.enabled) center.OnDragFinished();
        }
    }

    // The finger moved by delta (UI units) while pressed.
    internal void Drag(Vector2 delta)
    {
        if (!mPressed || !enabled || !gameObject.activeInHierarchy) return;
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        MoveRelative(offset);
        if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring) RestrictWithinBounds(true);
    }
}

/// <summary>Put on a widget inside a scroll view: dragging the widget drags the view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView view
    {
        get { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }
    }

    void OnPress(bool pressed)
    {
        if (enabled && view != null) view.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && view != null) view.Drag(delta);
    }
}

/// <summary>Moves a panel (and its clip offset) towards target a little every frame, then stops and calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    internal Vector3 target = Vector3.zero;
    internal float strength = 10f;
    internal OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        bool done = false;
        Vector3 d = target - after;
        if (d.x * d.x + d.y * d.y + d.z * d.z < 0.01f) { after = target; enabled = false; done = true; }
        t.localPosition = after;

        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector2 cr = p.clipOffset;
            cr.x -= after.x - before.x;
            cr.y -= after.y - before.y;
            p.clipOffset = cr;
        }
        UIScrollView sv = GetComponent<UIScrollView>();
        if (sv != null) sv.UpdateScrollbars();
        if (done && onFinished != null) onFinished();
    }
}

/// <summary>
/// Put on the content of a scroll view: after a drag the child nearest the middle of the panel springs to
/// the middle. This project's patches: picNum (how many pictures the content holds; the last of them is
/// the last page) and DragTheLastOneHandle (called when the last page is dragged further on).
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    const float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public int picNum;
    public UIEventListener.VoidDelegate DragTheLastOneHandle;

    GameObject mCenteredObject;
    GameObject mCenteredAtPress;
    bool mStarted;

    public GameObject centeredObject { get { return mCenteredObject; } }

    UIScrollView scrollView { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }

    void Start() { mStarted = true; Recenter(); }

    void OnEnable() { if (mStarted) Recenter(); }

    internal void OnDragStarted() { mCenteredAtPress = mCenteredObject; }

    internal void OnDragFinished()
    {
        GameObject before = mCenteredAtPress;
        mCenteredAtPress = null;
        Recenter();
        if (DragTheLastOneHandle == null || before == null) return;
        Transform last = LastPage();
        UIScrollView sv = scrollView;
        if (last == null || sv == null || last.gameObject != before) return;
        Vector2 moved = UICamera.currentTouch.totalDelta;
        bool onward = sv.canMoveHorizontally ? moved.x < 0f : moved.y > 0f;
        if (onward) DragTheLastOneHandle(before);
    }

    Transform LastPage()
    {
        Transform last = null;
        int seen = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            last = t;
            if (picNum > 0 && ++seen >= picNum) break;
        }
        return last;
    }

    internal void Recenter()
    {
        UIScrollView sv = scrollView;
        if (sv == null || sv.panel == null) return;
        Vector3[] c = sv.panel.worldCorners;
        Vector3 center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, (c[0].z + c[2].z) * 0.5f);
        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            Vector3 d = t.position - center;
            float sq = d.x * d.x + d.y * d.y + d.z * d.z;
            if (sq < min) { min = sq; closest = t; }
        }
        CenterOn(sv, closest, center);
    }

    void CenterOn(UIScrollView sv, Transform target, Vector3 panelCenter)
    {
        if (target == null) { mCenteredObject = null; return; }
        Transform pt = sv.panel.transform;
        mCenteredObject = target.gameObject;
        Vector3 off = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(panelCenter);
        if (!sv.canMoveHorizontally) off.x = 0f;
        if (!sv.canMoveVertically) off.y = 0f;
        off.z = 0f;
        SpringPanel.Begin(sv.panel.gameObject, pt.localPosition - off, springStrength).onFinished = onFinished;
    }
}

/// <summary>
/// Lines the children up itemSize apart along the scroll direction and, as the panel scrolls, moves a
/// child that leaves one end to the other end, so a few children make an endless row.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    List<Transform> mChildren = new List<Transform>();
    bool mHorizontal;
    UIPanel mPanel;

    void Start()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null) return;
        mPanel = sv.GetComponent<UIPanel>();
        mHorizontal = sv.movement == UIScrollView.Movement.Horizontal;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
        for (int i = 0; i < mChildren.Count; ++i)
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        if (mPanel != null) mPanel.onClipMove = OnMove;
        WrapContent();
    }

    void OnMove(UIPanel panel) { WrapContent(); }

    void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0 || !enabled) return;
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] c = mPanel.worldCorners;
        Vector3 a = transform.InverseTransformPoint(c[0]), b = transform.InverseTransformPoint(c[2]);
        float center = mHorizontal ? (a.x + b.x) * 0.5f : (a.y + b.y) * 0.5f;
        foreach (Transform t in mChildren)
        {
            if (t == null) continue;
            Vector3 pos = t.localPosition;
            float distance = (mHorizontal ? pos.x : pos.y) - center;
            if (distance < -extents) { if (mHorizontal) pos.x += extents * 2f; else pos.y += extents * 2f; t.localPosition = pos; }
            else if (distance > extents) { if (mHorizontal) pos.x -= extents * 2f; else pos.y -= extents * 2f; t.localPosition = pos; }
        }
    }
}

/// <summary>A 0..1 value with onChange listeners (UIProgressBar; UISlider and UIScrollBar add nothing here).</summary>
public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (onChange != null) EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
