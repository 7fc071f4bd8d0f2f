/*
 * Runs the page that lists one person's fans or the people they follow, with a tab for each. The
 * open data chooses the first tab through type and the person through an optional personId. Each
 * path is posted in pages of 40, using the last row's Id as lastId and 0 for the first page. While
 * a request is pending, both tabs ignore taps and GetFansListFinished stays false, so
 * UIListRefresh does not start a second request. Switching tabs or an external refresh clears the
 * cache and restarts from the first page of the current path.
 */
using UnityEngine;
using System.Collections.Generic;

public class MineFans : YXPage
{
    public GameObject ItemContainer;

    public GameObject FanItemPrefab;

    private UIToggle FanTab;
    private UIToggle AttentionTab;

    private int rows;
    private int? Total;
    private bool GetFansListFinished = true;

    private bool isFirstRequest = true;
    private string HttpPostAdderss;
    public Vector3 initLocationPos = new Vector3(0, 0, 0);
    List<Fan> AllDataCache = new List<Fan>();
    private long DataId;
    private GameObject LastGameObject = null;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    public FansItemList fansItemList;

    private List<Fan> fansListCache;
    private int currType;
    private int hasNext;
    private long personId;
    TopTitle title;
    string name;
    int tabIndex;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        // type must be a boxed int; 0 opens the fans tab and any other value opens the following
        // tab.
        currType = (int)data["type"];
        title = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        // -1 matches neither tab, so the first tab tap always reloads, even on the tab already
        // shown.
        tabIndex = -1;
        GameObject topBarObj = AddTopBarChild("MineFansTopBar");
        FanTab = topBarObj.GetComponent<My_TopBarTabList>().TabList[0].GetComponent<UIToggle>();
        AttentionTab = topBarObj.GetComponent<My_TopBarTabList>().TabList[1].GetComponent<UIToggle>();

        // Tab handlers are wired and the first request is sent 0.2 seconds later through Invoke,
        // which looks both methods up by name.
        Invoke("InitPage", 0.2f);

        if (currType == 0)//粉丝
        {
            HttpPostAdderss = "attention/listFans.do";
            FanTab.value = true;
        }
        else //关注
        {
            HttpPostAdderss = "attention/listAttention.do";
            AttentionTab.value = true;
        }

        if (data.ContainsKey("personId"))//从其他人主页点击进来，personId 为其他人的id
        {
            personId = (long)data["personId"];
            if (personId == UserAccountInformation.id)//查看自己关注与粉丝列表
            {
                title.SetTitle("我的粉丝与关注");

                FanTab.transform.GetComponent<UILabel>().text = "我的粉丝";
                AttentionTab.transform.GetComponent<UILabel>().text = "我的关注";
            }
            else
            {
                // name is required for another person's page, and a missing key throws.
                name = (string)data["name"];
                title.SetTitle(name + "的粉丝与关注");

                FanTab.transform.GetComponent<UILabel>().text = name + "的粉丝";
                AttentionTab.transform.GetComponent<UILabel>().text = name + "的关注";
            }
        }
        else
        {
            // Without personId, the page shows the user's own lists but keeps the tabs' default
            // labels.
            personId = UserAccountInformation.id; //从我的页面点击进来
            title.SetTitle("我的粉丝与关注");
        }

        rows = 40;
        // Total starts at 0 rather than null, so Total.Value has a value even when no reply
        // carries a total.
        Total = 0;
        DataId = 0;
        UIDatalist = new List<UIListItemDataStruct>();
        fansItemList.Init(this, 182, 0);
        fansItemList.SetPrefab(FanItemPrefab, 1, rows, true, 9);

