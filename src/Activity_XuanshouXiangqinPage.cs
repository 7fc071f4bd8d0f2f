/*
 * Shows one contestant in an activity: their details, their works sorted into type tabs, a vote
 * button and a share action. OnOpen wires all taps and, only when activityId is passed, schedules
 * the detail and works requests 0.2 s later. The works response is split into three lists that
 * hold picture, video and text works, indexed by GetDataIndexFromProductionType. ShowListData
 * rebuilds the shared list component from the list for the selected tab. After a login that came
 * from the vote button, the frame calls UpdateInterface with "activity/player.do", which reloads
 * the details so that the vote state reflects the user.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class Activity_XuanshouXiangqinPage : YXPage
{
    /// <summary>
    /// Number of work lists, one for each tab.
    /// </summary>
    private const int productTypeSelectCount = 3;
    private const int requestRows = 100;

    public GameObject listContainer;

    public GameObject zuopinPictureItemContainer;
    public GameObject zuopinTextItemContainer;
    public List<GameObject> tabControls;
    public List<UILabel> initLabels; 
    public UITexture faceImg;
    public GameObject activityButton;
    public GameObject spaceButton;

    private ActivityProductionType currmentSelectType;
    private Activity_XuanshouZuopin_UIList listScript;

    /// <summary>
    /// One list per tab, created in ZuopinSuccCallback. It stays empty until then, which is what
    /// ShowListData checks before doing anything.
    /// </summary>
    private List<List<UIListItemDataStruct>> requestDatas = new List<List<UIListItemDataStruct>>();
    /// <summary>
    /// Set from the logged-in account when the page is created. It is replaced by "playerId" when
    /// that key is passed, and it is sent as playerId in every request and in the share link.
    /// </summary>
    private long? personId  = UserAccountInformation.id;
    /// <summary>
    /// The contestant's person id from the detail response. Only the personal-space navigation uses
    /// it.
    /// </summary>
    private long pId;
    private Color32 tabSelectedColor = new Color32(81, 219, 189, 255);
    private Color32 tabUnselectedColor = new Color32(121, 121, 121, 255);

    private long? activityId;
    private GameObject bottomBar;
    private List<string> str_list;
    private GameObject touPiaoButton;

    private string actName;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("选手详情");
        AddTopBarChild("TopBtnBack");

        bottomBar =  AddBottomBarChild("Activity_XuanshouXiangqin_BottomBar");

        // The vote button must be the bottom bar prefab's second child, and the share button must
        // be the first grandchild of its first child.
        touPiaoButton = bottomBar.transform.GetChild(1).gameObject;

        UIEventListener.Get(activityButton).onClick = ActivityDetail;
        UIEventListener.Get(spaceButton).onClick = PersonSpace;

        UIEventListener.Get(bottomBar.transform.GetChild(0).GetChild(0).gameObject).onClick = ShareUrl;

        UIEventListener.Get(touPiaoButton).onClick = GotoTouPiao;

        UIEventListener.Get(faceImg.gameObject).onClick = PersonSpace;

        for (int i = 0; i < tabControls.Count; i++)
        {
            UIEventListener.Get(tabControls[i]).onClick = tabControlClicked;
        }



        // Without "activityId" nothing is requested and the page stays unfilled.
        if (data != null && data.ContainsKey("activityId"))
        {
            activityId = (long?)data["activityId"];
            if (data.ContainsKey("playerId"))
            {
                personId = Convert.ToInt64(data["playerId"]);
            }
            this.Invoke("RequestXiangqin", 0.2f);
        
            this.Invoke("RequestPlayerZuopin", 0.2f);
        }

        
    }

    void ActivityDetail(GameObject obj)
    {
        Dictionary<string, object> d = new Dictionary<string,object>();
        d.Add("id",activityId);
        YXFrame.Instanse().ToPage("ActivityDetail/ActivityDetail2",d);
    }

    /// <summary>
    /// pId is 0 until the detail response arrives. A user who is not logged in is sent to the login
    /// page instead.
    /// </summary>
    void PersonSpace(GameObject obj)
    {
        if(UserAccountInformation.isLogin)
        {
            Dictionary<string, object> d = new Dictionary<string,object>();
            d.Add("id",pId);
            YXFrame.Instanse().ToPage("Mine/MySpace", d);
        }
        else
        {
            ObletroTool.ShowLoginpage();
        }
    }

    private void RequestXiangqin()
    {
        // The loading indicator shown here is hidden in XiangqinSuccCallback.
        YXFrame.Instanse().ShowLoading();

        var pars = new Dictionary<string, object>();
        pars.Add("activityId", activityId);
        pars.Add("playerId", personId);

        Http.Post<Activity_XuanshouXiangqinModel>("activity/player.do", string.Empty, pars, XiangqinSuccCallback, FailCallback, ErrCallback);
    }

    /// <summary>
    /// Asks for up to requestRows works on page 1 only, with order 0. Any later pages are never
    /// fetched.
    /// </summary>
    private void RequestPlayerZuopin()
    {
        var pars = new Dictionary<string, object>();
        pars.Add("activityId", activityId);
        pars.Add("playerId", personId);

        pars.Add("page", 1);
        pars.Add("rows", requestRows);
        pars.Add("order", 0);

        Http.Post<Activity_XuanshouZuopinListModel>("activity/player/work/list.do", string.Empty, pars, ZuopinSuccCallback, FailCallback, ErrCallback);

    }


    private void XiangqinSuccCallback(Activity_XuanshouXiangqinModel result)
    {
        YXFrame.Instanse().HideLoading();
        if (result.result != 1)
        {
            return;
        }
        // actName becomes the share title for ShareUrl, so sharing before this response arrives
        // passes a null title.
        pId = result.personId;
        actName = result.aname + "--" + result.name + " 快来投我一票吧";
        StartCoroutine(DownLoadPic.GetImg(result.img, faceImg));
        InitLabelsValue(result);

        // The label is reset on every load, because a reload after login may follow a grey "cannot
        // vote" state.
        touPiaoButton.GetComponentInChildren<UILabel>().text = "我要投票";

        // A user who is not logged in keeps the button active, so a tap reaches GotoTouPiao and
        // its login path.
        if(UserAccountInformation.isLogin == false)
        {

            touPiaoButton.GetComponent<BoxCollider>().enabled = true;
            return;
        }

        if (touPiaoButton != null)
        {
            if (result.vote == 1)
            {
                touPiaoButton.GetComponentInChildren<UILabel>().text = "不能投票";
                touPiaoButton.GetComponent<UIWidget>().color = new Color32(180, 180, 180, 150);
            }
            // Only vote == 0 leaves the button usable. vote 1 also greys the button, and any other
            // value disables it without greying it.
            touPiaoButton.GetComponent<BoxCollider>().enabled = (result.vote == 0) ? true : false;
        }
    }

    private void GotoTouPiao(GameObject obj)
    {

        if(UserAccountInformation.isLogin)
        {
            Dictionary<string, object> pars = new Dictionary<string, object>();
            pars.Add("activityId", activityId);
            pars.Add("playerId", personId);

            Http.Post<ResultModel>("activity/vote.do", string.Empty, pars, ToupiaoSuccCallback, FailCallback, ErrCallback,true);
            
        }
        else
        {


            // This list is passed to the login page, and UpdateInterface uses it to reload the
            // details once login finishes.
            List<string> urls = new List<string>();
            urls.Add("activity/player.do");
            
            ObletroTool.ShowLoginpage(new Dictionary<string,object>(){{"updateInterface", urls}});
        }

        

    }

    /// <summary>
    /// The button is disabled even when result is not 1. str_list is filled only here, so
    /// BeforeClose returns null unless a vote reached this callback.
    /// </summary>
    private void ToupiaoSuccCallback(ResultModel result)
    {
        
        if (result.result == 1)
        {
            YXFrame.Instanse().ShowMsgBox("投票成功");
        }

        str_list = new List<string>();

        str_list.Add("activity/vote/list.do");
        
        
        //更新点投票显示为不久能投票
        bottomBar.transform.GetChild(1).gameObject.GetComponent<UIWidget>().color = new Color32(180, 180, 180, 150);
        bottomBar.transform.GetChild(1).gameObject.GetComponent<BoxCollider>().enabled = false;
        
    }

    /// <summary>
    /// 分享链接 
    /// </summary>
    void ShareUrl(GameObject obj)
    {
        //分享人的id加上活动的id
        string url = "http://" + Http.Instance().host + "/wechat.do?page=activity/userdetail&playerId=" + personId + "&activityId=" + activityId;

        // Relies on a scene object named "Camera" that carries a Share component.
        Share share = GameObject.Find("Camera").GetComponent<Share>();
    
        // The link identifies the contestant and the activity, so the opened page can show the
        // same player.
        StartCoroutine(share.ShareUrl(url, actName, "居然还可以带孩子这么玩儿，赶紧点开看看～",true,true,true));
    }

    /// <summary>
    /// Each label is filled according to its position in initLabels. Labels past index 8 are left
    /// untouched, and a shorter list simply skips the fields it lacks.
    /// </summary>
    private void InitLabelsValue(Activity_XuanshouXiangqinModel data)
    {
        for (int i = 0; i < initLabels.Count; i++)
        {
            switch (i)
            {
                case 0:
                    initLabels[i].text = data.name;
                    break;
                case 1:
                    initLabels[i].text = "入围第" + data.phase + "轮";
                    break;
                case 2:
                    // A null voteCount is shown as 0.
                    initLabels[i].text = "得票数：" + ((data.voteCount == null) ? 0 : data.voteCount);
                    break;
                case 3:
                    // sex 0 picks the first text, and every other value picks the second.
                    initLabels[i].text = "性别：" + ((data.sex == 0) ? "男" : "女");
                    break;
                case 4:
                    DateTime dtTemp = TimeUtil.GetDateTime(data.regDate.Value);
                    
                    // Month and day are not zero-padded, so month 3 appears as "3" rather than
                    // "03".
                    initLabels[i].text = "报名日期：" + dtTemp.Year + "-" + dtTemp.Month + "-" + dtTemp.Day;
                    break;
                case 5:
                    initLabels[i].text = "年龄：" + ObletroTool.GetAge(data.age.Value) + "岁";
                    break;
                case 6:
                    ObletroTool.SetLabelText(initLabels[i], "正在参加的活动：" + data.aname, false, 22);
                    break;
                //title
                case 7:
                    ObletroTool.SetLabelText(initLabels[i], data.name + "的个人主页", false, 16);
                    break;
                case 8:
                    ObletroTool.SetLabelText(initLabels[i], data.name + "的作品", false, 16);
                    break;
            }
        }
    }

    /// <summary>
    /// The tab at the selected bucket index turns its first child on and takes the selected colour.
    /// All other tabs turn that child off and take the unselected colour.
    /// </summary>
    private void SetTabStyle()
    {
        int index = GetDataIndexFromProductionType(currmentSelectType);
        for (int i = 0; i < tabControls.Count; i++)
        {
            tabControls[i].transform.GetChild(0).gameObject.SetActive(i == index);

            tabControls[i].GetComponent<UILabel>().color = (index == i) ? tabSelectedColor : tabUnselectedColor;
        }
    }

    private void tabControlClicked(GameObject obj)
    {
        int index = tabControls.IndexOf(obj);

        if (index == (int)currmentSelectType)
        {
            return;
        }

        currmentSelectType = GetProductionTypeFromIndex(index);


        SetTabStyle();
        this.ShowListData();
    }

    /// <summary>
    /// GetProductionTypeFromIndex is the reverse of this mapping: Text and list index 2 map to each
    /// other, and every other type uses its own numeric value as the index.
    /// </summary>
    private int GetDataIndexFromProductionType(ActivityProductionType type)
    {
        if (type == ActivityProductionType.Text)
        {
            return 2;
        }
        else
        {
            return (int)type;
        }
    }

    private ActivityProductionType GetProductionTypeFromIndex(int index)
    {
        if (index >= 2)
        {
            return ActivityProductionType.Text;
        }
        else
        {
            return (ActivityProductionType)index;
        }

    }

    /// <summary>
    /// A failed result or null rows leaves the tabs and list as they were.
    /// </summary>
    private void ZuopinSuccCallback(Activity_XuanshouZuopinListModel result)
    {
        if (result.result != 1)
        {
            return;
        }
        if (result.rows == null)
        {
            return;
        }

        for (int i = 0; i < productTypeSelectCount; i++)
        {
            this.requestDatas.Add(new List<UIListItemDataStruct>());
        }

        bool isFirstSettedType = false;
                
        for (int i = 0; i < result.rows.Count; i++)
        {
            
            Activity_XuanshouZuopinListModel.Zuopin zuopin = result.rows[i];

            // zuopin.type must have a value. The first work's type becomes the tab that opens
            // first.
            ActivityProductionType type = (ActivityProductionType)(zuopin.type.Value);
            if (isFirstSettedType == false)
            {
                currmentSelectType = type;
                isFirstSettedType = true;
            }

            UIListItemDataStruct item;

            item = new UIListItemDataStruct();
            item.data = result.rows[i];

            // Picture works use contents as their image, text works use img, and video works get
            // no image.
            if (type == ActivityProductionType.Picture)
            {
                item.img = zuopin.contents;
            }
            else if (type == ActivityProductionType.Text)
            {
                item.img = zuopin.img;
            }

            int index = GetDataIndexFromProductionType(type);
            this.requestDatas[index].Add(item);
        }

        this.SetTabStyle();

        this.ShowListData();

    }

    void ShowListData()
    {
        // Returns before any works have arrived, which covers the call made from a tab tap that
        // comes early.
        if (requestDatas.Count == 0)
        {
            return;
        }


        Activity_XuanshouZuopin_UIList aListScript = listContainer.GetComponent<Activity_XuanshouZuopin_UIList>();
        WrapC aWrapC = this.listContainer.GetComponent<WrapC>();

        if (aListScript == null || aWrapC == null)
        {
            return;
        }


        aListScript.SetProductionType(currmentSelectType);

        //true为点击才去去下载，false为加载显示的时候不管是否可见都去加载
        bool need = true;

        // Video lists load every item's image whether it is visible or not, as the comment above
        // describes.
        if (currmentSelectType == ActivityProductionType.Video)
        {
            need = false;
        }

        // Text works use single-column rows with a 184 px wrap size and a 182 px item height. All
        // other types use a 359 px size with 3 items per row. itemSize and Init must agree, or
        // rows overlap or leave gaps.
        if (currmentSelectType == ActivityProductionType.Text)
        {
            aWrapC.itemSize = 184;

            aListScript.Init(this, 182, 2);
            aListScript.SetPrefab(zuopinTextItemContainer, 1, requestRows, need, 20);
        }
        else
        {
            aWrapC.itemSize = 359;

            aListScript.Init(this, 359, 0);
            aListScript.SetPrefab(zuopinPictureItemContainer, 3, requestRows, need, 20);
        }

        aListScript.SetListTopHeight(625);
        aListScript.SetListActionFinished(false);
        int index = GetDataIndexFromProductionType(currmentSelectType);
        // The list's size is passed as the total and true resets the list, so each tab switch
        // fully replaces the shown items.
        aListScript.AddData(requestDatas[index], requestDatas[index].Count, true);
    }

    
    /// <summary>
    /// Hands the URLs to refresh to whichever page is shown next after this one closes.
    /// </summary>
    public override List<string> BeforeClose()
    {
        return str_list;
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == "activity/player.do")
                {
                    this.RequestXiangqin();

                }
            }
        }
    }
}
