/*
 * Manages a row of tab labels with drop-down panels. Clicking a tab highlights its text, opens its
 * panel, closes the others and reports the index to a caller-supplied callback. Clicks are wired
 * only when SetTouchCallback is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class My_TopBarTabList : MonoBehaviour
{
    public delegate void Select(int index);

    public List<GameObject> TabList;       //底部分类列表
    public List<GameObject> TopTabList;    //顶部分类列表
    public Color32 unSelectedTextColor;
    public Color32 selectedTextColor;
    public UILabel selectText;

    private Select tabSelectCallback;      //注册回调，伴随tab切换情况调用方可切换数据等
    private Color32 dropDownListItemSelectColor = new Color32(79, 208, 188, 255);    //下拉列表选中项的背景颜色
    private Color32 dropDownListItemUnSelectColor = new Color32(231, 231, 231, 255); //下拉列表未选中项的背景颜色
    private Color32 dropDownListItemTextSelectColor = new Color32(255, 255, 255, 255);    //下拉列表选中项的文字颜色
    private Color32 dropDownListItemTextUnSelectColor = new Color32(102, 102, 102, 255); //下拉列表未选中项的文字颜色

    //注册回调
    public void SetTouchCallback(Select select)
    {
        // Handlers are attached here rather than in Start, so the tabs do nothing until a callback
        // is registered; calling again just reassigns them.
        for (int i = 0; i < TabList.Count; i++)
        {
            UIEventListener.Get(TabList[i]).onClick = TabListOnClick;
        }

        tabSelectCallback = select;
    }

    private void TabListOnClick(GameObject obj)
    {
        // The index is the tab's position in TabList. Clicking a tab that is already open keeps it
        // open.
        int index = TabList.IndexOf(obj);

        obj.GetComponent<UILabel>().color = selectedTextColor;
        for (int i = 0; i < TabList.Count; i++)
        {
            // A tab's first child and that child's first child are switched together, so each tab
            // needs at least two levels of children.
            TabList[i].transform.GetChild(0).gameObject.SetActive(i == index);  //显示透视插件区域
            TabList[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(i == index);//显示下拉列表的含有"确定"按钮的列表
            if (i != index)
            {
                TabList[i].GetComponent<UILabel>().color = unSelectedTextColor;//未选中项所对应的文字也应切换为初识值
            }


        }
        if (tabSelectCallback != null)
            tabSelectCallback(index);
    }
}
