/*
 * Switches between tabs at the top of a page: Start registers a click handler on each tab,
 * SetTabTouchCallback sets the callback and the initially highlighted tab, and TabClicked moves
 * the highlight and reports the new index. A tab is shown as selected by making its first child
 * active and using the selected text color.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//页面上方TAB切换控制分割线

public class TopTabControlScript : MonoBehaviour
{
    public delegate void TabSelectCallbackDelegate(int index); //TabTouch回调

	public List<GameObject> tabs;	//page页面的tabs列表
	public Color32 unSelectedTextColor; //未选中Tab时候，文字的颜色
	public Color32 selectedTextColor;  //选中Tab时候，文字的颜色

    TabSelectCallbackDelegate selectCallback; //Tab页面tab切换回调函数
    int selectIndex; //点击了几号位置的Tab

	// Use this for initialization
	void Start ()
	{
		for(int i = 0 ; i < tabs.Count; i ++)
		{
			UIEventListener.Get((tabs[i])).onClick = TabClicked; //给页面每个Tab对象增加一个点击事件，保存于tabs列表中
		}
	}

    //设置TAB的切换回调函数
    public void SetTabTouchCallback(TabSelectCallbackDelegate callback, int defaultSelectIndex=0)
    {
        selectCallback = callback;

        // An out-of-range default index falls back to the first tab.
        if(defaultSelectIndex < 0 || defaultSelectIndex >= tabs.Count)
        {//默认切换位置设置为0位
            defaultSelectIndex = 0;
        }

        selectIndex = defaultSelectIndex;

        for (int i = 0; i < tabs.Count; i++)
        {//设置每个Tab对象的当前高亮或灰色状态(defaultSelectIndex为为高亮位置
            tabs[i].transform.GetChild(0).gameObject.SetActive(i == defaultSelectIndex);
            tabs[i].GetComponent<UILabel>().color = (i == defaultSelectIndex ? selectedTextColor : unSelectedTextColor);
        }
    }

	void TabClicked(GameObject tab)
	{
		// Clicking the tab that is already selected does nothing and does not call the callback.
		int pos = tabs.IndexOf(tab);
		if (pos == selectIndex)
		{
			return;
		}

		tab.GetComponent<UILabel>().color = selectedTextColor;

		for(int i = 0 ;i < tabs.Count; i ++)
		{
            tabs[i].transform.GetChild(0).gameObject.SetActive(i == pos);
            if (i != pos)
            {
                tabs[i].GetComponent<UILabel>().color = unSelectedTextColor;
            }
        }

        // The index is updated before the callback runs, so the callback sees the new selection.
        selectIndex = pos;

        if(selectCallback != null)
        {
            selectCallback(pos);
        }
	}
}
