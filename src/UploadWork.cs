/*
 * Runs the page where a signed-up user uploads works (image, video, audio or text) for one
 * activity. OnOpen reads the activity and payment values, then after a short delay getWorkNum asks
 * "activity/role.do" for the user's state, work type and remaining quota. ActDetailsSucessCallBack
 * and InitPage use that answer to build the list of uploaded works plus one empty slot. A native
 * picker reports the chosen file back through message, which checks it and hands its path to the
 * shared FileUploadController singleton; text works are posted directly by the uploadtext
 * coroutine. Update polls the controller's state every frame to show progress, handle completion
 * or reset after an error, while returnlist gathers the request names handed back by BeforeClose.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Text;

public class UploadWork : YXPage
{

    ActivityUploadWorkBottom bottomBar;
    ApplyStateEnum applyState;
    long activityId;

    /// <summary>
    /// Server work-type code, matching the cases in InitPage and OpenSelectImgSourcePage (0 to 3);
    /// other values show no label and open no picker.
    /// </summary>
    int? type;
    /// <summary>
    /// Remaining uploads the user may still make; when it is 0, InitPage leaves the page and the
    /// pickers and UploadFilel refuse to start.
    /// </summary>
    int? num;
    int? uploaded;//已上传数量
    /// <summary>
    /// _sn, _title and _amount are only read from the open data for the Pay or Both apply states,
    /// and are forwarded unchanged to the payment page.
    /// </summary>
    private string _sn;
    private string _title;
    private float? _amount;

    public UILabel workNumInfoLabel;
    public GameObject uploadWorkItemPrefab;
    public GameObject workItemContainer;
    public GameObject selectImgSourcePrefab;

    /// <summary>
    /// The source picker popup is created lazily under the "YXFrame" object rather than under this
    /// page, so OnDestroy destroys it explicitly.
    /// </summary>
    GameObject selectImgSourceCache;
    /// <summary>
    /// The single slot that currently accepts a new upload; picking, uploading, progress and delete
    /// handlers all act on it.
    /// </summary>
    GameObject currWorkItem;
    /// <summary>
    /// Set once an upload has been started or resumed, so Update copies the controller's progress
    /// into the slot's label.
    /// </summary>
    bool showProcess;

    long id;
    float balance;

    /// <summary>
    /// Upload progress as a fraction; the label shows it rounded to a whole percent, e.g. 0.456
    /// gives "46%".
    /// </summary>
    public float sliderBarValue;

    /// <summary>
    /// Set after a successful upload; it blocks the pickers and the pay button until InitPage
    /// clears it again.
    /// </summary>
    bool stopClick;

    UserAuthorityModel userAuthState;

    /// <summary>
    /// Guards the text upload so that only one uploadtext request runs at a time.
    /// </summary>
    bool httpIsRunning;

    /// <summary>
    /// Request names the frame should refresh when leaving; entries are appended on open, upload
    /// and finish, so duplicates are normal.
    /// </summary>
    List<string> returnlist = new List<string>();

    /// <summary>
    /// Makes Update add the role request to returnlist only on the first frame it sees the finish
    /// state.
    /// </summary>
    bool firstaddbackfefore = true;//debug 储存第一次返回page用作保护

    public UploadWork()
    {
    }

    /// <summary>
    /// Keeps the screen awake while uploading; OnDestroy restores the system setting. data must not
    /// be null and must contain "activityId".
    /// </summary>
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        this.gameObject.name = "UploadWork";

        // The value must be a boxed long; unboxing a boxed int here throws InvalidCastException.
        activityId = (long)data["activityId"];

        if (data.ContainsKey("applyState"))
        {
            returnlist.Add("activity/role.do");
            applyState = (ApplyStateEnum)(int)data["applyState"];
            P.LogGreen(applyState);
            if (applyState.Equals(ApplyStateEnum.Pay) || applyState.Equals(ApplyStateEnum.Both))
            {
                _sn = (string)data["sn"];
                _title = (string)data["title"];
                // Reading a key that is missing throws KeyNotFoundException, so Pay or Both
                // callers must supply "sn", "title" and "amount".
                _amount = (float?)data["amount"];
            }
        }

        if (data.ContainsKey("balanceAmount"))
        {
            balance = (float)data["balanceAmount"];
        }


        if (data.ContainsKey("consumeId"))
        {
            id = (long)data["consumeId"];
        }


        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("上传作品");
        bottomBar = AddBottomBarChild("ActivityUploadWorkBottom").GetComponent<ActivityUploadWorkBottom>();
        // Walks four parents up to reach the frame's "Background" sprite, so it depends on how
        // deep pages are nested.
        transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";

        // Invoke calls the method by its name string after 0.3 s, so renaming getWorkNum would
        // silently stop the page from loading.
        Invoke("getWorkNum", 0.3f);

        returnlist.Add("activity/signup");

    }

    /// <summary>
    /// Sets initPage so both upload buttons ignore clicks until InitPage finishes. It also runs
    /// after every successful upload to refresh the quota and rebuild the list.
    /// </summary>
    void getWorkNum()
    {
        initPage = true;

        Dictionary<string, object> invokeParms = new Dictionary<string, object>();
        invokeParms.Add("activityId", activityId);

        Http.Post<UserAuthorityModel>(string.Empty, "activity/role.do", invokeParms, ActDetailsSucessCallBack, FailCallback, ErrCallback, false);
    }

    /// <summary>
    /// A null regState is treated as a logged-out session: login state and session are cleared and
    /// the login page is shown. A null workType leaves the page.
    /// </summary>
    void ActDetailsSucessCallBack(UserAuthorityModel result)
    {
        userAuthState = result;

        if (result.regState == null)
        {
            UserAccountInformation.isLogin = false;
            UserAccountInformation.loginType = null;
            Http._session = null;
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
            return;
        }

        if (result.workType == null)
        {
            YXFrame.Instanse().ShowMsgBox("此活动的作品类型不明");
            YXFrame.Instanse().Back();
            return;
        }

        num = result.workNum;
        type = result.workType;
        uploaded = result.uploaded;
        // If the singleton still belongs to another activity, it is torn down before this
        // activity's id and work type are written into it.
        if (FileUploadController.Instanse().activityId != 0 && FileUploadController.Instanse().activityId != activityId)
        {
            FileUploadController.Instanse().DestoryThis();

        }
        FileUploadController.Instanse().activityId = activityId;
        FileUploadController.Instanse().workType = (ActivityProductionType)result.workType;

        // With reg 0, the quota is reduced by the ids in the controller's comma list; e.g. workNum
        // 3 and "12,15" split into 2 ids, leaving num 1.
        if (result.reg == 0)
        {
            if (!FileUploadController.Instanse().existWorkListString.Equals(string.Empty))
            {
                num = result.workNum - FileUploadController.Instanse().existWorkListString.Split(',').Length;
            }
        }

        InitPage();

    }

    /// <summary>
    /// this == null uses Unity's overloaded equality, which is true once the page was destroyed
    /// while the request was still in flight.
    /// </summary>
    void InitPage()
    {
        P.LogGreen("init page");

        if (this == null)
        {
            return;
        }

        // Going back here does not stop the rest of the method, so the page is still filled in.
        if (num != null && num == 0)
        {
            YXFrame.Instanse().Back();
        }

        stopClick = false;
        GetUploadedWorkData();
        bottomBar.ShowSignUp();

        // In the Both state the pay button only leads to the order page once at least one work has
        // been uploaded.
        if (applyState.Equals(ApplyStateEnum.Both))
        {
            bottomBar.ShowPayAndSignup(_amount);

            UIEventListener.Get(bottomBar.uploadbtn).onClick = delegate (GameObject go)
            {
                if (!initPage)
                {
                    UploadFilel();
                }
            };

            // The pay click is ignored right after a success (stopClick) and while a file upload
            // is running.
            if (uploaded != null && uploaded > 0)
            {
                UIEventListener.Get(bottomBar.paybtn).onClick = delegate (GameObject go)
                {
                    if (stopClick)
                        return;
                    if (FileUploadController.Instanse().state == uploadWorkState.upload)
                    {
                        YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
                        return;
                    }

                    Dictionary<string, object> parms = new Dictionary<string, object>();
                    parms.Add("backToPage", 2);
                    parms.Add("sn", _sn);
                    parms.Add("activityId", activityId);
                    parms.Add("title", _title);
                    parms.Add("amount", _amount);
                    parms.Add("consumeId", id);
                    parms.Add("balanceAmount", balance);

                    PageJump.ToPage("Payment/OrderInfo", parms);
                };
            }
            else
            {
                bottomBar.SetGameObjectUnabel(bottomBar.paybtn);
                UIEventListener.Get(bottomBar.paybtn).onClick = delegate (GameObject go)
                {
                    YXFrame.Instanse().ShowMsgBox("在该阶段您还没有上传过作品");
                };
            }

        }

        UIEventListener.Get(bottomBar.onlyUplaodBtn).onClick = delegate (GameObject go)
          {
              if (!initPage)
              {
                  UploadFilel();
              }
          };


        // Only the label text differs by type; num is formatted in, so a null num leaves the count
        // empty.
        switch (type)
        {
            case 0://图片
                P.LogGreen("图片类型");
                workNumInfoLabel.text = string.Format("请上传{0}个图片，作为您的作品", num);
                break;
            case 1://视频
                P.LogGreen("视频类型");
                workNumInfoLabel.text = string.Format("请上传{0}个视频，作为您的作品", num);
                break;
            case 2://音频
                P.LogGreen("音频类型");
                workNumInfoLabel.text = string.Format("请上传{0}个音频，作为您的作品", num);
                break;
            case 3://文字
                P.LogGreen("文字类型");
                workNumInfoLabel.text = string.Format("请上传{0}个文章，作为您的作品", num);
                break;
        }

        // Clearing the flag reopens the upload buttons guarded at the two click handlers above.
        initPage = false;
    }

    /// <summary>
    /// Starts true, so any click arriving before the first InitPage is ignored.
    /// </summary>
    bool initPage = true;

    //获取已上传的作品
    void GetUploadedWorkData()
    {
        // Without the container or the role answer there is nothing to build, and no empty slot
        // gets added either.
        if (workItemContainer == null || userAuthState == null)
        {
            return;
        }

        List<UploadWorkItemData> dataList = new List<UploadWorkItemData>();

        // With reg 0 the list comes from the controller's in-memory cache (the same list object,
        // not a copy); otherwise the server returns page 1 with up to 100 rows.
        if (userAuthState.reg == 0)
        {
            dataList = FileUploadController.Instanse().workItemListCache;
            ShowUploadedWork(dataList);
        }
        else
        {
            Dictionary<string, object> invokeParms = new Dictionary<string, object>();
            invokeParms.Add("activityId", activityId);
            invokeParms.Add("page", 1);
            invokeParms.Add("rows", 100);
            invokeParms.Add("order", 0);

            Http.Post<Activity_XuanshouZuopinListModel>(string.Empty, "activity/player/work/upload/list.do", invokeParms, delegate (Activity_XuanshouZuopinListModel result)
            {
                // A null rows field ends the callback, so no list and no empty slot are shown.
                if (result.rows == null)
                {
                    return;
                }
                for (int i = 0; i < result.rows.Count; i++)
                {
                    UploadWorkItemData dataItem = new UploadWorkItemData();
                    // Assumes every row has type and id; .Value on a null one throws
                    // InvalidOperationException.
                    dataItem.type = (ActivityProductionType)result.rows[i].type.Value;
                    dataItem.title = result.rows[i].title;
                    dataItem.textContent = result.rows[i].content;
                    dataItem.workId = result.rows[i].id.Value;
                    dataItem.path = result.rows[i].content;
                    dataItem.pathS = result.rows[i].contents;
                    dataList.Add(dataItem);
                }
                ShowUploadedWork(dataList);
            }, FailCallback, ErrCallback, false);
        }
    }

    //已经上传的itemCache
    List<GameObject> uploadedItemCache = new List<GameObject>();
    //已上传的作品
    void ShowUploadedWork(List<UploadWorkItemData> list)
    {
        if (this == null)
        {
            return;
        }
        if (uploadedItemCache.Count > list.Count)
        {
            for (int i = list.Count; i < uploadedItemCache.Count; i++)
            {
                uploadedItemCache[i].SetActive(false);
            }
        }
        for (int j = 0; j < list.Count; j++)
        {
            if (j < uploadedItemCache.Count)
            {
                uploadedItemCache[j].GetComponent<UploadWorkItem>().InitUploadedWork(list[j]);
            }
            else
            {
                GameObject itemCache = NGUITools.AddChild(workItemContainer, uploadWorkItemPrefab);

                Vector3 totalVec = Vector3.zero;
                totalVec.y += j * -160;
                itemCache.transform.localPosition = totalVec;

                itemCache.GetComponent<UploadWorkItem>().InitUploadedWork(list[j]);
                uploadedItemCache.Add(itemCache);
            }
        }

        //显示最后一个itemCache，准备上传
        AddNewUploadWorkItem(list.Count);
    }

    //新增一个上传item
    void AddNewUploadWorkItem(int count)
    {

        // No slot is added when the quota is unknown or used up.
        if (num == null || num == 0)
        {
            return;
        }

        if (workItemContainer == null)
        {
            return;
        }

        int a = count;
        GameObject itemCache = NGUITools.AddChild(workItemContainer, uploadWorkItemPrefab);

        Vector3 totalVec = Vector3.zero;
        totalVec.y += a * -160;
        itemCache.transform.localPosition = totalVec;

        itemCache.GetComponent<UploadWorkItem>().InitNewUploadWork();

        currWorkItem = itemCache;

        // If the controller is still uploading, the new slot resumes showing that upload.
        // Otherwise the controller is reset and bound to the slot's data.
        if (FileUploadController.Instanse().state == uploadWorkState.upload && FileUploadController.Instanse().httpStatus != 2)
        {
            currWorkItem.GetComponent<UploadWorkItem>().InitUploadingWork(FileUploadController.Instanse().currWorkItemData);
            showProcess = true;
        }
        else
        {
            FileUploadController.Instanse().ResetController();
            Debug.Log("000FileUploadController.Instanse().currWorkItemData--------------------" + FileUploadController.Instanse().currWorkItemData);
            Debug.Log("currWorkItem.GetComponent<UploadWorkItem>().data--------------------" + currWorkItem.GetComponent<UploadWorkItem>().data);
            // From here the controller and the slot share one data object, so the type written on
            // the next lines reaches both.
            FileUploadController.Instanse().currWorkItemData = currWorkItem.GetComponent<UploadWorkItem>().data;
            Debug.Log("111FileUploadController.Instanse().currWorkItemData--------------------" + FileUploadController.Instanse().currWorkItemData);
            GameObject btn = currWorkItem.GetComponent<UploadWorkItem>().uploadBtn;
            Debug.Log("type--------------" + this.type + "-------" + (ActivityProductionType)this.type);
            currWorkItem.GetComponent<UploadWorkItem>().data.type = (ActivityProductionType)this.type;
            FileUploadController.Instanse().currWorkItemData.type = (ActivityProductionType)this.type;
            // The slot's button only opens the source picker; the upload itself starts from the
            // bottom bar via UploadFilel.
            UIEventListener.Get(btn).onClick = (GameObject o) =>
            {
                OpenSelectImgSourcePage();
            };
        }



    }

    //打开图片来源页面
    void OpenSelectImgSourcePage()
    {
        // Audio reuses the video picker, text opens the inline editor, and any other type does
        // nothing.
        switch (type)
        {
            case 0://图片
                P.LogGreen("图片类型");
                UploadPicPageInit();
                break;
            case 1://视频
                P.LogGreen("视频类型");
                UploadMoviePageInit();
                break;
            case 2://音频
                P.LogGreen("音频类型");
                UploadMoviePageInit();
                break;
            case 3://文字
                P.LogGreen("文字类型");
                UploadTextPageInit();
                break;
        }
    }

    //初始化文字类型
    void UploadTextPageInit()
    {
        // The delete button returns the slot to empty and clears the controller and its chosen
        // file, so UploadFilel will ask for a new one.
        currWorkItem.GetComponent<UploadWorkItem>().ShowUplaodText();
        UIEventListener.Get(currWorkItem.GetComponent<UploadWorkItem>().deleteBtn).onClick = delegate (GameObject go)
        {

            currWorkItem.GetComponent<UploadWorkItem>().InitNewUploadWork();
            currWorkItem.GetComponent<UploadWorkItem>().ResetData();
            FileUploadController.Instanse().ResetController();
            FileUploadController.Instanse().filePath = string.Empty;



        };
    }

    //初始化图片类型
    void UploadPicPageInit()
    {
        // The popup is built once and reactivated on later calls. Assigning onClick replaces the
        // previous handler instead of adding one.
        if (selectImgSourceCache == null)
        {
            GameObject imgSourceCache = NGUITools.AddChild(GameObject.Find("YXFrame"), selectImgSourcePrefab);
            selectImgSourceCache = imgSourceCache;
            selectImgSourceCache.GetComponent<SelectImgSource>().Mask.alpha = .5f;
        }

        selectImgSourceCache.SetActive(true);
        GameObject openAlbum = selectImgSourceCache.GetComponent<SelectImgSource>().openAlbum;

        UIEventListener.Get(openAlbum).onClick = delegate (GameObject go)
        {
            // The 0.2 s Invoke calls OpenAlbumForPic by name.
            Invoke("OpenAlbumForPic", 0.2f);
        };
    }

    //初始化视频类型
    void UploadMoviePageInit()
    {
        if (selectImgSourceCache == null)
        {
            GameObject imgSourceCache = NGUITools.AddChild(GameObject.Find("YXFrame"), selectImgSourcePrefab);
            selectImgSourceCache = imgSourceCache;
            selectImgSourceCache.GetComponent<SelectImgSource>().Mask.alpha = .5f;
        }

        selectImgSourceCache.SetActive(true);
        GameObject openAlbum = selectImgSourceCache.GetComponent<SelectImgSource>().openAlbum;

        UIEventListener.Get(openAlbum).onClick = delegate (GameObject go)
        {
            Invoke("OpenFileManageForMovie", 0.2f);
        };
    }


    /// <summary>
    /// Polls the shared controller every frame, since the file upload reports only through its
    /// state and progress fields.
    /// </summary>
    private void Update()
    {
        if (FileUploadController.Instanse().state == uploadWorkState.finish && firstaddbackfefore)
        {
            firstaddbackfefore = false;//只加一次
            returnlist.Add("activity/role.do");
        }

        if (showProcess)
        {
            if (currWorkItem == null)
            {
                P.LogGreen("currWorkItem is null");
                return;
            }
            // Progress is copied while showProcess is set, but the label is only written during
            // the upload state.
            sliderBarValue = FileUploadController.Instanse().progress;
            if (currWorkItem != null && FileUploadController.Instanse().state == uploadWorkState.upload)
            {
                currWorkItem.GetComponent<UploadWorkItem>().sliderLabel.text = string.Format("上传中...  {0}%", Math.Round(sliderBarValue * 100, 0));
            }

        }
        if (FileUploadController.Instanse().state == uploadWorkState.finish)
        {
            if (currWorkItem == null)
            {
                return;
            }
            // On finish the label catches up with the final progress if the last frames were
            // missed.
            if (sliderBarValue < 1)
            {
                sliderBarValue = FileUploadController.Instanse().progress;

                if (currWorkItem != null)
                {
                    currWorkItem.GetComponent<UploadWorkItem>().sliderLabel.text = string.Format("上传中...  {0}%", Math.Round(sliderBarValue * 100, 0));
                }

            }

            // Success is accepted only once the controller has stored a nonzero workId. Nulling
            // currWorkItemData below makes this check fail on the next frame, so it runs once per
            // upload.
            if (FileUploadController.Instanse().currWorkItemData != null && FileUploadController.Instanse().currWorkItemData.workId != 0)
            {
                stopClick = true;
                showProcess = false;
                returnlist.Add("activity/signup");
                P.LogGreen("上传成功");
                YXFrame.Instanse().ShowMsgBox("上传成功");
                currWorkItem.GetComponent<UploadWorkItem>().UploadSuccess();
                FileUploadController.Instanse().currWorkItemData = null;
                FileUploadController.Instanse().ResetController();
                uploadedItemCache.Add(currWorkItem);
                // Re-fetching the role rebuilds the list, which now includes the finished slot and
                // adds a fresh empty one.
                getWorkNum();
            }




        }
        // On error the slot goes back to empty, progress is cleared and initPage is released so
        // the user can retry.
        if (FileUploadController.Instanse().state == uploadWorkState.error && currWorkItem != null)
        {
            currWorkItem.GetComponent<UploadWorkItem>().InitNewUploadWork();
            currWorkItem.GetComponent<UploadWorkItem>().ResetData();
            FileUploadController.Instanse().ResetController();
            initPage = false;
            showProcess = false;
            sliderBarValue = 0;
        }

    }

    //打开相册选择图片
    void OpenAlbumForPic()
    {
        // The three picker openers share the same guards: stopClick, a running upload, and a
        // used-up quota.
        if (stopClick)
            return;
        if (FileUploadController.Instanse().state == uploadWorkState.upload)
        {
            YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
            return;
        }
        if (num != null && num == 0)
        {
            YXFrame.Instanse().ShowMsgBox("上传数量已满");
            return;
        }
        ResetUploadState();

        // The second argument is the same name OnOpen gives this GameObject; the chosen file comes
        // back through message.
        UIRootInit.rootInstance.CallAndroidFunction("openPhoto", "UploadWork");
    }

    //打开文件管理器
    void OpenFileManageForPic()
    {
        if (stopClick)
            return;
        if (FileUploadController.Instanse().state == uploadWorkState.upload)
        {
            YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
            return;
        }
        if (num != null && num == 0)
        {
            YXFrame.Instanse().ShowMsgBox("上传数量已满");
            return;
        }
        ResetUploadState();
        // Each opener resets the controller and progress before opening the picker, so a stale
        // file path is dropped.
        writeLog("调用了openFileManage，参数=0");
        UIRootInit.rootInstance.CallAndroidFunction("openPhoto", "UploadWork");
    }

    //打开视频管理器
    void OpenFileManageForMovie()
    {
        if (stopClick)
            return;
        if (FileUploadController.Instanse().state == uploadWorkState.upload)
        {
            YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
            return;
        }
        if (num != null && num == 0)
        {
            YXFrame.Instanse().ShowMsgBox("上传数量已满");
            return;
        }
        ResetUploadState();
        writeLog("调用了openFileManage，参数=1");
        UIRootInit.rootInstance.CallAndroidFunction("openPhoto", "UploadWork");
    }

    //当点击上传按钮
    void UploadFilel()
    {
        if (!UserAccountInformation.isLogin)
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
            return;
        }
        returnlist.Add("activity/role.do");
        string address = "http://" + Http.Instance().hostAndwp + "activity/uploadWork.do?type=" + type + "&activityId=" + activityId;

        if (type == 3)//文字类型
        {
            if (httpIsRunning)
            {
                YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
                return;
            }

            // The first click opens the text editor when it is hidden; a later click then
            // validates and sends.
            if (!currWorkItem.GetComponent<UploadWorkItem>().uploadText.activeInHierarchy && !initPage)
            {
                UploadTextPageInit();
                return;
            }
            if (currWorkItem.GetComponent<UploadWorkItem>().texttitle.value == null || currWorkItem.GetComponent<UploadWorkItem>().texttitle.value.Equals(string.Empty))
            {
                YXFrame.Instanse().ShowMsgBox("请输入标题");
                return;
            }
            if (currWorkItem.GetComponent<UploadWorkItem>().content.value == null || currWorkItem.GetComponent<UploadWorkItem>().content.value.Equals(string.Empty))
            {
                YXFrame.Instanse().ShowMsgBox("请输入内容");
                return;
            }
            string content = currWorkItem.GetComponent<UploadWorkItem>().content.value;
            string title = currWorkItem.GetComponent<UploadWorkItem>().texttitle.value;

            /////////鉴定违规
            string origin = currWorkItem.GetComponent<UploadWorkItem>().content.value
                + "\r\n" + currWorkItem.GetComponent<UploadWorkItem>().texttitle.value;

            UIEventListener.Get(currWorkItem.GetComponent<UploadWorkItem>().deleteBtn).onClick = delegate (GameObject o)
            {
                currWorkItem.GetComponent<UploadWorkItem>().InitNewUploadWork();
                currWorkItem.GetComponent<UploadWorkItem>().ResetData();
                FileUploadController.Instanse().ResetController();
            };

            StartCoroutine(StringRule.CheckRule(origin, delegate ()
            {
                bool b = true;
                // GetValueOrDefault turns a null check result into false, so an undecided check
                // lets the upload go ahead.
                if (StringRule.result.GetValueOrDefault() == b)
                {
                    YXFrame.Instanse().ShowMsgBox("包含敏感词汇!");
                }
                else
                {
                    //若无违规
                    currWorkItem.GetComponent<UploadWorkItem>().StartUploadText();
                    StartCoroutine(uploadtext(address, content, title));
                }





            }));



        }
        else
        {
            if (num != null && num == 0)
            {
                YXFrame.Instanse().ShowMsgBox("上传数量已满");
                return;
            }
            if (FileUploadController.Instanse().state == uploadWorkState.compress)
            {
                YXFrame.Instanse().ShowMsgBox("正在压缩图片");
                return;
            }
            if (FileUploadController.Instanse().state == uploadWorkState.upload)
            {
                YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
                return;
            }
            if (FileUploadController.Instanse().filePath == null || FileUploadController.Instanse().filePath.Equals(string.Empty))
            {
                YXFrame.Instanse().ShowMsgBox("请先选择一个文件");
                return;
            }
            // The title is written into the shared data before Init, so the controller sends it
            // with the file.
            string title = currWorkItem.GetComponent<UploadWorkItem>().title.value;

            FileUploadController.Instanse().currWorkItemData.title = title;
            currWorkItem.GetComponent<UploadWorkItem>().deleteBtn.SetActive(false);
            currWorkItem.GetComponent<UploadWorkItem>().InitUploadingWork(FileUploadController.Instanse().currWorkItemData);
            FileUploadController.Instanse().Init(address);
            showProcess = true;
        }

    }

    /// <summary>
    /// Sets initPage while the request runs, which keeps both upload buttons inert, and waits one
    /// frame at a time for the request to finish.
    /// </summary>
    IEnumerator uploadtext(string address, string content, string title)
    {
        if (!httpIsRunning)
        {
            httpIsRunning = true;
            initPage = true;
            WWWForm form = new WWWForm();
            form.headers.Add("Cookie", Http.Instance().session);
            form.AddField("content", content);
            form.AddField("title", title);
            HTTP.Request postwww = new HTTP.Request("post", address, form);
            postwww.AddHeader("Cookie", Http.Instance().session);
            postwww.Send();
            while (!postwww.isDone)
            {
                yield return null;
            }

            // Only a status of 200 is parsed; anything else, including a missing response, is
            // treated as an error that the next Update handles.
            if (postwww.response != null && postwww.response.status == 200)
            {
                UploadWorkModel result = (UploadWorkModel)Newtonsoft.Json.JsonConvert.DeserializeObject(postwww.response.Text, typeof(UploadWorkModel));
                P.LogGreen("result:" + postwww.response.Text);

                string setCookie = postwww.response.GetHeader("SET-COOKIE");
                // Adopts a session cookie only when none is stored. Splitting on ';' and ' ' keeps
                // the first pair, e.g. "sid=abc; Path=/" gives "sid=abc". After escaping, any
                // "%3d" is turned back into "=".
                if (Http._session == null && setCookie != null && setCookie != "")
                {
                    var cookies = setCookie.Split("; ".ToCharArray(), StringSplitOptions.None);
                    Http._session = WWW.EscapeURL(cookies[0]);
                    Http._session = Http._session.Replace("%3d", "=");

                    P.Log("SetCookie: " + Http._session);
                }
                writeLog(postwww.response.Text);
                // result 1 is success, 2 a rejected upload, and 3 an expired session; any other
                // value changes nothing.
                if (result.result == 1)
                {
                    FileUploadController.Instanse().state = uploadWorkState.finish;

                    FileUploadController.Instanse().resultData = result;
                    // The text work is recorded like a file upload: its id goes into the
                    // controller's item cache and id list, which a later reg 0 refresh counts
                    // against the quota.
                    FileUploadController.Instanse().currWorkItemData.workId = (long)result.id;
                    FileUploadController.Instanse().currWorkItemData.path = result.path;
                    FileUploadController.Instanse().currWorkItemData.pathS = result.pathS;

                    currWorkItem.GetComponent<UploadWorkItem>().UploadSuccess();
                    uploadedItemCache.Add(currWorkItem);
                    FileUploadController.Instanse().AddWorkItemListCache();
                    FileUploadController.Instanse().AddWorkList(result.id.ToString());

                    FileUploadController.Instanse().currWorkItemData = null;
                    FileUploadController.Instanse().ResetController();

                    getWorkNum();
                }
                else if (result.result == 2)
                {
                    FileUploadController.Instanse().state = uploadWorkState.error;
                    YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传");
                }
                else if (result.result == 3)//session失效
                {
                    FileUploadController.Instanse().state = uploadWorkState.error;
                    Debug.LogWarning("session失效重连");
                    // The login redirect runs only when sessionTime is 0. RanSessionTime is called
                    // first, and all loading is stopped before leaving.
                    if (YXFrame.sessionTime == 0)
                    {
                        YXFrame.RanSessionTime();
                        Http.StopAllLoad();
                        //由于未登陆或者长时间未连接，其他方法reutrn之后跳转界面
                        UserAccountInformation.isLogin = false;
                        UserAccountInformation.loginType = null;
                        YXFrame.Instanse().ShowMsgBox("由于未登陆或长时间未连接，将跳转至登陆页面");
                        if (!string.IsNullOrEmpty(setCookie))
                        {
                            var cookies = setCookie.Split("; ".ToCharArray(), StringSplitOptions.None);
                            Http._session = WWW.EscapeURL(cookies[0]);
                            Http._session = Http._session.Replace("%3d", "=");
                        }
                        YXFrame.Instanse().HideLoading();
                        PageJump.ToPage("Login/LoginPage");
                    }
                }
            }
            else
            {
                P.LogGreen("response is null");
                FileUploadController.Instanse().state = uploadWorkState.error;
                YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传");
            }
        }
        httpIsRunning = false;
    }

    /// <summary>
    /// Clears the controller and the local progress together, so the label starts again at 0% for
    /// the next file.
    /// </summary>
    void ResetUploadState()
    {
        FileUploadController.Instanse().ResetController();
        sliderBarValue = 0;

    }

    //当返回时，添加需要刷新的页面
    public override List<string> BeforeClose()
    {
        return returnlist;
    }

    //判断文件是否为真实的图片格式
    bool IsPicture(string filePath)
    {

        try
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            string fileclass;
            byte buffer;
            buffer = r.ReadByte();
            fileclass = buffer.ToString();
            buffer = r.ReadByte();
            fileclass += buffer.ToString();
            r.Close();
            fs.Close();

            //255216是jpg；7173是gif;13780是png
            if (fileclass == "255216" || fileclass == "13780")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }


    }



    /// <summary>
    /// Receives the picker's result. For images s is a name under persistentDataPath, with a
    /// "temp"-prefixed copy kept as the small path; for other types s is already a full path.
    /// </summary>
    void message(string s)
    {
        Debug.Log("uploadwork------message-----------return s: " + s);
        selectImgSourceCache.SetActive(false);
        string path = string.Empty;
        string pathSmall = string.Empty;
        if (type == 0)
        {
            path = Application.persistentDataPath + "/" + s;
            pathSmall = Application.persistentDataPath + "/temp" + s;
        }
        else
        {
            path = s;
        }
        Debug.Log("------------str file path: " + path);
        if (File.Exists(path))
        {
            FileInfo f = new FileInfo(path);
            if (type == 1 || type == 2)
            {
                // The limit is 1024 * 1024 * 100 = 104,857,600 bytes. A file of exactly that size
                // passes, because the check is strictly greater.
                if (f.Length > 1024 * 1024 * 100)
                {
                    YXFrame.Instanse().ShowMsgBox("上传文件不能超过100M");
                    return;
                }
            }
            if (type == 0)
            {
                if (!IsPicture(path))
                {
                    YXFrame.Instanse().ShowMsgBox("您选择的图片不是标准的jpg或png图片");
                    return;
                }
                if (f.Length > 1024 * 1024 * 20)//20M
                {
                    YXFrame.Instanse().ShowMsgBox("上传图片不能超过20M");
                    return;
                }
            }

            // Stores the paths in the slot's data and shares that object with the controller, then
            // shows the slot as waiting for the upload click.
            currWorkItem.GetComponent<UploadWorkItem>().data.filePath = path;
            currWorkItem.GetComponent<UploadWorkItem>().data.smallFilePath = pathSmall;

            FileUploadController.Instanse().currWorkItemData = currWorkItem.GetComponent<UploadWorkItem>().data;

            currWorkItem.GetComponent<UploadWorkItem>().WaitForUpload();

            UIEventListener.Get(currWorkItem.GetComponent<UploadWorkItem>().deleteBtn).onClick = delegate (GameObject o)
                {
                    currWorkItem.GetComponent<UploadWorkItem>().InitNewUploadWork();
                    currWorkItem.GetComponent<UploadWorkItem>().ResetData();
                    FileUploadController.Instanse().ResetController();
                    FileUploadController.Instanse().filePath = string.Empty;
                };

            FileUploadController.Instanse().ResetController();

            // Setting filePath is what lets the non-text branch of UploadFilel proceed.
            FileUploadController.Instanse().filePath = path;
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("文件获取失败，请重新获取");
        }
    }

    /// <summary>
    /// The popup is parented under YXFrame, so it would outlive the page unless it is destroyed
    /// here.
    /// </summary>
    protected override void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Destroy(selectImgSourceCache);
        base.OnDestroy();
    }

    void log(string str)
    {
        writeLog(str);
    }

    /// <summary>
    /// Each call starts a new thread that appends one line to log.txt in persistentDataPath,
    /// creating the file if it does not exist.
    /// </summary>
    void writeLog(string text)
    {
        // The log file sits inside the persistentDataPath folder.
        string localPath = Application.persistentDataPath + "/log.txt";



        if (File.Exists(localPath))
        {
            Thread fileThread = new Thread(new ThreadStart(delegate
            {

                FileStream fs = new FileStream(localPath, FileMode.Append);
                StreamWriter sw = new StreamWriter(fs, Encoding.Default);
                sw.WriteLine(text);
                sw.Close();
                fs.Close();
            }));
            fileThread.Start();

        }
        else
        {

            Thread fileThread = new Thread(new ThreadStart(delegate
            {
                FileStream fs = new FileStream(localPath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs, Encoding.Default);
                sw.WriteLine(text);
                sw.Close();
                fs.Close();
            }));
            fileThread.Start();
        }
    }
    /// <summary>
    /// "__Internal" binds to a native function linked into the app itself, the form Unity uses for
    /// iOS plugins.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _iosSelectImageFromAlbum(string str);

}
