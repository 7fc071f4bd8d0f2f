/*
 * Drives the home page, which loads in a chain of callbacks. OnOpen schedules the banner request,
 * and its callback reveals the page, starts several side requests, builds the banner, requests the
 * guangGao items and starts a coroutine that waits for a city id before requesting the hot
 * organization list. That list is laid out by hand in listContainer. PanelMove then activates the
 * rows near the visible window and reapplies their cached textures. The one-time ad overlay is
 * shown by whichever of the hot-org and guangGao callbacks runs second. homeCityId and
 * requestHotorgCityId let OnEnable reload the list when the city changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Home : YXPage
{

    #region 参数
    /// <summary>
    /// Row height used only by PanelMove's visibility math. ListContainerAddItems lays out cells
    /// with the prefab widget's own height, so the visible window lines up with the cells only when
    /// the two agree.
    /// </summary>
    private const int searchHotOrgOneHeight = 183;

    /// <summary>
    /// Gap between rows. It is used both in layout and in PanelMove, giving a stride of 183 + 9 =
    /// 192 per row.
    /// </summary>
    private const int searchHotOrgOneItemDistance = 9;

    /// <summary>
    /// Top-bar city button created in PreOpen. The three search handlers treat an empty label on it
    /// as meaning no city has been chosen.
    /// </summary>
    private GameObject cityNameControl;

    [HideInInspector]
    public const int searchHotOrgRows = 20;

    /// <summary>
    /// One-based page number used in the request body and in the cell Y formula.
    /// </summary>
    private int currmentSearchHotOrgPage = 1;

    public GameObject searchOrgBtn;

    public GameObject xuanKeBtn;

    public GameObject shitingBtn;

    public List<GameObject> guangGaoButtons;

    public GameObject yiwuGenduoObj;

    public GameObject listContainer;

    public GameObject searchOrgPrefab;

    /// <summary>
    /// Maps a row index to its downloaded texture. PanelMove uses it to give textures back to rows
    /// it reactivates. It is cleared whenever the list is rebuilt, because the keys are child
    /// indexes.
    /// </summary>
    private Dictionary<int, Texture> hotOrgTexture = new Dictionary<int, Texture>();

    public GameObject ad;

    /// <summary>
    /// Banner rows from the last successful loop-pic response; BananerClick indexes into it.
    /// </summary>
    private List<LoopPicForHomePageRequestModel.LoopPic> loopDatas;

    /// <summary>
    /// All guangGao rows. GuangGaoButtonsClick reads entries 0 to 3 by button position.
    /// </summary>
    private List<HomeGuanggaoRequestModel.HomeGuanggaoItem> guangGaoDatas;

    /// <summary>
    /// Scroll position when the page opened; PanelMove measures scrolled distance from it.
    /// </summary>
    private float panelStartY;

    /// <summary>
    /// Scroll position at the previous PanelMove call, used to detect movement of more than 19.2
    /// between calls.
    /// </summary>
    private float panelLastY;

    public List<UILabel> label;

    #endregion

    /// <summary>
    /// Holds guangGao rows 4 to 6 under the "data" key. It is handed to the bottom bar and to the
    /// activity page.
    /// </summary>
    private Dictionary<string, object> activityParam;

    BannerSelectState bannerScript;

    /// <summary>
    /// Image URL of the position-8 guangGao item. HotOrgSuccCallback shows the ad only once this is
    /// set.
    /// </summary>
    private string aDimg;

    /// <summary>
    /// Set once the hot-org list has arrived, so a later GuanggaoSuccCallback knows it may show the
    /// ad.
    /// </summary>
    private bool hotOrgSuccCallbackIsBack = false;

    #region Unity回调函数

    private void Awake()
    {
        // Records the city known at creation, so OnEnable can tell later whether the city has
        // changed.
        if (UserAccountInformation.cityId != null)
        {
            homeCityId = UserAccountInformation.cityId;
        }

        // LoadOnce is static and is cleared in LoopPicSuccCallback. Home instances created after
        // that keep GpsCityScript disabled.
        if (!LoadOnce)
        {
           this.gameObject.GetComponent<GpsCityScript>().enabled = false;
        }

        SetLabel();
    }

    void SetLabel()
    {
        // The inspector list must hold at least four labels; indexes 0 to 3 are written directly.
        label[0].text = "找机构";
        label[1].text = "找课程";
        label[2].text = "特惠课程";
        label[3].text = "推荐机构";
    }

    //记，这个函数会在Unity组键显示时被调用。
    protected override void OnEnable()
    {
            //定位成功重新加载机构数据
        if (UserAccountInformation.cityId != null)
        {
            // A reload needs three things: a known city, a city different from the last requested
            // one, and a city different from homeCityId. For example, with homeCityId 5,
            // requestHotorgCityId 5 and a new cityId 7, the list is cleared and requested again.
            // When homeCityId is null, nothing happens here.
            if (UserAccountInformation.cityId != requestHotorgCityId)
            {
                if (homeCityId != null && (homeCityId != UserAccountInformation.cityId))
                {
                    // Old rows and their index-keyed textures are removed before the request, so
                    // new downloads cannot land on stale cells.
                    ObletroTool.ClearChildren(listContainer);
                    hotOrgTexture.Clear();
                    YXFrame.Instanse().ShowLoading("正在加载");
                    RequestHotOrgInterface();
                    // homeCityId is updated right away, before the response arrives, so
                    // re-enabling again does not repeat the request.
                    homeCityId = UserAccountInformation.cityId;
                }
            }
        }
        base.OnEnable();
    }

    //为true会调用Start函数
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        //变为透明，增加渐显效果
        widget = GetComponent<UIWidget>();
        // The page stays nearly transparent until LoopPicSuccCallback sets alpha to 1.
        widget.alpha = 0.01f;

        //增加TopBar
        this.cityNameControl = AddTopBarChild("TopBtnCity");
        AddTopBarChild("TopBtnMenu");
        AddTopBarChild("TopInputSearchMenu");

        //增加底部菜单栏
        GameObject bottomMenuBar = AddBottomBarChild("BottomMenuBar");
        BottomMenuBar bottomBarScript = bottomMenuBar.GetComponent<BottomMenuBar>();
        bottomBarScript.select(BottomMenuBar.MenuBarItem.Home);

        string cityName = null;
        if (UserAccountInformation.currentCityName != null)
        {
            cityName = UserAccountInformation.currentCityName;
        }
        // cityName stays null when no current city name is stored.
        this.cityNameControl.GetComponent<TopBtnCity>().SetCity(cityName);

        //设置底部栏的菜单栏菜单按钮切换到顶部菜单栏
        this.cityNameControl.GetComponent<TopBtnCity>().isMenu = true;

        return base.PreOpen(data);
    }

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        m_ScrollView.beyondInitPos = true;

        // Invoke calls the method by name after 0.1 seconds. Everything else on the page loads
        // from that request's callback.
        Invoke("RequestLoopPicInterface", 0.1f);

        UIEventListener.Get(this.searchOrgBtn).onClick = this.SearchOrg;
        UIEventListener.Get(this.xuanKeBtn).onClick = this.Xuanke;
        UIEventListener.Get(this.shitingBtn).onClick = this.Shiting;

        // Assumes at least four guangGao buttons, the same count GuanggaoSuccCallback fills with
        // images.
        for (int i = 0; i < 4; ++i)
        {
            UIEventListener.Get(this.guangGaoButtons[i]).onClick = this.GuangGaoButtonsClick;
        }

        // The clipping panel is this page's grandparent. Its onClipMove fires as the scroll view
        // moves and drives PanelMove.
        GameObject panel = gameObject.transform.parent.parent.gameObject;
        UIPanel panelScript = panel.GetComponent<UIPanel>();
        panelScript.onClipMove = PanelMove;

        panelStartY = panel.transform.localPosition.y;
        panelLastY = panelStartY;
    }

    private void PanelMove(UIPanel panel)
    {
        // The scroll offset is read from the object found by the name "ScrollView".
        float moveDis = GameObject.Find("ScrollView").transform.localPosition.y;

        YXPageInfo thisPagetInfo = GetComponent<YXPageInfo>();
        //ps 954-192*3-80-90-40=4
        float listContainerVisibleHeight = FrameConst.screenHeight - thisPagetInfo.topbarHeight - thisPagetInfo.bottombarHeight;
        // Integer division by the 192 stride. For example, a visible height of 784 gives 4 rows.
        int listContainerVisibleRows = (int)listContainerVisibleHeight / (searchHotOrgOneHeight + searchHotOrgOneItemDistance);
        // Adds one row when the leftover height, measured against 183 per row, exceeds 20. With
        // 784, 784 - 4 * 183 = 52, so the count becomes 5.
        if (Mathf.Abs(listContainerVisibleHeight - listContainerVisibleRows * searchHotOrgOneHeight) > 20)
        {
            ++listContainerVisibleRows;
        }

        // Index of the first row at the current offset. A scroll of 400 gives (int)400 / 192 = 2.
        int begin = (int)(moveDis - panelStartY) / (searchHotOrgOneHeight + searchHotOrgOneItemDistance);

        int cc = listContainer.transform.childCount;
        for (int i = 0; i < cc; ++i)
        {
            GameObject chlidGameObj = listContainer.transform.GetChild(i).gameObject;
            // Activates rows from begin - 1 to begin + visible rows. With begin 2 and 5 rows, that
            // is children 1 to 7.
            if (i >= begin - 1 && i <= begin + listContainerVisibleRows)
            {
                chlidGameObj.SetActive(true);
                // Gives the cached texture back to a reactivated row.
                if (hotOrgTexture.ContainsKey(i))
                {
                    UITexture t = chlidGameObj.GetComponentInChildren<UITexture>();
                    t.mainTexture = hotOrgTexture[i];
                }

                // Shows the loading text when the last row is in the window and the view moved
                // more than 19.2 since the previous call.
                if (moveDis > panelLastY + 19.2f && i == (cc - 1))
                {
                    ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.HomeLoadingText);
                }
            }
        }

        // Saved for the movement check on the next call.
        panelLastY = moveDis;
    }

    private void ListContainerAddItems(List<SearchHotOrgModel.SearchOneData> datas)
    {
        // A MissingReferenceException from a destroyed Unity object is swallowed, and the list is
        // left partly built.
        try
        {
            hotOrgTexture.Clear();
            ObletroTool.ClearChildren(this.listContainer);

            int count = datas.Count;
            int height = 0;
            for (int i = 0; i < count; ++i)
            {
                if (!this.gameObject.activeInHierarchy)
                {
                    return; //防止过程中页面被关闭，立即返回
                }

                GameObject cell = NGUITools.AddChild(listContainer, searchOrgPrefab);
                int cellHeight = cell.GetComponent<UIWidget>().height;
                // Cell centre for global row k = (page - 1) * 20 + i is -(k + 0.5) * cellHeight -
                // 9 * k. With height 183 on page 1, i = 2 gives -457.5 - 18 = -475.5.
                float cellY = cellHeight * (-i - (currmentSearchHotOrgPage - 1) * searchHotOrgRows - 0.5f)
                              - searchHotOrgOneItemDistance * ((currmentSearchHotOrgPage - 1) * searchHotOrgRows + i);
                cell.transform.localPosition = new Vector3(0, cellY, 0);
                SearchItemDataScript searchItemDataScript = cell.GetComponent<SearchItemDataScript>();
                searchItemDataScript.InitData(datas[i]);
                // The download is keyed by i. DownLoadHotOrgPicSuc treats that key as the child
                // index, which holds because the container was just cleared and filled in order.
                StartCoroutine(DownLoadPic.GetImg(datas[i].img, i, this.DownLoadHotOrgPicSuc));

                // Bottom edge of the latest cell. For -475.5 and height 183 it is (int)(475.5 +
                // 91) = 566, because 183 / 2 is integer division.
                height = (int)(-cellY + cellHeight / 2);
            }

            // Gives the scroll view the list's full extent. It stays 0 for an empty list.
            listContainer.GetComponent<UIWidget>().height = height;
        }
        catch (MissingReferenceException)
        {

        }
    }

    private void DownLoadHotOrgPicSuc(int index, Texture pic)
    {
        // Replaces any earlier texture for the same row.
        if (hotOrgTexture.ContainsKey(index))
        {
            hotOrgTexture.Remove(index);
        }
        hotOrgTexture.Add(index, pic);

        GameObject obj = listContainer.transform.GetChild(index).gameObject;
        // Only active rows get the texture now. The rest receive it from the cache when PanelMove
        // reactivates them.
        if ((obj != null) && obj.activeInHierarchy)
        {
            UITexture t = obj.GetComponentInChildren<UITexture>();
            t.mainTexture = pic;
        }
    }

    public void RequestHotOrgInterface()
    {
        // Skips the request when the list was already loaded for this city.
        if (UserAccountInformation.cityId != null && UserAccountInformation.cityId != requestHotorgCityId)
        {
            RequestHotOrg();
        }
    }

    public void RequestHotOrgIE()
    {
        // Started by name so the coroutine can stop itself with StopCoroutine by the same name.
        StartCoroutine("RequestHotOrgInterfaceIE");
    }
    IEnumerator RequestHotOrgInterfaceIE()
    {
        // Polls every 0.5 seconds until a city id exists, then requests the list once. This path
        // does not compare against requestHotorgCityId.
        while (true)
        {
            if (gameObject == null)
            {
                StopCoroutine("RequestHotOrgInterfaceIE");
                yield return 0;
            }
            if (UserAccountInformation.cityId != null)
            {
                RequestHotOrg();
                // Stopping by name ends this coroutine at the following yield.
                StopCoroutine("RequestHotOrgInterfaceIE");
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);
        }   
    }

    private void RequestHotOrg()
    {
        Dictionary<string, object> content = new Dictionary<string, object>();

        content.Add("CurrentPage", this.currmentSearchHotOrgPage);
        content.Add("PageSize", Home.searchHotOrgRows);
        content.Add("city", UserAccountInformation.cityId);

        Http.Post<SearchHotOrgModel>("", "organization/hotOrganization.do", content, this.HotOrgSuccCallback, this.FailCallback, this.ErrCallback, true);
    }

    private void HotOrgSuccCallback(SearchHotOrgModel result)
    {
        // The loading indicator is hidden even when the result code is not 1.
        YXFrame.Instanse().HideLoading();
        if (result.result != 1)
        {
            return;
        }

        // Both ids are recorded only on success. OnEnable and RequestHotOrgInterface compare
        // against them.
        homeCityId = UserAccountInformation.cityId;
        requestHotorgCityId = UserAccountInformation.cityId;
        ListContainerAddItems(result.rows);
        // Shows the ad here only if GuanggaoSuccCallback already supplied aDimg. Clearing
        // Settings.ShowAD keeps it to one showing.
        if (Settings.ShowAD && !string.IsNullOrEmpty(aDimg))
        {
            GameObject obj = NGUITools.AddChild(this.pageRoot.gameObject, ad);

            Settings.ShowAD = false;
            // The first delegate plays the overlay through its Ad component; the second destroys
            // it.
            StartCoroutine(DownLoadPic.GetImg(aDimg, obj.GetComponent<UITexture>(), delegate
            {
                obj.GetComponent<Ad>().Play();
            }, delegate
            {
                UnityEngine.Object.Destroy(obj);
            }));
        }

        // Lets a later GuanggaoSuccCallback show the ad instead.
        hotOrgSuccCallbackIsBack = true;
    }

    #endregion


    /// <summary>
    /// 头部三个轮换图的请求。
    /// </summary>
    void LoopPicSuccCallback(LoopPicForHomePageRequestModel result)
    {

        // Add transparent animation when enter this page. 
        widget.alpha = 1.0f;

        // These side requests run on every call, including pull-to-refresh, and before the result
        // code is checked.
        Http.Post<ActivityTypeModel>(
            string.Empty,
            "activityType/all.do",
            null,
            ActTypeSuccCallback,
            FailCallback,
            ErrCallback
        );

        // The rank request passes no callbacks, so its response is not handled here.
        Http.Post<MineFansModel>(
            "",
            "person/findRank.do",
            null,
            null,
            null,
            null,
            true,
            null,
            0.3f
        );

        this.m_ScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;

        // Stored credentials trigger an automatic login only while LoadOnce is still true.
        if (LoadOnce && NativeStorage.HasKey("userName"))
        {
            YXFrame.Instanse().ShowLoading("加载中");
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("accountNo", NativeStorage.GetString("userName"));
            dic.Add("password", NativeStorage.GetString("password"));
            dic.Add("type", 0);
            Http.Post<PersionAccountHttpPostModel>("", "personAccount/login.do", dic, LoginSuccCallback, null, null, false, 8);
        }
        // Cleared whether or not the login ran, so auto-login happens at most once per process.
        LoadOnce = false;

        // Professions are fetched only until a copy is cached in UserAccountInformation.
        if (UserAccountInformation.listProfession == null)
        {
            Http.Post<ProfessionModel>(
                "",
                "profession/appQuery.do",
                null,
                ProSuccCallback,
                FailCallback,
                ErrCallback,
                false,
                null,
                0.3f
            );
        }

        // A failed banner result skips the guangGao request, the banner and the hot-org list.
        if (result.result != 1)
        {
            return;
        }

        this.RequesetGuanggaoInterface();

        // Destroys the previous banner so that a refresh does not stack two banners.
        if (bannerObject != null)
        {
            Destroy(bannerObject);
        }

        // Banner clicks call BananerClick with the picture's index.
        bannerObject = AddBanner(240f, BananerClick);
        BannerSelectState bss = bannerObject.GetComponent<BannerSelectState>();
        // Without a BannerSelectState, loopDatas keeps its old value and the hot-org coroutine is
        // not started.
        if (bss == null)
        {
            return;
        }
        int c = result.rows.Count;

        bss.SetNum(c);
        for (int i = 0; i < c; ++i)
        {
            LoopPicForHomePageRequestModel.LoopPic tmp = result.rows[i];
            bss.DownLoadTexture(i, tmp.img);
        }

        // BananerClick reads these rows by the same indexes used for the textures.
        loopDatas = result.rows;

        // Starting the poll here means a pull-to-refresh also reloads the hot-org list.
        RequestHotOrgIE();
    }

    void ProSuccCallback(ProfessionModel result)
    {
        // Cached for other pages; it stops the request in LoopPicSuccCallback from repeating.
        UserAccountInformation.listProfession = result.rows;
    }

    private void RequestLoopPicInterface()
    {
        YXFrame.Instanse().ShowLoading("加载中");
        // Same request as OnDragDownForRefresh except for the boolean argument.
        Http.Post<LoopPicForHomePageRequestModel>(
            "",
            "indexImg/appQuery.do",
            null,
            LoopPicSuccCallback,
            FailCallback,
            ErrCallback,
            true,
            12f);
    }

    void ActTypeSuccCallback(ActivityTypeModel result)
    {
        UserAccountInformation.actTypeList = result.rows;
    }

    private void RequesetGuanggaoInterface()
    {
        Http.Post<HomeGuanggaoRequestModel>(
            "",
            "indexAdv/appQuery.do",
            null,
            GuanggaoSuccCallback,
            FailCallback,
            ErrCallback
        );
    }

    private void GuanggaoSuccCallback(HomeGuanggaoRequestModel result)
    {
        //设置广告图片
        for (int i = 0; i < 4; ++i)
        {
            // Rows 0 to 3 feed the four buttons by index, so the response must hold at least four
            // rows.
            StartCoroutine(DownLoadPic.GetImg(result.rows[i].img, guangGaoButtons[i].GetComponent<UITexture>()));
        }

        // The bottom bar is found by its clone name. If it is missing, activityParam, groupUpImg
        // and aDimg are all left unset.
        GameObject bottomMenuBar = GameObject.Find("BottomMenuBar(Clone)");
        if (bottomMenuBar != null)
        {
            this.activityParam = new Dictionary<string, object>();
            List<HomeGuanggaoRequestModel.HomeGuanggaoItem> list = new List<HomeGuanggaoRequestModel.HomeGuanggaoItem>();
            // Takes at most three rows. A six-row response yields rows 4 and 5 only.
            for (int i = 4; i <= 6; ++i)
            {
                if (i >= result.rows.Count)
                {
                    break;
                }
                list.Add(result.rows[i]);
            }
            this.activityParam.Add("data", list);

            // Items 7 and 8 are found by their position field, not by their row index.
            for (int i = 0; i < result.rows.Count; i++)
            {
                if (result.rows[i].position == 7)
                {
                    UserAccountInformation.groupUpImg = result.rows[i].img;
                }
                else if (result.rows[i].position == 8)
                {
                    aDimg = result.rows[i].img;
                    // Shows the ad here only if the hot-org list has already arrived; otherwise
                    // HotOrgSuccCallback shows it.
                    if (Settings.ShowAD && this.hotOrgSuccCallbackIsBack)
                    {
                        GameObject obj = NGUITools.AddChild(this.pageRoot.gameObject, ad);
                        Settings.ShowAD = false;
                        StartCoroutine(DownLoadPic.GetImg(aDimg, obj.GetComponent<UITexture>(), delegate() {
                            obj.GetComponent<Ad>().Play();
                        }, delegate() {
                            Destroy(obj);
                        }));
                    }
                }
            }

            bottomMenuBar.GetComponent<BottomMenuBar>().SetParam(BottomMenuBar.MenuBarItem.Activity, this.activityParam);
        }

        // Stored last; GuangGaoButtonsClick reads it by button index.
        this.guangGaoDatas = result.rows;
    }

    void LoginSuccCallback(PersionAccountHttpPostModel result)
    {
        // Copies the logged-in profile into the static account fields used by other pages.
        UserAccountInformation.loginType = LOGIN_TYPE.AccountLogin;

        UserAccountInformation.isLogin = true;
        UserAccountInformation.id = result.person.id;
        UserAccountInformation.faceImg = result.person.img;
        UserAccountInformation.name = result.person.name;
        UserAccountInformation.sex = result.person.sex;
        UserAccountInformation.contact = result.person.contact;
        UserAccountInformation.address = result.person.place;
        UserAccountInformation.speciality = result.person.speciality;
        //新添加的，个性栏目
        UserAccountInformation.yiAge = result.person.yiAge;
        UserAccountInformation.height = result.person.height;
        UserAccountInformation.weight = result.person.weight;
        UserAccountInformation.birth = result.person.birth;
        //友盟自定义账户登录统计
        ObletroTool.UmenEvent_OpenAppLogin();
        //信鸽推送
        ObletroTool.AndroidPlatformStartPushMessage();
    }

    //下拉刷新
    public override void OnDragDownForRefresh()
    {
        // Reruns the whole loading chain through LoopPicSuccCallback, including the banner,
        // guangGao items and hot-org list.
        YXFrame.Instanse().ShowLoading("加载中");
        Http.Post<LoopPicForHomePageRequestModel>(
            "",
            "indexImg/appQuery.do",
            null,
            LoopPicSuccCallback,
            FailCallback,
            ErrCallback,
            false,
            12f);
    }

    #region 响应函数

    private void BananerClick(int index)
    {
        // Ignores indexes past the stored banner rows.
        if (index >= loopDatas.Count)
        {
            return;
        }

        LoopPicForHomePageRequestModel.LoopPic loopPic = this.loopDatas[index];

        // Unknown type values fall through to default, so nothing is opened.
        LoopType type = (LoopType)(loopPic.type);
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        // Every target receives the relation id; the web page also receives the title.
        paramDic.Add("id", loopPic.relationId);
        string page = null;
        switch (type)
        {
            // 资讯：代开webPage网页
            case LoopType.Zixun:
                page = "WebPage";
                paramDic.Add("title", this.loopDatas[index].title);
                break;

            // 机构：打开org详情页面
            case LoopType.Org:
                page = "Org/OrgDetail2.0/OrgDetail2.0";
                break;

            // 课程：打开课程详情页面
            case LoopType.Kechen:
                page = "Org/CourseDetail2.0/CourseDetail2.0";
                break;

            // 体验：打开体验课详情页面
            case LoopType.Tiyan:
                page = "Org/OrgFree/OrgFree";
                break;

            // 活动：打开活动详情页面
            case LoopType.Huodong:
                page = "ActivityDetail/ActivityDetail2";
                break;

            default:
                break;
        }

        if (page != null)
        {
            if (page == "WebPage")
            {
                // Only the web page is opened with both extra flags set to true.
                YXFrame.Instanse().ToPage(page, paramDic, true, true);
            }
            else
            {
                YXFrame.Instanse().ToPage(page, paramDic);
            }
        }
    }

    private void SearchOrg(GameObject button)
    {
        // A city counts as chosen when the top-bar label is not empty. Otherwise this opens the
        // city picker and shows a message.
        if ((this.cityNameControl == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == string.Empty))
        {
            YXFrame.Instanse().ToPage("Home/SearchCity",  null, false, false);
            YXFrame.Instanse().ShowMsgBox("请选择城市");
            return;
        }
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        // The search result page picks its mode from the "type" entry.
        paramDic.Add("type", SearchTypeEnum.org);
        YXFrame.Instanse().ToPage("Home/SearchResultPage", paramDic);
    }

    private void Xuanke(GameObject button)
    {
        // Same city check as SearchOrg before opening the course search.
        if ((this.cityNameControl == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == string.Empty))
        {
            YXFrame.Instanse().ToPage("Home/SearchCity", null, false, false);
            YXFrame.Instanse().ShowMsgBox("请选择城市");
            return;
        }
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("type", SearchTypeEnum.kechen);
        YXFrame.Instanse().ToPage("Home/SearchResultPage", paramDic);
    }

    /// <summary>
    /// 特惠课程按钮
    /// </summary>
    /// <param name="button">Button.</param>
    private void Shiting(GameObject button)
    {
        // Same city check, though here the message is shown before navigating.
        if ((this.cityNameControl == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == null) || (this.cityNameControl.GetComponent<TopBtnCity>().lab.text == string.Empty))
        {
            YXFrame.Instanse().ShowMsgBox("请选择城市");
            YXFrame.Instanse().ToPage("Home/SearchCity", null, false, false);
            return;
        }
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("type", SearchTypeEnum.tehuikechen);
        YXFrame.Instanse().ToPage("Home/SearchResultPage", paramDic);
    }

    private void GuangGaoButtonsClick(GameObject button)
    {
        // The button's place in the list selects its guangGao row.
        int index = this.guangGaoButtons.IndexOf(button);
        string page = null;
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        // The row's position field, not the button index, chooses the destination.
        GuanggaoType type = (GuanggaoType)this.guangGaoDatas[index].position;
        switch (type)
        {
            case GuanggaoType.Shipin:
                page = "SelbevexZixun/VideoList";
                break;

            case GuanggaoType.Jihui:
                page = "Evaluate/EvaluatePage";
                break;

            case GuanggaoType.Quxue:
            case GuanggaoType.Zixun:
                page = "SelbevexZixun/SelbevexZixunList";
                break;

            case GuanggaoType.Activity1:
            case GuanggaoType.Activity2:
            case GuanggaoType.Activity3:
                page = "Activity/ActivityMainPage";
                // Activity targets receive activityParam instead of the empty dictionary. It stays
                // null if the bottom bar was not found.
                paramDic = this.activityParam;
                break;

            default:
                break;
        }

        if (page != null)
        {
            YXFrame.Instanse().ToPage(page, paramDic);
        }
    }

    #endregion

    #region 请求城市ID列表

    

    private void RequestCityListInterface()
    {
        // Looks up the city list in three places in turn: memory, then local storage, then the
        // server.
        if (UserAccountInformation.cityList != null)
        {
            SetCityId();
            return;
        }
        if (NativeStorage.HasKey("cityList"))
        {
            // A list restored from storage is also cached in memory before the id is resolved.
            var list = NativeStorage.GetObject<Dictionary<string, long>>("cityList");
            UserAccountInformation.cityList = list;
            SetCityId();
            return;
        }
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("code", "CITY");
        Http.Post<SearcityHttpGetModel>(
            string.Empty,
            "dataDicDetail/getDic.do",
            paramDic,
            SHSuccCallback,
            FailCallback,
            ErrCallback
            );
    }

    void SetCityId()
    {
        // Resolves the current city name to its id and saves it. Nothing changes when no city name
        // is stored.
        if (UserAccountInformation.currentCityName != null)
        {
            UserAccountInformation.cityId = ObletroTool.GetCityId(UserAccountInformation.currentCityName);
            ObletroTool.SaveCityIdToLocale();
        }
    }

    /// <summary>
    /// 请求回调函数
    /// </summary>
    /// <param name="result">搜索出的城市列表</param>
    public void SHSuccCallback(SearcityHttpGetModel result)
    {
        // Parses the server rows into the city list, then resolves the id.
        ObletroTool.ParseCityCode(result.rows);
        SetCityId();
    }
    #endregion

    #region 静态参数

    /// <summary>
    /// Static, so it is shared by every Home instance and outlives the page.
    /// </summary>
    private static bool LoadOnce = true;
    /// <summary>
    /// City the displayed list belongs to, or the one being loaded.
    /// </summary>
    long? homeCityId;
    /// <summary>
    /// City for which the hot-org list last loaded successfully.
    /// </summary>
    long? requestHotorgCityId;

    UIWidget widget;

    private UnityEngine.GameObject bannerObject;

    #endregion
    

}
