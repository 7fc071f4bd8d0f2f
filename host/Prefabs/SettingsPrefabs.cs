using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The practice clock and the side bar's pages: feedback with its preview (OrgConsult 2), terms and about.
/// </summary>
public static class SettingsPrefabs
{
    public static void Register()
    {
        Page("StudyHepler/StudyHelper", typeof(PracticeColock), YXPageType.SubPage, Clock);
        Page("Mine/Feedback", typeof(Feedback), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<Feedback>();
            page.Value = Child(go, "Value", typeof(BoxCollider), typeof(UIInput));
            Label(page.Value, "Label", "请在此输入您的宝贵意见哦！");
            page.labelShowNumber = Label(go, "Number");
            OnClick(Button(go, "Submit", typeof(UIButton)), page, "Apply");
        });
        Page("Org/OrgConsult/OrgConsult 2", typeof(OrgConsult2), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<OrgConsult2>();
            page.Content = Label(go, "Content");
            page.prompt = Label(go, "Prompt");
            page.Button1 = OnClick(Button(go, "Button1", typeof(UIButton)), page, "Confirm");
            page.Button2 = OnClick(Button(go, "Button2", typeof(UIButton)), page, "Confirmed");
            page.Button2.SetActive(false);
        });
        Page("Settings/Exceptions", typeof(Confirm));
        Page("Settings/AboutSelbeVex", typeof(AboutMain));
    }

    /// <summary>A button's UIButton calling the page's method when tapped.</summary>
    static GameObject OnClick(GameObject button, YXPage page, string method)
    {
        button.GetComponent<UIButton>().onClick.Add(new EventDelegate(page, method));
        return button;
    }

    /// <summary>
    /// The practice clock: start/stop, the dial, the day's strip with its arrows, seven day cells (child 0 holds
    /// the markers: none, has sessions, today with its dot, background; then the day and week labels), the
    /// lines between them, and the chicken and level-up pop-ups it adds to the frame.
    /// </summary>
    static void Clock(GameObject go)
    {
        var p = go.GetComponent<PracticeColock>();
        p.StratBtn = Button(go, "Start");
        p.EndBtn = Button(go, "End");
        p.EndBtn.SetActive(false);
        p.Center = Child(go, "Center");
        p.Point = Child(go, "Point");
        p.Point.transform.localPosition = new Vector3(0, 217, 0);
        p.ColockMask = Child(go, "Mask", typeof(UISprite));
        p.Date = Label(go, "Date");
        p.ShowTime = Label(go, "ShowTime");
        p.Titletime = Label(go, "Titletime");
        p.starttime_ui = Label(go, "StartTime");
        p.endtime_ui = Label(go, "EndTime");
        p.Left = Button(go, "Left");
        p.Right = Button(go, "Right");
        p.Left.SetActive(false);
        p.Right.SetActive(false);
        p.Weeks = new GameObject[7];
        p.SelectWeek = new GameObject[7];
        p.ui_day = new UILabel[7];
        p.ui_week = new UILabel[7];
        p.WeekBtns = new List<BoxCollider>();
        for (int i = 0; i < 7; i++)
        {
            var day = p.Weeks[i] = Child(go, "Week" + (i + 1), typeof(BoxCollider));
            var state = Child(day, "State");
            Child(state, "None").SetActive(false);
            Child(state, "Has").SetActive(false);
            var today = Child(state, "Today");
            Child(today, "Dot").SetActive(false);
            today.SetActive(false);
            Child(state, "Bg", typeof(UISprite)).SetActive(false);
            p.ui_day[i] = Label(day, "Day");
            p.ui_week[i] = Label(day, "Week");
            p.SelectWeek[i] = Child(day, "Select");
            p.WeekBtns.Add(day.GetComponent<BoxCollider>());
        }
        p.line = Enumerable.Range(1, 6).Select(i => Child(go, "Line" + i)).ToArray();
        p.JumpChicken = new GameObject("JumpChicken");
        Child(p.JumpChicken, "Short").SetActive(false);
        var longer = Child(p.JumpChicken, "Long");
        Label(longer, "Text");
        longer.SetActive(false);
        p.LevelUp = new GameObject("LevelUp", typeof(UIWidget), typeof(DelteLevelUp));
    }
}