        Invoke("HttpPost", 0.2f);
    }

    void InitPage()
    {
        UIEventListener.Get(FanTab.gameObject).onClick = delegate(GameObject go)
        {
            Debug.Log("粉丝");
            FansTable();
        };

        UIEventListener.Get(AttentionTab.gameObject).onClick = delegate(GameObject go)
        {
            Debug.Log("关注");
            AttentionTable();
        };
    }

    void HttpPost()
    {
        GetFansList(HttpPostAdderss);
    }

    void GetFansList(string address)
    {
        YXFrame.Instanse().ShowLoading("加载中");
        // The tabs stay disabled until a reply or failure re-enables them, so the path cannot
        // change mid-request.
        SetEnable(false);
        Dictionary<string, object> param = new Dictionary<string, object>();
        // lastId 0 asks for the first page; later pages pass the Id of the last row received.
        param.Add("lastId", DataId);
        param.Add("rows", rows);
        param.Add("personId", personId);

        // A failed request gives the tabs and paging back, as a reply does.
        Http.Post<MineFansModel>(string.Empty, address, param, GetFansListCallBack, s => { GetFansListFinished = true; SetEnable(true); FailCallback(s); }, s => { GetFansListFinished = true; SetEnable(true); ErrCallback(s); });

        GetFansListFinished = false;
    }

    void GetFansListCallBack(MineFansModel result)
    {
        GetFansListFinished = true;
        ObletroTool.UIListPageHideLoading(this.gameObject);

        if (isFirstRequest)
        {
            if (result.total != null)
            {
                this.Total = result.total.Value;
            }
        }

        hasNext = result.hasNext;
        this.fansListCache = result.rows;
        //其他人主页查看关注列表时，相关全部设置为未关注
        if (personId != UserAccountInformation.id)
        {
            for (int i = 0; i < fansListCache.Count; i++)
            {
                fansListCache[i].isAtt = 2;
            }
        }

        UIDatalist.Clear();
        // Unlike on the album page, rows are appended to AllDataCache without a duplicate check.
        for (int i = 0; i < this.fansListCache.Count; i++)
        {
            uiListItemDataStruct = new UIListItemDataStruct();
            uiListItemDataStruct.img = this.fansListCache[i].img;
            uiListItemDataStruct.data = this.fansListCache[i];
            UIDatalist.Add(uiListItemDataStruct);
            AllDataCache.Add(this.fansListCache[i]);
        }

        // isFirstRequest tells the list whether this is the first page since the last reset.
        fansItemList.AddData(UIDatalist, Total.Value, isFirstRequest);

        SetEnable(true);
        LastGameObject = null;
        isFirstRequest = false;
    }

    /// <summary>
    /// 粉丝
    /// </summary>
    public void FansTable()
    {
        // currType is set before the check, so the test only asks whether the fans tab is already
        // the loaded one; if not, paging resets and the first fans page is fetched.
        currType = 0;
        if(currType == tabIndex)
        {
            return;
        }
        tabIndex = 0;
        HttpPostAdderss = "attention/listFans.do";
        DataId = 0;
        AllDataCache.Clear();
        isFirstRequest = true;
        FanTab.value = true;
        GetFansList(HttpPostAdderss);
    }

    /// <summary>
    /// 关注
    /// </summary>
    public void AttentionTable()
    {
        // Mirrors FansTable for the following path and tabIndex 1.
        currType = 1;
        if (currType == tabIndex)
        {
            return;
        }
        tabIndex = 1;
        HttpPostAdderss = "attention/listAttention.do";
        DataId = 0;
        AllDataCache.Clear();
        isFirstRequest = true;
        AttentionTab.value = true;
        GetFansList(HttpPostAdderss);
    }

    private void SetEnable(bool flag)
    {
        FanTab.GetComponent<BoxCollider>().enabled = flag;
        AttentionTab.GetComponent<BoxCollider>().enabled = flag;
    }

    /// <summary>
    /// Returns true when hasNext is 0 (no next page), and UIListRefresh stops on true; hasNext 1
    /// lets more pages load.
    /// </summary>
    public override bool isEnd()
    {
        if (hasNext != 0)
        {
            return false;
        }
        return true;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }

            if (GetFansListFinished)
            {
                // The cursor comes from the last row of the latest reply.
                DataId = fansListCache[fansListCache.Count - 1].Id;
                ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.Loading,20);
                GetFansList(HttpPostAdderss);
            }
        }
        else
            ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll, 20);
    }

    public override List<string> BeforeClose()
    {
        return new List<string>(){
                "my/otherSpace.do",//他人主页
                "my/myIndex.do",//我的页面
            };
    }

    public override void UpdateInterface(List<string> list)
    {
        // Only the user's own list reloads on notification, from its first page.
        if (personId != UserAccountInformation.id)
            return;
        // Triggered by the fans path, but it reloads whichever path is current in HttpPostAdderss.
        if (list != null && list.Contains("attention/listFans.do"))
        {
            DataId = 0;
            AllDataCache.Clear();
            isFirstRequest = true;
            GetFansList(HttpPostAdderss);
        }
    }
}
