using System;
using UnityEngine;

/// <summary>
/// 选择生日: three SlideSelect wheels (year, month, day); confirm writes "yyyy-MM-dd" into Date
/// and sets UserAccountInformation.applyBirth (milliseconds, as TimeUtil counts them), which the
/// sign-up forms send as birth.
/// </summary>
public class SelectBrithday : MonoBehaviour
{
    [HideInInspector]
    public UILabel Date;
    public SlideSelect Year;
    public SlideSelect Month;
    public SlideSelect Day;
    public GameObject ConfirmBtn;
    public GameObject CloseBtn;

    void Start()
    {
        UIEventListener.Get(ConfirmBtn).onClick = Confirm;
        if (CloseBtn != null)
        {
            UIEventListener.Get(CloseBtn).onClick = Close;
        }
    }

    void Confirm(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        int year, month, day;
        // A wheel has no centred label until it has been laid out.
        if (Year.CenterLabel == null || Month.CenterLabel == null || Day.CenterLabel == null
            || !int.TryParse(Year.CenterLabel.text, out year)
            || !int.TryParse(Month.CenterLabel.text, out month)
            || !int.TryParse(Day.CenterLabel.text, out day)
            || month < 1 || month > 12 || day < 1)
        {
            return;
        }
        // 31 in a shorter month becomes its last day.
        day = Mathf.Min(day, DateTime.DaysInMonth(year, month));
        DateTime birth = new DateTime(year, month, day);
        if (birth > DateTime.Today)
        {
            YXFrame.Instanse().ShowMsgBox("生日不能晚于今天");
            return;
        }
        Date.text = birth.ToString("yyyy-MM-dd");
        UserAccountInformation.applyBirth = TimeUtil.GetTimeStamp(birth);
        UserAccountInformation.year = year;
        UserAccountInformation.month = month;
        UserAccountInformation.day = day;
        gameObject.SetActive(false);
    }

    void Close(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
