/*
 * Shows one organization's comments in three filtered tabs and lets a logged-in user post a
 * comment with four star ratings. OnOpen wires the handlers and calls Init after a short delay,
 * which requests page 1. GetOrgCommentsCallBack rebuilds a small pool of recycled list items on
 * page 1 and only appends data on later pages. PanelMove runs on every clip move: it asks
 * DragUpForRefresh for the next page and lets WrapC refill pooled items through UpdateResultItem.
 * Submitting goes SendComment → StringRule.CheckRule coroutine → CheckRuleCallBack →
 * SendCommentCallBack, with the static ID marking a post in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrgConmment : YXPage
{
    /// <summary>
    /// Each item is 350 units tall; AddEmptyPrefabs uses this to place items and PanelMove uses it
    /// to turn scroll distance into a row index.
    /// </summary>
    private const int searchResultOneItemHeight = 350;
    private const int searchResultOneItemDistance = 0;
    /// <summary>
    /// Upper bound on pooled item objects; isEnd also multiplies the page number by it.
    /// </summary>
    private const int defaultGameObjectCount = 10;
    // 显示的数目
    public int pageRows = 10;

    // 保存总的List
    List<GameObject> allItems = new List<GameObject>();

    // 评论条数量
    private int? dataTotalCount = 0;

    /// <summary>
    /// Static, so it outlives this page instance. It holds the orgId of a comment just posted. It
    /// is cleared when a post fails, when a fetched organization differs from it, or when the
    /// server state is "1".
    /// </summary>
    private static long? ID;

    // 评论网络数据实体
    private List<OrgCommet> requestDatas = new List<OrgCommet>();
    Dictionary<Int32, Texture> pics = new Dictionary<Int32, Texture>();
    // 评论数据与WrapC数据映射
    Dictionary<Int32, int> dic_DataIndex_GameObjectIndex = new Dictionary<Int32, int>();

    public UIInput Comment;
    public GameObject Confirm;
    public GameObject ConfirmDisabled;

    public GameObject GoodTab;
    public GameObject NormalTab;
    public GameObject BadTab;

    public GameObject listContainer;
    public GameObject CommentItemPrefab;

    public SelectStar environment;
    public SelectStar service;
    public SelectStar quality;
    public SelectStar valueOfMonety;

    //机构ID
    private long orgId;

    /// <summary>
    /// Server state string; "0" means the user has already commented. It stays null until a
    /// response carries a non-empty state.
    /// </summary>
    private string commentStatus;

    //筛选条件
    public int currType = 0;

    // 滚动列表数据
    WrapC listWrapScript;

    // 滚动列表Panel
    UIPanel panel;

    // 滚动窗口
    public UIScrollView bodyScrollView;

    YXBodyScrollView yxbodyScrollView;

    // 当前 显示 开始的位置
    int showStartIndex = 0;

    // Panel上次值
    float lastPanelY = 0;

    // 中间保存planel起始的Y
    float panelStartY = 0;

    // 中间保存当前planelOffset
    Vector2 panelOffset;

    /// <summary>
    /// Set only after a successful post; BeforeClose reads it.
    /// </summary>
    bool commentStatusChanged = false;

    public GameObject lowEmptyGameObject;

    //当前页
    private int currentPage = 1;

    //是否加载
    bool isRequest = false;

    /// <summary>
    /// Indexed by currType (0..2) in ChangeTab; on each tab, child 1 is the selected look and child
    /// 0 the unselected one.
    /// </summary>
    public GameObject[] Tabs;
    public UILabel[] TabLabel;

    #region 请求回调

    static Http.HttpRequestFailCallback listFailCallback;

    static Http.HttpRequestErrorCallback listErrorCallback;

    #endregion

    /// <summary>
    /// data must hold "orgId" as a boxed long; a missing key or another boxed type makes the cast
    /// at the orgId assignment throw.
    /// </summary>
    public override void OnOpen(Dictionary<string, object> data)
    {
        GameObject titleCopy = AddTopBarChild("TopTitle");
        titleCopy.GetComponent<TopTitle>().SetTitle("评论");
        AddTopBarChild("TopBtnBack");

        // The enclosing scroll view is switched off; the list scrolls only through bodyScrollView.
        GetComponentInParent<UIScrollView>().enabled = false;

        orgId = (long)data["orgId"];

        UIEventListener.Get(Confirm).onClick = SendComment;

        UIEventListener.Get(GoodTab).onClick = SelectGoodComment;
        UIEventListener.Get(NormalTab).onClick = SelectNormalComment;
        UIEventListener.Get(BadTab).onClick = SelectBadComment;

        UIPanel bodyScrollViewPanel = bodyScrollView.gameObject.GetComponent<UIPanel>();
        // GameObject.Find returns null if no object is named "ViewAnchor", and reading .transform
        // then throws.
        bodyScrollViewPanel.bottomAnchor.target = GameObject.Find("ViewAnchor").transform;
        bodyScrollViewPanel.bottomAnchor.Set(0f, 25f);

        ChangeTab();

        bodyScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
        panel = bodyScrollView.GetComponent<UIPanel>();
        panel.onClipMove = PanelMove;
        // panelStartY is the resting position: PanelMove measures scroll distance from it, and the
        // list callback moves the panel back to it.
        lastPanelY = panel.transform.localPosition.y;
        panelStartY = lastPanelY;
        panelOffset = panel.clipOffset;

        // Invoked by name, so renaming Init breaks the delayed first load without a compile error.
        Invoke("Init", 0.2f);

        EnabledScrollView(false);
    }

    public void Init()
    {
        GetOrgComments(orgId, currType, currentPage, pageRows);
    }

    /// <summary>
    /// 获取机构的评论列表
    /// </summary>
    /// <param name="orgId">机构ID</param>
    /// <param name="type">类型</param>
    /// <param name="page">页码</param>
    public void GetOrgComments(long orgId, int type, int page,int rows)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("oid", orgId);
        // A negative type leaves out the filter; the tab handlers only pass 0, 1 or 2.
        if (type >= 0) { param.Add("g", type); }
        param.Add("page", page);
        param.Add("rows", rows);

        // Both failure paths first undo the page step, then hand the message to the shared
        // handlers.
        Http.Post<OrgCommentsModel>(string.Empty, "comment/org.do", param, GetOrgCommentsCallBack, s => { ListErrorOrFail(page); FailCallback(s); }, s => { ListErrorOrFail(page); ErrCallback(s); });
    }

    void ListErrorOrFail(int page)
    {
        // Clearing isRequest lets PanelMove request again. Example: page 3 fails while currentPage
        // is 3, so currentPage drops to 2 and the next drag asks for 3 again. Page 1 is never
        // rolled back.
        isRequest = false;
        // 失败的页下次滚动时重新请求
        if (page > 1 && currentPage == page) { currentPage--; }
    }

    private void GetOrgCommentsCallBack(OrgCommentsModel result)
    {
        if(result.state != null && !result.state.Equals(string.Empty))
        {
            commentStatus = result.state;
            // A pending ID for a different organization is dropped.
            if(ID != null) { if (ID != orgId) { ID = null; } }
            if (commentStatus.Equals("1")) { ID = null; }
            CheckStatus();
        }

        int totalNum = 0;
        List<OrgCommet> resultList = new List<OrgCommet>();

        // The response holds separate sections g, n and w; only the one matching currType is read.
        // A null section leaves totalNum at 0 and dataTotalCount unchanged.
        if (currType == 0) { if(result.g != null) { dataTotalCount = result.g.total; totalNum = result.g.rows.Count; resultList = result.g.rows; } }
        if (currType == 1) { if (result.n != null) { dataTotalCount = result.n.total; totalNum = result.n.rows.Count; resultList = result.n.rows; } }
        if (currType == 2) { if (result.w != null) { dataTotalCount = result.w.total; totalNum = result.w.rows.Count; resultList = result.w.rows; } }

        // 请求下来的数量
        if (totalNum > 0)
        {
            // Page 1 rebuilds the pool and mappings; later pages fall through and only append
            // data.
            if (currentPage == 1)
            {
                requestDatas.Clear();
                pics.Clear();
                dic_DataIndex_GameObjectIndex.Clear();

                bodyScrollView.enabled = true;
                bodyScrollView.verticalScrollBar = null;//强制初始化ScrollView
                
                // Always 2, so a result of fewer than 2 rows springs back, and more than 2 uses
                // plain momentum.
                int n = GetScreenCanShowCount();

                if (totalNum < n)
                {
                    panel.transform.localPosition = new Vector3(0,panelStartY,0);
                    listContainer.transform.localPosition = new Vector3(0, panelStartY, 0);
                    bodyScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
                }
                else if(totalNum > n)
                {
                    bodyScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
                }
                else if(totalNum == n)
                {
                    panel.transform.localPosition = new Vector3(0, panelStartY, 0);
                    bodyScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
                }

                // WrapContent的内容  看获取的数据决定显示数量
                int defaultPrefabs = defaultGameObjectCount;
                // Pool size is min(10, totalNum): 4 rows give 4 items, and 25 rows give 10.
                if (defaultPrefabs > totalNum) { defaultPrefabs = totalNum; }
                AddEmptyPrefabs(defaultPrefabs);
                // Restores the clip offset saved in OnOpen, which AddEmptyPrefabs may have
                // disturbed.
                panel.clipOffset = panelOffset;


                // onInitializeItem must be set before WrapC.Init so that its first layout fills
                // items through UpdateResultItem.
                listWrapScript = listContainer.GetComponent<WrapC>();
                listWrapScript.onInitializeItem = UpdateResultItem;
                listWrapScript.Init();

                // 当前 显示 开始的位置
                showStartIndex = 0;

                // Fills each pooled item directly with the first rows, mapping data index i to
                // item i.
                for (int i = 0; i < allItems.Count; i++)
                {
                    GameObject go = listContainer.transform.GetChild(i).gameObject;
                    if (i < totalNum)
                    {
                        dic_DataIndex_GameObjectIndex.Add(i, i);
                        go.GetComponent<CommentItem>().Init(resultList[i]);
                    }

                    else { go.SetActive(false); }
                }
            }

            // Data grows page by page while the pool stays at most 10 items.
            requestDatas.AddRange(resultList);
            // WrapC indexes rows from 0 down to -(count-1). Example: 25 rows give minIndex -24,
            // and UpdateResultItem negates realIndex back to 0..24.
            listWrapScript.maxIndex = 0;
            listWrapScript.minIndex = (-requestDatas.Count) + 1;

            if (currentPage == 1)
            {
                panel.transform.localPosition = new Vector3(0, panelStartY, 0);//还原
            }
        }
        else
        {
            // Any empty response, including one for a later page, clears all data and item objects
            // and turns the scroll view off.
            requestDatas.Clear();
            pics.Clear();
            dic_DataIndex_GameObjectIndex.Clear();

            ObletroTool.ClearChildren(listContainer);
            bodyScrollView.enabled = false;
        }

        isRequest = false;
    }

    /// <summary>
    /// The prefab's ItemDragScrollView is set before cloning, so every clone gets this scroll view
    /// and start position.
    /// </summary>
    void AddEmptyPrefabs(int n)
    {
        allItems.Clear();

        ObletroTool.ClearChildren(listContainer);
        ItemDragScrollView idsv = CommentItemPrefab.GetComponent<ItemDragScrollView>();
        idsv.scrollView = bodyScrollView;
        idsv.initPos = new Vector3(0, panelStartY, 0);

        for (int i = 0; i < n; i++)
        {

            GameObject go = NGUITools.AddChild(listContainer, CommentItemPrefab);

            // Example: i=0 gives y=-175, i=1 gives -525 and i=2 gives -875, so the centers sit 350
            // apart going down. The distance term adds 0.
            float y = searchResultOneItemHeight * (-i - 1f / 2) - (i * searchResultOneItemDistance);

            go.transform.localPosition = new Vector3(0, y, 0);

            allItems.Add(go);
        }
    }

    int GetScreenCanShowCount()
    {
        return 2;
    }

    // 滚动事
    void PanelMove(UIPanel panel)
    {
        if (requestDatas.Count == 0) { return; }

        float y = panel.transform.localPosition.y;

        // Only acts while the panel is at or above its start, that is, while the content is
        // dragged upward.
        if (y >= panelStartY)   //当页面没有数据点击加载更多的时候Panel的Clip偏移量会被重置为0的问题（上下）
        {
            // The cast comes before the division. Example: 700 units above the start gives
            // startIndex 700/350 = 2.
            int startIndex = (int)(y - panelStartY) / searchResultOneItemHeight;

            //----------------------------------------------------------------------------------------------------------------------------
            // 下拉加载数据
            if (!isRequest && y > lastPanelY + 35)
            {
                // If the total exceeds one page, paging is tried. Otherwise, once every row is
                // loaded, the code checks whether the last item has come into view.
                if (dataTotalCount != null && dataTotalCount > pageRows)
                {
                    DragUpForRefresh(startIndex);
                }
                else if (dataTotalCount == requestDatas.Count)
                {
                    // Here the total is at most pageRows and all rows are loaded, so the pool
                    // holds at least that many children.
                    GameObject lastgameObject = listContainer.transform.GetChild(dataTotalCount.Value - 1).gameObject;
                    Vector2 offset = panel.clipOffset;
                    Vector4 baseClipRegion = panel.baseClipRegion;
                    Vector3 v = lastgameObject.transform.localPosition;
                    Vector3 v1 = lastgameObject.transform.parent.localPosition;
                    // y1 is the bottom edge of the clip region in panel space (offset plus region
                    // center minus half its height). The last item counts as visible when its
                    // position plus the container's is at or above it.
                    float y1 = offset.y + baseClipRegion.y - baseClipRegion.w / 2;
                    if (v.y + v1.y >= y1)
                    {
                        ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll,20);
                    }
                }
            }
            //----------------------------------------------------------------------------------------------------------------------------

            showStartIndex = startIndex;
            // WrapContent is skipped while fewer than 2 rows are loaded.
            if (requestDatas.Count >= GetScreenCanShowCount())
            {
                listWrapScript.WrapContent();
            }
        }

        // Updated on every move, even below the start, so the 35-unit check compares successive
        // events.
        lastPanelY = y;
    }

    /// <summary>
    /// Example: 20 rows loaded and startIndex 0 leave 19 rows ahead, fewer than 25, so page 2 is
    /// requested.
    /// </summary>
    bool DragUpForRefresh(int startIndex)
    {
        if (isEnd()) { return false; }
        if (requestDatas.Count - 1 - startIndex >= 25) { return false; }
        // The page is stepped before the request; ListErrorOrFail steps it back on failure.
        currentPage++;
        isRequest = true;

        GetOrgComments(orgId, currType, currentPage, pageRows);

        return true;
    }

    public override bool isEnd()
    {
        // Example with a total of 23: page 2 gives 20 < 23, so it is false; page 3 gives 30 >= 23,
        // so it is true. A null total compares false.
        return currentPage * defaultGameObjectCount >= dataTotalCount && dataTotalCount != null && dataTotalCount > 0;

    }



    /// <summary>
    /// 更新评论模型
    /// </summary>
    void UpdateResultItem(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex is zero or negative; its negation is the data row, and the pooled item that
        // shows it is recorded below.
        OrgCommet org = requestDatas[-realIndex];

        if(!dic_DataIndex_GameObjectIndex.ContainsKey(-realIndex))
        {
            dic_DataIndex_GameObjectIndex.Add(-realIndex, wrapIndex);
        }
        else
        {
            dic_DataIndex_GameObjectIndex[-realIndex] = wrapIndex;
        }

        if (-realIndex >= 0 && -realIndex < requestDatas.Count)
        {
            go.GetComponent<CommentItem>().Init(org);
        }
    }

    /// <summary>
    /// 全部
    /// </summary>
    /// <param name="go"></param>
    public void SelectGoodComment(GameObject go)
    {
        // Tab 0 is the unfiltered list; the page resets so the callback rebuilds the pool.
        currType = 0;
        currentPage = 1;
        GetOrgComments(orgId, currType, currentPage, pageRows);
        Tab1OnClick(go);
    }

    /// <summary>
    /// 好评
    /// </summary>
    /// <param name="go"></param>
    public void SelectNormalComment(GameObject go)
    {
        currType = 1;
        currentPage = 1;
        GetOrgComments(orgId, currType, currentPage, pageRows);
        Tab2OnClick(go);
    }

    /// <summary>
    /// 中差评
    /// </summary>
    public void SelectBadComment(GameObject go)
    {
        currType = 2;
        currentPage = 1;
        GetOrgComments(orgId, currType, currentPage, pageRows);
        Tab3OnClick(go);
    }

    /// <summary>
    /// 发送评论
    /// </summary>
    /// <param name="go"></param>
    void SendComment(GameObject go)
    {

        // Not logged in: message and click sound, then after 0.2 s LevelInvoking opens the login
        // page.
        if (!UserAccountInformation.isLogin)
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }

        if (commentStatus != null && commentStatus.Equals("0"))
        {
            YXFrame.Instanse().ShowMsgBox("您已评论");
            return;
        }

        // A post already sent this session blocks another, even before the server state shows "0".
        if (ID != null)
        {
            YXFrame.Instanse().ShowMsgBox("您已评论");
            return;
        }

        string commentStr = Comment.value;
        if (StrUtils.StrIsNullOrEmpty(commentStr.Trim()))
        {
            YXFrame.Instanse().ShowMsgBox("评论内容不能为空");
            return;
        }
        
        // The minimum of 15 counts trimmed text, while the maximum of 500 below counts the raw
        // value.
        if (Comment.value.Trim().Length < 15)
        {
            YXFrame.Instanse().ShowMsgBox("请输入15字以上内容");
            return;
        }
        if (Comment.value.Length > 500) {
            YXFrame.Instanse().ShowMsgBox("最多输入500字");
            return;
        }

        // The coroutine calls back CheckRuleCallBack, which reads the static StringRule.result.
        StartCoroutine(StringRule.CheckRule(Comment.value, CheckRuleCallBack));
    }

    /// <summary>
    /// 返回预推入堆栈值
    /// </summary>
    void LevelInvoking()
    {
        // Passes the key "orgComment/refresh" to the login page; UpdateInterface reloads page 1
        // when it receives that key.
        Dictionary<string, object> param = new Dictionary<string, object>();
        List<string> updateInterface = new List<string>();
        updateInterface.Add("orgComment/refresh");
        param.Add("updateInterface", updateInterface);
        ObletroTool.ShowLoginpage(param);
    }

    /// <summary>
    /// 检查返回值
    /// </summary>
    void CheckRuleCallBack()
    {
        if (StringRule.result == true)
        {
            YXFrame.Instanse().ShowMsgBox("包含敏感词汇!");
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("pid", UserAccountInformation.id);
            param.Add("cot", Comment.value);
            // The four star widgets' currIndex values are sent as the ratings o, s, q and c.
            param.Add("o", environment.currIndex);
            param.Add("s", service.currIndex);
            param.Add("q", quality.currIndex);
            param.Add("c", valueOfMonety.currIndex);
            param.Add("oid", orgId);

            Http.Post<ResultModel>(string.Empty, "comment/addOrg.do", param, SendCommentCallBack, s => { Debug.LogWarning(s);ID = null; }, s => { Debug.LogWarning(s); ID = null; });

            // ID is set right after the post is issued, so SendComment refuses again until a
            // failure handler clears it.
            ID = orgId;
        }
    }

    /// <summary>
    /// 发送请求返回
    /// </summary>
    /// <param name="result"></param>
    void SendCommentCallBack(ResultModel result)
    {
        // Marks the comment locally, reloads page 1 and disables input through CheckStatus.
        YXFrame.Instanse().ShowMsgBox("评论成功");
        Comment.value = string.Empty;
        commentStatus = "0";
        commentStatusChanged = true;
        // The list is rebuilt from page 1 rather than appended to.
        currentPage = 1;
        GetOrgComments(orgId, currType, currentPage, pageRows);
        CheckStatus();
    }

    //======================================================================
    //全部
    public void Tab1OnClick(GameObject go)
    {
        currType = 0;
        ChangeTab();
    }

    //好评
    public void Tab2OnClick(GameObject go)
    {
        currType = 1;
        ChangeTab();
    }

    //中差评
    public void Tab3OnClick(GameObject go)
    {
        currType = 2;
        ChangeTab();
    }

    //改变标签
    public void ChangeTab()
    {
        // TabLabel needs at least as many entries as Tabs.
        for (int i = 0; i < Tabs.Length; i++)
        {
            if (i == currType)
            {
                Tabs[i].transform.GetChild(1).gameObject.SetActive(true);
                Tabs[i].transform.GetChild(0).gameObject.SetActive(false);
                // The selected tab gets the first label color and all others the grey one.
                TabLabel[i].color = new Color32(0x51, 0xD2, 0xBE, 0xFF);
            }
            else
            {
                Tabs[i].transform.GetChild(1).gameObject.SetActive(false);
                Tabs[i].transform.GetChild(0).gameObject.SetActive(true);
                TabLabel[i].color = new Color32(0xB5, 0xB5, 0xB5, 0xFF);
            }
        }
    }
    //======================================================================

    void CheckStatus()
    {
        // A logged-out user sees an enabled Confirm; the collider is left as it was.
        if(UserAccountInformation.isLogin == false)
        {
            Comment.defaultText = "请输入评论信息";
            Confirm.SetActive(true);
            ConfirmDisabled.SetActive(false);
            return;
        }

        //已评论
        if (commentStatus.Equals("0"))
        {
            Comment.defaultText = "您已评论";
            Comment.gameObject.GetComponent<BoxCollider>().enabled = false;
            Confirm.SetActive(false);
            ConfirmDisabled.SetActive(true);
        }
        //当用户提交临时ID 不能自由点 但是ID null时复位
        else
        {
            // State "1" with a pending ID still shows the commented look until ID is cleared.
            if (commentStatus.Equals("1") && ID != null)
            {
                P.LogGreen("ID: " + ID);
                Comment.defaultText = "您已评论";
                Comment.gameObject.GetComponent<BoxCollider>().enabled = false;
                ConfirmDisabled.SetActive(true);
                Confirm.SetActive(false);
            }
            else
            {
                Comment.defaultText = "请输入评论信息";
                Comment.gameObject.GetComponent<BoxCollider>().enabled = true;
                Confirm.SetActive(true);
                ConfirmDisabled.SetActive(false);
            }
        }
    }

    public override List<string> BeforeClose()
    {
        if (commentStatusChanged)
        {
            // The previous page is told to refresh its organization info only after a comment was
            // posted here.
            return new List<string> { "organization/listInfo.do" };
        }
        return null;
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            // Reloads page 1 after the login page returns with the refresh key.
            if (list.Contains("orgComment/refresh"))
            {
                currentPage = 1;
                Init();
            }
        }
    }
}
