/*
 * Runs a practice timer page. Start posts a start request, and once the server answers, a
 * once-per-second RoundColock tick updates the elapsed seconds, a clock hand, a fill mask and a
 * countdown to the next level. End posts an end request, shows a popup and adds the session to the
 * running total. On open the page also requests each day of the current Monday-to-Sunday week up
 * to today, filling durlist, which the week buttons and the left/right arrows page through. Times
 * are held locally as DateTime ticks and converted to and from the server's timestamps through
 * TimeUtil.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A start/end pair in DateTime ticks, used both for a whole day's query range and for one practice
/// session.
/// </summary>
public class weekst_et
{
    public long starttime;
    public long endtime;

}

public class PracticeColock : YXPage
{
    /// <summary>
    /// Parity picks the mask direction: odd fills and even drains. It starts at 3, so the first
    /// hour fills, and it is bumped each time the mask reaches full or empty.
    /// </summary>
    public int numcircles =3;
    public GameObject StratBtn;
    public GameObject EndBtn;
    public GameObject Point;
    public GameObject Center;
    public UILabel[] ui_day;
    public UILabel[] ui_week;
    public UILabel Date;
    public UILabel ShowTime;
    public UILabel Titletime;
    public GameObject ColockMask;

    //周btn计算时间
    public List<BoxCollider> WeekBtns;
    public GameObject[] Weeks;
    public GameObject[] SelectWeek;
    public GameObject[] line;
    public GameObject Left;
    public GameObject Right;
    /// <summary>
    /// Keyed by day number, with Monday as 1 and Sunday as 7. Each list holds that day's sessions
    /// in the order they were added.
    /// </summary>
    public Dictionary<int, List<weekst_et>> durlist;
    public List<weekst_et> showdur;
    /// <summary>
    /// Seconds elapsed in the running session, reset to 0 when the session ends.
    /// </summary>
    public int Time_;
    /// <summary>
    /// Today's day number in the same 1 (Monday) to 7 (Sunday) scheme used by durlist keys, with
    /// WeekBtns indexed by day minus one.
    /// </summary>
    public int today;
    public UILabel starttime_ui;
    public UILabel endtime_ui;
    string orangeCode = "ef83a2";
    string grayCode = "777777";
    public int titletime;
    /// <summary>
    /// index_max is the session count of the shown day, and index_ui is the position of the session
    /// on screen. The arrows move index_ui between 0 and index_max - 1.
    /// </summary>
    public int index_max;
    public int index_ui;
    public GameObject JumpChicken;
    public GameObject jumpChicken;
    public GameObject LevelUp;
    public GameObject levelUp;
    public int selectDay;

    public long practice_id;

    /// <summary>
    /// Total practice so far, in milliseconds, as passed in through "AllTime", plus each session ended on this page.
    /// </summary>
    long allTime;

    /// <summary>
    /// Seconds still needed to reach the next level, counted down by one on each clock tick.
    /// </summary>
    public long nextleveldur;

    /// <summary>
    /// Timestamps passed to SendMessageRecordTime on pause and resume. Their difference is credited
    /// to the running session.
    /// </summary>
    public long lost_Stime;
    public long lost_Etime;

    bool isStart=false;

    long startparticetime;

    long endparticetime;

    /// <summary>
    /// Whole seconds of realtimeSinceStartup at the moment the server confirmed the start. Time_ is
    /// measured from this value.
    /// </summary>
    int IOSTime;

    public override void OnOpen(Dictionary<string, object> data)
    {
        // Keeps the screen on while the page is open; OnDestroy sets a timeout again.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        if (data != null && data.ContainsKey("AllTime") && data["AllTime"] != null)
        {
            // The direct cast needs a boxed long; any other boxed numeric type would throw.
            allTime = (long)data["AllTime"];
        }

        // The total milliseconds become whole hours for the level lookup. For example, 18,000,000
        // ms is 5 hours, which is level 2, so the next level at 6 hours is 3,600 seconds away.
        nextleveldur = GetNextLevelTime((int)(allTime/1000/3600));

      Init();
    }

    public void Init()
    {
        //设置返回
        AddTopBarChild("TopBtnBack");
        //设置title
        AddTopBarChild("TopTitle")
            .GetComponent<TopTitle>()
            .SetTitle("趣学");

        UIEventListener.Get(StratBtn).onClick = StartTime;
        UIEventListener.Get(EndBtn).onClick = EndTime;
        UIEventListener.Get(Left).onClick = TurnLeft;
        UIEventListener.Get(Right).onClick = TurnRight;
        // The seven week buttons map to days 1 to 7 by their list position, which perWeekBtn
        // recovers with IndexOf.
        for (int i = 0; i < 7; i++)
        {
            UIEventListener.Get(WeekBtns[i].gameObject).onClick = perWeekBtn;
        }

        durlist = new Dictionary<int, List<weekst_et>>();
        // Keys 0 to 7 are created up front, so any day number can be indexed without a missing-key
        // exception.
        for (int i = 0; i <= 7; i++)
        {
            durlist[i] = new List<weekst_et>();
        }

        DateTime now = DateTime.Now;
        string weekday=String.Empty;
        switch ((int)now.DayOfWeek)
        {
            case 0:
                weekday = "周日";
                break;
            case 1:
                weekday = "周一";
                break;
            case 2:
                weekday = "周二";
                break;
            case 3:
                weekday = "周三";
                break;
            case 4:
                weekday = "周四";
                break;
            case 5:
                weekday = "周五";
                break;
            case 6:
                weekday = "周六";
                break;

        }
        Date.text = String.Concat(now.Month, "月",now.Day,"日 ",weekday);
       
        // DayOfWeek counts Sunday as 0. It is moved to 7 so the week runs from Monday as 1 to
        // Sunday as 7.
        today = (int)now.DayOfWeek;


        if (today == 0)
            today = 7;


        // Requests each day up to today and marks the later days as not yet reached.
        SwitchState(today);
        //设置keepsession 时间点
        if (Settings.st != null)
        {
            // Settings.st is parsed as the repeat interval in seconds; a non-numeric value makes
            // float.Parse throw.
            InvokeRepeating("KeepSession", 0f, float.Parse(Settings.st));
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请等待KeepSession时间");
        }
    }

    public void StartTime(GameObject go)
    {
        // The buttons switch at once, before the server replies. STCallback switches them back if
        // it gets no result.
        StratBtn.SetActive(false);
        EndBtn.SetActive(true);



        var parameters = new Dictionary<string, object>();
        parameters.Add("personId", UserAccountInformation.id);

        Http.Post<PracticeDetailGetModel>(string.Empty, "practice/start.do",
           parameters,
         STCallback,
         FailCallback,
         ErrCallback);

    }
    public void STCallback(PracticeDetailGetModel list)
    {
        // This is the baseline for Time_. Truncating it to whole seconds keeps Time_ a
        // whole-second count.
        IOSTime = (int)Time.realtimeSinceStartup;

        isStart = true;

        if (list != null)
        {
            // Kept so EndTime can tell the server which session to close.
            practice_id = list.id;
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);

            if (durlist[today] == null)
            {
                showdur = new List<weekst_et>();
                durlist.Add(today, showdur);
            }

            // The first tick comes after one second, then one every second until EndTime cancels
            // it.
            InvokeRepeating("RoundColock", 1, 1);
        }
        else
        {
            // No session was started: the page goes back to its stopped state, so Start can be pressed again.
            isStart = false;
            StratBtn.SetActive(true);
            EndBtn.SetActive(false);
            YXFrame.Instanse().ShowMsgBox("请链接网络!");
        }

    }
    public void EndTime(GameObject go)
    {
        // A session of two seconds or less cannot be ended: the End button stays and the clock
        // keeps running.
        if (Time_ <= 2)
        {
            return;
        }

        isStart = false;

        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        //调取http接口，发送end时间
        var parameters = new Dictionary<string, object>();
        parameters.Add("id", practice_id);

        Http.Post<PracticeDetailGetModel>(string.Empty, "practice/end.do",
         parameters,
         ETCallback,
         FailCallback,
         ErrCallback);

        // StartCoroutine runs the coroutine up to its first yield at once. So it copies Time_ and
        // picks its popup before Time_ is reset below.
        StartCoroutine(CreateJumpChicken(0));
        CancelInvoke("RoundColock");
        StratBtn.SetActive(true);
        EndBtn.SetActive(false);
        // Puts the hand back at its starting position on the dial.
        Point.transform.localPosition = new Vector3(0, 217, 0);
        // Time_ is in seconds and allTime in milliseconds, so a 90-second session adds 90,000.
        allTime += Time_ * 1000L;
        Time_ = 0;
        ColockMask.GetComponent<UISprite>().fillAmount = 0;

    }

    void LUSuccCallback(ResultModel result)
    {
        LevelUpChicken();
    }

    public void ETCallback(PracticeDetailGetModel list)
    {
        // The server's timestamps become ticks so they can build DateTime values and sit alongside
        // the days already fetched.
        startparticetime = JavaTimeToCSharpTime(list.startTime);
        endparticetime = JavaTimeToCSharpTime(list.endTime);

        // index_max becomes the count after this session is added below. With no earlier session
        // there is nothing to page to. Otherwise the new session is the last one, so only Left is
        // shown.
        index_max = durlist[today].Count;

        //切换第一次，按钮显示修改判定
        if(index_max == 0)
        {
            Left.SetActive(false);
            Right.SetActive(false);
            index_max++;
        }
        else
        {
            index_max++;
            Left.SetActive(true);
            Right.SetActive(false);
            index_ui++;
        }
        // Points at the new, last session. For example, 2 earlier sessions give index_max 3 and
        // index_ui 2.
        index_ui = index_max - 1;

        DateTime start_time = new DateTime(startparticetime);
        DateTime end_time = new DateTime(endparticetime);

        starttime_ui.text = String.Concat("[40a89d]",UITimeTranstrom(start_time.Hour),":", UITimeTranstrom(start_time.Minute),"[-]:",UITimeTranstrom( start_time.Second));
        endtime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(end_time.Hour), ":", UITimeTranstrom(end_time.Minute), "[-]:", UITimeTranstrom(end_time.Second));

        // If another day is selected, the selection moves to today, where the new session is
        // stored.
        if (selectDay != today)
        {
            selectDay = today;
            JugeSelectSprit(selectDay);
           JugeLine();
        }

        weekst_et time = new weekst_et();
        time.starttime = startparticetime;
        time.endtime = endparticetime;

        showdur = durlist[today];
        showdur.Add(time);
        durlist[today] = showdur;
        // Keeps today's button pressable so the new session can be paged to.
        WeekBtns[today - 1].enabled = true;
    }

    //计算升级时间
    long GetNextLevelTime(int hour)
    {
        // Level L needs L(L+1)/2 hours in total, so the level after L needs (L+1)(L+2)/2 hours.
        // The result is that many seconds minus the stored and running seconds. For example, level
        // 2 gives 6 hours, or 21,600 seconds; with 5 hours stored and Time_ at 0, that leaves
        // 3,600.
        return (GetLv(hour)+1L) * (GetLv(hour) + 2) / 2 * 3600-allTime/1000-Time_;
    }

    //获取当前等级
    int GetLv(int Hours)
    {
        int Level=0;
        int hour = Hours;
        // Subtracts 0, 1, 2 and so on from the hours. The level is the last step that did not go
        // negative, which is the largest L with L(L+1)/2 <= Hours. For 5 the sequence is 5, 4, 2,
        // then -1 at i=3, giving 2. For 6 it reaches exactly 0 at i=3, giving 3. For 0 the result
        // is 0.
        for (int i=0;i<=Hours;i++)
        {
            hour = hour - i;
            if (hour<0)
            {
                Level = i-1;
                break;
            }
            else if (hour==0)
            {
                Level = i;
                break;
            }
        }
        return Level;
    }
    #region 声音播放时间
    /// <summary>
    /// 接收消息记录时间
    /// </summary>
    /// <param name="param"></param>
    public void SendMessageRecordTime(string param)
    {
        // Expects "Pause,<time>" or "Resume,<time>", with the time as a long in milliseconds. Both
        // are ignored unless a session is running.
        string[] parameters = param.Split(',');
        string action = parameters[0];

        


        if (action == "Pause" && isStart)
        {
            lost_Stime = long.Parse(parameters[1]);
        }
        if (action == "Resume" && isStart)
        {
            lost_Etime = long.Parse(parameters[1]);
            // For example, a pause at 10,000 and a resume at 70,000 give 60 seconds.
            int time = (int)(lost_Etime - lost_Stime) / 1000;
            Time_ += time;
            nextleveldur -= time;
            // The mask moves 1/3600 per credited second, in the direction its current parity uses.
            if (numcircles % 2 == 0)
            {
                ColockMask.GetComponent<UISprite>().fillAmount -= 0.00027777778f*time;
            }
            else
            {
                ColockMask.GetComponent<UISprite>().fillAmount += 0.00027777778f*time;
            }
        }


    }
    #endregion

    protected override void OnDestroy()
    {
        // Sets a 600-second sleep timeout and destroys the popups. They are children of YXFrame
        // rather than of this page, so they would not go away with it.
        Screen.sleepTimeout = 600;
        Destroy(levelUp);
        Destroy(jumpChicken);
        base.OnDestroy();
    }

    public void RoundColock()
    {
        // A turn of -0.1 degrees per one-second tick makes one revolution per hour, matching the
        // mask's 1/3600 step per tick.
        Point.transform.RotateAround(Center.transform.position, Vector3.forward, -0.1f);
        // Measured from the real-time clock rather than by counting ticks, so a late tick does not
        // lose seconds.
        Time_ = (int)(Time.realtimeSinceStartup - IOSTime);
        nextleveldur--;

        //升级判定
        if (nextleveldur <0)
        {
            // The level sent is recomputed from stored plus running hours. The countdown then
            // restarts toward the level after it.
            Dictionary<string, object> parameters;
            parameters = new Dictionary<string, object>();

            int levelhour = (int)(allTime / 1000 +Time_)/ 3600;

            //传入单位为小时
            parameters.Add("value", GetLv(levelhour));
           
            Http.Post<ResultModel>(string.Empty, "growingUp/LevelUpApp.do",
                parameters,
                LUSuccCallback,
                FailCallback,
                ErrCallback);

            nextleveldur = GetNextLevelTime(levelhour);
        }
        


        ShowTime.text = TimeTranstrom(Time_);

        // Whole minutes of the session.
        titletime = Time_ / 60;
        //分钟变化
        if (numcircles%2==0)
        {
            // Draining phase: when the mask hits 0, the parity flips, the mask is inverted and it
            // is moved one step, so the next hour fills.
            ColockMask.GetComponent<UISprite>().fillAmount -= 0.00027777778f;
            if (ColockMask.GetComponent<UISprite>().fillAmount == 0)
            {
                
                numcircles++;
                ColockMask.GetComponent<UISprite>().invert = true;
                ColockMask.GetComponent<UISprite>().fillAmount += 0.00027777778f;
            }

            if (titletime %60== 0)
            {
                Titletime.text = titletime +String.Empty;
            }
            else
            {
                // In the draining phase, whole hours show plainly. Other minutes color the tens
                // digit with orangeCode, so 75 shows 7 colored and 5 plain.
                Titletime.text = "[" + orangeCode + "]" + titletime / 10 + "[-]" + titletime % 10 + String.Empty;
            }
        }
        else
        {
            ColockMask.GetComponent<UISprite>().fillAmount += 0.00027777778f;
            // Filling phase: at 1 the parity flips and the next hour drains.
            if (ColockMask.GetComponent<UISprite>().fillAmount == 1)
            {
                numcircles++;
                ColockMask.GetComponent<UISprite>().invert = false;
                ColockMask.GetComponent<UISprite>().fillAmount -= 0.00027777778f;
            }
            // In the filling phase, 0 is plain, and whole hours and single digits are fully in
            // orangeCode. Other values color only the last digit, so 75 shows 7 plain and 5
            // colored.
            if (titletime == 0)
            {
                Titletime.text = titletime + String.Empty;
            }
            else if (titletime % 60 == 0)
            {
                Titletime.text = "[" + orangeCode + "]" + titletime + "[-]";
            }
            else if (titletime >= 10)
            {
                Titletime.text = titletime / 10 + "[" + orangeCode + "]" + titletime % 10 + "[-]";
            }
            else if (titletime > 0)
            {
                Titletime.text = "[" + orangeCode + "]" + titletime + "[-]";
            }
            
        }
        
    }

    public string TimeTranstrom(int time)
    {
        // Builds h:m:s with NGUI color tags: parts that are still zero are wrapped in grayCode,
        // and the significant part in orangeCode. The branch is chosen by Time_, not by the
        // argument. For example, with Time_ at 75 (0 h, 1 min, 15 s), the value is under 600 with
        // seconds of 10 or more, giving "[777777]00:0[ef83a2]1:15[-]".
        int hour = time / 3600;
        int minute = (time / 60)%60;
        int seconds = (time % 60)%60;
        String text_s= String.Empty+seconds;
        String text_m = String.Empty + minute;
        String text_h = String.Empty + hour;

        

        if (Time_ < 10)
        {
            return "[" + grayCode + "]0" + text_h + ":0" + text_m + ":0[-][" + orangeCode + "]"+ text_s + "[-]";
        }
        else if(Time_ < 60)
        {
            return "[" + grayCode + "]0" + text_h + ":0" + text_m + ":[-][" + orangeCode + "]"+ text_s + "[-]";
        }
        else if (Time_ < 600)
        {
            if (seconds < 10)
            {
                return "[" + grayCode + "]0" + text_h + ":0[" + orangeCode + "]" + text_m + ":0" + text_s + "[-]";
            }
            else
            {
                return "[" + grayCode + "]0" + text_h + ":0[" + orangeCode + "]" + text_m + ":" + text_s + "[-]";
            }
        }
        else if (Time_ < 3600)
        {

            if (seconds < 10)
            {
                return "[" + grayCode + "]0" + text_h + ":[" + orangeCode + "]" + text_m + ":0" + text_s + "[-]";
            }
            else
            {
                return "[" + grayCode + "]0" + text_h + ":[" + orangeCode + "]" + text_m + ":" + text_s + "[-]";
            }
        }
        else if (Time_ < 36000)
        {
            if (seconds < 10)
            {
                if (minute < 10)
                {
                    return "[" + grayCode + "]0[-][" + orangeCode + "]" + text_h + ":0" + text_m + ":0" + text_s + "[-]";
                }
                else
                {
                    return "[" + grayCode + "]0[-][" + orangeCode + "]" + text_h + ":" + text_m + ":0" + text_s + "[-]";
                }
            }
            else
            {
                if (minute < 10)
                {
                    return "[" + grayCode + "]0[-][" + orangeCode + "]" + text_h + ":0" + text_m + ":" + text_s + "[-]";
                }
                else
                {
                    return "[" + grayCode + "]0[-][" + orangeCode + "]" + text_h + ":" + text_m + ":" + text_s + "[-]";
                }
            }
        }
        else
        {
            // From ten hours on no zero padding is added, so 36,005 seconds gives "10:0:5" in
            // orangeCode.
            return "[" + orangeCode + "]" + text_h + ":" + text_m + ":" + text_s + "[-]";
        }       
    }


    public string UITimeTranstrom(int time)
    {
        // Pads to two digits, so 7 becomes "07"; values of 10 or more are unchanged.
        if (time < 10)
        {
            return "0" + time;
        }
        else
        {
            return time.ToString();
        }

    }

    //切换状态
    public void SwitchState(int today)
    {
        int days = 0;
        // Days up to today get a server request. Later days only get their date, counted forward
        // from today: with today at 3, day 4 shows tomorrow's date and day 5 the day after. Their
        // buttons are disabled.
        for (int i=1;i<=7;i++)
        {
            if (i <= today)
            {
                SendRuquest(ReturnWeekSecond(i));
            }
            else
            {
                days++;
                DateTime now = new DateTime(System.DateTime.Today.AddDays(days).Ticks);
                Weeks[i-1].transform.Find("Day").GetComponent<UILabel>().text = now.Day.ToString();
                Weeks[i - 1].transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                WeekBtns[i - 1].enabled = false;
            }
        }
    }

    //返回本周的状态
    public weekst_et ReturnWeekSecond(int dayofweek)
    {

        DateTime today = System.DateTime.Today;
        weekst_et second = new weekst_et();

        // The range runs from midnight to the next midnight of the day this.today - dayofweek days
        // back. For example, today at 5 and dayofweek 2 give Today-3 to Today-2. The local today
        // shadows the field, hence this.today. A difference outside 0 to 6 leaves both ends at 0.
        switch (this.today-dayofweek)
        {
            case 0:
                second.starttime = today.Ticks;
                second.endtime = today.AddDays(1).Ticks;
                break;
            case 1:
                second.starttime = today.AddDays(-1).Ticks;
                second.endtime = today.AddDays(-0).Ticks;
                break;
            case 2:
                second.starttime = today.AddDays(-2).Ticks;
                second.endtime = today.AddDays(-1).Ticks;
                break;
            case 3:
                second.starttime = today.AddDays(-3).Ticks;
                second.endtime = today.AddDays(-2).Ticks;
                break;
            case 4:
                second.starttime = today.AddDays(-4).Ticks;
                second.endtime = today.AddDays(-3).Ticks;
                break;
            case 5:
                second.starttime = today.AddDays(-5).Ticks;
                second.endtime = today.AddDays(-4).Ticks;
                break;
            case 6:
                second.starttime = today.AddDays(-6).Ticks;
                second.endtime = today.AddDays(-5).Ticks;
                break;

        }
        return second;
    }


    //发送周练琴时间请求
    public void SendRuquest(weekst_et wt)
    {
        Dictionary<string, object> parameters;
        parameters = new Dictionary<string, object>();
      
            parameters.Add("id", UserAccountInformation.id);
            // Ticks are converted with TimeUtil before sending. Replies arrive separately, so
            // PDSuccCallback finds the day from the returned st rather than from call order.
            parameters.Add("st", CSharpTimeToJavaTime(wt.starttime));
            parameters.Add("et", CSharpTimeToJavaTime(wt.endtime));

           
            Http.Post<PracticeDetailHttpGetModel>(string.Empty, "practice/dur.do",
                parameters,
                PDSuccCallback,
                FailCallback,
                ErrCallback);

        
    }

    public void PDSuccCallback(PracticeDetailHttpGetModel list)
    {
        DateTime time = new DateTime(JavaTimeToCSharpTime(list.st));

        // The day comes from the range start the server returns, mapped so Sunday is 7 like the
        // rest of the page.
        int dayofweek = (int)time.DayOfWeek;
        if (dayofweek == 0)
            dayofweek = 7;


        Weeks[dayofweek-1].transform.Find("Day").GetComponent<UILabel>().text = time.Day.ToString();
        // With no sessions, today is still selected and highlighted, and its button stays enabled.
        // Other empty days get their empty marker and a disabled button.
        if (list.rows.Count==0)
        {
            if (dayofweek == today)
            {
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(true);
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(3).GetComponent<UISprite>().color = new Color32((byte)81, (byte)210, (byte)190, (byte)255);
                ui_day[dayofweek - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
                ui_week[dayofweek - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);

                selectDay = today;
                JugeLine();
                WeekBtns[dayofweek - 1].enabled = true;
            }
            else
            {
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                WeekBtns[dayofweek - 1].enabled = false;
            }
        }
        else
        {
           

            List<weekst_et> Durlist = new List<weekst_et>();
            for (int i = 0; i < list.rows.Count; i++)
            {
                weekst_et shor = new weekst_et();

                shor.starttime = JavaTimeToCSharpTime(list.rows[i].startTime);
                shor.endtime = JavaTimeToCSharpTime(list.rows[i].endTime);
                Durlist.Add(shor);

            }

            if (durlist.ContainsKey(dayofweek))
            {
                // The fetched list replaces whatever the day held before.
                durlist[dayofweek] = Durlist;
            }
            else
            {
                durlist.Add(dayofweek, Durlist);
            }



            if (dayofweek == today)
            {
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(3).GetComponent<UISprite>().color = new Color32((byte)81, (byte)210, (byte)190, (byte)255);
                ui_day[dayofweek - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
                ui_week[dayofweek - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);


                
                // Shows today's first session and the Right arrow if there are more.
                ShowTodayDur(today);
                JugeLine();
            }
            else
            {
                Weeks[dayofweek - 1].transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }
            WeekBtns[dayofweek - 1].enabled = true;
        }
    }

    public void ShowTodayDur(int SwitchtToday)
    {
        selectDay = SwitchtToday;
        // An empty day leaves the time labels and arrows unchanged.
        if (durlist[SwitchtToday].Count !=0)
        {
            showdur = durlist[SwitchtToday];
            index_max = durlist[SwitchtToday].Count;
            if (index_max>1)
            {
                Right.SetActive(true) ;
            }
            DateTime start_time = new DateTime(showdur[0].starttime);
            DateTime end_time = new DateTime(showdur[0].endtime);

            starttime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(start_time.Hour), ":", UITimeTranstrom(start_time.Minute), "[-]:", UITimeTranstrom(start_time.Second));
            endtime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(end_time.Hour), ":", UITimeTranstrom(end_time.Minute), "[-]:", UITimeTranstrom(end_time.Second));
        }
    }

    //点击选择当日状态
    public void perWeekBtn(GameObject go)
    {
        // The day number is the clicked collider's position in WeekBtns plus one.
        int switchday=WeekBtns.IndexOf(go.GetComponent<BoxCollider>())+1;

        
        selectDay = switchday;
        
        showdur = durlist[switchday];

        index_max = durlist[switchday].Count;

        JugeSelectSprit(selectDay);
        JugeLine();

        // Paging restarts at the first session. Right appears only if there is a second one.
        index_ui = 0;
        Right.SetActive(false);
        Left.SetActive(false);


        if (index_max > 1)
        {
            Right.SetActive(true);
        }
        // For an empty day showdur[0] throws, and the labels fall back to zeros.
        try
        {
            DateTime start_time = new DateTime(showdur[0].starttime);
            DateTime end_time = new DateTime(showdur[0].endtime);

            starttime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(start_time.Hour), ":", UITimeTranstrom(start_time.Minute), "[-]:", UITimeTranstrom(start_time.Second));
            endtime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(end_time.Hour), ":", UITimeTranstrom(end_time.Minute), "[-]:", UITimeTranstrom(end_time.Second));
        }
        catch
        {
            starttime_ui.text = String.Concat("[40a89d]", "00:00" , "[-]:", "00");
            endtime_ui.text = String.Concat("[40a89d]", "00:00" , "[-]:", "00");
        }
        
    }

    //左右选择次序
    public void TurnLeft(GameObject go)
    {
        index_ui--;
        // Left is hidden once the first session is shown. Right always comes back, since there is
        // now a session to its right.
        if (index_ui == 0)
        {
            Left.SetActive(false);
        }
        DateTime start_time = new DateTime(showdur[index_ui].starttime);
        DateTime end_time = new DateTime(showdur[index_ui].endtime);
        starttime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(start_time.Hour), ":", UITimeTranstrom(start_time.Minute), "[-]:", UITimeTranstrom(start_time.Second));
        endtime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(end_time.Hour), ":", UITimeTranstrom(end_time.Minute), "[-]:", UITimeTranstrom(end_time.Second));

        Right.SetActive(true);
    }

    public void TurnRight(GameObject go)
    {
     
        index_ui++;

        // With 3 sessions, going from 0 to 1 leaves both arrows, and going from 1 to 2 hides
        // Right.
        if (index_ui == index_max-1)
        {
            Right.SetActive(false);
        }
        DateTime start_time = new DateTime(showdur[index_ui].starttime);
        DateTime end_time = new DateTime(showdur[index_ui].endtime);
        starttime_ui.text =  String.Concat("[40a89d]", UITimeTranstrom(start_time.Hour), ":", UITimeTranstrom(start_time.Minute), "[-]:", UITimeTranstrom(start_time.Second));
        endtime_ui.text = String.Concat("[40a89d]", UITimeTranstrom(end_time.Hour), ":", UITimeTranstrom(end_time.Minute), "[-]:", UITimeTranstrom(end_time.Second));

        Left.SetActive(true);
    }
    public IEnumerator CreateJumpChicken(float waittime)
    {


        // Copied before the first yield, while Time_ still holds the finished session's seconds.
        int _Time = Time_;

        

        // Sessions under five minutes show the first child. Longer ones show the second child with
        // the minute count, so 420 seconds shows 7. DeleteChicken removes the popup three seconds
        // later.
        if (Time_/60<5)
        {
            yield return new WaitForSeconds(waittime);
            jumpChicken = NGUITools.AddChild(GameObject.Find("YXFrame"), JumpChicken);
        jumpChicken.transform.GetChild(0).gameObject.SetActive(true);
        Invoke("DeleteChicken", 3.0f);
        }
        else
        {
            yield return new WaitForSeconds(waittime);
            jumpChicken = NGUITools.AddChild(GameObject.Find("YXFrame"), JumpChicken);
            //0分类型数据加载
            jumpChicken.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "练习了" + _Time / 60 + "分钟，";

            jumpChicken.transform.GetChild(1).gameObject.SetActive(true);
            Invoke("DeleteChicken", 3.0f);
        }
    }

    public void JugeSelectSprit(int day)
    {
        // The selected day's marker is shown and its labels turn white; every other day gets
        // dimmer label colors.
        for(int i=1;i<=SelectWeek.Length;i++)
        {
            


            if (i == day)
            {
                SelectWeek[i - 1].SetActive(true);
                ui_day[i - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
                ui_week[i - 1].color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
            }
            else
            {
                SelectWeek[i - 1].SetActive(false);
                ui_day[i - 1].color = new Color32((byte)108, (byte)107, (byte)107, (byte)255);
                ui_week[i - 1].color = new Color32((byte)184, (byte)184, (byte)184, (byte)255);
            }
        }
    }

    public void JugeLine()
    {
        // line[k] sits between day k+1 and day k+2 and is hidden when either neighbour is
        // selected. The loop runs one past the end to handle the last day. Ascending order
        // matters: step i may hide line[i-1] after step i-1 showed it. For example, selectDay 3
        // hides line[1] and line[2].
        for (int i = 0; i <= line.Length; i++)
        {
            if (i == line.Length)
            {
                if (i + 1 == selectDay)
                {
                    line[i - 1].SetActive(false);
                }
            }
            else if (i == 0)
            {
                if (i + 1 == selectDay)
                {
                    line[i].SetActive(false);
                }
                else
                {
                    line[i].SetActive(true);
                }
            }
            else if (i + 1 == selectDay)
            {
                line[i].SetActive(false);
                line[i - 1].SetActive(false);
            }
            else
            {
                line[i].SetActive(true);
            }
        }
    }

    public void LevelUpChicken()
    {

        // Added under YXFrame, so OnDestroy removes it explicitly.
        levelUp = NGUITools.AddChild(GameObject.Find("YXFrame"), LevelUp);
      
    }

    public void DeleteChicken()
    {
        if (jumpChicken !=null)
        {
            Destroy(jumpChicken);
        }

    }



    public void KeepSession()
    {
        // Only failures are handled; a successful reply is ignored.
        Http.Get<PracticeDetailHttpGetModel>(string.Empty, "keepSession.do",null,
            null,
           FailCallback,
         ErrCallback);
    }

    //java时间戳转C#时间戳
    public long JavaTimeToCSharpTime(long java_time)
    {
        System.DateTime time;
        System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        long t = startTime.Ticks;
        // TimeUtil.GetDateTime does the conversion; only its ticks are returned.
        time = TimeUtil.GetDateTime(java_time);
        return time.Ticks;
    }

    //c#转JAVA
    public long CSharpTimeToJavaTime(long cs_time)
    {
        DateTime date = new DateTime(cs_time);
        // The reverse of JavaTimeToCSharpTime, through TimeUtil.GetTimeStamp.
        return TimeUtil.GetTimeStamp(date);
    }
}
