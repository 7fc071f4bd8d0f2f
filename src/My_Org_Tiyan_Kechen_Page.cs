/*
 * Shows one of four paged lists for a person: organizations, courses, discounted courses or free
 * trials, as the titles in GetTitle name them. The logged-in user also gets a joined/collected tab
 * switch. PreOpen reads the page type, person id and origin from the open data, and OnOpen sets up
 * the title and list. RequestInterface then posts a page request, and its success callback turns
 * the returned rows into list items. Each tab's loaded items are cached in requestDatas with the
 * server total, so switching back to a tab redraws from memory instead of refetching. Scrolling to
 * the bottom goes through UIListRefresh and isEnd, which advance currmentPage until the cached
 * total is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class My_Org_Tiyan_Kechen_Page : YXPage, ITopTabControlClicked {

    #region 成员

    /// <summary>
    /// Page size sent as "rows"; isEnd and Selected also use it to turn item counts into page
    /// numbers.
    /// </summary>
    private const int requestRows = 50;

    /// <summary>
    /// Indexed by the integer value of pageType in OnOpen, so the prefab order must match the enum
    /// order.
    /// </summary>
    public List<GameObject> preFabs;
    public GameObject listContainer;
    public GameObject emptylabel;

    private My_Org_Tiyan_Kechen_Page_PageTypeEnum pageType;
    private Top_Select_Type topSelectType;
    private int currmentPage;
    private bool isRequestList;
    private SearchResultUIList listScript;

    private long? id;
    private string name;
    /// <summary>
    /// Per-tab cache: Key is the server total from the latest first-page response, and Value
    /// collects every item loaded so far for that tab.
    /// </summary>
    private Dictionary<Top_Select_Type, KeyValuePair<int?, List<UIListItemDataStruct>>> requestDatas 
        = new Dictionary<Top_Select_Type, KeyValuePair<int?, List<UIListItemDataStruct>>>();

    #endregion

    /// <summary>
    /// 传入的参数值 是否有效
    /// </summary>
    /// <param name="data">Data.</param>
    public override bool PreOpen(Dictionary<string, object> data = null){
        // All three keys are required; if any is missing, PreOpen returns false.
        if (data != null && data.ContainsKey("pageType") && data.ContainsKey("id") && data.ContainsKey("from")){
            pageType = (My_Org_Tiyan_Kechen_Page_PageTypeEnum)(int)data["pageType"];
            id = (long?)data["id"];

            // The tab control is added only when the id matches the logged-in account and "from"
            // is 0. Otherwise there is no tab bar and the list is placed at y = -115 instead.
            if (id == UserAccountInformation.id && id != null && (int)data ["from"] == 0) {
                var go = AddTopBarChild ("MyTopTabControl");
                go.GetComponent<MyTopTabControl> ().SetTarget (this);
            }else {
                listContainer.transform.localPosition = new Vector3 (0, -115f, 0);
            }

            // The name is optional; without it, GetTitle uses the "我的..." wording.
            if (data.ContainsKey("name"))
            {
                name = (string)data["name"];
            }
            return true;

        }else
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <returns>The title.</returns>
    private string GetTitle(){

        // Each case returns "我的..." when no name was passed, and otherwise the name followed by
        // "的...".
        switch (pageType)
        {

            case My_Org_Tiyan_Kechen_Page_PageTypeEnum.Org:
                if (name == null){
                    return "我的机构";
                }else{
                    return name + "的机构";
                }


            case My_Org_Tiyan_Kechen_Page_PageTypeEnum.Kechen:
                if (name == null){
                    return "我的课程";
                }
                else{
                    return name + "的课程";
                }


            case My_Org_Tiyan_Kechen_Page_PageTypeEnum.TehuiKechen:
                if (name == null){
                    return "我的特惠课程";
                }
                else{
                    return name + "的特惠课程";
                }


            case My_Org_Tiyan_Kechen_Page_PageTypeEnum.Mianfeitiyan:
                if (name == null){
                    return "我的免费体验";
                }
                else{
                    return name + "的免费体验";
                }
                
        }


            // Reached only for a pageType outside the four cases, which gives a null title.
            return null;
    }

    


    public override void OnOpen(Dictionary<string, object> data = null) {

        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle(GetTitle());
        AddTopBarChild("TopBtnBack");

        listScript =   listContainer.GetComponent<SearchResultUIList>();
        listScript.Init(this, 183, 0);
        // Opening from origin 1 adds a 25-unit top offset to the list.
        if (data != null && data.ContainsKey("from") && (int)data ["from"] == 1) {
            listScript.SetListTopHight (25);
        }

        listScript.SetPrefab(preFabs[(int)pageType], 1, requestRows, true, 20);
        // The result type is offset by one from pageType, so pageType value 0 maps to result type
        // 1.
        listScript.SetResultType((SearchResultUIList.ResultType_Enum)(int)(pageType + 1));


        currmentPage = 1;
        // The first request is delayed 0.2 s through Invoke rather than sent during OnOpen.
        Invoke("RequestInterface", 0.2f);

    }

    private void RequestInterface(){

        // The full-screen loading indicator shows only for the first page; later pages use the
        // list-footer loader started in UIListRefresh.
        if (currmentPage == 1) {
            YXFrame.Instanse().ShowLoading("加载中");
        }

        // Marks the list busy; Selected ignores tab clicks while GetListActionFinished is false.
        listScript.SetListActionFinished(false);

        Dictionary<string, object> para = new Dictionary<string, object>();
        para.Add("page", currmentPage);
        para.Add("rows", requestRows);
        para.Add("personId", id);




        string inter = string.Empty;
        // The Join tab uses the page type's "join" endpoint, and any other tab uses the "col" one.
        if (pageType == My_Org_Tiyan_Kechen_Page_PageTypeEnum.Org) {
            if (topSelectType == Top_Select_Type.Join) {
                inter = "my/joinOrg.do";
            } else {
                inter = "my/colOrg.do";
            }
            Http.Post<OrgModel> (string.Empty, inter, para, OrgSuccCallback, FailCallback, ErrCallback);

		} else if (pageType == My_Org_Tiyan_Kechen_Page_PageTypeEnum.Kechen || pageType == My_Org_Tiyan_Kechen_Page_PageTypeEnum.TehuiKechen) {
            if (topSelectType == Top_Select_Type.Join) {
				inter = "my/v2/joinCB.do";
			} else {
				inter = "my/v2/colCB.do";
			}

			// Both course types share endpoints and are told apart only by "type": 0 for Kechen, 1
			// for TehuiKechen.
			if (pageType == My_Org_Tiyan_Kechen_Page_PageTypeEnum.Kechen) {
				para.Add ("type", 0);
			} else {
				para.Add ("type", 1);
			}
            
                Http.Post<KechenModel> (string.Empty, inter, para, KechenSuccCallback, FailCallback, ErrCallback);
            
		} else {
			// Any page type not matched above, Mianfeitiyan included, uses the free-trial
			// endpoints.
			if (topSelectType == Top_Select_Type.Join) {
				inter = "my/joinOA.do";
			} else {
				inter = "my/colOA.do";
			}
			Http.Post<MianfeitiyanModel> (string.Empty, inter, para, MianfeitiyanSuccCallback, FailCallback, ErrCallback);
		}
            
    }

    private void OrgSuccCallback(OrgModel result){

        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;

        // On a non-1 result nothing is cached or shown, though isRequestList has already been
        // cleared.
        if (result.result != 1){
            return;
        }

        // A first-page response replaces the tab's cache; removing the old entry first keeps the
        // Add below from throwing on a duplicate key.
        if (currmentPage == 1 && requestDatas.ContainsKey(topSelectType)){
            requestDatas.Remove(topSelectType);
        }



        var singaldata = new List<UIListItemDataStruct>();
        if (result.rows != null){
            for (int i = 0; i < result.rows.Count; i++)
            {
                var listItemData = new UIListItemDataStruct();
                listItemData.data = result.rows[i];
                listItemData.img = result.rows[i].img;
                singaldata.Add(listItemData);
            }

        }

        // A missing total is treated as 0, and isEnd never reports the end for a total of 0.
        int totalDataCount = 0;
        if (result.total != null){
            totalDataCount = (int)result.total;
        }

        // Page 1 creates the cache entry, and later pages append to that entry's list, so the
        // cached count grows with each page.
        if (currmentPage == 1){
            requestDatas.Add(topSelectType, new KeyValuePair<int?, List<UIListItemDataStruct>>(totalDataCount, singaldata));
        }else{
            requestDatas[topSelectType].Value.AddRange(singaldata);
        }
        var uilist = listContainer.GetComponent<SearchResultUIList>();
        if (uilist != null){
            // The third argument makes the list replace its items on page 1 and append on later
            // pages.
            uilist.AddData(singaldata, totalDataCount, currmentPage == 1);
        }

    }

    /// <summary>
    /// Same flow as OrgSuccCallback, applied to course rows.
    /// </summary>
    private void KechenSuccCallback(KechenModel result){

        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;

        if (result.result != 1){
            return;
        }

        if (currmentPage == 1 && requestDatas.ContainsKey(topSelectType))
        {
            requestDatas.Remove(topSelectType);
        }



        var singaldata = new List<UIListItemDataStruct>();
        if (result.rows != null){
            for (int i = 0; i < result.rows.Count; i++)
            {
                var listItemData = new UIListItemDataStruct();
                listItemData.data = result.rows[i];
                listItemData.img = result.rows[i].img;
                singaldata.Add(listItemData);
            }
        }

        int totalDataCount = 0;
        if (result.total != null){
            totalDataCount = (int)result.total;
        }

        if (currmentPage == 1){
            requestDatas.Add(topSelectType, new KeyValuePair<int?, List<UIListItemDataStruct>>(totalDataCount, singaldata));
        }else{
            requestDatas[topSelectType].Value.AddRange(singaldata);
        }
        var uilist = listContainer.GetComponent<SearchResultUIList>();
        if (uilist != null)
        {
            uilist.AddData(singaldata, totalDataCount, currmentPage == 1);
        }

    }

    /// <summary>
    /// Same flow as OrgSuccCallback, applied to free-trial rows.
    /// </summary>
    private void MianfeitiyanSuccCallback(MianfeitiyanModel result){

        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;

        if (result.result != 1){
            return;
        }

        if (currmentPage == 1){
            if (requestDatas.ContainsKey(topSelectType)){
                requestDatas.Remove(topSelectType);
            }
        }



        var singaldata = new List<UIListItemDataStruct>();
        if (result.rows != null){
            for (int i = 0; i < result.rows.Count; i++)
            {
                var listItemData = new UIListItemDataStruct();
                listItemData.data = result.rows[i];
                listItemData.img = result.rows[i].img;
                singaldata.Add(listItemData);
            }
        }

        int totalDataCount = 0;
        if (result.total != null){
            totalDataCount = (int)result.total;
        }

        if (currmentPage == 1){
            requestDatas.Add(topSelectType, new KeyValuePair<int?, List<UIListItemDataStruct>>(totalDataCount, singaldata));
        }else{
            requestDatas[topSelectType].Value.AddRange(singaldata);
        }
        var uilist = listContainer.GetComponent<SearchResultUIList>();
        if (uilist != null)
        {
            uilist.AddData(singaldata, totalDataCount, currmentPage == 1);
        }

    }

    #region top tabbar button callback

    //参与 收藏 的切换
    public void Selected(int index)
    {

        // Tab changes are ignored while a list update is still in progress.
        if (!listScript.GetListActionFinished()){
            return;
        }

        if (topSelectType == (Top_Select_Type)index)
        {
            return;
        }



        // The tab index is cast straight to Top_Select_Type, so the tab order must match that
        // enum.
        topSelectType = (Top_Select_Type)index;


        // A cached tab is redrawn from memory, and currmentPage becomes the number of pages
        // already loaded, rounded up. For example, 120 cached items with 50 rows give 120 / 50 = 2
        // with remainder 20, so page 3.
        if (requestDatas.ContainsKey(topSelectType))
        {
            listScript.SetListActionFinished(false);
            listScript.AddData(requestDatas[topSelectType].Value, requestDatas[topSelectType].Key.Value, true);

            int dataCount = requestDatas[topSelectType].Value.Count;
            currmentPage = dataCount / requestRows;
            if ((dataCount % requestRows != 0))
            {
                currmentPage++;
            }
        }
        else
        {
            // An uncached tab starts from an empty list at page 1.
            ObletroTool.ClearChildren(listContainer);
            currmentPage = 1;
            RequestInterface();
        }

    }
    #endregion



    public override bool isEnd()
    {
        // A tab with no cache counts as the end, so no further page is requested.
        if (!requestDatas.ContainsKey(topSelectType)){
            return true;
        }

        int totalDataCount = requestDatas[topSelectType].Key.Value;
        // With a total of 120 and 50 rows, page 2 gives 100 < 120, so more remain, and page 3
        // gives 150 >= 120, so loading ends. A total of 0 never counts as the end.
        bool b = currmentPage * requestRows >= totalDataCount && totalDataCount > 0;
        return b;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {

        // LoadingStateEnum.None asks for the next page; any other state only shows the "all
        // loaded" footer.
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd()){
                return;
            }

            if (!isRequestList)
            {
                // The page number advances before the request, and the success callback appends
                // that page to the current tab's cache.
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

    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        emptylabel.transform.localPosition = p;
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list == null || list.Count == 0){
            return;
        }

        // Any update while another tab is shown drops the collected tab's cache, so the next
        // switch to that tab refetches it.
        if (topSelectType != Top_Select_Type.Collect && requestDatas.ContainsKey(Top_Select_Type.Collect)){
            requestDatas.Remove(Top_Select_Type.Collect);
        }

        // On the collected tab, the list reloads from page 1, which replaces its cache.
        if (topSelectType == Top_Select_Type.Collect){

            currmentPage = 1;
            RequestInterface();
        }
       
    }

    public override List<string> BeforeClose()
    {
        // Returns the single key "TeHuiKeCheng/refresh" when the page closes.
        return new List<string>(){"TeHuiKeCheng/refresh"};
    }


  

}
