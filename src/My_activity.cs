/*
 * Activity list page. It shows either the user's joined and collected activities, with tabs and a
 * type selector, or another player's joined activities. OnOpen builds the top bar and the list
 * widget, then calls RequestInterface after 0.1 s. RequestInterface posts the join query and, in
 * the own mode, the collect query. Each reply caches its rows and appends them to Datalist only
 * when its tab is showing. Switching tabs rebuilds Datalist from the cached rows without a
 * request, while a type change or an update signal clears it and asks the server again.
 */
using UnityEngine;
using System.Collections.Generic;

public class My_activity : YXPage,ITopTabControlClicked
{
    /// <summary>
    /// Set on the component, not from the page data; it decides between the own mode and the
    /// other-player mode.
    /// </summary>
    public ActivityPageType pageType;

    /// <summary>
    /// 整个列表区域大小（最好是3的倍数）
    /// </summary>
    private const int defaultGameObjectCount = 16;

    /// <summary>
    /// 每一次请求列表数量
    /// </summary>
    private const int requestRows = 50;
    public enum ActivityPageType
    {
        My_Join_Collect_ActivityPage,
        OtherPLayer_Join_ActivityPage
    }

    private List<SearchRequestModel.SearchOneData> JoinActivityList;
    private List<SearchRequestModel.SearchOneData> CollectActivityList;
    public GameObject listContainer;
    public GameObject listItemContainer;
    public GameObject labelEmpty;
    private List<UIListItemDataStruct> Datalist;
    /// <summary>
    /// Set while a request is in flight, so UIListRefresh does not start another; cleared in
    /// SearchErrorOrFailedCallback.
    /// </summary>
    private bool isRequestList = false;
    private MyTopTabControl topTabControl;
    private bool isJoin = true;
    /// <summary>
    /// Tab shown when Datalist was last built; Selected rebuilds only when the tab actually
    /// changes.
    /// </summary>
    private bool lastState = true;
    private ActiviyUIList listScript;
    private int? totalDataCount = null;
    private TopActType topActType;
    /// <summary>
    /// Replies received since OnOpen; the shared loading indicator is hidden from the second one
    /// on.
    /// </summary>
    private int httpCount = 0;
    private TopTitle topTitle; 
    private long playerId;
    /// <summary>
    /// Type id read from TopActType at the last change; it is "0" until OnOpen reads the selector.
    /// </summary>
    private string TypeId = "0";
    /// <summary>
    /// Tab 0 is joined and any other index is collected. A change rebuilds from the cached rows
    /// without a request.
    /// </summary>
    void ITopTabControlClicked.Selected(int index)
    {
        if (index == 0)
        {
            isJoin = true;
        }
        else
        {
            isJoin = false;
        }

        if (lastState != isJoin)
        {
            Datalist.Clear();
            Show(isJoin);
            lastState = isJoin;
        }
    }
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        topTitle= AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        topTitle.SetTitle("我的活动");

        if (pageType == ActivityPageType.My_Join_Collect_ActivityPage) 
        {
            topTabControl = AddTopBarChild("MyTopTabControl").GetComponent<MyTopTabControl>();
            topTabControl.SetTarget(this);
            playerId = UserAccountInformation.id;
        }
        else
        {
            // The other-player mode takes the player id from data["id"], and uses the name title
            // only for someone other than the current user.
            if (data != null)
            {
                if (data.ContainsKey("id"))
                {
                    playerId = (long)data["id"];
                }
            }

            if (playerId != UserAccountInformation.id && data != null)
            {
                if (data.ContainsKey("name"))
                {
                    topTitle.SetTitle(data["name"] + "的活动");
                }
            }
        }
        AddTopBarChild("TopBtnBack");
        // The type selector exists only in the own mode, and topActType is read only in own-mode
        // branches.
        if (pageType == ActivityPageType.My_Join_Collect_ActivityPage)
        {
            topActType = AddTopBarChild("TopActType").GetComponent<TopActType>();
            topActType.OnChangeSelect = ChangeSelect;
        };

        ///初始化list

        listScript = listContainer.GetComponent<ActiviyUIList>();
        listScript.Init(this, 277, 0);
        listScript.SetListTopHight(0);
        listScript.SetPrefab(listItemContainer, 1, requestRows, true, defaultGameObjectCount);
        if (pageType == ActivityPageType.My_Join_Collect_ActivityPage)
        {
            TypeId=topActType.GetID();
        }
        httpCount = 0;

