/*
 * Shows a paged bill list filtered by transaction type and month, with a confirm button.
 * InitDropdownListItem creates the type dropdown first and the month dropdown second, and
 * RequestInterface reads them by those positions to build the paged "purse/billlist.do" request.
 * Changing either dropdown only marks the filter as changed; the confirm button then reloads from
 * page 1. Later pages are requested through UIListRefresh until isEnd sees that the server total
 * has been reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class My_ZhangdanPage : YXPage {

    private const int searchRows = 30;
    public GameObject emptylabel;
    public GameObject listContainer;
    public GameObject itemPrefabContainer;
    private bool isRequestList;

    private GameObject topShuaixuanBar;
    /// <summary>
    /// Index 0 is the type dropdown and index 1 the month dropdown; the call order in
    /// InitDropdownListItem fixes these positions.
    /// </summary>
    private List<GameObject> dropdownListContorls = new List<GameObject>();
    private int currmentPage = 1 ;
    private const int mCanSelectZhangdanMonthNum = 6;
    /// <summary>
    /// Set by any dropdown change and cleared by the confirm button, so confirming without a change
    /// sends nothing.
    /// </summary>
    private bool mSelectConditionChanged;
    /// <summary>
    /// Last nonzero total from the server; isEnd compares the loaded pages against it.
    /// </summary>
    private int totalDataCount;





    public override void OnOpen(Dictionary<string, object> data)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的账单");
        topShuaixuanBar = AddTopBarChild("MyZhangdanPageToppart");
        UIEventListener.Get(topShuaixuanBar.transform.FindChild("SpriteQuerenButton").gameObject).onClick = QuerenBtnClick;

        InitDropdownListItem();




        ZhangdanItemUIlist script = listContainer.GetComponent<ZhangdanItemUIlist>();
        script.SetPrefab(itemPrefabContainer, 1, searchRows, false, 20);
        script.Init(this, 184, 20);



        Invoke("RequestInterface", 0.2f);
    }

    private void InitSelectTimeDropdownListContorlData()
    {

        List<string> strData = new List<string>();

        // Builds the current month and the five before it, newest first. The month steps down and
        // wraps from 0 to December of the previous year, so starting at month 2 gives 2, 1, 12,
        // 11, 10, 9.
        DateTime t = DateTime.Today;


        int year = t.Year;
        int month = t.Month;

        List<object> otherData = new List<object>();

        for (int i = 0; i < mCanSelectZhangdanMonthNum; i++)
        {
            string zhangdandate = year + "年 ";
            if (month == 0)
            {
                year-- ;
                zhangdandate = year + "年 ";
                month = 12;
            }

            strData.Add(zhangdandate + month.ToString() + "月");
            // The item data is the year and month joined by a comma, which RequestInterface sends
            // as "date".
            otherData.Add(year + "," + month);

            month-- ;
        }


        dropdownListContorls.Add(
            ObletroTool.AddDropdownListControl(
            topShuaixuanBar,
            DropdownListControlSelectChange,
            new Vector3(60, 397, 0),
            strData,
            otherData,
            DropdownListControlClickArrowCallback, 
			75,
            0
            )
            );
    }


    private void InitDropdownListItem()
    {

        List<string> strData = new List<string>();
        List<object> otherData = new List<object>();

        // "全部" carries null data, so RequestInterface sends no "type" parameter for it.
        strData.Add("全部");
        otherData.Add(null);

        // Every integer value from QianbaoPay to RegretToPay inclusive becomes an item, with that
        // value as its data.
        for (QianbaoJiaoyiTypeEnum i = QianbaoJiaoyiTypeEnum.QianbaoPay; i <= QianbaoJiaoyiTypeEnum.RegretToPay; i++)
        {
            strData.Add(ObletroTool.GetStringJiaoyiType(i));
            otherData.Add((int)i);
        }


        dropdownListContorls.Add(ObletroTool.AddDropdownListControl(
            topShuaixuanBar, 
            DropdownListControlSelectChange, 
            new Vector3(60, 490, 0),
            strData,
            otherData,
            DropdownListControlClickArrowCallback, 
			75,
            0
            ));




        // Called after the type dropdown is added, so the month dropdown lands at index 1.
        InitSelectTimeDropdownListContorlData();


    }






    private void QuerenBtnClick(GameObject btn){
        if (!mSelectConditionChanged){
            return;
        }

        mSelectConditionChanged = false;

        currmentPage = 1;
        RequestInterface();

    }


    private void DropdownListControlClickArrowCallback(GameObject control)
    {
        // Opening one dropdown closes the item lists of all the others.
        int index = dropdownListContorls.IndexOf(control);
        for (int i = 0; i < dropdownListContorls.Count; i++)
        {
            if (i != index)
            {
                dropdownListContorls[i].GetComponent<DropdownListControl>().HiddenListitems();
            }
        }
    }

    private void DropdownListControlSelectChange(GameObject control, int index)
    {
        mSelectConditionChanged = true;
    }






    private void RequestInterface(){
        // Blocks UIListRefresh from starting another page until the success callback clears it.
        isRequestList = true;

        if (currmentPage == 1)
        {
            YXFrame.Instanse().ShowLoading("加载中");
            // A first-page request clears the list before the response arrives.
            ObletroTool.ClearChildren(listContainer);
        }

        Dictionary<string, object> para = new Dictionary<string,object>();
        para.Add("page", currmentPage);
        para.Add("rows", searchRows);
        para.Add("date", dropdownListContorls[1].GetComponent<DropdownListControl>().GetSelectItemData());

        object type = dropdownListContorls[0].GetComponent<DropdownListControl>().GetSelectItemData();
        if (type != null){
            para.Add("type", type);
        }

        Http.Post<ZhangdanListModel>(string.Empty, "purse/billlist.do", para, ZhangdanListSuccCallback, FailCallback, ErrCallback);
    }

    private void ZhangdanListSuccCallback(ZhangdanListModel result){


        isRequestList = false;
        ObletroTool.UIListPageHideLoading(gameObject);

        // The net investment label is updated before the result check, so it changes even when no
        // rows come back; a null value shows 0.
        double netInvest = result.invest == null ? 0 : result.invest.Value;
        topShuaixuanBar.transform.FindChild("LabelTouziEdu").gameObject.GetComponent<UILabel>().text = "为孩子的净投资额度：" + ObletroTool.GetMoneyString(netInvest) + "元";


        // On a failed result, a missing or zero total, or null rows, nothing is added and
        // totalDataCount keeps its earlier value.
        if (result.result != 1 || result.total == null || result.total == 0 || result.rows == null)
        {
            return;
        }

        totalDataCount = (int)result.total;

        var singaldata = new List<UIListItemDataStruct>();
        for (int i = 0; i < result.rows.Count; i++)
        {
            var listItemData = new UIListItemDataStruct();
            listItemData.data = result.rows[i];
            singaldata.Add(listItemData);
        }

        var script = listContainer.GetComponent<ZhangdanItemUIlist>();
        script.AddData(singaldata, (int)result.total, currmentPage == 1);


    }


    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        emptylabel.transform.localPosition = p;
    }

    public override bool isEnd()
    {
        // With a total of 65 and 30 rows, page 2 gives 60, so more remain, and page 3 gives 90, so
        // loading ends. A total of 0 never counts as the end.
        return currmentPage * searchRows >= totalDataCount && totalDataCount > 0;
    }


    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {

        // Any state other than None only shows the "all loaded" footer.
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd()){
                return;
            }

            if (!isRequestList)
            {
                currmentPage++;

                ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 20);
                RequestInterface();
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }
}
