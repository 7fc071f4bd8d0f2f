/*
 * Profile-completion page: it fills its labels from the cached UserAccountInformation account,
 * lets the user pick sex, speciality and birthday through panels, checks the fields and posts them
 * to person/personedit.do. OnOpen wires the bottom bar (left clears, right submits), the back icon
 * and the three pickers, then schedules DoPost. DoPost fetches the profession list only when none
 * is cached, and ProSuccCallback turns the cached speciality name into its id. After a successful
 * submit the cached account is updated and the Index scene loads half a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class PersonInfo : YXPage
{
    public UILabel Name;
    public UILabel Sex;
    public UILabel Brithdy;
    public UILabel Phone;
    public UILabel Advantage;
    public UILabel Year;

    public GameObject selectSex;
    public GameObject selectAdvantage;
    public GameObject selectBrithdy;

    public GameObject showSex;
    public GameObject showAdvantage;
    public GameObject showBrithdy;

    public long id;
    private Registration registration;

    private ActivityBottomBar activityBottomBar;
    GameObject topBtnBack;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        // Walks four parents up to reach the "Background" sprite, so this only works at that exact
        // depth in the page hierarchy.
        transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("完善个人信息");
        topBtnBack = AddTopBarChild("TopBtnBack");
        // The back button's own component is switched off, and the click of its Icon child is
        // bound to BtnBack below, which loads the Index scene.
        topBtnBack.GetComponentInChildren<TopBtnBack>().enabled = false;
        activityBottomBar = AddBottomBarChild("ActivityBottomBar").GetComponent<ActivityBottomBar>();
        activityBottomBar.SetName("重新填写", "提交");

        UIEventListener.Get(activityBottomBar.LeftBtn).onClick = ClearValue;
        UIEventListener.Get(activityBottomBar.RightBtn).onClick = Apply;
        UIEventListener.Get(topBtnBack.transform.FindChild("Icon").gameObject).onClick = BtnBack;
        UIEventListener.Get(selectSex).onClick = ShowSex;
        UIEventListener.Get(selectAdvantage).onClick = ShowAdvantage;
        UIEventListener.Get(selectBrithdy).onClick = ShowBrithdy;

        // Apply builds its own Registration; ApplySucessBack reads the one from the most recent
        // Apply.
        registration = new Registration();
        if (UserAccountInformation.name != null)
        {
            Name.text = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            Phone.text = UserAccountInformation.contact;
        }
        // Sex 0 shows as 男 and any other value as 女. Apply maps back by comparing with 男, so 0
        // round-trips and every other value is sent as 1.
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
        // birth is in milliseconds (TimeUtil). It is shown only when set and non-zero, and it is
        // copied into applyBirth because Apply sends applyBirth, not the label text.
        if ((UserAccountInformation.birth != null) && (UserAccountInformation.birth != 0) && (UserAccountInformation.birth != null))
        {
            Brithdy.text = TimeUtil.GetDateTime((long)UserAccountInformation.birth).ToString("yyyy-MM-dd");
            UserAccountInformation.applyBirth = UserAccountInformation.birth;
        }
        // Invoke finds DoPost by its name string, so renaming the method silently stops the
        // request.
        Invoke("DoPost", 0.2f);
    }

    private void ProSuccCallback(ProfessionModel result)
    {
        UserAccountInformation.listProfession = result.rows;
        // Runs only while no advantage id is set. The loop never breaks, so if several professions
        // share the speciality name the last match's id wins; with no match the id stays 0.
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
                    continue;
                }
            }
        }
    }

    private void DoPost()
    {
        // Once the list is cached, reopening the page skips the request and advantage keeps
        // whatever was resolved before.
        if (UserAccountInformation.listProfession == null)
        {
            Http.Post<ProfessionModel>(string.Empty, "profession/appQuery.do", null, ProSuccCallback, FailCallback, ErrCallback);
        }
    }

    private void Apply(GameObject go)
    {
        // Anchored pattern: a 1, then one digit from the class, then nine digits, for 11
        // characters. For example, 13812345678 passes and 12812345678 fails on the second digit.
        Regex reg = new Regex(@"^1[3,4,5,7,8]\d{9}$");
        // A null or empty label blocks the submit. After ClearValue nulls every label, the message
        // shows until all six are filled again.
        if (Name.text == null || Sex.text == null || Brithdy.text == null || Phone.text == null || Advantage.text == null ||
            Year.text == null || Name.text == string.Empty || Sex.text == string.Empty || Brithdy.text == string.Empty ||
            Phone.text == string.Empty || Advantage.text == string.Empty || Year.text == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请填写完整信息");
             return;
        }
        if (!reg.IsMatch(Phone.text) || Phone.text.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        registration = new Registration();
        registration.personId = UserAccountInformation.id;
        registration.contact = Phone.text;
        registration.name = Name.text;
        string sexValueInt = Sex.text;
        if (sexValueInt.Equals("男"))
        {
            registration.sex = 0;
        }
        else
        {
            registration.sex = 1;
        }
        registration.yiAge = Year.text;
        // The birth date sent comes from applyBirth, not from the Brithdy label, which only has to
        // be non-empty to pass the check above.
        registration.birth = (long)UserAccountInformation.applyBirth;
        registration.speciality = Advantage.text;

        Dictionary<string, System.Object> dataDic = new Dictionary<string, System.Object>();
        // The person's id goes out under the key "id"; the other keys match the Registration field
        // names.
        dataDic.Add("id", registration.personId);
        dataDic.Add("sex", registration.sex);
        dataDic.Add("name", registration.name);
        dataDic.Add("yiAge", registration.yiAge);
        dataDic.Add("birth", registration.birth);
        dataDic.Add("speciality", registration.speciality);
        dataDic.Add("contact", registration.contact);

        Http.Post<ActivityModels>(string.Empty, "person/personedit.do", dataDic, ApplySucessBack, FailCallback, ErrCallback);
    }

    /// <summary>
    /// Only the visible labels are cleared; UserAccountInformation.applyBirth and advantage keep
    /// their values.
    /// </summary>
    private void ClearValue(GameObject go)
    {
        Name.text = null;
        Sex.text = null;
        Brithdy.text = null;
        Phone.text = null;
        Advantage.text = null;
        Year.text = null;
    }

    private void ApplySucessBack(ActivityModels result)
    {
        // The submitted fields are written back to the cached account (the speciality picker has
        // already cached the speciality).
        YXFrame.Instanse().ShowMsgBox("提交成功");
        UserAccountInformation.name = registration.name;
        UserAccountInformation.sex = registration.sex;
        UserAccountInformation.yiAge = registration.yiAge;
        UserAccountInformation.contact = registration.contact;
        UserAccountInformation.birth = registration.birth;
        // Leaves half a second for the success message before the Index scene replaces this page.
        Invoke("ScenceInvoking", 0.5f);
    }

    /// <summary>
    /// Toggles the sex panel. On each opening it reassigns every option's onClick with =, so
    /// handlers do not pile up.
    /// </summary>
    private void ShowSex(GameObject go)
    {
        if (!showSex.activeInHierarchy)
        {
            showSex.SetActive(true);
            for (int i = 0; i < showSex.transform.childCount; i++)
            {
                UIEventListener.Get(showSex.transform.GetChild(i).gameObject).onClick = SetSex;
            }
        }
        else
        {
            showSex.SetActive(false);
        }
    }

    private void SetSex(GameObject go)
    {
        // The chosen option's own label text becomes the value, so it must read 男 for Apply to
        // send sex 0.
        Sex.text = go.GetComponent<UILabel>().text;
        showSex.SetActive(false);
    }

    private void ShowAdvantage(GameObject go)
    {
        // Unlike ShowSex, this and ShowBrithdy only open their panels and bind no handlers here.
        showAdvantage.SetActive(true);
    }

    private void ShowBrithdy(GameObject go)
    {
        showBrithdy.SetActive(true);
    }

    private void BtnBack(GameObject go)
    {
        Invoke("ScenceInvoking", 0.2f);
    }

    private void ScenceInvoking()
    {
        // Loads the scene named Index by name.
        Application.LoadLevel("Index");
    }
}
