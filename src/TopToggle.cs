/*
 * Keeps a row of seven category toggles in sync with a current index. It recolors the labels to
 * mark the active one and broadcasts the index through the static changeToggleEvent. Selection
 * comes from taps, from either select overload, or from horizontal swipes reported by
 * YXPage.OnFrameBodyScroll. Swipes move one category at a time, and a right swipe from the first
 * category opens the side bar. The swipe subscription lives only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopToggle : MonoBehaviour
{
    /// <summary>
    /// select indexes toggles 0 to 6 directly, so the array needs at least seven entries in
    /// MenuItem order.
    /// </summary>
    public UIToggle[] toggles;
    Dictionary<string, object> param;
    /// <summary>
    /// Index of the active toggle; ChangeTextColor overwrites it from the toggles' actual values.
    /// </summary>
    public int currentItem;
    public delegate void DelToggleChangerd(int index);
    public static event DelToggleChangerd changeToggleEvent;
    public enum MenuItem { 
        All=0,
        Vocality=1,
        Dance=2,
        Instrument=3,
        Calligraphy=4,
        Language=5,
        Art=6,
    }
    void Start()
    {
        // A tap here only recolors and broadcasts; the toggle's own state change is left to NGUI's
        // UIToggle.
        for (int i = 0; i < toggles.Length; i++)
        {
            UIEventListener.Get(toggles[i].gameObject).onClick = OnClick;
        }
    }
    public void select(MenuItem item)
    {
        // Each case turns on exactly one toggle and sets currentItem to match. Values outside the
        // enum hit default, which leaves every toggle and currentItem as they were before the
        // recolor.
        switch (item)
        {
            case MenuItem.All:
                toggles[0].value = true;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 0;
                break;

            case MenuItem.Instrument:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = true;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 3;
                break;
            case MenuItem.Dance:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = true;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 2;
                break;
            case MenuItem.Art:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = true;
                currentItem = 6;
                break;
            case MenuItem.Language:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = true;
                toggles[6].value = false;
                currentItem = 5;
                break;
            case MenuItem.Calligraphy:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = true;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 4;
                break;
            case MenuItem.Vocality:
                toggles[0].value = false;
                toggles[1].value = true;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 1;
                break;

            default:
                break;

        }
        // Passing null is fine, because OnClick ignores its argument.
        OnClick(null);
    }
    public void select(int index)
    {
        // Has the same effect as the MenuItem overload for 0 to 6. Any other index changes no
        // toggle but still recolors and broadcasts.
        switch (index) {
            case 0:
                toggles[0].value = true;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 0;
                break;
            
            case 1:
                toggles[0].value = false;
                toggles[1].value = true;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 1;
                break;
            case 2:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = true;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 2;
                break;
            case 3:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = true;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 3;
                break;
            case 4:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = true;
                toggles[5].value = false;
                toggles[6].value = false;
                currentItem = 4;
                break;
            case 5:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = true;
                toggles[6].value = false;
                currentItem = 5;
                break;
            case 6:
                toggles[0].value = false;
                toggles[1].value = false;
                toggles[2].value = false;
                toggles[3].value = false;
                toggles[4].value = false;
                toggles[5].value = false;
                toggles[6].value = true;
                currentItem = 6;
                break;
        }
        ChangeTextColor();
    }
    public void OnClick(GameObject go)
    {
        ChangeTextColor();
    }
    void MoveToggle(YXPage.ScrollDirection sd){
        // Left advances one category and Right goes back one; for example, currentItem 3 becomes 4
        // on Left and 2 on Right. Left at the last item (6) does nothing, and Right at the first
        // opens the side bar.
        if (sd ==YXPage.ScrollDirection.Left)
        {
            if (currentItem == 6)
            {
               
            }
            else
            {
                select(currentItem + 1);
            }
        }
        else if (sd ==YXPage.ScrollDirection.Right)
        {
            if (currentItem==0)
            {
                YXFrame.Instanse().ShowSideBar();
            }else{
                select(currentItem - 1);
            }
        }
    }
    /// <summary>
    /// If several toggles read true, currentItem ends on the highest such index. If none do, it
    /// keeps its previous value.
    /// </summary>
    void ChangeTextColor()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].value)
            {

                (toggles[i].gameObject.GetComponent<UILabel>()).color = new Color32(251, 105, 69, 255);
                currentItem = i;
            }
            else
            {
                (toggles[i].gameObject.GetComponent<UILabel>()).color = new Color32(110, 110, 110, 255);
            }
        }
        // Any exception from the handlers is logged as a warning instead of propagating to the
        // caller, including the one thrown when nobody is subscribed.
        try {
            changeToggleEvent(currentItem);
        } catch (System.Exception e) {
            Debug.LogWarning(e.Message);
        }
       
    }
    void OnDestroy() { 
         // A new delegate for the same target and method compares equal, so this removes the one
         // added in OnEnable. Removing it when it is not subscribed does nothing.
         YXPage.OnFrameBodyScroll-=new YXPage.DelToggleChangerd(MoveToggle);
    }
    void OnEnable() { 
        // Subscribed on enable and removed on disable, so swipes are ignored while the component
        // is disabled.
        YXPage.OnFrameBodyScroll+=new YXPage.DelToggleChangerd(MoveToggle);
    }
    void OnDisable() {
        YXPage.OnFrameBodyScroll-=new YXPage.DelToggleChangerd(MoveToggle);
    }
}
