/*
 * Tracks two selections, a top tab and a lower status tab, and raises OnTopTabValueChange with
 * both whenever either one changes. Start sets the starting pair and routes clicks from both
 * button lists to handlers that map a button's list position to an enum value. Clicking the tab
 * that is already current raises nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyConsumeTabTopBar : MonoBehaviour {

    public enum TopTabValue
    {
        act = 0,
        con = 1,
    }

    public enum TabListValue
    {
        all = 0,
        waitPay = 1,
        areadyPay = 2,        
        /// <summary>
        /// The numbering jumps from 2 to 6; lower button position 3 is mapped to this value in
        /// CheckTabListState.
        /// </summary>
        haveDone = 6,
    }

    public delegate void Select(int index);
    public delegate void ChangeTopTabValue(TopTabValue ttv,TabListValue tlv);

    public event ChangeTopTabValue OnTopTabValueChange;

    /// <summary>
    /// 下方按钮组
    /// </summary>
    public List<GameObject> TabList;
    /// <summary>
    /// 上方按钮组
    /// </summary>
    public List<GameObject> TopTabList;
    public UILabel selectText;

    private TopTabValue topTabValueState;
    private TabListValue tabListValueState;

	// Use this for initialization
	void Start () {
        // Before Start runs, both fields hold enum value 0 (act and all).
        topTabValueState = TopTabValue.con;
        tabListValueState = TabListValue.all;

        for (int i = 0; i < TopTabList.Count; i++)
        {
            UIEventListener.Get(TopTabList[i]).onClick = CheckTopTabState;
        }
        for (int i = 0; i < TabList.Count; i++)
        {
            UIEventListener.Get(TabList[i]).onClick = CheckTabListState;
        }
	}

    void CheckTabListState(GameObject go)
    {
        // The button's position in TabList picks the state. Positions 0–2 match the enum values,
        // and position 3 maps to haveDone (6). An object not in the list gives -1 and changes
        // nothing. Example: with state all, clicking position 1 sets waitPay and fires the event
        // with (current top, waitPay).
        switch (TabList.IndexOf(go))
        {
            case (int)TabListValue.all:
                if (tabListValueState != TabListValue.all)
                {
                    tabListValueState = TabListValue.all;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
            case (int)TabListValue.waitPay:
                if (tabListValueState != TabListValue.waitPay)
                {
                    tabListValueState = TabListValue.waitPay;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
            case (int)TabListValue.areadyPay:
                if (tabListValueState != TabListValue.areadyPay)
                {
                    tabListValueState = TabListValue.areadyPay;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
           
            case 3:
                if (tabListValueState != TabListValue.haveDone)
                {
                    tabListValueState = TabListValue.haveDone;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
        }
    }

    void CheckTopTabState(GameObject go)
    {
        // Top button 0 selects con and top button 1 selects act, the reverse of their enum
        // numbers, so list order decides the state, not the enum value.
        switch (TopTabList.IndexOf(go))
        {
            case 0:
                if (topTabValueState != TopTabValue.con)
                {
                    topTabValueState = TopTabValue.con;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
            case 1:
                if (topTabValueState != TopTabValue.act)
                {
                    topTabValueState = TopTabValue.act;
                    if (OnTopTabValueChange != null) OnTopTabValueChange(topTabValueState, tabListValueState);
                }
                break;
        }
    }
}
