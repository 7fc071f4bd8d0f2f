/*
 * Shows and pages through the comments of one activity and lets the user post new ones. PreOpen
 * takes the activity id, builds the top and bottom bars, links the bottom send bar back to this
 * page, sets up the list and schedules the first request for page 1. Each response either rebuilds
 * or extends requestDatas, and only the new rows are handed to the list. Scrolling to the bottom
 * asks for the next page through UIListRefresh. A successful post resets to page 1 and reloads, so
 * the new comment shows up.
 */
using System.Collections.Generic;
using UnityEngine;

public class Activity_Pinlun : YXPage
{
    /// <summary>
    /// Page size sent with every request; isEnd also multiplies the page number by it to decide
    /// whether all comments are loaded.
    /// </summary>
    const int requestRows = 50;
    public GameObject listContainer;
    public GameObject itemPrefabContainer;
    public GameObject emptylabel;
    int currmentPage = 1;
    List<UIListItemDataStruct> requestDatas = new List<UIListItemDataStruct>();
    long? activityId;


    /// <summary>
    /// 列表是否在请求数据
    /// </summary>
    bool isRequestList;

    /// <summary>
    /// Total comment count from the last successful response; it stays null until the first one
    /// arrives, which keeps isEnd false.
    /// </summary>
    int? dataTotalCount;
    BottomSendMessageCtrl bottomBarScript;
    public long? GetActivityId()
    {
        return activityId;
    }

    /// <summary>
    /// 打开页面前
    /// </summary>
    /// <param name="data">预留扩展</param>
    /// <returns>返回true则无异常，可以继续打开页面入栈。false的话则不能打开，且不能入栈</returns>
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        if (data != null && data.ContainsKey("activityId"))
        {
            // The stored value must be a boxed long, or null, for this unboxing cast to succeed.
            activityId = (long?)data["activityId"];
        }

        AddTopBarChild("TopBtnBack");

        var topBar = AddTopBarChild("TopTitle");
        topBar.GetComponent<TopTitle>().SetTitle("评论");

        GameObject bottomBar = AddBottomBarChild("BottomSendMessageCtrl");
        bottomBarScript = bottomBar.GetComponent<BottomSendMessageCtrl>();
        bottomBarScript.SetTargetPage(this);


        PinlunList_UIList listScript = listContainer.GetComponent<PinlunList_UIList>();

        listScript.Init(this, 183, 0);

        listScript.SetPrefab(itemPrefabContainer, 1, requestRows, true, 20);

        currmentPage = 1;
        Invoke("RequestList", 0.26f);
        return true;
    }


    void RequestList()
    {
        // Set before the call so UIListRefresh will not start a second request while this one is
        // pending; both the success and the error callbacks clear it.
        isRequestList = true;
        ObletroTool.RequestActivityPinlun(activityId, currmentPage, requestRows, RequestSuccCallback, false, RequestErrorOrFail, RequestErrorOrFail);
    }
    /// <summary>
    /// 发评论
    /// </summary>
    /// <param name="message"></param>
    public void SendPinLun(string message)
    {
        if (activityId == null)
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("aid", activityId);
        param.Add("cot", message);

        Http.Post<ResultModel>(string.Empty, "comment/addActivity.do", param, SendPinlunSuccCallback);
    }

    void SendPinlunSuccCallback(ResultModel result)
    {
        YXFrame.Instanse().ShowMsgBox("评论成功");
        // Going back to page 1 makes RequestSuccCallback clear the old rows, so the list is
        // rebuilt with the new comment included.
        currmentPage = 1;
        RequestList();


    }

    void RequestErrorOrFail(string message)
    {
        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;
    }
    void RequestSuccCallback(ActivityPinlunModel result)
    {
        ObletroTool.UIListPageHideLoading(gameObject);
        isRequestList = false;
        // Any result code other than 1 leaves the list and the loaded rows as they were.
        if (result.result != 1)
        {
            return;
        }

        if (currmentPage == 1)
        {
            requestDatas.Clear();
        }

        dataTotalCount = result.total;
        bottomBarScript.SetState(result.state);
        var newDatas = new List<UIListItemDataStruct>();
        for (int i = 0; i < result.rows.Count; i++)
        {
            UIListItemDataStruct data = new UIListItemDataStruct();
            ActivityPinlunModel.ActivityPinLunItemData item = result.rows[i];
            // Floors count down from the total. With a total of 120, page 1 gets floors 120 down
            // to 71. On page 2 requestDatas already holds 50 rows, so its first item gets 70.
            item.floor = dataTotalCount.Value - requestDatas.Count - i;
            data.data = result.rows[i];
            data.img = result.rows[i].img;
            newDatas.Add(data);
        }

        requestDatas.AddRange(newDatas);


        PinlunList_UIList datasScript = listContainer.GetComponent<PinlunList_UIList>();
        if (datasScript != null)
        {
            datasScript.AddData(newDatas, result.total.Value, currmentPage == 1);
        }
    }

    public override bool isEnd()
    {
        // With 50 rows per page and a total of 120, page 3 is the end (150 >= 120). A null or zero
        // total never counts as the end.
        return currmentPage * requestRows >= dataTotalCount && dataTotalCount > 0;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {

        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
            if (!isRequestList)
            {
                isRequestList = true;
                // The page number moves forward before the request, so RequestList fetches the
                // following page.
                currmentPage = currmentPage + 1;
                ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 70);
                RequestList();
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 70);
        }
    }
    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        emptylabel.transform.localPosition = p;
    }
}
