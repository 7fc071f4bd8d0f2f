/*
 * Shows a news page with a banner carousel and category tabs, each tab holding its own paged list.
 * Opening fires the banner request and the category dictionary request, and only when categories
 * arrive does it request page one for every category at once. Each page response is cached in
 * requestDatas under the category of its first row. It is pushed to the list view only if that
 * category is the selected tab. Switching tabs replays the cache or requests afresh, and the list
 * view calls isEnd and UIListRefresh to fetch later pages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelbevexZixunList : YXPage 
{
    /// <summary>
    /// Page size sent as rows; also used to turn a cached row count back into a page number and to
    /// decide the end in isEnd.
    /// </summary>
    private const int requestRows = 50;

    public GameObject listContainer;
    public GameObject listRowPrefab;
    public List<UILabel> titleLabels;
    public GameObject PageContainer;

    //轮播数据,为了获取url
    private List<LoopPicForHomePageRequestModel.LoopPic> loopDatas;

    /// <summary>
    /// Categories from the dictionary request; selectTab indexes this list, and each entry's id is
    /// the category sent with list requests.
    /// </summary>
    private List<Serachcity> typeAndString;

    /// <summary>
    /// Cache per category id: Key is the server's total row count from the first response, Value is
    /// every row received so far, appended page by page.
    /// </summary>
    private Dictionary<long, KeyValuePair<int?, List<UIListItemDataStruct>>> requestDatas = new Dictionary<long, KeyValuePair<int?, List<UIListItemDataStruct>>>();
    /// <summary>
    /// Page number of the latest request for the selected tab; starts at 1 and is rebuilt from the
    /// cache when tabs switch.
    /// </summary>
    private int currmentRequestPage = 1;
    /// <summary>
    /// Index into both titleLabels and typeAndString; defaults to 0, the first tab.
    /// </summary>
    private int selectTab;

    /// <summary>
    /// Placeholder banner added in PreOpen; LoopSuccCallback destroys it and adds a fresh banner
    /// once carousel data arrives.
    /// </summary>
    private GameObject bannerObject;

    /// <summary>
    /// True while a list request is outstanding; UIListRefresh checks it so scrolling doesn't fire
    /// a second page request.
    /// </summary>
    private bool isRequestList = false;

    /// <summary>
    /// Returns the selected tab's category id, or -1 when categories haven't arrived or the tab
    /// index is past them; both request methods skip -1.
    /// </summary>
    private long GetCurrmentSearchType()
    {
        if(typeAndString != null && selectTab < typeAndString.Count)
        {
            return typeAndString[selectTab].id;
        }
        return -1;
    }

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        currmentRequestPage = 1;
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("艺讯资讯");
        // Until carousel data arrives, clicks on this banner reach BananerClick, which ignores
        // them while loopDatas is null.
        bannerObject = AddBanner(313, BananerClick);
        //隐藏发布空间下面的的小红点
        bannerObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
        uilist.Init(this, 124, 0);
        uilist.SetPrefab(listRowPrefab, 2, requestRows, false, 25);

        // Every tab label routes clicks to titleClick, which finds the tab by the label's index in
        // titleLabels.
        for (int i = 0; i < titleLabels.Count; i++)
        {
            UIEventListener.Get(titleLabels[i].gameObject).onClick = titleClick;
        }
        
        // Starts the banner and category requests; the list itself is only requested after
        // categories arrive.
        RequestLoopInterface();

        return true;
    }

    /// <summary>
    /// Requests page one for every category with a real id at once; responses may arrive in any
    /// order and are told apart by category in YixunzixunSuccCallback.
    /// </summary>
    private void FirstRequestYixunzixun()
    {
        for (int i = 0; i < typeAndString.Count; i++)
        {
            long type = typeAndString[i].id;
            if (type != -1)
            {
                YXFrame.Instanse().ShowLoading("加载中");
                currmentRequestPage = 1;
                YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
                if(uilist != null)
                {
                    // Marks the list busy so tab and banner clicks are ignored until loading
                    // settles.
                    uilist.SetListActionFinished(false);
                }
                isRequestList = true;

                Dictionary<string, object> paramsDatas = new Dictionary<string, object>();
                paramsDatas.Add("page", currmentRequestPage);
                paramsDatas.Add("rows", requestRows);
                paramsDatas.Add("category", type);
                Http.Post<YixunzixunListRequestModel>(string.Empty, "information/informationListAPP.do", paramsDatas, YixunzixunSuccCallback, FailCallback, ErrCallback, true, null, 0.3f, this);
            }
        }
    }
    
    void titleClick(GameObject o)
    {
        YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
        // Clicks are ignored while the list reports an unfinished action, such as a load in
        // progress.
        if (uilist != null && !uilist.GetListActionFinished())
        {
            return;
        }
        int index = titleLabels.IndexOf(o.GetComponent<UILabel>());
        if (selectTab == index)//当前点击的选则和原来一样,不刷新
        {
            return;
        }
        // Child 0 of each label is its selected marker; only the clicked tab's marker stays on.
        for (int i = 0; i < titleLabels.Count; i++)
        {
            titleLabels[i].gameObject.transform.GetChild(0).gameObject.SetActive( i == index );
        }

        selectTab = index;
        currmentRequestPage = 1;
        long type = GetCurrmentSearchType();
        // Cached category: replay every stored row with the stored total, replacing the list
        // contents.
        if (requestDatas.ContainsKey(type))
        {
            uilist.SetListActionFinished(false);
            uilist.AddData(requestDatas[type].Value, requestDatas[type].Key.Value, true);
            int count = requestDatas[type].Value.Count;
            // Rebuild the page number from cached rows, rounding up: 120 rows at 50 per page gives
            // 2 plus 1 for the remainder, so page 3; 100 rows gives page 2.
            currmentRequestPage = count / requestRows;
            if (count % requestRows != 0)
            {
                currmentRequestPage++;
            }
        }
        else
        {
            // Not cached yet: request page one, which clears the list first.
            RequestYixunzixunListInterface();
        }
    }

    void YixunzixunSuccCallback(YixunzixunListRequestModel result)
    {
        // Responses that arrive after the page starts closing are dropped.
        if (willBeClose)
        {
            return;
        }
        ObletroTool.UIListPageHideLoading(gameObject);
        // Clearing the flag lets UIListRefresh request the next page.
        isRequestList = false;
        // Only results flagged 1 with a non-zero total are shown; anything else just hides the
        // loading indicator.
        if (result.result == 1 && result.total != 0)
        {
            PageContainer.SetActive(true);
            List<UIListItemDataStruct> usdatas = new List<UIListItemDataStruct>();
            for (int i = 0; i < result.rows.Count; i++)
            {
                UIListItemDataStruct data = new UIListItemDataStruct();
                data.data = result.rows[i];
                usdatas.Add(data);
            }
            // The first row's category decides which cache entry and tab the page belongs to,
            // because several categories can be loading at once.
            long resultType = result.rows[0].category;
            bool createNew = false;
            // A later page of a cached category is appended; a first page is stored with the
            // server total and tells the list to start over through createNew.
            if (requestDatas.ContainsKey(resultType))
            {
                requestDatas[resultType].Value.AddRange(usdatas);
                createNew = false;
            }
            else
            {
                requestDatas.Add(resultType, new KeyValuePair<int?,List<UIListItemDataStruct>>( result.total, usdatas));
                createNew = true;
            }

            // Pages for other tabs are only cached; they appear when that tab is clicked.
            if (resultType == GetCurrmentSearchType())
            {
                YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
                if (uilist != null)
                {
                    uilist.AddData(usdatas, result.total.Value, createNew);
                }
            }
        }
    }

    private void BananerClick(int index)
    {
        YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
        // Needs the list idle, carousel data loaded and the index within it; only an id is passed,
        // so WebPage fetches the article itself.
        if (uilist != null && uilist.GetListActionFinished() && loopDatas != null && index < loopDatas.Count)
        {
            Dictionary<string, object> inputDatas = new Dictionary<string, object>();
			inputDatas.Add("id", loopDatas[index].informationId);
			inputDatas.Add("title", loopDatas[index].title); 
			string pageName = "WebPage";
			YXFrame.Instanse().ToPage(pageName, inputDatas, true, true );
        }
    }

    void LoopSuccCallback(LoopPicForHomePageRequestModel result)
    {
        if (willBeClose)
        {
            return;
        }

        // Replaces the placeholder banner made in PreOpen.
        if (bannerObject != null)
        {
            Destroy(bannerObject);
        }

        //原来轮播图加载在keyuse load中.但是这边submit load中实现轮播,所有复制了一份.
        GameObject loop = AddBanner(313, BananerClick);

        BannerSelectState state = loop.GetComponent<BannerSelectState>();
        if (state == null)
        {
            return;
        }
        int count = result.rows.Count;
        //搞一个变量保存数据,因为网络通信是异步的,点击如果这个时候数据还没请求下来, 那么点击就没有处理函数
        loopDatas = result.rows;

        // Sets the number of banner slots before each slot's image download is started by index.
        state.SetNum(count);

        for (int i = 0; i < count; i++)
        {
            LoopPicForHomePageRequestModel.LoopPic p = result.rows[i];
            state.DownLoadTexture(i, p.img, null);

        }
    }

    /// <summary>
    /// Sends the carousel request and then the category dictionary request without waiting; they
    /// complete independently.
    /// </summary>
    private void RequestLoopInterface()
    {
        Http.Post<LoopPicForHomePageRequestModel>(string.Empty, "informationImg/informationImgListAPP.do", null, LoopSuccCallback, FailCallback, ErrCallback, false, null, 0.3f, this);
        GetZixunTypeAndString();
    }

    private void RequestYixunzixunListInterface()
    {
        // Callers set currmentRequestPage first. Page 1 shows the loading overlay and clears the
        // list's children, so a fresh category starts empty.
        long type = GetCurrmentSearchType();
        if (type != -1)
        {
            if (currmentRequestPage == 1)
            {
                YXFrame.Instanse().ShowLoading("加载中");
                ObletroTool.ClearChildren(listContainer);
            }
            YixunzixunList_UIList uilist = listContainer.GetComponent<YixunzixunList_UIList>();
            if (uilist != null)
            {
                uilist.SetListActionFinished(false);
            }
            isRequestList = true;

            Dictionary<string, object> paramsDatas = new Dictionary<string, object>();
            paramsDatas.Add("page", currmentRequestPage);
            paramsDatas.Add("rows", requestRows);
            paramsDatas.Add("category", type);
            Http.Post<YixunzixunListRequestModel>(string.Empty, "information/informationListAPP.do", paramsDatas, YixunzixunSuccCallback, FailCallback, ErrCallback, true, null, 0.3f, this);

        }
    }

    void GetZixunTypeAndString()
    {
        Dictionary<string, object> paramsDatas = new Dictionary<string, object>();
        paramsDatas.Add("code", "INF_CATEGORY");
        Http.Post<SearcityHttpGetModel>(string.Empty, "dataDicDetail/getDic.do", paramsDatas, GetZixunTypeAndStringSucc, FailCallback, ErrCallback, false, null, 0.3f, null);
    }

    void GetZixunTypeAndStringSucc(SearcityHttpGetModel result)
    {
        if (result.result == 1)
        {
            typeAndString = result.rows;
            // Fills tab labels up to the shorter of the categories and the labels; extra labels
            // keep their text.
            for (int i = 0; i < result.rows.Count && i < titleLabels.Count; i++)
            {
                titleLabels[i].text = result.rows[i].name;
            }
            // Marks the first tab as selected, matching selectTab's default of 0, then loads every
            // category.
            titleLabels[0].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            currmentRequestPage = 1;
            FirstRequestYixunzixun();
        }
    }


	/// <summary>
	/// A category without cached data counts as ended, so UIListRefresh won't page it. Otherwise
	/// paging ends once pages times rows reaches the total: with a total of 120, page 2 gives 100
	/// and more loads, page 3 gives 150 and it ends.
	/// </summary>
	public override bool isEnd ()
	{
        long category = GetCurrmentSearchType();
        if (!requestDatas.ContainsKey(category))
        {
            return true;
        }
        int total = requestDatas[category].Key.Value;
        bool v = currmentRequestPage * requestRows >= total && total > 0;
        return v;
	}

	/// <summary>
	/// With no loading state it fetches the next page unless at the end or a request is
	/// outstanding, raising the page number before the request; any other state shows the load-all
	/// indicator.
	/// </summary>
	public override void UIListRefresh (LoadingStateEnum loadingState = LoadingStateEnum.None)
	{
		if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
            if (!isRequestList)
            {
                currmentRequestPage++;
                ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 20);
                RequestYixunzixunListInterface();
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
	}
}
