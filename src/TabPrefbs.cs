using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选项卡组 of the org and course detail pages: tab buttons with a TabInfo each. One tab is open at a
/// time: its Select marker, its arrow and its grid show, the others' hide. InitStart opens the tab
/// marked isFirst and binds the taps.
/// </summary>
public class TabPrefbs : MonoBehaviour
{
    public List<TabInfo> tabs;

    public void InitStart()
    {
        if (tabs == null || tabs.Count == 0)
        {
            tabs = new List<TabInfo>(GetComponentsInChildren<TabInfo>(true));
        }

        for (int i = 0; i < tabs.Count; i++)
        {
            tabs[i].isOpen = tabs[i].isFirst;
            ShowTab(tabs[i]);
            UIEventListener.Get(tabs[i].gameObject).onClick = TabClick;
        }
    }

    void TabClick(GameObject go)
    {
        TabInfo clicked = go.GetComponent<TabInfo>();
        for (int i = 0; i < tabs.Count; i++)
        {
            tabs[i].isOpen = tabs[i] == clicked;
            ShowTab(tabs[i]);
        }
    }

    void ShowTab(TabInfo tab)
    {
        if (tab.Select != null)
        {
            tab.Select.SetActive(tab.isOpen);
        }
        if (tab.ArrowsDown != null)
        {
            tab.ArrowsDown.gameObject.SetActive(tab.isOpen);
        }
        if (tab.grid != null)
        {
            tab.ItemCount = tab.grid.transform.childCount;
            tab.grid.gameObject.SetActive(tab.isOpen);
            if (tab.isOpen)
            {
                tab.grid.repositionNow = true;
            }
        }
    }
}
