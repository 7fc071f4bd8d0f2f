/*
 * Shows a paged, searchable list of voting entries for one activity. OnOpen reads the activity id,
 * builds the top search bar and the bottom vote bar, sets up the VoteUIList and fires the first
 * request. DoPost, which search input also calls, resets to page 1 and schedules HttpPost.
 * HttpPost posts the filter and paging values to activity/vote/list.do. VoteInfoSuccessCallBack
 * turns the returned rows into list items, shows or hides the bottom bar, and hands the items to
 * the list. UIListRefresh moves to the next page when the list asks for more, until isEnd reports
 * that all Total rows are fetched.
 */
using UnityEngine;
using System.Collections.Generic;

public class VotePage : YXPage {

    public GameObject VotePrefab;
    public UILabel emptylabel;
    private VoteUIList uiList;

    private List<VoteInfo> voteInfoList;
    private VoteInfo info;

    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;

    /// <summary>
    /// page is 1-based and every new search resets it to 1; rows is the page size, set to 40 in
    /// OnOpen; Total is the server's total count, which isEnd reads.
    /// </summary>
    private int page;
    private int rows;
    private int Total;

    [HideInInspector]
    public long activityId;
    private bool isFirst = true;
    private VoteBottom voteBottom;

    private string keyValue;
    private TopInputSearchMenu searchMenu;

    public override void OnOpen(Dictionary<string, object> data = null) {
        if (data != null) {
            if (data.ContainsKey("id")) {
                // The cast unboxes, so the stored value must be a boxed long; any other numeric
                // type throws InvalidCastException.
                activityId = (long)data["id"];
            }
        }
        uiList = GetComponentInChildren<VoteUIList>();
        UIDatalist = new List<UIListItemDataStruct>();
        voteInfoList = new List<VoteInfo>();
        info = new VoteInfo();
        AddTopBarChild("TopBtnBack");
        searchMenu = AddTopBarChild("TopInputSearchUser").GetComponent<TopInputSearchMenu>();
        searchMenu.SetMsg("搜索用户");
        // Search input goes through DoPost, so a new search term always restarts at page 1.
        searchMenu.OnSearchInput += new TopInputSearchMenu.SearchInputDelegate(DoPost);
        voteBottom = AddBottomBarChild("VoteBottom").GetComponent<VoteBottom>();
        page = 1;
        rows = 40;
        Total = 0;
        uiList.Init(this, 183,0);
        uiList.SetPrefab(VotePrefab, 1, rows, true, 20);
        // A null key makes the first request unfiltered.
        DoPost(null);
    }

    private void DoPost(string value)
    {
        this.keyValue = value;
        page = 1;
        // Invoke finds the method by its name string and delays the request by 0.2 seconds, so
        // renaming HttpPost breaks this call without a compile error.
        Invoke("HttpPost", 0.2f);
    }
    
    /// <summary>
    /// 查询投票接口
    /// </summary>
    public void HttpPost() {
        Dictionary<string, object> parame = new Dictionary<string, object>();
        // A name search filters by name; DoPost has already reset page to 1 for a new search.
        if (keyValue != null && keyValue != string.Empty) {
            parame.Add("name", keyValue);
        }
        parame.Add("page", page);
        parame.Add("rows", rows);
        parame.Add("activityId", activityId);
        UIDatalist.Clear();
        if (page == 1)
        {
            // The full loading overlay is shown only for the first page; later pages use the
            // list-bottom indicator set in UIListRefresh.
            YXFrame.Instanse().ShowLoading("加载中", null, null, true);
        }
        Http.Post<VoteInfoModel>("", "activity/vote/list.do", parame, VoteInfoSuccessCallBack,FailCallback,ErrCallback);
    }

    void VoteInfoSuccessCallBack(VoteInfoModel result)
    {
        ObletroTool.UIListPageHideLoading(this.gameObject);
        // When both the own count and the own order are null, the bottom bar is hidden. The scroll
        // panel's bottom anchor is then reattached to the page's bottom bar, so the list fills the
        // freed space.
        if (result.order == null && result.count==null)
        {
            voteBottom.ShowOrHideText(false);
            voteBottom.gameObject.SetActive(false);
            m_ScrollView.panel.bottomAnchor.target = pageRoot.YXBottombar.transform;
            m_ScrollView.panel.bottomAnchor.Set(0, 0);
            m_ScrollView.panel.ResetAnchors();
        }
        else
        {
            voteBottom.gameObject.SetActive(true);
            voteBottom.SetMyNumber((int)result.count, (int)result.order);
            voteBottom.ShowOrHideText(true);
        }

        voteInfoList = result.rows;
        // Total drives isEnd and is also passed to the list with the page's items.
        Total = (int)result.total;
        UIDatalist.Clear();
        int i;
        if (voteInfoList.Count > 0)
        {
            if (isFirst)
            {
                info = voteInfoList[0];
                for (i = 0; i < voteInfoList.Count; i++)
                {
                    uiListItemDataStruct = new UIListItemDataStruct();
                    uiListItemDataStruct.img = voteInfoList[i].img;
                    uiListItemDataStruct.data = voteInfoList[i];
                    UIDatalist.Add(uiListItemDataStruct);
                }
                isFirst = false;
            }
            else
            {
                for (i = 0; i < voteInfoList.Count; i++)
                {
                    uiListItemDataStruct = new UIListItemDataStruct();
                    uiListItemDataStruct.img = voteInfoList[i].img;
                    uiListItemDataStruct.data = voteInfoList[i];
                    UIDatalist.Add(uiListItemDataStruct);
                }
            }
            // page == 1 is passed so the list can tell a fresh first page from a page that is
            // appended.
            uiList.AddData(UIDatalist, (int)result.total, page == 1);
        }
        else
        {
            // An empty result is handed over with a total of zero and the fresh-page flag.
            uiList.AddData(UIDatalist,0, true);
        }
    }


    public override bool isEnd()
    {
        // With Total 85 and rows 40, page 2 gives 80 < 85, so more remain; page 3 gives 120 >= 85,
        // so the list is at its end. A Total of 0 never counts as the end.
        bool b = page * rows >= Total && Total > 0;

        return b;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // None is the normal request for the next page; any other state only shows the "all
        // loaded" indicator.
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
            page++;
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 20);
            HttpPost();
        }else{
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }

    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        // Keeps the empty label at the position the list reports as its current lowest point.
        emptylabel.transform.localPosition = p;
    }

    //更新数据接口
    public override void UpdateInterface(List<string> list)
    {
        // Reloads when an update names this endpoint, using the current page and search term.
        if (list != null && list.Contains("activity/vote/list.do")
        )
        {
            HttpPost();
        }
    }
}