        // Datalist is created on the next line, before the delayed RequestInterface runs and its
        // callbacks append to it.
        Invoke("RequestInterface", 0.1f);
        Datalist = new List<UIListItemDataStruct>();
    }

    private void ChangeSelect(GameObject go)
    {
        // TypeId holds the id read at the last change and is compared with the tapped object's
        // name. RequestInterface reads the selector itself, so TypeId is updated after the request
        // is sent.
        if (TypeId != go.name)
        {
            Datalist.Clear();
            RequestInterface();
            TypeId = topActType.GetID();
        }
    }
    /// <summary>
    /// 请求接口
    /// </summary>
    private void RequestInterface()
    {
        YXFrame.Instanse().ShowLoading();
        isRequestList = true;
        Dictionary<string, object> need = new Dictionary<string, object>();
        need.Add("personId",playerId);
        if (pageType == ActivityPageType.My_Join_Collect_ActivityPage)
        {
            // Convert.ToUInt64 throws FormatException if the selector's id is not a number.
            need.Add("type", System.Convert.ToUInt64(topActType.GetID()));

        }
        // Both queries share the same parameters; in the other-player mode only the join query is
        // sent.
        Http.Post<SearchRequestModel>(string.Empty, "my/v2/joinAct.do", need, SearchJoinSuccCallback, SearchErrorOrFailedCallback, SearchErrorOrFailedCallback);
        if (pageType == ActivityPageType.My_Join_Collect_ActivityPage)
        {
            Http.Post<SearchRequestModel>(string.Empty, "my/v2/colAct.do", need, SearchColSuccCallback, SearchErrorOrFailedCallback, SearchErrorOrFailedCallback);
        }
}
    /// <summary>
    /// 收藏回调
    /// </summary>
    private void SearchColSuccCallback(SearchRequestModel result)
    {
        ObletroTool.UIListPageHideLoading(this.gameObject);
        httpCount++;
        // In the own mode two replies are expected, one per query.
        if (httpCount >=2)
        {
            YXFrame.Instanse().HideLoading();
        }
        // Total for the list widget: the server total when given, otherwise the row count. For
        // example, 7 rows with no total gives 7.
        int count = result.total != null ? (int)result.total : result.rows.Count;
        CollectActivityList = result.rows;
        // The rows are cached even when the other tab is showing, so Show can rebuild from them
        // later.
        if (!isJoin)
        {
            for (int i = 0; i < CollectActivityList.Count; i++)
            {
                UIListItemDataStruct data = new UIListItemDataStruct();
                data.img = CollectActivityList[i].img;
                data.data = CollectActivityList[i];
                Datalist.Add(data);
            }
            listScript.AddData(Datalist, count, true);
        }
    }

    /// <summary>
    /// 报名回调
    /// </summary>
    private void SearchJoinSuccCallback(SearchRequestModel result)
    {
        ObletroTool.UIListPageHideLoading(this.gameObject);
        httpCount++;
        if (httpCount >=2)
        {
            YXFrame.Instanse().HideLoading();
        }
        int count = result.total != null ? (int)result.total : result.rows.Count;
        JoinActivityList = result.rows;
        if (isJoin)
        {
            for (int i = 0; i < JoinActivityList.Count; i++)
            {
                UIListItemDataStruct data = new UIListItemDataStruct();
                data.img = JoinActivityList[i].img;
                data.data = JoinActivityList[i];
                Datalist.Add(data);
            }
            listScript.AddData(Datalist, count, true);
        }
    }

    /// <summary>
    /// Appends the cached rows of the current tab. Callers clear Datalist first, and this AddData
    /// call passes no total.
    /// </summary>
    void Show(bool join)
    {
        if (isJoin)
        {
            if (JoinActivityList != null)
            {
                for (int i = 0; i < JoinActivityList.Count; i++)
                {
                    UIListItemDataStruct data = new UIListItemDataStruct();
                    data.img = JoinActivityList[i].img;
                    data.data = JoinActivityList[i];
                    Datalist.Add(data);
                }
                listScript.AddData(Datalist, true);
            }
        }
        else
        {
            if (CollectActivityList != null)
            {
                for (int i = 0; i < CollectActivityList.Count; i++)
                {
                    UIListItemDataStruct data = new UIListItemDataStruct();
                    data.img = CollectActivityList[i].img;
                    data.data = CollectActivityList[i];
                    Datalist.Add(data);
                }
                listScript.AddData(Datalist, true);
            }
        }
    }

    /// <summary>
    /// Hides the list footer and clears isRequestList so UIListRefresh may request again; the list
    /// keeps its rows.
    /// </summary>
    private void SearchErrorOrFailedCallback(string message)
    {
        ObletroTool.UIListPageHideLoading(this.gameObject);
        isRequestList = false;
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            // A colAct.do entry from a closing page clears the list and reloads the queries.
            if (list.Contains("my/v2/colAct.do"))
            {
                Datalist.Clear();
                RequestInterface();
            }
        }
    }

    public override List<string> BeforeClose()
    {
        // Every close asks the previous page to refresh with this key.
        return new List<string> { "My_Acticity/refresh" };

    }

    public override bool isEnd()
    {
        // True only when totalDataCount is set and positive and the shared page times searchRows
        // reaches it. For example, page 2 with 20 rows and a total of 35 gives 40 >= 35, so true.
        return totalDataCount != null && (Search_Org_Course_Experience_Activity_Param.page * Search_Org_Course_Experience_Activity_Param.searchRows >= (int)totalDataCount) && totalDataCount > 0 ? true : false;
    }

    /// <summary>
    /// 刷新，当列表便利完毕后触发
    /// </summary>
    /// <param name="loadingState">Loading state.</param>
    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // None means more data is wanted. Nothing happens at the end or while a request runs; any
        // other state shows the all-loaded footer.
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
            if (!isRequestList)
            {
                ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.Loading, 20);
                RequestInterface();
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }

    /// <summary>
    /// 获取当前列表最下面的位置
    /// </summary>
    /// <param name="p">P.</param>
    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        // labelEmpty may already be destroyed; the MissingReferenceException is logged as a
        // warning instead of stopping the caller.
        try
        {
            labelEmpty.transform.localPosition = p;
        }
        catch (MissingReferenceException e)
        {
            Debug.LogWarning(e.Message);
        }
    }
}
