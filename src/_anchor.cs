/*
 * On Awake, anchors this widget's bottom edge to the object named "UI Root", highFromBottom above
 * it. On disable, it asks the assigned UITable to reposition its children.
 */
using UnityEngine;

public class _anchor : MonoBehaviour
{
    Transform uiRoot;
    public UITable table;
    public float highFromBottom;
    private UIWidget widget;
    void Awake()
    {
        uiRoot = GameObject.Find("UI Root").transform;
        widget = transform.gameObject.GetComponent<UIWidget>();
        widget.bottomAnchor.target = uiRoot;
        widget.bottomAnchor.Set(0, highFromBottom);
    }

    void OnDisable()
    {
        table.Reposition();
    }
}
