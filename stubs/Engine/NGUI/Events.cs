// Stands in for NGUI's input side: UICamera (touch events), UIEventListener, EventDelegate, UIButton,
// UIToggle, UIInput.
//
// Driving API (this stand-in's own, for the host and tests; there is no screen to touch):
//   bool UICamera.Tap(GameObject go)
//       a touch on go, as NGUI sends it: OnPress(true), select go (OnSelect(false) to the object selected
//       before, OnSelect(true) to go), OnPress(false), OnClick - each a SendMessage to go's components, so
//       UIEventListener.onPress/onClick, UIButton.onClick, UIToggle and UIInput react as in NGUI.
//   bool UICamera.Drag(GameObject go, Vector2 delta, int steps = 4)
//       a finger pressed on go and moved by delta (UI units) in equal steps: OnPress(true), OnDragStart,
//       OnDrag(step) x steps, OnDragEnd, OnPress(false); no OnClick. UIDragScrollView forwards these to its
//       UIScrollView (moves the panel and its clipOffset, restricts or springs back on release).
//   Both do nothing and return false when go is inactive or its UICamera (a parent's, else any) is disabled.
//   UICamera.currentTouch.pos follows the drags.
//   UIInput: a test sets value (onValidate and onChange run as in NGUI), taps; UIInput.Submit() is Enter.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        internal Vector2 totalDelta;
    }

    /// <summary>The touch being handled (one finger in this stand-in).</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    static readonly List<UICamera> list = new List<UICamera>();
    static GameObject mSelected;

    void Awake() { list.Add(this); }

    void OnDestroy() { list.Remove(this); }

    /// <summary>The selected object (an input being typed into); changing it sends OnSelect(false) / OnSelect(true).</summary>
    internal static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject before = mSelected;
            mSelected = null;
            if (before != null) Notify(before, "OnSelect", false);
            mSelected = value;
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    static bool CanTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        UICamera cam = go.GetComponentInParent<UICamera>();
        if (cam != null) return cam.enabled;
        list.RemoveAll(c => c == null);
        if (list.Count == 0) return true;
        return list.Exists(c => c.enabled && c.gameObject.activeInHierarchy);
    }

    public static bool Tap(GameObject go)
    {
        if (!CanTouch(go)) return false;
        currentTouch.totalDelta = Vector2.zero;
        Notify(go, "OnPress", true);
        selectedObject = go;
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 delta, int steps = 4)
    {
        if (!CanTouch(go)) return false;
        if (steps < 1) steps = 1;
        currentTouch.totalDelta = Vector2.zero;
        Notify(go, "OnPress", true);
        selectedObject = go;
        Notify(go, "OnDragStart", null);
        Vector2 step = new Vector2(delta.x / steps, delta.y / steps);
        for (int i = 0; i < steps; ++i)
        {
            currentTouch.pos = new Vector2(currentTouch.pos.x + step.x, currentTouch.pos.y + step.y);
            currentTouch.totalDelta = new Vector2(currentTouch.totalDelta.x + step.x, currentTouch.totalDelta.y + step.y);
            Notify(go, "OnDrag", step);
        }
        Notify(go, "OnDragEnd", null);
        Notify(go, "OnPress", false);
        return true;
    }
}

/// <summary>Turns the NGUI messages on its object into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    /// <summary>The listener of go, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>A call kept in a list (onFinished, onChange, onSubmit...): a callback, or a method of a behaviour by name.</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;
    internal bool oneShot;

    internal EventDelegate(Callback call) { mCallback = call; }

    /// <summary>Calls target's method methodName (no parameters, any access).</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    internal bool isValid
    {
        get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    internal bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null) { m.Invoke(m.IsStatic ? null : mTarget, null); return true; }
        }
        Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
        return false;
    }

    bool Matches(Callback call)
    {
        if (call == null) return false;
        if (mCallback != null) return mCallback.Equals(call);
        return ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
    }

    /// <summary>Runs every valid delegate of the list; a one-shot one is removed after.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null && del.isValid)
            {
                try { del.Execute(); }
                catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    /// <summary>Makes callback the list's only entry.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>Adds callback unless the list has it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Matches(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Matches(callback)) { list.RemoveAt(i); return true; }
        }
        return false;
    }
}

/// <summary>A button: runs onClick on a tap while enabled.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>
/// A check box or tab: value flips on a tap; in a group (group != 0) turning one on turns the others of
/// the group off, and a tap does not turn the active one off. Before Start, value sets startsActive.
/// </summary>
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public int group = 0;
    public bool startsActive = false;

    bool mIsActive = true;
    bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }

    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != null && t != this && t.group == group) t.Set(false);
        }
        mIsActive = state;
    }
}

/// <summary>
/// A text field. Its label shows value, or defaultText (the label's first text) while value is empty and
/// the field is not selected. Setting value runs onValidate on each character, then onChange if it changed.
/// A tap selects it; tapping something else deselects it. Submit() is the Enter key: runs onSubmit.
/// </summary>
public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    static UIInput selection;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    string mValue = "";
    string mDefaultText = "";
    bool mDoInit = true;
    int mCursor = 0;

    void Init()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            UpdateLabel();
        }
    }

    void Start()
    {
        Init();
        UpdateLabel();
    }

    public string defaultText
    {
        get { if (mDoInit) Init(); return mDefaultText; }
        set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
    }

    public string value
    {
        get { if (mDoInit) Init(); return mValue; }
        set
        {
            if (mDoInit) Init();
            string v = Validate(value);
            if (mValue == v) return;
            mValue = v;
            mCursor = v.Length;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value) { if (isSelected) UICamera.selectedObject = null; }
            else UICamera.selectedObject = gameObject;
        }
    }

    public int cursorPosition
    {
        get { return isSelected ? mCursor : mValue.Length; }
        set { mCursor = Mathf.Clamp(value, 0, mValue.Length); }
    }

    public void RemoveFocus() { isSelected = false; }

    /// <summary>Enter: runs onSubmit.</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }

    void OnSelect(bool selected)
    {
        if (selected) { selection = this; mCursor = mValue.Length; }
        else if (selection == this) selection = null;
        UpdateLabel();
    }

    void OnDisable()
    {
        if (selection == this) UICamera.selectedObject = null;
    }

    string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        if (onValidate == null) return val;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(val.Length);
        foreach (char ch in val)
        {
            char c = onValidate(sb.ToString(), sb.Length, ch);
            if (c != 0) sb.Append(c);
        }
        return sb.ToString();
    }

    void UpdateLabel()
    {
        if (label == null || mDoInit) return;
        label.text = string.IsNullOrEmpty(mValue) ? (isSelected ? "" : mDefaultText) : mValue;
    }
}
