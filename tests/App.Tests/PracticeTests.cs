using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The practice clock (PracticeColock, "StudyHepler/StudyHelper"), and the calendar (TCalendar).
/// The server's clock follows the app's frame clock here, so frames stepped are time practised on both sides.
/// </summary>
public class PracticeTests
{
    /// <summary>Starts the app logged in with the clock page ready and the server clock following the frame clock.</summary>
    public static void Start()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var start = DateTime.Now;
        float at = Time.realtimeSinceStartup;
        Server.Practice.Now = () => start.AddSeconds(Time.realtimeSinceStartup - at);
        Harness.LogIn();
        long weekAgo = Server.Practice.Ms(start.AddDays(-8));
        lock (Harness.Server.Store.Sync)
        {
            Harness.Server.Store.Table("practices").RemoveAll(p => (long)p["personId"] == 1 && (long)p["startTime"] > weekAgo);
        }
    }

    /// <summary>Opens the clock page as the bottom menu does (or with data) and waits for the week strip's days.</summary>
    public static PracticeColock Open(Dictionary<string, object> data = null)
    {
        Harness.Frames(0.5f);
        int from = Harness.Served().Count;
        PageJump.ToPage("StudyHepler/StudyHelper", data);
        PracticeColock page = null;
        Harness.Until(() => (page = ActivityPages.Current<PracticeColock>()) != null && page.today > 0, "clock page open");
        ActivityPages.Served("practice/dur.do", from, page.today);
        Harness.Until(() => page.Weeks.All(w => w.transform.Find("Day").GetComponent<UILabel>().text != ""), "week strip's days shown");
        return page;
    }

    /// <summary>How the strip shows a time of day: "[40a89d]HH:mm[-]:ss" in the phone's zone.</summary>
    static string Shown(long ms)
    {
        var t = DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
        return "[40a89d]" + t.ToString("HH:mm") + "[-]:" + t.ToString("ss");
    }

    static List<JObject> Sessions()
    {
        lock (Harness.Server.Store.Sync)
        {
            return Harness.Server.Store.Table("practices").Where(p => (long)p["personId"] == 1 && p["endTime"].Type != JTokenType.Null
                && (long)p["startTime"] > Server.Practice.Ms(DateTime.Now.AddDays(-1))).OrderBy(p => (long)p["id"]).ToList();
        }
    }

    /// <summary>Starts the clock and waits until it runs (the server answered).</summary>
    static void StartClock(PracticeColock page)
    {
        long before = page.practice_id;
        Assert.True(UICamera.Tap(page.StratBtn));
        Harness.Until(() => page.practice_id != before, "clock started");
    }

    /// <summary>Stops the clock and waits until the strip took the session the server answered.</summary>
    static void StopClock(PracticeColock page)
    {
        int sessions = page.durlist[page.today].Count;
        Assert.True(UICamera.Tap(page.EndBtn));
        Harness.Until(() => page.durlist[page.today].Count == sessions + 1, "clock stopped");
    }

    [Fact]
    public void SessionsAreStoredWithTheirLengthAndShownInTodaysStrip()
    {
        try
        {
            Start();
            var page = Open();
            int today = page.today;
            var cell = page.Weeks[today - 1].transform;
            Assert.Equal(DateTime.Today.Day.ToString(), cell.Find("Day").GetComponent<UILabel>().text);
            Assert.True(cell.GetChild(0).Find("Today").gameObject.activeSelf);

            // the stop button pressed before the clock has started: nothing is sent, the clock starts and runs
            int from = Harness.Served().Count;
            Assert.True(UICamera.Tap(page.StratBtn));
            Assert.True(UICamera.Tap(page.EndBtn));
            Harness.Until(() => page.practice_id != 0, "clock started");
            Harness.Frames(120f);
            Assert.DoesNotContain("POST practice/end.do -> ok", Harness.Served().Skip(from));
            Assert.True(page.EndBtn.activeSelf);
            Assert.InRange(page.Time_, 118, 121);

            // stopped: the server holds one session of the two minutes
            StopClock(page);
            var first = Assert.Single(Sessions());
            Assert.InRange((long)first["endTime"] - (long)first["startTime"], 120000, 121500);
            Assert.Equal(Shown((long)first["startTime"]), page.starttime_ui.text);
            Assert.Equal(Shown((long)first["endTime"]), page.endtime_ui.text);
            Assert.False(page.Left.activeSelf);
            Assert.True(page.StratBtn.activeSelf && !page.EndBtn.activeSelf);

            // a second session: the strip moves onto it, and the arrow leads back to the first
            StartClock(page);
            Harness.Frames(60f);
            StopClock(page);
            var sessions = Sessions();
            Assert.Equal(2, sessions.Count);
            Assert.InRange((long)sessions[1]["endTime"] - (long)sessions[1]["startTime"], 60000, 61500);
            Assert.Equal(Shown((long)sessions[1]["startTime"]), page.starttime_ui.text);
            Assert.True(page.Left.activeSelf);
            UICamera.Tap(page.Left);
            Assert.Equal(Shown((long)first["startTime"]), page.starttime_ui.text);

            // the day as the server keeps it: opened again, today holds both sessions, the first shown
            var again = Open();
            Assert.Equal(2, again.durlist[today].Count);
            Assert.Equal(Shown((long)first["startTime"]), again.starttime_ui.text);
            Assert.Equal(Shown((long)first["endTime"]), again.endtime_ui.text);
            Assert.True(again.Right.activeSelf);
            Assert.True(again.Weeks[today - 1].transform.GetChild(0).Find("Today").gameObject.activeSelf);
        }
        finally
        {
            Server.Practice.Now = () => DateTime.Now;
        }
    }

    [Fact]
    public void AStartAnsweredWithoutASessionLeavesTheClockReadyToStartAgain()
    {
        try
        {
            Start();
            var page = Open();
            Harness.Server.Api.On("practice/start.do", r => null);
            Assert.True(UICamera.Tap(page.StratBtn));
            Harness.Until(() => Harness.Messages().Contains("请链接网络!"), "failure shown");
            Assert.True(page.StratBtn.activeSelf && !page.EndBtn.activeSelf);

            Server.Practice.Map(Harness.Server.Api);
            StartClock(page);
            Harness.Frames(10f);
            StopClock(page);
            Assert.Single(Sessions());
        }
        finally
        {
            Server.Practice.Map(Harness.Server.Api);
            Server.Practice.Now = () => DateTime.Now;
        }
    }

    [Fact]
    public void TheFirstHourReachedInASecondSessionIsLevelOne()
    {
        try
        {
            Start();
            var page = Open();
            int levels;
            lock (Harness.Server.Store.Sync) levels = Harness.Server.Store.Table("levels").Count;

            // 40 minutes, then 21 more: the hour is crossed in the second session and counts the first
            StartClock(page);
            Harness.Frames(2400f);
            StopClock(page);
            StartClock(page);
            Harness.Frames(1260f);
            Harness.Settle();
            lock (Harness.Server.Store.Sync)
            {
                Assert.Equal(new[] { 1 }, Harness.Server.Store.Table("levels").Skip(levels).Select(l => (int)l["level"]));
            }
        }
        finally
        {
            Server.Practice.Now = () => DateTime.Now;
        }
    }

    [Fact]
    public void CalendarShowsTheMonthAndTheLunarDayOfTheTappedDay()
    {
        Harness.Restart();
        GameObject cellPrefab;
        using (EngineLoop.BuildingAssets())
        {
            cellPrefab = new GameObject("Day", typeof(UIWidget), typeof(BoxCollider), typeof(TDayItem));
            cellPrefab.GetComponent<TDayItem>().dayLabel = Harness.Label(cellPrefab, "Label");
            cellPrefab.GetComponent<TDayItem>().selected = Harness.Child(cellPrefab, "Selected");
        }
        var go = new GameObject("Calendar");
        var calendar = go.AddComponent<TCalendar>();
        calendar.YearAndMonth = Harness.Label(go, "YearAndMonth");
        calendar.FormatDate = Harness.Label(go, "FormatDate");
        calendar.Days = Harness.Child(go, "Days");
        calendar.DayItemPrefab = cellPrefab;

        calendar.CreateCalendar(new DateTime(2024, 2, 15));
        Assert.Equal("2024-2", calendar.YearAndMonth.text);
        var cells = calendar.itemCache.Select(c => c.GetComponent<TDayItem>()).ToList();
        Assert.Equal(42, cells.Count);
        // 1 February 2024 was a Thursday: Sunday-first columns put it in cell 4, after 28-31 January
        Assert.Equal(new[] { "28", "29", "30", "31", "1" }, cells.Take(5).Select(c => c.dayLabel.text));
        Assert.Equal("29", cells[32].dayLabel.text);

        // 10 February 2024 was the Spring Festival, the first day of the first lunar month
        Assert.True(UICamera.Tap(cells[13].gameObject));
        Assert.Equal("2024年02月10日 星期六 农历正月初一", calendar.FormatDate.text);
        Assert.True(cells[13].selected.activeSelf);
        Assert.True(UICamera.Tap(cells[32].gameObject));
        Assert.Equal("2024年02月29日 星期四 农历正月二十", calendar.FormatDate.text);
        Assert.False(cells[13].selected.activeSelf);
    }
}
