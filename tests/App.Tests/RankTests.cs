/*
 * Seeds people and practice sessions directly into the server store, then opens the weekly rank
 * and the achievements pages and checks their rows in order. A second test runs the practice clock
 * past the first level and checks both the level row the server stores and the popup. Rows the
 * first test adds are removed in finally; the second test restores Server.Practice.Now, which
 * PracticeTests.Start points at the frame clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The weekly practice rank (RankList), the week achievements (MyAch) and the clock's level-up popup.</summary>
public class RankTests
{
    static JObject Person(long id, string name)
    {
        return new JObject { ["id"] = id, ["name"] = name, ["sex"] = 0, ["yiAge"] = "2", ["speciality"] = "小提琴", ["img"] = "person/head1.png" };
    }

    static JObject Session(long personId, long start, double hours)
    {
        // A negative hours value leaves endTime null, which marks a running session; 2 hours gives
        // start + 7,200,000 ms.
        return new JObject { ["personId"] = personId, ["startTime"] = start, ["endTime"] = hours < 0 ? null : start + (long)(hours * 3600000) };
    }

    [Fact]
    public void RankListsThisWeeksPracticeInOrderAndMyAchShowsTheUsersWeeks()
    {
        var store = Harness.Server.Store;
        // thisWeek is one hour after this week's start, and lastWeek is six days before it, so it
        // falls in the previous week.
        var monday = Server.Practice.WeekStart(Server.Practice.Ms(DateTime.Now));
        long thisWeek = monday.AddHours(1).ToUnixTimeMilliseconds();
        long lastWeek = monday.AddDays(-6).ToUnixTimeMilliseconds();
        var added = new List<JObject>();
        lock (store.Sync)
        {
            // Removes every session from this week on, for everyone, so that only the seeded
            // sessions count in the rank.
            store.Table("practices").RemoveAll(p => (long)p["startTime"] >= monday.ToUnixTimeMilliseconds());
            foreach (var p in new[] { Person(901, "王小明"), Person(902, "李小红"), Person(903, "赵小刚") }) store.Insert("persons", p);
            // 901 five hours, the user (1) four, 902 three this week; 903 only last week and a session still running
            foreach (var s in new[] { Session(901, thisWeek, 2), Session(901, thisWeek + 9000000, 3), Session(1, thisWeek, 4),
                Session(902, thisWeek, 3), Session(903, lastWeek, 6), Session(903, thisWeek, -1) })
            {
                // Keeps the rows that Insert returned, so finally removes exactly these.
                added.Add(store.Insert("practices", s));
            }
        }
        try
        {
            Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
            Harness.LogIn();
            Harness.Frames(0.5f);

            var rank = ActivityPages.Open<RankList>("Mine/RankList", null);
            // Person 903 has no finished session this week, so three rows are expected.
            Harness.Until(() => Harness.Shown<RankListItemClick>(rank.runkUIList).Count == 3, "rank rows shown");
            // Sorts the rows from top to bottom by their parent's y position.
            var rows = Harness.Shown<RankListItemClick>(rank.runkUIList).OrderBy(r => -r.transform.parent.localPosition.y).ToList();
            // Person 901 has 2 + 3 = 5 hours, the user 4 and person 902 3.
            Assert.Equal(new[] { "王小明", "测试学员", "李小红" }, rows.Select(r => r.Name.text));
            Assert.Equal(new[] { "趣学本周排名1", "趣学本周排名2", "趣学本周排名3" }, rows.Select(r => r.Rank.text));
            Assert.Equal(new[] { "Lv2", "Lv2", "Lv2" }, rows.Select(r => r.Lv.text));
            Assert.True(rows[0].TopRankFlag[0].activeSelf && !rows[0].TopRankFlag[3].activeSelf);
            // Each row's TopRankFlag index matches its rank minus one.
            Assert.True(rows[2].TopRankFlag[2].activeSelf);
            // The yiAge value "2" is shown as "2年".
            Assert.Equal("2年", rows[2].YiAge.text);

            // the user's achievements: this week's rank and the seeded week of March 2025 (its rank 1, 2 hours)
            var ach = ActivityPages.Open<MyAch>("Mine1.0/MyAch", null);
            Harness.Until(() => ach.Grid.transform.childCount == 2, "achievements shown");
            var items = Enumerable.Range(0, 2).Select(i => ach.Grid.transform.GetChild(i)).ToList();
            string Text(Transform item, string name) => item.Find(name).GetComponent<UILabel>().text;
            Assert.Equal(new[] { "第2名", "第1名" }, items.Select(i => Text(i, "Level")));
            Assert.Equal(new[] { "一周累计练习4小时", "一周累计练习2小时" }, items.Select(i => Text(i, "PracticeTime")));
            // This week's number comes from the ISO week of monday; the seeded week shows as 第10周.
            Assert.Equal(new[] { "第" + System.Globalization.ISOWeek.GetWeekOfYear(monday.DateTime) + "周", "第10周" }, items.Select(i => Text(i, "Weeks")));
            Assert.True(items[0].GetChild(0).GetChild(1).gameObject.activeSelf);
            Assert.True(items[1].GetChild(0).GetChild(0).gameObject.activeSelf);
        }
        finally
        {
            lock (store.Sync)
            {
                store.Table("practices").RemoveAll(p => added.Contains(p));
                // Removes persons 901 to 903.
                store.Table("persons").RemoveAll(p => (long)p["id"] > 900 && (long)p["id"] < 904);
            }
        }
    }

    [Fact]
    public void ClockPassingTheNextLevelReportsItAndShowsThePopupForThreeSeconds()
    {
        try
        {
            PracticeTests.Start();
            // 59 minutes practised before: level 1 is one minute of clock away
            var page = PracticeTests.Open(new Dictionary<string, object> { { "AllTime", 59 * 60 * 1000L } });
            int levels = Harness.Server.Store.Table("levels").Count;
            Assert.True(UICamera.Tap(page.StratBtn));
            Harness.Until(() => page.practice_id != 0, "clock started");
            Harness.Frames(50f);
            // After 50 seconds the popup must not have appeared yet.
            Assert.Null(page.levelUp);
            Harness.Until(() => page.levelUp != null, "level-up popup");
            // The popup appears after about one minute of clock, between 59 and 62 seconds.
            Assert.InRange(page.Time_, 59, 62);
            // Exactly one new level row is stored: level 1 for person 1.
            var level = Harness.Server.Store.Table("levels").Skip(levels).Single();
            Assert.Equal(1L, (long)level["personId"]);
            Assert.Equal(1, (int)level["level"]);
            // The popup is parented to the YXFrame object, not to the page.
            Assert.Same(GameObject.Find("YXFrame").transform, page.levelUp.transform.parent);
            Harness.Frames(3.2f);
            // Unity's == reports a destroyed object as null, which a reference check like
            // Assert.Null would not see.
            Assert.True(page.levelUp == null);
            // the next level (2) is two more hours away: nothing more within the session's next minutes
            Harness.Frames(120f);
            // Two further minutes of practice add no second level row.
            Assert.Equal(levels + 1, Harness.Server.Store.Table("levels").Count);
        }
        finally
        {
            // Restores the server clock to real time, which PracticeTests.Start had made follow
            // the frame clock.
            Server.Practice.Now = () => DateTime.Now;
        }
    }
}
