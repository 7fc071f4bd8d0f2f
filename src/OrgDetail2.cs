/*
 * A page that shows one organization's details, built in stages after a delayed request. OnOpen
 * keeps the page almost invisible, stores the id and schedules RequestOrg. The reply goes to
 * HGOrgDetail, which builds the top and bottom bars in init and then starts the GetOrgDetail
 * coroutine. That coroutine fills labels, badges, both course tabs and the three photo albums,
 * adding one item per fixed-update step and stopping early once willBeClose is set. Only when it
 * finishes does httpFinished turn true, which lets the comment and album buttons work. BeforeClose
 * and UpdateInterface exchange refresh keys with other pages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class OrgDetail2 : YXPage
{
    /// <summary>
    /// AddBtnClick attaches handlers to Comment, StudyIn, environment, teachers, activity and
    /// helpText. Comment and the three album buttons do nothing until httpFinished is true.
    /// </summary>
    public GameObject Comment;
    public GameObject StudyIn;
    public GameObject environment;
    public GameObject teachers;
    public GameObject activity;
    public GameObject topBtnCollection;
    public GameObject Tab;
    public GameObject Stars;
    public GameObject addressObj;
    public GameObject helpText;
    public GameObject Grid;
    public GameObject VIP;
    public GameObject Hui;
    public GameObject Star;
    public GameObject CourseItem;
    public GameObject OrgAcFreeItem;
    /// <summary>
    /// Slots 0, 1 and 2 show the first school, teacher and activity photo. A slot gets textureDef
    /// when its download fails.
    /// </summary>
    public UITexture[] Album;
    public UITexture photo;
    public UILabel orgName;
    public UILabel addr;
    public UILabel click;
    public UILabel orgbrief;
    public GameObject tehuiKechenPrefab;

    private OrgDetailsBottom odb;
    /// <summary>
    /// Read from the open data's "id" entry and used by every request, page-view event and
    /// collection lookup.
    /// </summary>
    private long orgID;
    private string orgJwd;

    /// <summary>
    /// Holds every school photo URL and is handed whole to ShowPhotoGround. A new list is built
    /// only when the reply has school photos, so an empty reply leaves the field as it was.
    /// </summary>
    public List<string> schoolalbum;

    public List<string> teacheralbum;

    public List<string> actalbum;
    /// <summary>
    /// 直接http接口是否已经加载.如果没有加载完成,则不允许点击环境教师活动,避免上一个机构的照片就会出现在这个机构
    /// </summary>
    private bool httpFinished;
    /// <summary>
    /// 下载照片失败时,显示的静态资源
    /// </summary>
    public Texture textureDef;

    private TopShare topShare;
    /// <summary>
    /// 评论状态.如果上一个页面修改了状态,那么这个页面也需要修改代表当前页面的状态的这个变量
    /// </summary>
    private string commentStatu;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        // Scrolling stays off and alpha stays near zero until GetOrgDetail receives data and sets
        // alpha back to 1.
        EnabledScrollView(false);
        GetComponent<UIWidget>().alpha = 0.01f;
        // data must be non-null and hold "id" as a boxed long. Otherwise the indexer or the
        // unboxing cast throws.
        orgID = (long)data["id"];
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("机构详情");
        // Invoke calls the method by its string name, so renaming RequestOrg breaks the call
        // without any compile error.
        Invoke("RequestOrg", 0.3f);//等待0.3秒执行RequestOrg方法，发送请求
    }

    void RequestOrg()
    {
        // Clears the gate before the request, so the album and comment buttons stay inert while
        // the reply is pending.
        httpFinished = false;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("orgId", orgID);
        Http.Post<OrganizationModel>(string.Empty, "organization/listInfo.do", dic, HGOrgDetail, FailCallback, ErrCallback, false, null, 0.3f, this);//发送请求




        // The loading overlay is hidden again in HGOrgDetail once the reply arrives.
        YXFrame.Instanse().ShowLoading();
    }

    public void HGOrgDetail(OrganizationModel list) // model学校详情
    {
        // Drops a reply that arrives after the page has started closing.
        if (willBeClose)
            return;

        // init must run first because GetOrgDetail writes to topShare and odb, which init creates.
        init();

        // If an analytics call or starting the coroutine throws, the empty catch swallows it so
        // HideLoading still runs.
        try
        {
            ObletroTool.UmenEvent_liulanPage(orgID, "机构：" + list.org.name, Umen_LiulanPage_PageType.ORGNAZATION);
            ObletroTool.UmenEvent_liulanPageTime(orgID, "机构：" + list.org.name, Umen_LiulanPage_PageType.ORGNAZATION,true);
            StartCoroutine(GetOrgDetail(list));

        }
        catch (Exception)
        {
        }
        YXFrame.Instanse().HideLoading();
    }

    IEnumerator GetOrgDetail(OrganizationModel list)
    {

        GetComponent<UIWidget>().alpha = 1f;
        // Stored for GoComment. UpdateInterface may later overwrite it.
        commentStatu = list.status;


        // The tabs and click handlers are wired only after data exists, so an early tap has
        // nothing to act on.
        Tab.GetComponent<TabPrefbs>().InitStart(); //给三个tab赋值
        AddBtnClick();  // 为点击跳转单击事件赋值

        if (list.org != null)
        {
            // SetStarts halves this value to get a five-star rating.
            Stars.GetComponent<SetStarts>().SetStartLength((float)list.org.gradeAve);
        }

        // 展示地图(地址坐标，地址名称)
        ObletroTool.InitMapScript(addressObj, list.org.latitude.ToString() + ",".ToString() + list.org.longitude.ToString(), list.org.name);
        ObletroTool.SetLabelText(orgName, list.org.name);


        topShare.shareType = ShareTypeEnum.Pic;
        topShare.contentText = list.org.name + "快来参加吧~";
        topShare.title = "乐学汇";


        addr.text = list.org.addr;
        click.text = list.org.click + "人浏览";
        orgbrief.text = list.org.brief;

        // A labelVip value of 0 turns the VIP badge on.
        if (list.org.labelVip == 0)
        {
            VIP.SetActive(true);
        }


        // Adds the Hui badge when countPre is positive. If the page is inactive in the hierarchy,
        // the coroutine stops here before anything below runs.
        if (list.org.countPre > 0 && gameObject.activeInHierarchy)
        {
            NGUITools.AddChild(Grid, Hui);
        }
        else if (!gameObject.activeInHierarchy)
        {
            yield break;
        }
        // Each stage waits one fixed-update step so the work is spread over several frames.
        yield return new WaitForFixedUpdate();

        if (list.org.countStar > 0 && gameObject.activeInHierarchy)
        {
            NGUITools.AddChild(Grid, Star);
        }
        // Sets a flag so the grid lays out the added badges on its next update.
        Grid.GetComponent<UIGrid>().repositionNow = true;

        // Only the first comma-separated entry is kept. For example, "a,b" gives "a", and a value
        // with no comma is used whole.
        string phone = list.org.contact.Split(',')[0];
        odb.telephonenumber = phone;

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("organizationId", orgID);
        odb.data = dic;

        yield return new WaitForFixedUpdate();
        //机构课程
        for (int i = 0; i < list.courseBriefList.Count; i++)
        {
            if (willBeClose)
                yield break;


            // The course grid is the first child of Tab's child 1. Discount courses use child 2
            // instead.
            GameObject grid = Tab.transform.GetChild(1).GetChild(0).gameObject;
            GameObject item = NGUITools.AddChild(grid, CourseItem);

            // Each image downloads in its own coroutine, so the loop does not wait for it.
            StartCoroutine(DownLoadPic.GetImg(list.courseBriefList[i].img, item.transform.GetChild(0).GetChild(0).GetComponent<UITexture>(), null, null, null, 0.6F));
            item.transform.GetChild(1).GetComponent<UILabel>().text = list.courseBriefList[i].name;
            item.transform.GetChild(2).GetChild(0).GetComponent<UILabel>().text = list.courseBriefList[i].addr;
            item.transform.GetChild(3).GetComponent<UILabel>().text = list.courseBriefList[i].click + "人浏览";



            // A labelPre value of 0 turns on the item's fifth child.
            if (list.courseBriefList[i].labelPre == 0)
            {
                item.transform.GetChild(4).gameObject.SetActive(true);
            }


            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("id", list.courseBriefList[i].id);

            // Clicking the item's "bg" opens the course detail page with that course id.
            item.transform.FindChild("bg").GetComponent<PageJumpOnClick>().data = param;
            item.transform.FindChild("bg").GetComponent<PageJumpOnClick>().path = "Org/CourseDetail2.0/CourseDetail2.0";
            ///////////地址初始化

            GameObject mapObj = item.transform.FindChild("SpriteMap").gameObject;
            GameObject addrObj = mapObj.transform.FindChild("Addr").gameObject;
            addrObj.GetComponent<UILabel>().text = list.org.addr;

            // Each course item's map and address use the organization's coordinates and address,
            // not the course's.
            string jwd = list.org.latitude + "," + list.org.longitude;
            ObletroTool.InitMapScript(mapObj, jwd, list.org.name);
            ObletroTool.InitMapScript(addrObj, jwd, list.org.name);


            grid.GetComponent<UIGrid>().Reposition();
            yield return new WaitForFixedUpdate();
        }

        //特惠课程
        if (list.disCourseBriefList != null)
        {
            for (int i = 0; i < list.disCourseBriefList.Count; i++)
            {
                if (willBeClose)
                    yield break;

                GameObject grid = Tab.transform.GetChild(2).GetChild(0).gameObject;
                GameObject prefab = NGUITools.AddChild(grid, tehuiKechenPrefab);

                StartCoroutine(DownLoadPic.GetImg(list.disCourseBriefList[i].img, prefab.transform.FindChild("TextureKechen").GetComponent<UITexture>(), null, null, null, 0.6F));

                ObletroTool.SetChildLabelText(prefab, "LabelKechenName", list.disCourseBriefList[i].name, false, 12);
                ObletroTool.SetChildLabelText(prefab, "LabelPrice", "价格：" + list.disCourseBriefList[i].amount + "元", false, 16); 
                // discountType and discount are nullable, and .Value throws if either is missing.
                ObletroTool.SetChildLabelText(prefab, "LabelYouhuiDescription", ObletroTool.GetPriceYouhuiDescription(list.disCourseBriefList[i].discountType.Value, list.disCourseBriefList[i].discount.Value),true,14);

                ObletroTool.SetChildLabelText(prefab, "LabelNumSee", list.disCourseBriefList[i].click + "人浏览",true,14);
                // Shows the badge only when labelVip has a value and that value is 0.
                prefab.transform.FindChild("SpriteRenzhenFlag").gameObject.SetActive(list.disCourseBriefList[i].labelVip != null && list.disCourseBriefList[i].labelVip == 0);

                ObletroTool.SetChildLabelText(prefab, "LabelDistance", ObletroTool.GetStringdistanceFromJWD(list.org.longitude, list.org.latitude), true, 14);

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("id", list.disCourseBriefList[i].id);                               
                param.Add("jwd", list.org.latitude+","+list.org.longitude);
                              
                // Adds a new PageJumpOnClick to the prefab root, carrying the course id and the
                // coordinates as "lat,lng".
                PageJumpOnClick script = prefab.AddComponent<PageJumpOnClick>();
                script.data = param;
                script.path = "TehuiKechenXiangqin_Page";

                grid.GetComponent<UIGrid>().Reposition();
                yield return new WaitForFixedUpdate();
            }
        }


        //机构首页
        StartCoroutine(DownLoadPic.GetImg(list.org.img, photo, null, null, null, 0.6F));



        /////照片
        if (list.schoolPhotoList.Count != 0)
        {
            // Each album fills its slot with the first photo, uses textureDef and logs a warning
            // if the download fails, and stores every URL for the viewer.
            if (willBeClose)
                yield break;


            schoolalbum = new List<string>();
            StartCoroutine(DownLoadPic.GetImg(list.schoolPhotoList[0].img, Album[0], null, () =>
            {
                Album[0].mainTexture = textureDef;
                Debug.LogWarning("未能下载" + list.schoolPhotoList[0].img);
            }, null, 0.6F));
            for (int i = 0; i < list.schoolPhotoList.Count; i++)
            {
                schoolalbum.Add(list.schoolPhotoList[i].img);
            }
        }



        if (list.TeacherPhotoList.Count != 0)
        {
            if (willBeClose)
                yield break;


            teacheralbum = new List<string>();
            StartCoroutine(DownLoadPic.GetImg(list.TeacherPhotoList[0].img, Album[1], null, () =>
            {
                Album[1].mainTexture = textureDef;
                Debug.LogWarning("未能下载" + list.TeacherPhotoList[0].img);
            }, null, 0.6F));
            for (int i = 0; i < list.TeacherPhotoList.Count; i++)
            {
                teacheralbum.Add(list.TeacherPhotoList[i].img);
            }
        }


        if (list.ActivityPhotoList.Count != 0)
        {
            if (willBeClose)
                yield break;


            actalbum = new List<string>();
            StartCoroutine(DownLoadPic.GetImg(list.ActivityPhotoList[0].img, Album[2], null, () =>
            {
                Album[2].mainTexture = textureDef;
                Debug.LogWarning("未能下载" + list.ActivityPhotoList[0].img);
            }, null, 0.6F));
            for (int i = 0; i < list.ActivityPhotoList.Count; i++)
            {
                actalbum.Add(list.ActivityPhotoList[i].img);
            }
        }


        // Set only when the coroutine reaches its end. Any earlier yield break leaves it false, so
        // the comment and album buttons keep ignoring taps.
        httpFinished = true;
    }

    /// <summary>
    /// 为点击和跳转单击事件赋值
    /// </summary>
    void AddBtnClick()
    {
        UIEventListener.Get(Comment).onClick = GoComment;
        UIEventListener.Get(StudyIn).onClick = GoStudyIn;
        UIEventListener.Get(environment).onClick = Environment;
        UIEventListener.Get(teachers).onClick = Teachers;
        UIEventListener.Get(activity).onClick = Activity;
        UIEventListener.Get(helpText).onClick = ShowText;
    }


    //显示顶部和底部
    public void init()
    {
        // Turns off the scroll view two levels above the page.
        transform.parent.parent.GetComponent<UIScrollView>().enabled = false;
        // Replaces any object assigned in the inspector with the new top-bar button.
        topBtnCollection = AddTopBarChild("TopBtnCollection");
        odb = AddBottomBarChild("OrgDetailsBottom").GetComponent<OrgDetailsBottom>();
        topShare =  AddTopBarChild("TopShare").GetComponentInChildren<TopShare>();
        // All three tab panels are anchored to the bottom bar with the same offsets.
        Tab.transform.GetChild(0).GetComponent<UIPanel>().SetAnchor(odb.gameObject, 10, 80, -10, -640);
        Tab.transform.GetChild(1).GetComponent<UIPanel>().SetAnchor(odb.gameObject, 10, 80, -10, -640);
        Tab.transform.GetChild(2).GetComponent<UIPanel>().SetAnchor(odb.gameObject, 10, 80, -10, -640);

        #region 判断是否登录设置topButton的初始状态
        // The collection button appears only when logged in. Its state is then fetched for orgID
        // with type 0.
        topBtnCollection.SetActive(UserAccountInformation.isLogin);
        if (UserAccountInformation.isLogin)
        {
            topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().GetCollectionState(orgID, 0);
        }
        # endregion
    }

    public void ShowText(GameObject go)
    {
        // Shows the help text's first child. Tapping that child hides it again through ColseText.
        helpText.transform.GetChild(0).gameObject.SetActive(true);
        UIEventListener.Get(helpText.transform.GetChild(0).gameObject).onClick = ColseText;
    }
    public void ColseText(GameObject go)
    {
        go.SetActive(false);
    }

    //跳转到comment页面
    public void GoComment(GameObject go)
    {
        if (httpFinished)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
   
            dic.Add("orgId", orgID);
            dic.Add("status", commentStatu);
            // Sends the org id and the current comment status to the comment page.
            PageJump.ToPage("Mine1.0/OrgComment", dic, false, true, false);



        }
    }

    //报名跳转
    public void GoStudyIn(GameObject go)
    {
        // When not logged in, shows a message, plays the button sound and opens the login page 0.2
        // s later.
        if (!UserAccountInformation.isLogin)
        {
            YXFrame.Instanse().ShowMsgBox("加入机构请先登录.");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }


        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("type", 0);
        dic.Add("id", orgID);
        // Sets the path and id on the tapped button's own PageJumpOnClick for the apply page,
        // using type 0.
        go.GetComponent<PageJumpOnClick>().path = "Org/ApplyOrg/ApplyOrg";
        go.GetComponent<PageJumpOnClick>().data = dic;
    }

    /// <summary>
    /// 跳转到登录页面是的操作
    /// </summary>
    private void LevelInvoking()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        List<string> updateInterface = new List<string>();
        // Passes this key list to the login page as "updateInterface".
        updateInterface.Add("orgDetail/refresh");
        data.Add("updateInterface", updateInterface);
        ObletroTool.ShowLoginpage(data);
    }


    //跳转到环境
    public void Environment(GameObject go)
    {
        // Opens the photo viewer at index 0 with every school photo.
        if (httpFinished)
            YXFrame.Instanse().ShowPhotoGround(schoolalbum,0,null);
    }

    //跳转到教师
    public void Teachers(GameObject go)
    {
        if (httpFinished)
            YXFrame.Instanse().ShowPhotoGround(teacheralbum,0,null);
    }

    //跳转到活动
    public void Activity(GameObject go)
    {

        if (httpFinished)
            YXFrame.Instanse().ShowPhotoGround(actalbum,0,null);
    }

    public override List<string> BeforeClose()
    {
        try
        {
            // Returns null when the collection state has not changed. A change, or an exception
            // while checking, returns the "my/colOrg.do" key instead.
            if (!topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().CollectStatedChanged())
                return null;
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        List<string> updateInter = new List<string>() { "my/colOrg.do" };
        return updateInter;
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            // When another page reports "organization/listInfo.do", only the comment status is
            // reset to "0". Nothing is fetched again.
            if (list.Contains("organization/listInfo.do"))
            {
                commentStatu = "0";
            }
        }
    }

    protected override void OnEnable()
    {
        // On re-enable, for example after logging in elsewhere, this shows a hidden collection
        // button and fetches its state.
        if (topBtnCollection != null && UserAccountInformation.isLogin && !topBtnCollection.gameObject.activeInHierarchy)
        {
            #region 判断是否登录设置topButton的初始状态
            topBtnCollection.SetActive(UserAccountInformation.isLogin);
            if (UserAccountInformation.isLogin && topBtnCollection.gameObject.activeInHierarchy)
            {
                topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().GetCollectionState(orgID, 0);
            }
            # endregion
        }
        base.OnEnable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Sends the page-time event with false, using the organization name from the label.
        ObletroTool.UmenEvent_liulanPageTime(orgID, "机构：" + orgName.text, Umen_LiulanPage_PageType.ORGNAZATION, false);
    }
}
