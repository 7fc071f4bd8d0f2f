/*
 * Searchable, paged list of the users taking part in one activity. PreOpen adds a back button and
 * a search box, and stores "activityId" for both the request and the list items. It sets up
 * participantUserUIList with four items per row and 80 rows, then runs an empty search. Each
 * search (DoPost) resets to page 1, and after a short delay HttpPost sends the activity id, page,
 * rows and optional name. The success callback rebuilds the row buffer and passes it to the list.
 * Scrolling calls UIListRefresh, which advances the page and posts again until isEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticipantUser : YXPage
{

    public ParticipantUserUIList participantUserUIList;
    public GameObject ItemPrefab;
    // values...
    private int page;
    private int rows;
    private int Total;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    private long actId;
    private TopInputSearchMenu searchMenu;
    /// <summary>
    /// 关键词
    /// </summary>
    private string keyValue;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        searchMenu = AddTopBarChild("TopInputSearchUser").GetComponent<TopInputSearchMenu>();
        searchMenu.SetMsg("搜索用户");
        // Every search submitted in the box restarts the listing at page 1 with the new keyword.
        searchMenu.OnSearchInput += DoPost;

        if (data["activityId"] != null)
        {
            actId = (long)data["activityId"];
            // Each row passes this id to ParticipantUserItemClick, whose photo tap opens the
            // player within this activity.
            participantUserUIList.actId = actId;
        }

        page = 1;   //Task启动的页面
        rows = 80;
        UIDatalist = new List<UIListItemDataStruct>();
        participantUserUIList.Init(base.GetComponent<ParticipantUser>(), 206, 58);   
        participantUserUIList.SetPrefab(ItemPrefab, 4, rows, true,20);
        // Passing null loads the first page with no name filter.
        DoPost(null);

        return base.PreOpen(data);
    }

    private void DoPost(string value)
    {
        // keyValue is kept for later pages, so pages fetched by scrolling use the same filter.
        keyValue = value;
        page = 1;
        YXFrame.Instanse().ShowLoading(null);
        Invoke("HttpPost", 0.2f);
    }
    private void HttpPost()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("activityId", actId);
        param.Add("page", page);
        param.Add("rows", rows);
        // A null or empty keyword sends no name key at all.
        if (keyValue != null && !keyValue.Equals(string.Empty))
        {
            param.Add("name", keyValue);
        }
        if (page == 1)
            YXFrame.Instanse().ShowLoading("加载中");
        Http.Post<ParticipantUserModel>(string.Empty, "activity/player/list.do",
            param, UserSucessCallBack,FailCallback,ErrCallback);
    }

    private void UserSucessCallBack(ParticipantUserModel result)
    {
        ObletroTool.UIListPageHideLoading(gameObject);
        Total = (int)result.total;
        // The buffer is cleared on each response, so AddData receives only this page's rows, with
        // true as the last argument only for page 1.
        UIDatalist.Clear();
        for (int i = 0; i < result.rows.Count; i++)
        {
            uiListItemDataStruct = new UIListItemDataStruct();
            uiListItemDataStruct.img = result.rows[i].img;
            uiListItemDataStruct.data = result.rows[i];
            UIDatalist.Add(uiListItemDataStruct);
        }
        participantUserUIList.AddData(UIDatalist, Total, page == 1);
    }

    public override bool isEnd()
    {
        // With 80 rows and a total of 170, pages 1 and 2 (80 and 160) give false, and page 3 (240)
        // gives true. A total of 0 never ends.
        bool b = page * rows >= Total && Total > 0;
        return b;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd()) { return; }
            // The page is raised before HttpPost, which reads it into the request.
            page++;
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 20);
            HttpPost();
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }
}
