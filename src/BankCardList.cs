/*
 * Shows the list of banks a card can be bound to. On open, the page stores an optional phone
 * number and builds its top bar. It then sets up the BankUIList to request 40 rows, and after a
 * 0.2 second delay it posts to the bank list endpoint. The success handler wraps each returned row
 * in an item struct and hands the whole set to the list. BankUIList fills each item with the
 * bank's name, and a click on an item opens the card-binding page with that bank and the phone
 * number held on BankCardList. A refresh request arriving through UpdateInterface runs the fetch
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BankCardList : YXPage
{
    public GameObject ItemContainer;
    public GameObject bankItem;
    public BankUIList bankUIList;

    private int page;
    private int rows;
    private int Total;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    private BankListModel bankListCache;
    [HideInInspector]
    public string phoneNum = string.Empty;

    //重写面板初始化方法
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        if (data != null && data.ContainsKey("phoneNum"))
        {
            phoneNum = ((string)data["phoneNum"]);
        }
        P.Log("phoneNum:--" + phoneNum);
        var topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        topTitle.SetTitle("我的银行卡");
        var topBtnBack = AddTopBarChild("TopBtnBack");

        page = 1;
        rows = 40;
        UIDatalist = new List<UIListItemDataStruct>();

      
        bankUIList.Init(this, 90, 0);
        bankUIList.SetPrefab(bankItem, 1, rows, false, 20);
        uiListItemDataStruct = new UIListItemDataStruct();
        bankUIList.bankCardListScript = this;
        // Invoke looks the method up by its string name, so renaming GetBindList without changing
        // this string means the fetch silently never runs.
        Invoke("GetBindList", .2f);

        return base.PreOpen(data);
    }

    /// <summary>
    /// 获取可绑定银行列表
    /// </summary>
    private void GetBindList()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

      
        

        // The request carries no parameters. The loading indicator shown next is hidden in
        // GetBindListSuccess.
        Http.Post<BankListModel>(string.Empty, "purse/card/list.do", null, GetBindListSuccess, FailCallback, ErrCallback);
        YXFrame.Instanse().ShowLoading();

    }

    /// <summary>
    /// 获取银行返回，更新UIList
    /// </summary>
    private void GetBindListSuccess(BankListModel result)
    {
        YXFrame.Instanse().HideLoading();
        bankListCache = result;
        // The list is cleared before rebuilding so a refetch from UpdateInterface does not append
        // a second copy of every bank. On an empty result the method returns before AddData, so
        // the list widget keeps whatever it already showed.
        UIDatalist.Clear();
        if (bankListCache.rows == null || bankListCache.rows.Count == 0)
        {
            YXFrame.Instanse().ShowMsgBox("未获取到可选银行数据");
            return;
        }
        else
        {
            for (int i = 0; i < bankListCache.rows.Count; i++)
            {
                // Each row gets a new struct. Reusing the field's single instance would make every
                // entry the same object, holding the last row's data.
                uiListItemDataStruct = new UIListItemDataStruct();
                uiListItemDataStruct.data = bankListCache.rows[i];
                UIDatalist.Add(uiListItemDataStruct);
            }
        }

        bankUIList.AddData(UIDatalist, true);
    }

    #region==通用接口========
    //重写更新界面接口
    public override void UpdateInterface(List<string> list)
    {
        if (list.Contains("updateInterface"))
        {
            GetBindList();
        }
    }
    #endregion


}


public class BankUIList : UIList
{
    public BankCardList bankCardListScript;

    /// <summary>
    /// 计算得到每页的item数量
    /// </summary>
    /// <returns></returns>
    protected override int GetScreenCanShowRowCount()
    {
        // Counts how many rows fit in the visible area. Take a visible height of 1050 and an item
        // height plus gap of 110: 1050 / 110 = 9 rows, and the leftover is 1050 - 990 = 60, which
        // is more than 15, so one more partly visible row is counted and the result is 10. With a
        // visible height of 1000 the leftover is 10, so the result stays 9.
        var pageinfo = gameObject.transform.parent.GetComponent<YXPageInfo>();//获得YXPageInfo组建
        float panelLocalY = panel.transform.localPosition.y;//获取panel的Y
        float panelMinY = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight;//panel可见的最小高度
        // When the panel has moved less than 9 units from its start position, the visible height
        // drops by 9, minus that offset.
        if (panelLocalY - panelStartY < 9f)//如果panel拥有滚动条
            panelMinY = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight - 9f + (panelLocalY - panelStartY);//误差
        int 
            tempRow = (int)panelMinY / (oneItemHeight + oneItemVDistance);//panel最多的节点数
        if (Mathf.Abs(panelMinY - tempRow * (oneItemHeight + oneItemVDistance)) > 15f)//如果误差大于15
            tempRow++;
        return tempRow;
    }

    /// <summary>
    /// 在刷新item之前可能要做些什么
    /// </summary>
    /// <param name="screenShowStartIndex">根据滑动距离计算出最顶端的节点索引,从0开始</param>
    /// <returns></returns>
    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
      
        // Returns true once fewer than half of searchRows items are left below the top visible
        // row. With 40 loaded items, one item per line and searchRows of 40: a start index of 20
        // gives 40 - 1 - 20 = 19 < 20, which is true; a start index of 19 gives 20, which is
        // false.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    /// <summary>
    /// 每个Item的数据填充
    /// </summary>
    /// <param name="itemFrefab">所选择的预设</param>
    /// <param name="data">Item的主数据结构，根据此结构可以做相应的事情</param>
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        // Each item's data is a row taken from BankListModel.rows; the cast throws if that row is
        // not a Bank.
        var bc = (Bank)data;
        (itemFrefab.transform.FindChild("name")).GetComponent<UILabel>().text = bc.name;

      
        // The handler is put on the item's parent object and assigned with =, so a reused item
        // replaces its earlier handler instead of stacking another.
        UIEventListener.Get(itemFrefab.transform.parent.gameObject).onClick = (GameObject o) =>
        {
            P.Log("to Wallet/WrappingBankCard");
            string url = "Wallet/WrappingBankCard";
            Dictionary<string, object> tempData = new Dictionary<string, object>();
            tempData.Add("backToPage", 2);
            tempData.Add("BankCardName", bc.name);
            tempData.Add("bid", bc.id);
            // phoneNum is read when the item is clicked, from the value BankCardList stored in
            // PreOpen.
            tempData.Add("phoneNum", bankCardListScript.phoneNum);
            YXFrame.Instanse().ToPage(url, tempData, false, false);
        };

    }


}
