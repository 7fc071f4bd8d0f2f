/*
 * Sizes the page's bottom bar from page info and anchors its widget to the UIRoot's bottom edge,
 * with the top edge that many pixels above; resize later moves only the top edge.
 */
using UnityEngine;
using System;

public class YXBottombar : YXBar
{

    // Use this for initialization
    void Start()
    {

    }

    public override float InitShow(YXPageInfo info)
    {
        float height = FrameConst.bottombarDefaultHeight;
        // A hidden bar keeps a height of 2 rather than 0.
        if (info.hideBottombar)
        {
            height = 2f;
        }
        else if (info.bottombarCustomHeight)
        {
            height = info.bottombarHeight;
        }
        UIRoot uiRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        widget.bottomAnchor.target = uiRoot.transform;
        widget.bottomAnchor.absolute = 0;
        widget.bottomAnchor.relative = 0f;
        widget.topAnchor.target = uiRoot.transform;
        // Bottom edge sits on the root's bottom edge and the top edge height pixels above it, so a
        // height of 120 gives a bar 120 pixels tall; the returned value lets the caller lay out
        // the remaining area.
        widget.topAnchor.absolute = (int)height;
        widget.topAnchor.relative = 0f;

        return height;
    }

    public void resize(int height)
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        widget.topAnchor.absolute = height;
    }
}
