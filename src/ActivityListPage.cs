/*
 * Runs the activity list page, which pages through the shared static search parameters in
 * Search_Org_Course_Experience_Activity_Param. OnOpen builds the bars, configures
 * ActivityItemUIList, and resets the search parameters before making a first request 0.2 s later.
 * The list calls UIListRefresh as the user scrolls, which moves page forward and asks for more.
 * The success callback appends rows, or replaces them when page is 1. isRequestList keeps a second
 * request from starting while one is in flight, and the error callback steps page back so the same
 * page can be fetched again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityListPage : YXPage
{
    public GameObject listContainer;
    public GameObject listItemContainer;
    public GameObject labelEmpty;

    /// <summary>
    /// Page size, used both for the request rows and for the list's prefab setup.
    /// </summary>
    private const int requestRows = 50;
    private bool isRequestList = false;
    private ActivityItemUIList listScript;

    /// <summary>
    /// Stays null until the first successful response, so isEnd reports false before any data
    /// arrives.
    /// </summary>
    private int? totalDataCount = null;

    private const int defaultGameObjectCount = 16;

    SearchActivityTopBar searchActivityTopBar;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("活动");


        GameObject cityButton = AddTopBarChild("TopBtnCity");

        GameObject bottomItem = AddBottomBarChild("BottomMenuBar");


        BottomMenuBar menuBar = bottomItem.GetComponent<BottomMenuBar>();

        menuBar.select(BottomMenuBar.MenuBarItem.Activity);

        TopBtnCity topCityButtonScript = cityButton.GetComponent<TopBtnCity>();

        topCityButtonScript.SetCity(UserAccountInformation.currentCityName);

        searchActivityTopBar = AddTopBarChild("SearchActivityTopBar").GetComponent<SearchActivityTopBar>();

        listScript = listContainer.GetComponent<ActivityItemUIList>();

        // 277 and 10 are passed to the list's Init and SetListTopHight matches the 18 px top area
        // that ItemUIList subtracts when counting visible rows.
        listScript.Init(this, 277, 10);
        listScript.SetListTopHight(18);
        listScript.SetPrefab(listItemContainer, 1, requestRows, true, defaultGameObjectCount);

        this.InitSearchParam();

        // Written after InitSearchParam, so the reset inside it cannot overwrite the activity type
        // passed by the caller.
        if(data != null && data.ContainsKey("actType"))
        {
            Search_Org_Course_Experience_Activity_Param.activityType = (int)data["actType"];
        }

        this.Invoke("RequestInterface", 0.2f);

    }

    private void InitSearchParam()
    {
        Search_Org_Course_Experience_Activity_Param.ResetDefalult();

        // Error and fail responses both go to the same handler, which clears the loading state and
        // rolls back page.
        Search_Org_Course_Experience_Activity_Param.succCallback = new Http.HttpRequestSuccCallback<SearchRequestModel>(this.SearchSuccCallback);
        Search_Org_Course_Experience_Activity_Param.errorCallback = new Http.HttpRequestErrorCallback(this.SearchErrorOrFailedCallback);
        Search_Org_Course_Experience_Activity_Param.failCallback = new Http.HttpRequestFailCallback(this.SearchErrorOrFailedCallback);

        Search_Org_Course_Experience_Activity_Param.searchRows = requestRows;
        Search_Org_Course_Experience_Activity_Param.searchType = "pact";//机构和课程的传值 org course

        Search_Org_Course_Experience_Activity_Param.cityId = UserAccountInformation.cityId;


    }

    /// <summary>
    /// Sets the in-flight flag before searching, so UIListRefresh will not advance page again until
    /// a callback clears it.
    /// </summary>
    private void RequestInterface()
    {
        
        this.isRequestList = true;

        Search_Org_Course_Experience_Activity_Param.Search(false);
    }

    private void SearchSuccCallback(SearchRequestModel result)
    {
        // Drops a response that arrives while the page is closing, before any UI is touched.
        if(willBeClose)
        {
            return;
        }
        ObletroTool.UIListPageHideLoading(gameObject);
        this.isRequestList = false;
        // A failed result or a missing rows list leaves the list unchanged, although the loading
        // flag is already cleared.
        if (result.result != 1 || result.rows == null)
        {
            return;
        }
        
        this.totalDataCount = result.total;
        List<UIListItemDataStruct> rData = new List<UIListItemDataStruct>();
        for (int i = 0; i < result.rows.Count; i++)
        {
            UIListItemDataStruct listItemData;

            listItemData = new UIListItemDataStruct();
            listItemData.data = result.rows[i];
            
            listItemData.img = result.rows[i].img;
            
            rData.Add(listItemData);


        }
        // The last argument is true only for page 1, so the first response replaces the list and
        // later pages are appended.
        listScript.AddData(rData, this.totalDataCount.Value, Search_Org_Course_Experience_Activity_Param.page == 1);
    }

    private void SearchErrorOrFailedCallback(string message)
    {
        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;
        // 失败的页下次滚动时重新请求
        if (Search_Org_Course_Experience_Activity_Param.page > 1)
        {
            Search_Org_Course_Experience_Activity_Param.page--;
        }
    }

    /// <summary>
    /// Reports the end once the rows requested so far cover the total. Example: page 3 with 50 rows
    /// gives 150 &gt;= 120 total, so the list has ended. A total of 0 never counts as the end.
    /// </summary>
    public override bool isEnd()
    {
        bool result = this.totalDataCount != null && Search_Org_Course_Experience_Activity_Param.page * Search_Org_Course_Experience_Activity_Param.searchRows >= this.totalDataCount && this.totalDataCount > 0;

        return result;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // LoadingStateEnum.None means the list wants more rows. Any other state only shows the
        // load-all indicator at offset 70.
        if (loadingState == LoadingStateEnum.None)
        {
            if (this.isEnd())
            {
                //没有更新数据了
                return;
            }
            if (isRequestList == false)
            {
                Search_Org_Course_Experience_Activity_Param.page++;
                ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 70);

                this.RequestInterface();
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 70);
        }
    }

    /// <summary>
    /// Keeps labelEmpty at the list's current lowest position. A destroyed label raises
    /// MissingReferenceException, which is only logged.
    /// </summary>
    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        try
        {
            labelEmpty.transform.localPosition = p;
            
        }
        catch (MissingReferenceException e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    protected override void OnDestroy()
    {
        // Clears the shared tempActType when the page is destroyed.
        UserAccountInformation.tempActType = null;
        base.OnDestroy();
    }

}
