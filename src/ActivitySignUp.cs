/*
 * Runs the activity sign-up form. OnOpen reads the activity's settings from the open data, builds
 * the top and bottom bars, fills in what UserAccountInformation already knows, and then, after
 * short Invoke delays, lays out the required rows, fetches the upload quota and loads the
 * interview places. Submitting goes through local checks in ShowTip, then re-checks eligibility
 * with activity/role.do, posts activity/reg.do and, for paid states, creates an order with
 * activity/pay.do before moving to the payment page. Uploaded works live in the
 * FileUploadController singleton, whose comma-separated existWorkListString sets the remaining
 * quota. Picker choices come back through static UserAccountInformation fields.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class ActivitySignUp : YXPage
{
    public UILabel stuName;
    public UILabel sex;
    public UILabel brithdy;
    public UILabel contact;

    public UILabel height;
    public UILabel city;
    public UILabel speciality;
    public UILabel idNum;
    public UILabel QQ;
    public UILabel mail;
    public UILabel introduction;
    public UILabel teaName;
    public UILabel teaContact;
    public UILabel teaWork;
    public UILabel fax;
    public UILabel postcode;
    public UILabel place;
    public UILabel leftWorkNumLabel;

    /// <summary>
    /// Row objects that setApplyField shows and stacks vertically; ShowTip later requires each
    /// one's inner label to be non-empty. Custom rows are appended here as well.
    /// </summary>
    private List<GameObject> requisiteField = new List<GameObject>();
    public GameObject selectSex;
    public GameObject selectSpeciality;
    public GameObject selectBrithdy;
    public GameObject selectPlace;
    public GameObject uploadWork;
    public GameObject previewWorkItemPrefab;
    public GameObject itemViewContainer;

    public GameObject showSex;
    public GameObject showSpecialityPrefab;
    private GameObject showSpeciality;
    public GameObject showBrithdyPrefab;
    private GameObject showBrithdy;
    public GameObject showPlace;
    public GameObject mask;

    /// <summary>
    /// Comma-separated flags; an entry equal to "1" at position i makes the i-th label of the list
    /// in setApplyField required.
    /// </summary>
    private string regField;
    /// <summary>
    /// Set to 1 in OnOpen, so the ApplyPage branch is the one taken.
    /// </summary>
    private long pageType;
    private List<ActivityPlace> actiPlace;
    private string regFieldCustom;
    private List<GameObject> customField = new List<GameObject>();
    public GameObject customRegFieldPrefab;
    private ActivitySignUpBottom bottomBar;
    private long activityId;
    private ApplyStateEnum applyState;
    private List<GameObject> previewItemCache = new List<GameObject>();
    /// <summary>
    /// Stays null until an activity/role.do answer arrives; OpenUploadWorkPage does nothing while
    /// it is null.
    /// </summary>
    private int? worknum;
    private int? worktype;
    private float? amount;
    private int isExportOrg;
    private string title;
    private string sn;
    private long id;
    private float balance;
    /// <summary>
    /// Remaining upload slots: worknum minus the count of ids in existWorkListString.
    /// </summary>
    private int leftWorkNum = 0;
    /// <summary>
    /// Endpoints reported to the previous page through BeforeClose when this page closes.
    /// </summary>
    private List<string> returnlist;
    private List<OrgPlace> activityPlaceList = new List<OrgPlace>();
    /// <summary>
    /// Set once the registration post has been sent and cleared by its callbacks; it stops
    /// duplicate submits.
    /// </summary>
    private bool waitForSignUpResult = false;
    private TopBtnBack topBtnBack;
    /// <summary>
    /// Becomes true when the place list request succeeds; until then the place selector only shows
    /// a wait message.
    /// </summary>
    bool getplaceFinished = false;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        returnlist = new List<string>();

        pageType = 1;
        returnlist = new List<string>();
        // The keys activityId, applyState, regField and isExportOrg are read without checks, so
        // each must be present and hold the boxed type being cast (long, int, string, int), or the
        // cast throws.
        activityId = (long)data["activityId"];
        applyState = (ApplyStateEnum)((int)data["applyState"]);
        regField = (string)data["regField"];
        if(data.ContainsKey("regFieldCustom") && data["regFieldCustom"]!=null)
        {
            regFieldCustom = (string)data["regFieldCustom"];
        }
        else
        {
            regFieldCustom = string.Empty;
        }
        isExportOrg=(int)data["isExportOrg"];
        P.LogGreen(applyState);
        if (data.ContainsKey("amount"))
        {
            P.LogGreen("amount");
            // The boxed value must be a float or null for this nullable cast to succeed.
            amount = (float?)data["amount"];
        }
        if (data.ContainsKey("title"))
        {
            P.LogGreen("title");
            title = (string)data["title"];
        }

        TopBtnBack Back = AddTopBarChild("TopBtnBack").transform.FindChild("Icon").GetComponent<TopBtnBack>();
        topBtnBack = Back;
        Back.OnBtnClik = BackBtnClick;
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("申请报名");

        bottomBar = AddBottomBarChild("ActivitySignUpBottom").GetComponent<ActivitySignUpBottom>();
        // Climbs four levels up the page hierarchy to change the shared background sprite, so this
        // depends on how the frame nests pages.
        transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";

        // Runs after amount has been read, because InitPage passes amount to the bottom bar for
        // paid states.
        InitPage();

        // Invoked by name after 0.3 s. Together with DoApplyPost at 0.25 s and getWorkNum 0.26 s
        // after this one, it fixes the order of the startup requests. Renaming the method would
        // silently stop the call.
        Invoke("setApplyField", 0.3f);
        if (pageType == 1)
        {
            ApplyPage(data);
        }
        else
        {
            mask.SetActive(true);
            ShowPage();
        }
        // Clears any uploads left in the singleton, so works from an earlier form do not count
        // toward this one.
        FileUploadController.Instanse().ResetController();
        FileUploadController.Instanse().ClearWorkList();
    }

    /// <summary>
    /// When the activity requires works and some are uploaded or still uploading, the user must
    /// confirm leaving. Each exit path destroys the pickers, because ShowBrithdy and ShowSpeciality
    /// create them under the YXFrame root rather than under this page.
    /// </summary>
    private void BackBtnClick(GameObject go)
    {
        if(applyState.Equals(ApplyStateEnum.Work)|| applyState.Equals(ApplyStateEnum.Both))
        {
            if (!FileUploadController.Instanse().existWorkListString.Equals(string.Empty))
            {
                ConfirmTip.Instanse().ShowConfirmTip("确认返回上一页吗？如果返回，当前已上传的作品会失效", () =>
                {
                    if (showBrithdy != null) GameObject.Destroy(showBrithdy);
                    if (showSpeciality != null) GameObject.Destroy(showSpeciality);
                    if (showSex != null) GameObject.Destroy(showSex);
                    YXFrame.Instanse().Back();
                });
            }
            else if (FileUploadController.Instanse().state == uploadWorkState.upload)
            {
                ConfirmTip.Instanse().ShowConfirmTip("确认返回上一页吗？如果返回，当前正在上传的作品会失效", () =>
                {
                    if (showBrithdy != null) GameObject.Destroy(showBrithdy);
                    if (showSpeciality != null) GameObject.Destroy(showSpeciality);
                    if (showSex != null) GameObject.Destroy(showSex);
                    YXFrame.Instanse().Back();
                });
            }
            else
            {
                if (showBrithdy != null) GameObject.Destroy(showBrithdy);
                if (showSpeciality != null) GameObject.Destroy(showSpeciality);
                if (showSex != null) GameObject.Destroy(showSex);
                YXFrame.Instanse().Back();
            }
        }
        else
        {
            if (showBrithdy != null) GameObject.Destroy(showBrithdy);
            if (showSpeciality != null) GameObject.Destroy(showSpeciality);
            if (showSex != null) GameObject.Destroy(showSex);
            YXFrame.Instanse().Back();
        }
    }

    /// <summary>
    /// Asks activity/role.do for the user's upload quota and work type; the answer is handled by
    /// ActDetailsSucessCallBack.
    /// </summary>
    private void getWorkNum()
    {

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("activityId", activityId);

        Http.Post<UserAuthorityModel>(string.Empty, "activity/role.do", param, ActDetailsSucessCallBack, FailCallback, ErrCallback);
    }

    private void ActDetailsSucessCallBack(UserAuthorityModel result)
    {
        // A null regState is taken as a lost session: the login state and the HTTP session are
        // cleared and the login page is shown.
        if (result.regState == null)
        {
            UserAccountInformation.isLogin = false;
            UserAccountInformation.loginType = null;
            Http._session = null;
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
            return;
        }
        worknum = result.workNum;
        worktype = result.workType;
        // The quota is recalculated only when reg is 0 and workNum came back. For example, workNum
        // 3 with existWorkListString "12,15" splits into 2 ids, which leaves 1. Otherwise
        // leftWorkNum keeps its previous value, which starts at 0.
        if (result.reg == 0&&worknum!=null)
        {
            if(!FileUploadController.Instanse().existWorkListString.Equals(string.Empty))
            {
                leftWorkNum = (int)worknum - FileUploadController.Instanse().existWorkListString.Split(',').Length;
            }
            else
            {
                leftWorkNum = (int)worknum;
            }
        }
        leftWorkNumLabel.text = string.Format("您还可以上传{0}个作品", leftWorkNum);
        return;
    }

    private void InitPage()
    {
        UIEventListener.Get(selectSex).onClick = ShowSex;
        UIEventListener.Get(selectSpeciality).onClick = ShowSpeciality;
        UIEventListener.Get(selectBrithdy).onClick = ShowBrithdy;
        // Both bottom buttons lead to the same validation and submit path.
        UIEventListener.Get(bottomBar.signBtn).onClick = ShowTip;
        UIEventListener.Get(bottomBar.btn).onClick = ShowTip;
        if(applyState==ApplyStateEnum.Both||applyState==ApplyStateEnum.Pay)
        {
            bottomBar.ShowPayAndSignup(amount);
        }
        else
        {
            bottomBar.ShowSignUp();
        }
    }

    /// <summary>
    /// The data argument is not used; the form is filled from UserAccountInformation, and the
    /// profession list is fetched 0.25 s later.
    /// </summary>
    private void ApplyPage(Dictionary<string, object> data)
    {
        GetUserInfo();
        Invoke("DoApplyPost", 0.25f);
    }

    private void ShowPage()
    {

    }

    private void setApplyField()
    {
        // Position matters: entry i of regField maps to label i of the list below, so regField may
        // have at most 12 entries or label[i] throws.
        string[] str = regField.Split(',');
        List<UILabel> label = new List<UILabel>() { height, city, speciality, idNum, QQ, mail, introduction, teaName, teaContact, teaWork, fax, postcode };
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i].Equals("1"))
            {
                // The row is the label's grandparent, the same object that ShowTip reads back
                // through GetChild(0).GetChild(0).
                requisiteField.Add(label[i].transform.parent.parent.gameObject);
            }
        }

        // With isExportOrg equal to 0, an interview place becomes required: its row is added, the
        // place list is requested, and the selector opens the place list page only after that
        // request has succeeded.
        if(isExportOrg==0)
        {
            requisiteField.Add(place.transform.parent.parent.gameObject);
            GetActivityPlaceList();
            UIEventListener.Get(selectPlace).onClick = (GameObject go) =>
            {
                if (!getplaceFinished)
                {
                    YXFrame.Instanse().ShowMsgBox("正在获取活动地点，请稍等！");
                    return;
                }
                P.LogGreen(activityPlaceList.Count);
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("orgPlace", activityPlaceList);
                PageJump.ToPage("Activity/InterviewPlace/InterviewPlaceList", param);
            };
        }

        // Rows are placed 80 units apart, starting at y = -335: row 0 at -335, row 1 at -415, row
        // 2 at -495.
        for (int i = 0; i < requisiteField.Count; i++)
        {
            requisiteField[i].SetActive(true);
            Vector3 location = new Vector3(-253, -335, 0);
            location.y = (-80 * i - 335);
            requisiteField[i].transform.localPosition = location;
        }

        // Each custom field is placed below the last row in requisiteField, which includes custom
        // fields added earlier in this loop. Both objects must carry a UILabel, whose height sets
        // the gap.
        if (regFieldCustom != null && !regFieldCustom.Equals(string.Empty))
        {
            string[] strCustom = regFieldCustom.Split(',');
            for (int i = 0; i < strCustom.Length; i++)
            {
                GameObject customField = NGUITools.AddChild(this.gameObject, customRegFieldPrefab);
                customField.GetComponent<CustomRegField>().SetInfo(strCustom[i]);
                if (requisiteField.Count == 0)
                {
                    customField.transform.localPosition = new Vector3(-253, -335, 0);
                }
                else
                {
                    GameObject lastField = requisiteField[requisiteField.Count - 1];
                    Vector3 location = lastField.transform.localPosition;
                    int h = 60;
                    // The gap uses at least 60 for the previous row. For example, a previous
                    // height of 40 counts as 60; a custom field 100 high then moves down 30 + 20 +
                    // 50 = 100, while one 60 high or less moves down 30 + 50 = 80.
                    if (lastField.GetComponent<UILabel>().height > 60)
                    {
                        h = lastField.GetComponent<UILabel>().height;
                    }
                    if (customField.GetComponent<UILabel>().height > 60)
                    {
                        location.y -= (h / 2 + 20 + customField.GetComponent<UILabel>().height / 2);
                    }
                    else
                    {
                        location.y -= (h / 2 + 50);
                    }

                    customField.transform.localPosition = location;
                }
                requisiteField.Add(customField);
                this.customField.Add(customField);
            }
        }
        P.LogGreen(applyState);
        // For work-based activities the upload button sits 100 units below the last row, and the
        // quota request is delayed until after the layout is built.
        if (applyState.Equals(ApplyStateEnum.Work) || applyState.Equals(ApplyStateEnum.Both))
        {
            
            uploadWork.SetActive(true);
            Invoke("getWorkNum", 0.26f);
            if (requisiteField.Count != 0)
            {
                Vector3 location = requisiteField[requisiteField.Count - 1].transform.localPosition;
                location.y -= 100;
                uploadWork.transform.localPosition = location;
            }
            UIEventListener.Get(uploadWork).onClick = OpenUploadWorkPage;
            ShowPreviewWorkItem();
        }
        else
        {
            uploadWork.SetActive(false);
        }
    }

    /// <summary>
    /// Shows previews of the cached uploads in a three-column grid, reusing item objects it has
    /// already created. With no cached items it returns without touching existing previews.
    /// </summary>
    private void ShowPreviewWorkItem()
    {
        if (itemViewContainer == null)
        {
            return;
        }
        if (FileUploadController.Instanse().workItemListCache == null || FileUploadController.Instanse().workItemListCache.Count == 0)
        {
            return;
        }
        List<UploadWorkItemData> workItemList = FileUploadController.Instanse().workItemListCache;
        // Previews beyond the current item count are hidden rather than destroyed, so they can be
        // reused later.
        if (previewItemCache.Count > workItemList.Count)
        {
            for (int i = workItemList.Count; i < previewItemCache.Count; i++)
            {
                previewItemCache[i].SetActive(false);
            }
        }
        for (int i = 0; i < workItemList.Count; i++)
        {
            if (i < previewItemCache.Count)
            {
                previewItemCache[i].GetComponent<previewWorkItem>().InitUploadedWork(workItemList[i]);
            }
            else
            {
                GameObject itemGO = NGUITools.AddChild(itemViewContainer, previewWorkItemPrefab);
                Vector3 itemLocation = Vector3.zero;
                // Columns sit at x = -220, 0 and 220, and each row drops 288. For example, i = 4
                // gives x = 1*220 - 220 = 0 and y = -288.
                itemLocation.x += i % 3 * 220 - 220;
                itemLocation.y += -Mathf.FloorToInt(i / 3) * 288;
                itemGO.transform.localPosition = itemLocation;
                itemGO.GetComponent<previewWorkItem>().InitUploadedWork(workItemList[i]);

                previewItemCache.Add(itemGO);
            }
        }
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, showing its message. Only when
    /// all pass is the input mask raised and eligibility re-checked before registering.
    /// </summary>
    private void ShowTip(GameObject go)
    {
        if (waitForSignUpResult)
        {
            return;
        }
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        if (stuName.text == null || stuName.text.Equals(string.Empty))
        {
            YXFrame.Instanse().ShowMsgBox("请输入姓名");
            return;
        }
        if (sex.text == null || sex.text.Equals(string.Empty))
        {
            YXFrame.Instanse().ShowMsgBox("请选择性别");
            return;
        }
        if (brithdy.text == null || brithdy.text.Equals(string.Empty))
        {
            YXFrame.Instanse().ShowMsgBox("请选择生日");
            return;
        }
        if (contact.text == null || contact.text.Equals(string.Empty))
        {
            YXFrame.Instanse().ShowMsgBox("请输入联系电话");
            return;
        }
        if (applyState.Equals(ApplyStateEnum.Work) || applyState.Equals(ApplyStateEnum.Both))
        {
            // A httpStatus of 1 is treated as an upload still in progress, which blocks
            // submission.
            if(FileUploadController.Instanse().httpStatus==1)
            {
                YXFrame.Instanse().ShowMsgBox("请等待上传完成");
                return;
            }
            if(FileUploadController.Instanse().existWorkListString.Equals(string.Empty))
            {
                YXFrame.Instanse().ShowMsgBox("请先上传作品");
                return;
            }
        }
        if (city.gameObject.activeInHierarchy)
        {
            if (city.text == null || city.text.Equals(string.Empty))
            {
                YXFrame.Instanse().ShowMsgBox("请输入城市");
                return;
            }
            // A city is only accepted if ObletroTool can map it to an id, because ActivityReg
            // sends that id.
            if(ObletroTool.GetCityId(city.text)==null)
            {
                YXFrame.Instanse().ShowMsgBox("城市输入错误");
                return;
            }
        }
		// The number must be 11 characters: 1, then one character from the bracketed class, then
		// nine digits. The same pattern is reused for the teacher's phone.
		Regex r = new Regex("^1[3,4,5,7,8]\\d{9}$");
		if(!r.IsMatch(contact.text)||contact.text.Length!=11)
		{
			YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
			return;
		}
        if (teaContact.gameObject.activeInHierarchy)
        {
            if (!r.IsMatch(teaContact.text)||teaContact.text.Length!=11)
            {
                YXFrame.Instanse().ShowMsgBox("请输入正确的指导老师手机号码");
                return;
            }
        }
        // The place row is only active when isExportOrg was 0, and a chosen place must already be
        // stored in UserAccountInformation.regPlace.
        if (selectPlace.activeInHierarchy)
        {
            if (UserAccountInformation.regPlace == null)
            {
                YXFrame.Instanse().ShowMsgBox("请选择面试地点");
                return;
            }
        }
		if(mail.gameObject.activeInHierarchy)
		{
            if (!Regex.IsMatch(mail.text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                YXFrame.Instanse().ShowMsgBox("请输入正确的邮箱地址");
                return;
            }
		}

        // Accepts an area code of 0 plus 2 to 4 digits, a hyphen, then 7 or 8 digits, with an
        // optional hyphen and an extension of 3 or more digits. For example, "010-12345678"
        // passes. The number is read from the FaxInputInit on the fax row, not from the label.
        Regex FaxReg = new Regex(@"^((0\d{2,4})-)(\d{7,8})(|-(\d{3,}))?$");
        if (fax.gameObject.activeInHierarchy)
        {
            if (!FaxReg.IsMatch(fax.transform.parent.parent.gameObject.GetComponent<FaxInputInit>().getFaxNum()))
            {
                P.LogGreen(fax.transform.parent.parent.gameObject.GetComponent<FaxInputInit>().getFaxNum());
                YXFrame.Instanse().ShowMsgBox("传真号码格式不正确：区号(3-5位)-传真号码(7-8位)-分机号(3位)");
                return;
            }
        }


        // Each required row, custom fields included, must have a label as its first grandchild,
        // and that label's text must not be empty.
        foreach (GameObject go1 in requisiteField)
        {
            string t = go1.transform.GetChild(0).GetChild(0).gameObject.GetComponent<UILabel>().text;
            if (t == null || t == string.Empty)
            {
                YXFrame.Instanse().ShowMsgBox("请填写完整信息");
                return;
            }
        }
        // The mask blocks further input while the requests run; the registration failure callbacks
        // lower it again.
        mask.SetActive(true);
        P.LogGreen("验证成功");
        SignUpEnable();
    }

    /// <summary>
    /// Eligibility is checked again just before registering. reg equal to 1 means sign-up is no
    /// longer allowed, so the page records role.do for the previous page and goes back.
    /// </summary>
    private void SignUpEnable()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("activityId", activityId);

        Http.Post<UserAuthorityModel>(string.Empty, "activity/role.do", param, (UserAuthorityModel result) =>
        {
            if (result.regState == null)
            {
                UserAccountInformation.isLogin = false;
                UserAccountInformation.loginType = null;
                Http._session = null;
                YXFrame.Instanse().ShowMsgBox("请先登录");
                ObletroTool.ShowLoginpage();
                return;
            }
            if (result.reg == 1)
            {
                returnlist.Add("activity/role.do");
                YXFrame.Instanse().ShowMsgBox("当前无法报名");
                YXFrame.Instanse().Back();
            }
            else
            {
                ActivityReg();
            }
        }, FailCallback, ErrCallback);
    }

    /// <summary>
    /// Builds the registration request, sending each optional field only when its row is active, so
    /// the fields sent match those checked by ShowTip.
    /// </summary>
    private void ActivityReg()
    {
        if (waitForSignUpResult)
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("activityId", activityId);
        param.Add("name", stuName.text);
        string sexStr = sex.text;
        // "男" maps to 0 and any other text maps to 1, matching GetUserInfo, which shows 0 as "男".
        if (sexStr.Equals("男"))
        {
            param.Add("sex", 0);
        }
        else
        {
            param.Add("sex", 1);
        }
        // Reading .Value throws InvalidOperationException when applyBirth is null; GetUserInfo
        // sets it when the account has a non-zero birth date.
        param.Add("birth", UserAccountInformation.applyBirth.Value);
        param.Add("contact", contact.text);
        if (height.gameObject.activeInHierarchy)
        {
            param.Add("height", height.text);
        }
        if (city.gameObject.activeInHierarchy)
        {
            // Sends the city id, not the typed name; ShowTip has already rejected names that do
            // not map to an id.
            param.Add("city", ObletroTool.GetCityId(city.text));
        }
        if (speciality.gameObject.activeInHierarchy)
        {
            param.Add("speciality", UserAccountInformation.advantage.ToString());
        }
        if (idNum.gameObject.activeInHierarchy)
        {
            param.Add("idNum", idNum.text);
        }
        if (QQ.gameObject.activeInHierarchy)
        {
            param.Add("qq", QQ.text);
        }
        if (mail.gameObject.activeInHierarchy)
        {
            param.Add("email", mail.text);
        }
        if (teaName.gameObject.activeInHierarchy)
        {
            param.Add("teaName", teaName.text);
        }
        if (teaContact.gameObject.activeInHierarchy)
        {
            param.Add("teaContact", teaContact.text);
        }
        if (teaWork.gameObject.activeInHierarchy)
        {
            param.Add("teaWork", teaWork.text);
        }
        if (fax.gameObject.activeInHierarchy)
        {
            param.Add("fax", fax.transform.parent.parent.gameObject.GetComponent<FaxInputInit>().getFaxNum());
        }
        if (selectPlace.activeInHierarchy)
        {
            param.Add("regPlace", UserAccountInformation.regPlace.Value);
        }
        if (postcode.gameObject.activeInHierarchy)
        {
            param.Add("postcode", postcode.text);
        }
        if (applyState.Equals(ApplyStateEnum.Work) || applyState.Equals(ApplyStateEnum.Both))
        {
            // Sends the uploaded work ids as the same comma-separated string used for the quota
            // count.
            param.Add("workId", FileUploadController.Instanse().existWorkListString);
        }
        if (!GetCustomParam().Equals(string.Empty))
        {
            param.Add("costom", GetCustomParam());
        }
        Http.Post<ResultModel>(string.Empty, "activity/reg.do", param, ActivityRegCallBack,
            (string message) => { waitForSignUpResult = false; mask.SetActive(false); FailCallback(message); },
            (string message) => { waitForSignUpResult = false; mask.SetActive(false); ErrCallback(message); });
        // The flag is set after Post is called; it guards against a second submit until a
        // callback clears it (a failed or errored request also lifts the mask, so the form can be
        // corrected and sent again).
        waitForSignUpResult = true;
    }

    /// <summary>
    /// After success, the uploaded works have been used, so the singleton is reset. Paid states
    /// continue to order creation, and the loading message stays up until ActSnCallBack hides it.
    /// Other states go back.
    /// </summary>
    private void ActivityRegCallBack(ResultModel result)
    {
        waitForSignUpResult = false;
        if (!UserAccountInformation.isLogin)
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
        }
        YXFrame.Instanse().ShowMsgBox("报名成功");
        returnlist.Add("activity/role.do");
        FileUploadController.Instanse().ResetController();
        FileUploadController.Instanse().ClearWorkList();
        if (applyState==ApplyStateEnum.Both|| applyState==ApplyStateEnum.Pay)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("activityId", activityId);
            // On the first attempt sn is null and is left out; ActSnCallBack fills it in from the
            // server.
            if (sn != null) param.Add("sn", sn);
            param.Add("title", title);
            param.Add("amount", amount);
            param.Add("backToPage", 2);

            Http.Post<ActivitySnModel>(string.Empty, "activity/pay.do", param, ActSnCallBack, FailCallback, ErrCallback);
            YXFrame.Instanse().ShowLoading("正在创建订单");
        }
        else
        {
            YXFrame.Instanse().Back();
        }
    }

    /// <summary>
    /// Keeps the previous sn, balance and id whenever the response leaves them null, and moves to
    /// the order page only once an sn is known.
    /// </summary>
    private void ActSnCallBack(ActivitySnModel result)
    {
        YXFrame.Instanse().HideLoading();
        if(result.sn!=null)
        {
            sn = result.sn;
        }
        if (result.balance != null)
        {
            balance = (float)result.balance;
        }
        if (result.id != null)
        {
            id = (long)result.id;
        }
        if (sn != null)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("backToPage", 2);
            param.Add("sn", sn);
            param.Add("activityId", activityId);
            param.Add("title", title);
            param.Add("amount", amount);
            param.Add("consumeId", id);
            param.Add("balanceAmount", balance);
            PageJump.ToPage("Payment/OrderInfo", param);
        }
    }

    /// <summary>
    /// Joins each custom field's GetInfo text with commas inside braces. For example, two fields
    /// returning X and Y give "{X,Y}"; the Substring drops the trailing comma. With no custom
    /// fields it returns an empty string, and ActivityReg then leaves out the "costom" key.
    /// </summary>
    private string GetCustomParam()
    {
        if (customField == null || customField.Count == 0)
        {
            return string.Empty;
        }
        string str = "{";
        foreach (GameObject go in customField)
        {
            str = str + go.GetComponent<CustomRegField>().GetInfo() + ",";
        }
        str = str.Substring(0, str.Length - 1);
        str += "}";
        Debug.Log("str-------" + str);
        return str;
    }

    /// <summary>
    /// Runs again when the page is shown after the place list page, so a place picked there appears
    /// in the place row.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (UserAccountInformation.placeName != null)
        {
            place.text = UserAccountInformation.placeName.ToString();
        }
    }

    private void GetActivityPlaceList()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("aid", activityId);
        Http.Post<ActivityPlaceModel>(string.Empty, "joinActivity/regPlace.do", param, GetActivityPlaceListCallBack, FailCallback, ErrCallback);
    }

    /// <summary>
    /// The flag is set even when rows is null; in that case the list stays empty and the place page
    /// opens with nothing to show.
    /// </summary>
    private void GetActivityPlaceListCallBack(ActivityPlaceModel result)
    {
        getplaceFinished = true;
        if (result.rows != null)
        {
            activityPlaceList = result.rows;
        }
    }

    /// <summary>
    /// Fills the inputs through their UIInput components, so the input's own value matches what is
    /// displayed.
    /// </summary>
    private void GetUserInfo()
    {
        if (UserAccountInformation.name != null)
        {
            stuName.transform.parent.GetComponent<UIInput>().value = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            contact.transform.parent.GetComponent<UIInput>().value = UserAccountInformation.contact;
        }
        // Any sex value other than 0 is shown as "女".
        if (UserAccountInformation.sex == 0)
        {
            sex.text = "男";
        }
        else
        {
            sex.text = "女";
        }
        if (UserAccountInformation.speciality != null)
        {
            speciality.text = UserAccountInformation.speciality;
        }
        if (UserAccountInformation.birth != null)
        {
            // A birth of 0 is treated as unset: the label stays empty and applyBirth is not
            // copied.
            if (UserAccountInformation.birth != 0)
            {
                brithdy.text = TimeUtil.GetDateTime(UserAccountInformation.birth.Value).ToString("yyyy-MM-dd");
                UserAccountInformation.applyBirth = UserAccountInformation.birth;
            }
        }
        UIEventListener.Get(selectSex).onClick = ShowSex;
        UIEventListener.Get(selectSpeciality).onClick = ShowSpeciality;
        UIEventListener.Get(selectBrithdy).onClick = ShowBrithdy;

        // The first two children of the sex popup become the options, and each passes its own
        // label text to SetSex.
        for (int i = 0; i < 2; i++)
        {
            UIEventListener.Get(showSex.transform.GetChild(i).gameObject).onClick = SetSex;
        }

    }

    private void DoApplyPost()
    {
        Http.Post<ProfessionModel>(string.Empty, "profession/appQuery.do", null, ProSuccCallback, FailCallback, ErrCallback, true);
    }

    /// <summary>
    /// Stores the profession list in a shared static field for other pages to read.
    /// </summary>
    private void ProSuccCallback(ProfessionModel result)
    {
        UserAccountInformation.listProfession = result.rows;
    }

    public void ShowSex(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        if (!showSex.activeInHierarchy)
        {
            showSex.SetActive(true);
        }
        else
        {
            showSex.SetActive(false);
        }
    }

    private void SetSex(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        sex.text = go.GetComponent<UILabel>().text;
        showSex.SetActive(false);
    }

    /// <summary>
    /// The picker is created once, under the YXFrame root, and reused. It is pointed at this page's
    /// speciality label each time it opens.
    /// </summary>
    private void ShowSpeciality(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        if (showSpeciality == null)
        {
            showSpeciality = NGUITools.AddChild(YXFrame.Instanse().gameObject, showSpecialityPrefab);
            showSpeciality.transform.localPosition = new Vector3(-260, 500, 0);
        }
        showSpeciality.GetComponent<SelectAdvantage>().AdvantageLabel = speciality;
        showSpeciality.SetActive(true);
    }

    /// <summary>
    /// Created and reused the same way as the speciality picker; the picker receives the birthday
    /// label to fill in.
    /// </summary>
    private void ShowBrithdy(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        if (showBrithdy == null)
        {
            showBrithdy = NGUITools.AddChild(YXFrame.Instanse().gameObject, showBrithdyPrefab);
            showBrithdy.transform.localPosition = new Vector3(-230, 400, 0);
        }
        showBrithdy.GetComponent<SelectBrithday>().Date = brithdy;
        showBrithdy.SetActive(true);
    }

    /// <summary>
    /// Does nothing until the quota is known. It subscribes to the upload-finished event so that
    /// the quota and previews refresh when the upload page reports back.
    /// </summary>
    private void OpenUploadWorkPage(GameObject go)
    {
        if(worknum==null)
        {
            return;
        }
        leftWorkNumLabel.text = string.Format("您还可以上传{0}个作品", leftWorkNum);  
        if(leftWorkNum<=0)
        {
            YXFrame.Instanse().ShowMsgBox("上传作品数达到上限");
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>()
        {
            { "type",worktype },
            { "activityId",activityId}
        };
        PageJump.ToPage("Activity/ActivitySignUp/UploadWork", param);
        // Each successful open adds another subscription; uploadFinishedCallBack removes one after
        // it runs with a known quota.
        FileUploadController.uploadFinishedCallBack += uploadFinishedCallBack;
    }

    /// <summary>
    /// The static event can fire after this page is destroyed; Unity's overloaded this != null
    /// check skips a destroyed page. Example: with a quota of 3 and ids "4,9,11", the remaining
    /// count is 0, and the label switches to the limit message.
    /// </summary>
    private void uploadFinishedCallBack()
    {
        if (this != null&&gameObject.activeInHierarchy)
        {
            if (uploadWork.activeSelf)
            {
                if (worknum != null)
                {
                    if(!FileUploadController.Instanse().existWorkListString.Equals(string.Empty))
                    {
                        leftWorkNum = (int)worknum - FileUploadController.Instanse().existWorkListString.Split(',').Length;
                        leftWorkNumLabel.text = string.Format("您还可以上传{0}个作品", leftWorkNum);
                        ShowPreviewWorkItem();
                    }
                    else
                    {
                        leftWorkNum = (int)worknum;
                    }
                    if (leftWorkNum <= 0)
                    {
                        leftWorkNumLabel.text = string.Format("上传作品数达到上限");
                    }
                    FileUploadController.uploadFinishedCallBack -= uploadFinishedCallBack;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hands the recorded endpoints to the frame when the page closes.
    /// </summary>
    public override List<string> BeforeClose()
    {
        return returnlist;
    }

    /// <summary>
    /// When the returning page reports "activity/signup", the quota is requested again and the
    /// previews are redrawn from the upload cache.
    /// </summary>
    public override void UpdateInterface(List<string> list)
    {
        if (list != null && list.Contains("activity/signup"))
        {
            returnlist.Add("activity/role.do");
            getWorkNum();
            ShowPreviewWorkItem();
        }
    }

    /// <summary>
    /// Clears the chosen place name so that the next sign-up form does not show it.
    /// </summary>
    protected override void OnDestroy()
    {
        UserAccountInformation.placeName = null;
        base.OnDestroy();
    }
}
