/*
 * Lays out the opportunity search entry page: a search button and input on the top bar, then two
 * grids of 18 tag cells, one of suggested tags and one of recent searches. Every tag label opens
 * OppConditionSearch through OnTipClick, and the Clean button destroys the recent-search cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 机会搜索入口页面
/// </summary>
public class OppSearch : YXPage
{
    public GameObject oppListCell;
    public GameObject gridContainer;
    public GameObject containerHistory;
    private List<GameObject> listHistory;
    #region 重载
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        // The search button goes straight to OppConditionSearch.
        AddTopBarChild("TopBtnSearch").AddComponent<PageJumpOnClick>().path = "Chance/OppConditionSearch";
        GameObject input = AddTopBarChild("TopInputSearch");
        input.transform.localPosition = new Vector3(5, -50, 0);

        for (int i = 0, j = 0, k = 0; i < 18; i++)
        {
            var cell = (GameObject)Instantiate(this.oppListCell, Vector3.zero, Quaternion.identity);
            cell.transform.parent = this.gridContainer.transform;
            cell.transform.localScale = Vector3.one;

            // Six cells per row: every sixth cell resets the column and steps one row down. For
            // example, cell 7 lands at x = 99, y = -36 (row -1, column 1).
            if (i % 6 == 0 && i != 0)
            {
                j--;
                k = 0;
            }
            cell.transform.localPosition = new Vector3(k * 101 - 2, j * 41 + 5, 0);
            GameObject btn = cell.transform.FindChild("Label").gameObject;
            UIEventListener.Get(btn).onClick = this.OnTipClick;
            k++;
        }
        #region 清除搜索入口记录的搜索记录
        // Needs a HistorySearch/Clean child under this page's object.
        GameObject clean = base.gameObject.transform.FindChild("HistorySearch/Clean").gameObject;
        UIEventListener.Get(clean).onClick = this.OnCleanClick;
        #endregion

        #region 最近搜索记录
        listHistory = new List<GameObject>();
        for (int i = 0, j = 0, k = 0; i < 18; i++)
        {
            var cell = (GameObject)Instantiate(this.oppListCell, Vector3.zero, Quaternion.identity);
            cell.transform.parent = this.containerHistory.transform;
            cell.transform.localScale = Vector3.one;
            if (i % 6 == 0 && i != 0)
            {
                j--;
                k = 0;
            }
            // Same grid as above, without the 5 px vertical offset.
            cell.transform.localPosition = new Vector3(k*101 - 2, j*41 , 0);
            GameObject btn = cell.transform.FindChild("Label").gameObject;
            UIEventListener.Get(btn).onClick = this.OnTipClick;
            k++;
            // Kept so that OnCleanClick can destroy these cells.
            listHistory.Add(cell);
        }
        #endregion
    }
    #endregion


    //增加搜索记录
    private void AddHistoryContainer(GameObject go)
    {

    }
    //b. 机构Tip点击
    public void OnTipClick(GameObject go)
    {
        AddHistoryContainer(go);
        PageJump.ToPage("Chance/OppConditionSearch", null, false, true, false);
    }
    public void OnCleanClick(GameObject go)
    {
        foreach (var item in listHistory)
        {
            Destroy(item);
        }
        
    }
}
