// Stands in for NGUI's widgets: UIRect (anchors), UIWidget, UIBasicSprite, UISprite, UILabel, UITexture.
// Nothing is drawn: each widget holds its state (size, pivot, colour/alpha, depth, text, sprite, texture).
// Anchors work as in NGUI: a rect with an anchor target follows the target's sides (a widget's rect, a
// panel's clip or screen area, or a plain transform's position) every Update, or at once on UpdateAnchors().
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        // Sides of the target (left, top, right, bottom middles) in relativeTo's space; null if the
        // target has no rect (then its position is used).
        internal Vector3[] GetSides(Transform relativeTo)
        {
            if (target == null) return null;
            UIRect rect = target.GetComponent<UIRect>();
            return rect != null ? rect.GetSides(relativeTo) : null;
        }

        internal Vector3 GetLocalPos(Transform relativeTo)
        {
            return relativeTo != null ? relativeTo.InverseTransformPoint(target.position) : target.position;
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// <summary>The nearest rect above this one.</summary>
    public UIRect parent
    {
        get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null; }
    }

    internal bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>Anchors every side to go: left/bottom at its left/bottom edge, right/top at its right/top edge, plus the offsets.</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
        leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
        leftAnchor.absolute = left; rightAnchor.absolute = right; bottomAnchor.absolute = bottom; topAnchor.absolute = top;
        ResetAnchors();
        UpdateAnchors();
    }

    /// <summary>NGUI re-reads the anchor targets here; targets are read on every update in this stand-in.</summary>
    public void ResetAnchors() { }

    internal void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void Start() { UpdateAnchors(); }

    protected virtual void Update() { UpdateAnchors(); }

    internal abstract void OnAnchor();

    /// <summary>World corners: bottom-left, top-left, top-right, bottom-right.</summary>
    internal abstract Vector3[] worldCorners { get; }

    internal Vector3[] GetSides(Transform relativeTo)
    {
        Vector3[] c = worldCorners;
        Vector3[] s = new Vector3[4];
        s[0] = Mid(c[0], c[1]); s[1] = Mid(c[1], c[2]); s[2] = Mid(c[2], c[3]); s[3] = Mid(c[3], c[0]);
        if (relativeTo != null)
            for (int i = 0; i < 4; ++i) s[i] = relativeTo.InverseTransformPoint(s[i]);
        return s;
    }

    static Vector3 Mid(Vector3 a, Vector3 b) { return new Vector3((a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, (a.z + b.z) * 0.5f); }

    // NGUI's anchor arithmetic for one side: a point between the target's sides, plus the offset.
    internal static float Side(AnchorPoint a, Vector3[] sides, bool horizontal, Transform parent, float fallback)
    {
        if (a.target == null) return fallback;
        if (sides == null)
        {
            Vector3 p = a.GetLocalPos(parent);
            return (horizontal ? p.x : p.y) + a.absolute;
        }
        return horizontal ? Mathf.Lerp(sides[0].x, sides[2].x, a.relative) + a.absolute
                          : Mathf.Lerp(sides[3].y, sides[1].y, a.relative) + a.absolute;
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;

    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    public virtual int width { get { return mWidth; } set { mWidth = value; } }

    public virtual int height { get { return mHeight; } set { mHeight = value; } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    internal Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    /// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
    internal Vector3[] localCorners
    {
        get
        {
            Vector2 p = pivotOffset;
            float x0 = -p.x * mWidth, y0 = -p.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    internal override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    internal override void OnAnchor()
    {
        Transform t = transform;
        Transform par = t.parent;
        Vector3 pos = t.localPosition;
        Vector2 pvt = pivotOffset;

        float lt = Side(leftAnchor, leftAnchor.GetSides(par), true, par, pos.x - pvt.x * mWidth);
        float rt = Side(rightAnchor, rightAnchor.GetSides(par), true, par, pos.x - pvt.x * mWidth + mWidth);
        float bt = Side(bottomAnchor, bottomAnchor.GetSides(par), false, par, pos.y - pvt.y * mHeight);
        float tt = Side(topAnchor, topAnchor.GetSides(par), false, par, pos.y - pvt.y * mHeight + mHeight);

        Vector3 newPos = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
        int w = Mathf.Max(2, Mathf.RoundToInt(rt - lt));
        int h = Mathf.Max(2, Mathf.RoundToInt(tt - bt));
        if (Mathf.Abs(newPos.x - pos.x) > 0.001f || Mathf.Abs(newPos.y - pos.y) > 0.001f) t.localPosition = newPos;
        mWidth = w;
        mHeight = h;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    protected float mFillAmount = 1.0f;
    protected bool mInvert = false;

    /// <summary>Filled part, 0..1.</summary>
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public bool invert { get { return mInvert; } set { mInvert = value; } }
}

public class UISprite : UIBasicSprite
{
    protected string mSpriteName;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
    protected Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
    protected string mText = "";
    protected int mFontSize = 16;
    protected int mMaxLineCount = 0;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

    /// <summary>False keeps the text on one line (max line count 1).</summary>
    public bool multiLine
    {
        get { return mMaxLineCount != 1; }
        set { if ((mMaxLineCount != 1) != value) mMaxLineCount = value ? 0 : 1; }
    }
}
