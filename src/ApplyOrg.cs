/*
 * Registration form page that prefills the user's details, collects the rest and posts them to a
 * registration endpoint. OnOpen reads the registration type, the target id and an optional
 * endpoint from the page data, fills the labels from UserAccountInformation and, 0.2 s later,
 * DoPost fetches the study time and the profession list. Apply checks the labels, builds the
 * parameters for the type and disables the button until a reply arrives. On success, type 3
 * fetches order data and opens the payment page, type 2 goes back, and BeforeClose reports the
 * endpoints the previous page should refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// 机构加入
/// </summary>
public class ApplyOrg : YXPage
{
    public UILabel Name;
    public UILabel Sex;
    public UILabel Brithdy;
    public UILabel Phone;
    public UILabel Advantage;
    public UILabel Year;
    public UILabel Time;
    public GameObject selectSex;
    public GameObject selectAdvantage;
    public GameObject selectBrithdy;
    public GameObject apply;
    public GameObject showSex;
    public GameObject showAdvantage;
    public GameObject showBrithdy;
    /// <summary>
    /// Target of the registration: sent as relationId or courseId, and used as the courseId of the
    /// order request.
    /// </summary>
    public long id;

    /// <summary>
    /// Default endpoint, replaced by the page data's applyInterface or by SetApplyInterface,
    /// whichever runs last.
    /// </summary>
    private string applyInterface = "registration/reg.do";
    private Registration registration;
    /// <summary>
    /// Registration type from the page data. 0 and 1 send the full parameter set and the others a
    /// course set. It also picks the title, whether the time row is hidden and what follows
    /// success.
    /// </summary>
    private int type;
    /// <summary>
    /// Study hours from MySuccCallback; it stays 0 until that reply arrives and is sent as time.
    /// </summary>
    private long studyTime;
    /// <summary>
    /// Stays null until a registration succeeds, so BeforeClose asks for no refresh otherwise.
    /// </summary>
    private List<string> updateListInterface;
    /// <summary>
    /// Kept for GetOrderInfoSuccCallback, which edits its orderInfoPageParam entry.
    /// </summary>
    private Dictionary<string, object> pageParam;
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        pageParam = data;
        // Without data nothing is set up: no handlers, no prefill and no DoPost.
        if (data == null) { return; }
        type = (int)data["type"];
        id = (long)data["id"];
        if (data.ContainsKey("applyInterface"))
        {
            applyInterface = (string)data["applyInterface"];
        }
        // Maps the speciality name to its profession id; with no break, the last matching entry
        // wins. ProSuccCallback stores the list only after DoPost, so this uses a list stored
        // before this open, and advantage stays 0 if nothing matches.
        if (UserAccountInformation.advantage == 0 && UserAccountInformation.listProfession != null)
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
        apply.GetComponent<UISprite>().SetAnchor(pageRoot.YXBottombar,28,80,-28,158);
        // Reaches Background four levels up, so a change in the page's nesting depth breaks this
        // lookup.
        transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";
        AddTopBarChild("TopBtnBack");
        if (type == 0)
        {
            AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("学员加入");
        }
        else
        {
            AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("报名");
        }
        // Types 2 and 3 hide the whole study-time row, the parent of the Time label.
        if (type == 3 || type == 2)
        {
            Time.gameObject.transform.parent.gameObject.SetActive(false);
        }
        UIEventListener.Get(selectSex).onClick = ShowSex;
        UIEventListener.Get(selectAdvantage).onClick = ShowAdvantage;
        UIEventListener.Get(selectBrithdy).onClick = ShowBrithdy;
        registration = new Registration();
        if (UserAccountInformation.name != null)
        {
            Name.text = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            Phone.text = UserAccountInformation.contact;
        }
        // Any sex value other than 0 shows "女"; Apply maps the text back, "男" to 0 and anything
        // else to 1.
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
            Year.text = UserAccountInformation.yiAge;
        }
        // birth is nullable and 0 counts as unset; Apply sends applyBirth rather than birth, so it
        // is copied here.
        if (UserAccountInformation.birth != null&&
            UserAccountInformation.birth!=0)
        {
            Brithdy.text = TimeUtil.GetDateTime((long)UserAccountInformation.birth).ToString("yyyy-MM-dd");
            UserAccountInformation.applyBirth = UserAccountInformation.birth;
        }
        // The first two children of showSex are the choices, and each needs a UILabel, which
        // SetSex reads.
        for (int i = 0; i < 2; i++)
        {
            UIEventListener.Get(showSex.transform.GetChild(i).gameObject).onClick = SetSex;
        }
        // Called by name after 0.2 s, so renaming DoPost breaks it without a compile error.
        Invoke("DoPost",0.2f);
    }

    
    /// <summary>
    /// Stores the rows globally, where a later OnOpen uses them to map the speciality name to an
    /// id.
    /// </summary>
    private void ProSuccCallback(ProfessionModel result)
    {
        UserAccountInformation.listProfession = result.rows;
    }

    public void SetApplyInterface(string inter) {
        applyInterface = inter;
    }

    /// <summary>
    /// Two independent requests: the user's practice record for the study time, and the profession
    /// list with no parameters. Each succeeds or fails on its own.
    /// </summary>
    private void DoPost()
    {
        Dictionary<string, object> need = new Dictionary<string, object>();
        need.Add("id", UserAccountInformation.id);
        Http.Post<PracticeMyHttpGetModel>(string.Empty, "practice/my.do", need, MySuccCallback, FailCallback, ErrCallback);
        Http.Post<ProfessionModel>(string.Empty, "profession/appQuery.do", null, ProSuccCallback, FailCallback, ErrCallback);
    }
     
    public void Apply()
    {
        // The Regex takes 11 digits starting with 1 and one of 3,4,5,7,8.
        Regex phone = new Regex(@"^1[34578]\d{9}$");
        // Every listed label must be non-null and non-empty; Time is not checked, because
        // studyTime is sent instead of its text.
        if (Name.text == null ||
            Sex.text == null ||
            Brithdy.text == null||
            Phone.text == null ||
            Advantage.text == null ||
            Year.text == null ||
            Name.text == string.Empty ||
            Sex.text == string.Empty ||
            Brithdy.text == string.Empty ||
            Phone.text == string.Empty ||
            Advantage.text == string.Empty ||
            Year.text == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请填写完整信息");
            return;
        }

        if (!phone.IsMatch(Phone.text) || Phone.text.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        // A new Registration on each call, so nothing from an earlier attempt carries over.
        registration = new Registration();
        registration.personId = UserAccountInformation.id;
        registration.type = (byte)type;
        registration.contact = Phone.text;
        registration.name = Name.text;
        if (Sex.text.Equals("男"))
        {
            registration.sex = 0;
        }
        else
        {
            registration.sex = 1;
        }
        registration.yiAge = Year.text;
        registration.birth = (long)UserAccountInformation.applyBirth;
        // The profession id, not the Advantage label text, is sent as speciality.
        registration.speciality = UserAccountInformation.advantage.ToString();
        registration.time = studyTime;
        registration.relationId = id;
        Dictionary<string, object> need = new Dictionary<string, object>();

        // Types 0 and 1 send personId, yiAge, type and relationId. Other types omit those and send
        // the target id under courseId.
        if (type == 0 ||type == 1)
        {
            need.Add("personId", registration.personId);
            need.Add("sex", registration.sex);
            need.Add("name", registration.name);
            need.Add("yiAge", registration.yiAge);
            need.Add("birth", registration.birth);
            need.Add("speciality", registration.speciality);
            need.Add("time", registration.time);
            need.Add("type", registration.type);
            need.Add("contact", registration.contact);
            need.Add("relationId", registration.relationId);
        }
        else
        {
            need.Add("sex", registration.sex);
            need.Add("name", registration.name);
            need.Add("birth", registration.birth);
            need.Add("speciality", registration.speciality);
            need.Add("time", registration.time);
            need.Add("contact", registration.contact);
            need.Add("courseId", registration.relationId);
        }
        // Blocks repeat taps while the request runs. It is enabled again only for type 0 after a
        // reply, and for type 3 once order data arrives.
        apply.GetComponent<BoxCollider>().enabled = false;
        Http.Post<ResultModel>(string.Empty, applyInterface, need, ApplySucessBack, ApplyFailOrErrorCallback, ApplyFailOrErrorCallback);
    }

    /// <summary>
    /// Shared by failure and error replies; it shows the server message.
    /// </summary>
    void ApplyFailOrErrorCallback(string message)
    {
        YXFrame.Instanse().ShowMsgBox(message);
        if (type == 0)
        {
            apply.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// 报名成功的回调方法
    /// </summary>
    /// <param name="result"></param>
    void ApplySucessBack(ResultModel result)
    {
        YXFrame.Instanse().ShowMsgBox("报名成功");
        if (type == 0)
        {
            apply.GetComponent<BoxCollider>().enabled = true;
        }
        // Endpoints handed to the previous page through BeforeClose so its lists are refreshed.
        updateListInterface = new List<string>();
        updateListInterface.Add("courseStudent/liststudent.do");//学员加入的回调，课程学员
        updateListInterface.Add("courseBrief/role.do");
        // Type 3 needs an order for the course before payment. Type 2 returns at once, and types 0
        // and 1 stay here.
        if (type == 3)
        {
            Dictionary<string, object> need = new Dictionary<string, object>();
            need.Add("courseId", id);
            Http.Post<ActivitySnModel>(string.Empty, "courseBrief/pay.do", need, GetOrderInfoSuccCallback, FailCallback, ErrCallback);
        }
        else if (type == 2)
        {
            YXFrame.Instanse().Back();
        }
        else if (type == 0)
        {
        }
    }

    /// <summary>
    /// Only result 1 continues. The page data must hold an orderInfoPageParam dictionary, which is
    /// edited in place and passed to the payment page.
    /// </summary>
    private void GetOrderInfoSuccCallback(ActivitySnModel result)
    {
        if (result.result == 1)
        {
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Remove("sn");
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Add("sn", result.sn);
            // Each Remove before Add overwrites its key, since Add throws on a duplicate and
            // Remove ignores an absent key. pageType is only added when absent, so a caller's
            // value is kept, while backToPage is always forced to 2.
            if (!((Dictionary<string, object>)pageParam["orderInfoPageParam"]).ContainsKey("pageType"))
            {
                ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Add("pageType", 1);
            }
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Remove("backToPage");
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Add("backToPage", 2);
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Remove("consumeId");
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Add("consumeId", result.id);
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Remove("balanceAmount");
            ((Dictionary<string, object>)pageParam["orderInfoPageParam"]).Add("balanceAmount", result.balance);
            // Re-enables the button before leaving, so it works if the user comes back to this
            // page.
            apply.GetComponent<BoxCollider>().enabled = true;
            YXFrame.Instanse().ToPage("Payment/OrderInfo", (Dictionary<string, object>)pageParam["orderInfoPageParam"], false, false);
        }
    }
    public override List<string> BeforeClose()
    {
        return updateListInterface;
    }

    void MySuccCallback(PracticeMyHttpGetModel result)
    {
        if (result.step != null)
        {
            // Milliseconds to whole hours by integer division: 5,400,000 / 3600 = 1500, and 1500 /
            // 1000 = 1 hour. A null step keeps the previous value, 0 at first.
            studyTime = result.step.time / 3600 / 1000;
        }
        Time.text = studyTime + "小时";

    }

    /// <summary>
    /// 显示性别
    /// </summary>
    /// <param name="go"></param>
    public void ShowSex(GameObject go)
    {
        // Toggles the sex list; SetSex also hides it after a pick.
        if (!showSex.activeInHierarchy)
        {
            showSex.SetActive(true);
        }
        else
        {
            showSex.SetActive(false);
        }
    }

    /// <summary>
    /// 设置性别
    /// </summary>
    /// <param name="go"></param>
    void SetSex(GameObject go)
    {
        // The option's label text is copied as is, and Apply matches it exactly against "男".
        Sex.text = go.GetComponent<UILabel>().text;
        showSex.SetActive(false);
    }
    /// <summary>
    /// 显示专业
    /// </summary>
    /// <param name="go"></param>
    void ShowAdvantage(GameObject go)
    {
        // Only opens the panel; nothing in this class closes it or reads a choice back.
        showAdvantage.SetActive(true);
    }

    /// <summary>
    /// 显示出生日期
    /// </summary>
    /// <param name="go"></param>
    void ShowBrithdy(GameObject go)
    {
        showBrithdy.SetActive(true);
    }

}
