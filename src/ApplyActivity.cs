/*
 * Serves two uses chosen by the pageType entry in the open data: with 1 it is the form for
 * applying to an activity, and with any other value it shows an existing order and leads on to
 * payment. In apply mode the form is prefilled from UserAccountInformation and the profession list
 * is fetched shortly after. The bottom button validates the fields, then shows a shared confirm
 * dialog whose confirm button calls Apply to post the join. The join response either moves to the
 * payment page with the new order number or marks the page as registered. In order mode the
 * editable parts are hidden, the order is fetched, and the bottom button passes sn, title, amount
 * and id to the payment page.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ApplyActivity : YXPage
{
    public UILabel Name;
    public UILabel Sex;
    public UILabel Brithdy;
    public UILabel Phone;
    public UILabel Advantage;
    public UILabel Year;
    public UILabel Place;
    public GameObject selectSex;
    public GameObject selectAdvantage;
    public GameObject selectBrithdy;
    public GameObject selectPlace;
    public GameObject showSex;
    public GameObject showAdvantage;
    public GameObject showBrithdy;
    public long id;
    public List<GameObject> DontShowObj;
    public List<UISprite> DotShowSprite;
    private Registration registration;
    private int type;
    private long studyTime;
    private ActivityBottomBar BottomBar;
    private Activity activity;
    private string sn;
    private List<OrgPlace> orgPlace;
    private UpdateVersion updateVersion;
    public GameObject zhezhao;
    private long pageType;
    private string title;
    private float amount;
    private bool isNeedReash;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        // data must be non-null and hold "pageType" as a boxed long, or this line throws. Order
        // mode also reads "id" as a long and "sn" as a string.
        pageType = (long)data["pageType"];
        BottomBar = AddBottomBarChild("ActivityBottomBar").GetComponent<ActivityBottomBar>();
        AddTopBarChild("TopBtnBack");
        // Walks four parents up to find the Background sprite and switches it to the white one.
        UISprite background = transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>();
        background.spriteName = "背景-白色";
        if (pageType == 1)
        {
            ApplyPage(data);
        }
        else
        {
            id = (long)data["id"];
            sn = (string)data["sn"];
            // In order mode zhezhao is switched on at once. In apply mode it is only shown with
            // the confirm dialog and after a join response.
            zhezhao.SetActive(true);
            ShowPage();
        }
    }

    private void ApplyPage(Dictionary<string, object> data)
    {
        // Both the "orgList" and "activity" keys must be present, because the indexer throws on a
        // missing key. activity must also end up non-null, since its fields are read right after.
        if ((List<OrgPlace>)data["orgList"] != null)
        {
            orgPlace = (List<OrgPlace>)data["orgList"];
        }
        //如果是报名则传来一个activity
        if ((Activity)data["activity"] != null)
        {
            activity = (Activity)data["activity"];
        }
        // The two branches differ only in the button text; both show the activity amount and set
        // the bottom bar's select state the same way.
        if (activity.isFree == 0)
        {
            BottomBar.SetName("实际支付￥" + activity.amount, "报名");
            BottomBar.SetSelectState(false, true);
        }
        else
        {
            BottomBar.SetName("实际支付￥" + activity.amount, "报名付款");
            BottomBar.SetSelectState(false, true);
        }

        // When no profession id is cached, it is looked up by matching profession names against
        // the speciality text. If several names match, the last one wins; with no match, advantage
        // stays 0.
        if (UserAccountInformation.advantage == 0)
        {
            for (int i = 0; i < UserAccountInformation.listProfession.Count; i++)
            {
                if (UserAccountInformation.listProfession[i].name.Equals(UserAccountInformation.speciality))
                {
                    UserAccountInformation.advantage = UserAccountInformation.listProfession[i].id;
                }
                else
                {
                }
            }
        }
        // The bottom button only validates and opens the confirm dialog; the post itself happens
        // in Apply.
        UIEventListener.Get(BottomBar.RightBtn).onClick = ShowTishi;

        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("申请报名");
        // Unless exportOrg is 1 the place picker is shown. Whether it is visible is what ShowTishi
        // and Apply use to decide if a place is required and sent.
        if (activity.exportOrg != 1)
        {
            selectPlace.SetActive(true);
            UIEventListener.Get(selectPlace).onClick = GoToSelectPlace;
        }
        registration = new Registration();
        GetUserInfo();
        Init();
        // The profession list arrives later through ProSuccCallback, so the lookup above only uses
        // a list that was already stored.
        Invoke("DoApplyPost", 0.2f);
    }

    private void ShowPage()
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("订单详情");
        for (int i = 0; i < DotShowSprite.Count; i++)
        {
            DotShowSprite[i].enabled = false;
        }
        for (int i = 0; i < DontShowObj.Count; i++)
        {
            DontShowObj[i].SetActive(false);
        }
        Invoke("DoShowPost", 0.2f);
    }

    private void Init()
    {
        // The confirm dialog is a shared object reached through the DownloadText component on the
        // SelbeVexAudio instance. Its labels and handlers are therefore rewired here for this
        // page.
        updateVersion = SelbeVexAudio.Instanse().gameObject.GetComponent<DownloadText>().UpdateVersion.GetComponent<UpdateVersion>();
        updateVersion.SetLabel("确认", "取消", "提示", "确认提交后不能修改订单信息");
        updateVersion.flag = true;
        UIEventListener.Get(updateVersion.Now).onClick = Apply;
        UIEventListener.Get(updateVersion.Next).onClick = CancleBtn;
        UIEventListener.Get(updateVersion.Close).onClick = CancleBtn;

    }

    private void CancleBtn(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        updateVersion.gameObject.SetActive(false);
        zhezhao.SetActive(false);
    }

    private void ShowTishi(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);

        // Checks run in order and stop at the first failure: first all six fields must be filled,
        // then the phone must match the pattern and be 11 characters long, then a place is needed
        // when the picker is visible. Only after all three pass are the dialog and mask shown.
        Regex rex = new Regex("^1[3,4,5,7,8]\\d{9}$");
        if (Name.text == null || Sex.text == null || Brithdy.text == null || Phone.text == null || Advantage.text == null ||
            Year.text == null || Name.text == string.Empty || Sex.text == string.Empty || Brithdy.text == string.Empty ||
            Phone.text == string.Empty || Advantage.text == string.Empty || Year.text == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请填写完整信息");
            return;
        }
        else if (!rex.IsMatch(Phone.text) || Phone.text.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        else if (selectPlace.activeInHierarchy && UserAccountInformation.regPlace == null)
        {
            YXFrame.Instanse().ShowMsgBox("请选择面试地点");
            return;
        }
        else
        {
            updateVersion.gameObject.SetActive(true);
            zhezhao.SetActive(true);
        }
    }

    private void GetUserInfo()
    {

        if (UserAccountInformation.name != null)
        {
            // Name, phone and years are set through the parent UIInput's value so the input itself
            // holds them. Sex, speciality and birthday are written straight to their labels.
            Name.transform.parent.GetComponent<UIInput>().value = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            Phone.transform.parent.GetComponent<UIInput>().value = UserAccountInformation.contact;
        }
        // A sex of 0 shows "男" and any other value shows "女"; Apply maps the label text back the
        // same way.
        if (UserAccountInformation.sex == 0)
        {
            Sex.text = "男";
        }
        else
        {
            Sex.text = "女";
        }
        if (UserAccountInformation.speciality != null)
        {
            Advantage.text = UserAccountInformation.speciality;
        }
        if (UserAccountInformation.yiAge != null)
        {
            Year.transform.parent.GetComponent<UIInput>().value = UserAccountInformation.yiAge;
        }
        if (UserAccountInformation.birth != null && UserAccountInformation.birth != 0)
        {
            Brithdy.text = TimeUtil.GetDateTime((long)(UserAccountInformation.birth)).ToString("yyyy-MM-dd");
            // Apply sends applyBirth, so the profile birthday becomes the default value for the
            // application.
            UserAccountInformation.applyBirth = UserAccountInformation.birth;
        }
        UIEventListener.Get(selectSex).onClick = ShowSex;
        UIEventListener.Get(selectAdvantage).onClick = ShowAdvantage;
        UIEventListener.Get(selectBrithdy).onClick = ShowBrithdy;

        // Only the first two children of showSex are wired as options. SetSex copies the tapped
        // child's UILabel text into Sex.
        for (int i = 0; i < 2; i++)
        {
            UIEventListener.Get(showSex.transform.GetChild(i).gameObject).onClick = SetSex;
        }

    }


    //处理“专业优势”数据
    private void ProSuccCallback(ProfessionModel result)
    {
        UserAccountInformation.listProfession = result.rows;
    }

    private void DoApplyPost()
    {
        Http.Post<ProfessionModel>(string.Empty, "profession/appQuery.do", null, ProSuccCallback, FailCallback, ErrCallback);
    }
    private void DoShowPost()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The order request sends pageType itself as the "rid" value.
        data.Add("rid", pageType);
        Http.Post<OrderModel>(string.Empty, "payLog/info.do", data, OrderSuccCallback, FailCallback, ErrCallback);
    }
    //订单详情
    private void OrderSuccCallback(OrderModel result)
    {
        amount = result.amount;
        if (result.aname != null)
        {
            title = result.aname;
        }
        if (result.name != null)
        {
            Name.transform.parent.GetComponent<UIInput>().value = result.name;
        }
        if (result.contact != null)
        {
            Phone.transform.parent.GetComponent<UIInput>().value = result.contact;
        }
        if (result.sex == 0)
        {
            Sex.text = "男";
        }
        else
        {
            Sex.text = "女";
        }
        if (result.speciality != null)
        {
            Advantage.text = result.speciality;
        }
        if (result.yiAge != null)
        {
            Year.transform.parent.GetComponent<UIInput>().value = result.yiAge;
        }
        if (result.birth != 0)
        {
            Brithdy.text = TimeUtil.GetDateTime(result.birth).ToString("yyyy-MM-dd");
        }
        // A non-null regName shows the place row with that name; otherwise the row is hidden.
        if (result.regName != null)
        {
            selectPlace.SetActive(true);
            Place.text = result.regName;
        }
        else if (result.regName == null || result.regName == string.Empty)
        {
            selectPlace.SetActive(false);
        }

        BottomBar.SetName("实际支付￥" + result.amount, "支付");
        BottomBar.SetSelectState(false, true);
        // In order mode the bottom button goes straight to payment, skipping validation.
        UIEventListener.Get(BottomBar.RightBtn).onClick = JumpToPay;
    }
    private void JumpToPay(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("sn", sn);
        data.Add("title", title);
        data.Add("amount", amount);
        data.Add("activityId", id);
        data.Add("backToPage", 2);
        PageJump.ToPage("Payment/OrderInfo", data);
    }

    public void Apply(GameObject go)
    {
        registration = new Registration();
        registration.personId = UserAccountInformation.id;
        // registration.type is not part of the request; the request below carries a fixed "type"
        // of 2.
        registration.type = (byte)type;
        registration.contact = Phone.text;
        registration.name = Name.text;
        registration.id = activity.id;
        if (selectPlace.activeInHierarchy)
        {
            // ShowTishi refuses to open the dialog while this row is visible and regPlace is null,
            // and this cast relies on that.
            registration.regPlace = (long)UserAccountInformation.regPlace;
        }


        string s = Sex.text;
        if (s.Equals("男"))
        {
            registration.sex = 0;
        }
        else
        {
            registration.sex = 1;
        }
        registration.yiAge = Year.text;
        // applyBirth must hold a value for this cast. GetUserInfo copies it from the profile when
        // the profile has a non-zero birthday.
        registration.birth = (long)(UserAccountInformation.applyBirth);
        // The profession id, not the label text, is sent as speciality.
        registration.speciality = UserAccountInformation.advantage.ToString();

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pid", registration.personId);
        data.Add("sex", registration.sex);
        data.Add("name", registration.name);
        data.Add("yiAge", registration.yiAge);
        data.Add("birth", registration.birth);
        data.Add("type", 2);
        data.Add("contact", registration.contact);
        data.Add("speciality", registration.speciality);
        data.Add("rid", registration.id); //报名活动的课程ID
        if (selectPlace.activeInHierarchy)
        {
            data.Add("regPlace", registration.regPlace);
        }
        Http.Post<ActivityModels>(string.Empty, "joinActivity/join.do", data, ApplySucessBack);
        // The message is shown and the dialog closed at once, before the server answers.
        YXFrame.Instanse().ShowMsgBox("正在生成订单");
        updateVersion.gameObject.SetActive(false);
    }
    //报名成功回调
    private void ApplySucessBack(ActivityModels result)
    {
        // Set for any join response, so BeforeClose asks for the order list path once a join has
        // been answered.
        isNeedReash = true;
        zhezhao.SetActive(true);
        // With joinState 1 the returned sn is passed on to the payment page. With 2 the bottom
        // button switches to a disabled "已报名" state. Any other value only sets the flag and the
        // mask.
        if (result.joinState == 1)
        {
            sn = result.sn;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("sn", sn);
            param.Add("title", activity.title);
            param.Add("amount", activity.amount);
            param.Add("activityId", activity.id);
            param.Add("backToPage", 2);
            PageJump.ToPage("Payment/OrderInfo", param);
        }
        else if (result.joinState == 2)
        {
            YXFrame.Instanse().ShowMsgBox("报名成功");
            BottomBar.SetName(null, "已报名");
            BottomBar.SetSelectState(false, false);
        }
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
    //选择性别
    private void SetSex(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Sex.text = go.GetComponent<UILabel>().text;
        showSex.SetActive(false);
    }
    //显示专业优势
    private void ShowAdvantage(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        showAdvantage.SetActive(true);
    }
    private void ShowBrithdy(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        showBrithdy.SetActive(true);
    }

    private void GoToSelectPlace(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("orgPlace", orgPlace);
        PageJump.ToPage("Activity/InterviewPlace/InterviewPlaceList", data);
    }

    protected override void OnEnable()
    {
        // Runs each time the page is enabled, so a placeName stored while another page was on top
        // appears in the place label.
        if (UserAccountInformation.placeName != null)
        {
            Place.text = UserAccountInformation.placeName.ToString();
        }
        base.OnEnable();
    }

    protected override void OnDestroy()
    {
        // Clearing placeName stops a later instance of this page from showing this page's chosen
        // place. The dialog is hidden here because it belongs to another object, not to this page.
        UserAccountInformation.placeName = null;
        if (updateVersion != null && updateVersion.gameObject.activeInHierarchy)
        {
            updateVersion.gameObject.SetActive(false);
        }
        base.OnDestroy();
    }
    public override List<string> BeforeClose()
    {
        if (isNeedReash)
        {
            // A one-item list with the order list path is returned only after a join response;
            // otherwise the result is null.
            return new List<string> { "payLog/my.do" };
        }
        else
        {
            return null;
        }
    }
}
