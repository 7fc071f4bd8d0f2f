/*
 * Profile edit form. It prefills its labels from UserAccountInformation, lets the user pick sex,
 * birth date and speciality in popups, and adds up to five paired speciality and art-age rows to a
 * grid. On confirm it checks that every field is filled, that the phone number has the right
 * format and that art age is below age. It then copies the values into UserAccountInformation,
 * posts them, refreshes the open MineInfo page and destroys itself. Majors and Yiages are parallel
 * lists that share their indexes, and count tracks their length.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MineInfoApply : MonoBehaviour
{
    public GameObject SexBtn;
    public GameObject _SexOption;
    public GameObject MajorOption;
    public GameObject AddMajorBtn;
    public GameObject BirthBtn;
    public GameObject BirthOption;
    public GameObject MajorItem;
    public GameObject YiageItem;
    public GameObject Uigrid;
    public GameObject ScrollViewBar;
    public GameObject ApplyConfirm;
    public GameObject selectAdvantage;

    public UILabel Name;

    public UILabel Tel;

    public UILabel Sex;

    public UILabel Age;

    public UILabel Addr;

    public UILabel Major;

    public UILabel Yiage;

    public List<GameObject> Majors;

    public List<GameObject> Yiages;

    public UILabel[] info;
    public int count;
    public void Start()
    {
        init();
    }

    public void init()
    {
        AddMajor();
        UIEventListener.Get(SexBtn).onClick = sexOption;
        UIEventListener.Get(AddMajorBtn).onClick = AddMajor;
        UIEventListener.Get(BirthBtn).onClick = birthOption;
        UIEventListener.Get(ApplyConfirm).onClick = applyConfirm;
        // Rebinds Major and Yiage to the "right" labels under the grid's children at indexes 5 and
        // 6, replacing any Inspector values. The speciality picker therefore writes to the same
        // label that applyConfirm checks, and ReadMineInfo below fills these labels.
        Major = Uigrid.transform.GetChild(5).Find("right").GetComponent<UILabel>();
        Yiage = Uigrid.transform.GetChild(6).Find("right").GetComponent<UILabel>();
        selectAdvantage.GetComponent<SelectAdvantage>().AdvantageLabel = Major;

        ReadMineInfo();
    }

    private bool scrollBarSet;

    public void Update()
    {
        // Sets the scroll bar to value 1 once, on the first frame; the user may scroll freely afterwards.
        if (!scrollBarSet)
        {
            ScrollViewBar.GetComponent<UIScrollBar>().value = 1;
            scrollBarSet = true;
        }
    }

    public void sexOption(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.PopUp);
        _SexOption.SetActive(true);
    }

    public void birthOption(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.PopUp);
        BirthOption.SetActive(true);
    }

    public void majorOption(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.PopUp);
        MajorOption.SetActive(true);
    }

    public void CloseButton()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Destroy(gameObject);
    }

    public void AddMajor(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // count caps the rows at five; the no-argument AddMajor below also hides the add button
        // once a fifth row is added.
        if (count < 5)
        {
            AddMajor();
        }
    }

    public void AddMajor()
    {
        
        count += 1;
        GameObject Major = NGUITools.AddChild(Uigrid, MajorItem);
        Majors.Add(Major);
        UIEventListener.Get(Major.transform.FindChild("Delete").gameObject).onClick = DeleteMajor;
        UIEventListener.Get(Major).onClick = majorOption;
        GameObject Yiage1 = NGUITools.AddChild(Uigrid, YiageItem);
        Yiages.Add(Yiage1);
        // The first row keeps its prefab title; each later row gets its number appended, so the
        // third row's title ends in 3.
        if (count!=1)
        {
            Major.transform.GetChild(0).GetComponent<UILabel>().text += count;
        }
        Uigrid.GetComponent<UIGrid>().repositionNow = true;
        if (count == 5)
        {
            AddMajorBtn.SetActive(false);
        }
    }

    public void applyConfirm(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // Every label in info must be non-empty before the fixed field checks below run.
        for (int i = 0; i < info.Length; i++)
        {
            if (info[i].text == string.Empty)
            {
                YXFrame.Instanse().ShowMsgBox("请填写完整信息");
                return;
            }
        }
        if (Name.text == string.Empty || Tel.text == string.Empty || Addr.text == string.Empty || Yiage.text == string.Empty || Age.text == string.Empty || Major.text == string.Empty || Major.text == "请选择")
        {
            YXFrame.Instanse().ShowMsgBox("请填写完整信息");
            return;
        }
        if(Major.text==null)
        {
            YXFrame.Instanse().ShowMsgBox("请至少选择一名艺术特长");
            return;
        }
        // Requires 11 characters: a 1, then one character from the bracket class, then nine
        // digits. A number starting 13 followed by nine more digits passes; one starting 12 fails.
        Regex reg = new Regex(@"^1[3,4,5,7,8]\d{9}$");
        if (!reg.IsMatch(Tel.text)||Tel.text.Length!=11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", UserAccountInformation.id);
        param.Add("name", Name.text);
        UserAccountInformation.name = Name.text;
        // Any sex label other than the male value, including an empty one, is sent as 1.
        if (Sex.text == "男")
        {
            param.Add("sex", 0);
            UserAccountInformation.sex = 0;
        }
        else
        {
            param.Add("sex", 1);
            UserAccountInformation.sex = 1;
        }
        param.Add("contact", Tel.text);
        UserAccountInformation.contact = Tel.text;
        param.Add("place", Addr.text);
        UserAccountInformation.address = Addr.text;
        param.Add("speciality", UserAccountInformation.speciality);
        // Birth is rebuilt from UserAccountInformation.year, month and day, which
        // MineInfo.ReadMineInfo sets. An out-of-range value makes the DateTime constructor throw
        // ArgumentOutOfRangeException.
        DateTime userbirth = new DateTime(UserAccountInformation.year, UserAccountInformation.month, UserAccountInformation.day);
        UserAccountInformation.birth= TimeUtil.GetTimeStamp(new DateTime(userbirth.Year, userbirth.Month, userbirth.Day));
        param.Add("birth", UserAccountInformation.birth);
        // int.Parse throws if the art-age label is not a plain integer. An art age of 0 skips the
        // check. Any other value must be below the difference in calendar years: born in year Y
        // and checked in year Y+20 gives 20, so 20 is rejected and 19 is accepted.
        if(int.Parse(Yiage.text)!=0)
        {
            if (int.Parse(Yiage.text) >= DateTime.Now.Year - userbirth.Year)
            {
                Debug.LogError(DateTime.Now.Year - userbirth.Year);
                YXFrame.Instanse().ShowMsgBox("艺龄不能大于年龄");
                return;
            }
        }
        param.Add("yiAge", Yiage.text);
        UserAccountInformation.yiAge = Yiage.text;
        // The MineInfo refresh and the Destroy run right after the request is sent, without
        // waiting for the reply. They show the values already copied into UserAccountInformation
        // above.
        Http.Post<PersionAccountHttpPostModel>(string.Empty, "person/personedit.do", param, PPCallback, FailCallback, ErrCallback, false);
        GameObject.Find("MineInfo(Clone)").GetComponent<MineInfo>().ReadMineInfo();
        Destroy(gameObject);
    }

    public void PPCallback(PersionAccountHttpPostModel result)
    {
    }

    
    public void FailCallback(string message)
    {

    }
    public void ErrCallback(string message)
    {

    }
    public void DeleteMajor(GameObject go)
    {
        // The last remaining row cannot be deleted.
        if (count == 1)
        {
            return;
        }
        // The clicked Delete button is a child of its row, so its parent is the row. The row's
        // index in Majors also picks the paired Yiages entry.
        GameObject Major = go.transform.parent.gameObject;
        int i = Majors.IndexOf(Major);
        Debug.Log(i);
        Destroy(Major);
        Destroy(Yiages[i]);
        Majors.RemoveAt(i);
        Yiages.RemoveAt(i);
        count -= 1;
        // Arrange renumbers the titles after a removal: deleting row 2 of three makes the old row
        // 3 read as row 2.
        Arrange();
        // There are fewer than five rows again, so the add button is shown.
        AddMajorBtn.SetActive(true);
        Uigrid.GetComponent<UIGrid>().repositionNow = true;
    }
    public void Arrange()
    {
        for (int i = 0; i < Majors.Count; i++)
        {
            if (i == 0)
            {
                Majors[i].transform.GetChild(0).GetComponent<UILabel>().text = "艺术特长";
            }
            else
            {
                Majors[i].transform.GetChild(0).GetComponent<UILabel>().text = "艺术特长" + (i + 1);
            }
        }
    }

    public void ReadMineInfo()
    {
        if (UserAccountInformation.name != null)
        {
            Name.text = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            Tel.text = UserAccountInformation.contact;
        }
        if (UserAccountInformation.sex != null)
        {
            if (UserAccountInformation.sex == 0)
                Sex.text = "男";
            else
                Sex.text = "女";
        }
        if (UserAccountInformation.birth != null)
        {
            long birth = (long)UserAccountInformation.birth;
            DateTime now = TimeUtil.GetDateTime(birth);
            // Unlike MineInfo, the Age label here shows the birth date as year-month-day, without
            // zero padding.
            Age.text = now.Year + "-" + now.Month + "-" + now.Day;
        }
        if (UserAccountInformation.address != null)
        {
            Addr.text = UserAccountInformation.address;
        }
        if (UserAccountInformation.speciality != null)
        {
            Major.text = UserAccountInformation.speciality.ToString();
        }
        if (UserAccountInformation.yiAge != null)
        {
            Yiage.text = UserAccountInformation.yiAge.ToString();
        }

    }
}
