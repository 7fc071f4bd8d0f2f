/*
 * Drives the running app through activity 3's contest pages against the test server, tapping
 * controls and checking both the rows on screen and the server's stored tables. Each test restarts
 * the app through Open, removes rows the test user left in earlier runs, opens the activity
 * detail, and reaches a page by tapping into it and waiting for its request. A count of served
 * requests taken before an action lets a check look only at requests made after it. The paging
 * tests add works with a shared title prefix and remove them in finally, so the seeded set is back
 * for the other tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityPages;
using static Harness;

/// <summary>The contest's vote list (counts, one vote, name search) and the activity's comments.</summary>
public class ContestTests
{
    /// <summary>The titles of the works a list shows.</summary>
    static string[] Titles(UIList list)
    {
        // Rows that are inactive in the hierarchy are left out, so only the works now visible are
        // counted, in hierarchy order.
        return list.GetComponentsInChildren<UILabel>().Where(l => l.name == "LabelTitle" && l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
    }

    static StartScene Open()
    {
        // Starts the app the same way the activity tests do.
        return ActivityTests.Open();
    }

    static List<VotePageItem> Rows(VotePage page)
    {
        // Only active rows are returned, in the list's child order, which the tests treat as the
        // on-screen ranking order.
        return Shown<VotePageItem>(page.GetComponentInChildren<VoteUIList>());
    }

    [Fact]
    public void VoteListShowsCountsOneVoteRaisesItsCountAndSearchNarrows()
    {
        Open();
        // Votes cast by person 1 in an earlier run would already use up today's vote and leave
        // every button disabled, so they are removed before the page opens.
        Harness.Server.Store.Table("votes").RemoveAll(v => (long?)v["personId"] == 1);
        var detail = ActivityTests.OpenDetail(3);
        var page = Reach<VotePage>(() => Assert.True(UICamera.Tap(detail.Vote)), "activity/vote/list.do");
        var rows = Rows(page);
        // The rows come ordered by vote count, highest first, and the rank labels follow that
        // order from 1 to 4.
        Assert.Equal(new[] { "王小明", "李小红", "张小华", "测试学员" }, rows.Select(r => r.lab_name.text));
        Assert.Equal(new[] { "票数：5", "票数：3", "票数：1", "票数：0" }, rows.Select(r => r.lab_voteNum.text));
        Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r.lab_ranking.text));
        // No vote has been cast today, so every row's vote button still takes taps.
        Assert.All(rows, r => Assert.True(r.btn_vote.GetComponent<BoxCollider>().enabled));
        // the user is an entrant too: his own votes and rank at the bottom
        var mine = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<VoteBottom>();
        // The test user has no votes, which puts him last of the four entrants.
        Assert.Equal("0票", mine.Label_num.text);
        Assert.Equal("4名", mine.Label_rank.text);

        // Only requests served after this count are looked at by the Served check below.
        int served = Harness.Served().Count;
        // The second row is the entrant with 3 votes.
        Assert.True(UICamera.Tap(rows[1].btn_vote));
        Shows("投票成功");
        // The list is fetched again after the vote.
        Served("activity/vote/list.do", served);
        // In the store, player 2's votes go from 3 to 4.
        Assert.Equal(4, Harness.Server.Store.Table("votes").Count(v => (long?)v["playerId"] == 2));
        // The rows are read again because the list was rebuilt from the new reply.
        rows = Rows(page);
        Assert.Equal("票数：4", rows.Single(r => r.lab_name.text == "李小红").lab_voteNum.text);
        // one vote a day: every button is off now, and the server refuses another
        Assert.All(rows, r => Assert.False(r.btn_vote.GetComponent<BoxCollider>().enabled));
        // The request is posted straight through Http, past the disabled buttons, to show that the
        // server refuses too. The callback on success sets "ok" and the failure callback sets the
        // server's message, so null means there is no answer yet.
        string refused = null;
        Http.Post<ResultModel>("", "activity/vote.do", new Dictionary<string, object> { { "activityId", 3 }, { "playerId", 1 } },
            r => refused = "ok", null, msg => refused = msg);
        // The reply only arrives while frames are stepped, so the test waits with Until.
        Harness.Until(() => refused != null, "second vote answered");
        Assert.Equal("今天已经投过票了，明天再来吧", refused);
        // The refused vote stored nothing, so player 1 keeps his 5 votes.
        Assert.Equal(5, Harness.Server.Store.Table("votes").Count(v => (long?)v["playerId"] == 1));

        // search by name (the search box's button)
        var search = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopInputSearchMenu>();
        served = Harness.Served().Count;
        // The value is written into the UIInput that is the parent of KeyWord, and SetSearchClick
        // then acts as the search button's tap.
        search.KeyWord.transform.parent.GetComponent<UIInput>().value = "小";
        search.SetSearchClick();
        Served("activity/vote/list.do", served);
        // Three names contain the keyword; the test user's name does not, so his row drops out.
        Assert.Equal(new[] { "王小明", "李小红", "张小华" }, Rows(page).Select(r => r.lab_name.text));
        search.KeyWord.transform.parent.GetComponent<UIInput>().value = "小红";
        search.SetSearchClick();
        // The same baseline is used, now expecting two list requests, one for each search.
        Served("activity/vote/list.do", served, 2);
        Assert.Equal(new[] { "李小红" }, Rows(page).Select(r => r.lab_name.text));
    }

    [Fact]
    public void PostedCommentIsStoredAndShownFirstAndAnEmptyOneIsNotSent()
    {
        Open();
        // A comment the test user left in an earlier run would lock the input at once, so it is
        // removed first.
        Harness.Server.Store.Table("activityComments").RemoveAll(c => (long?)c["personId"] == 1);
        var detail = ActivityTests.OpenDetail(3);
        var page = Reach<Activity_Pinlun>(() => UICamera.Tap(detail.transform.Find("comment").gameObject), "comment/activity.do");
        var list = page.listContainer.GetComponent<UIList>();
        string Content(PinLunLabelContentClick row) => row.GetComponent<UILabel>().text;
        // The two seeded comments are shown before anything is posted.
        Assert.Equal(new[] { "期待更多作品。", "孩子们画得真好！" }, Shown<PinLunLabelContentClick>(list).Select(Content));
        var bar = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<BottomSendMessageCtrl>();
        // The user has not commented yet, so the active send button is showing.
        Assert.True(bar.sendButton.activeSelf);

        int served = Harness.Served().Count;
        Assert.True(UICamera.Tap(bar.sendButton));
        // An empty input shows a message instead of sending.
        Shows("评论信息为空");
        Harness.Frames(0.5f);
        // After half a second of frames, no request has been served since the baseline.
        Assert.Empty(Harness.Served().Skip(served));

        // The text is set on the input directly instead of being typed.
        bar.inputLabel.value = "画得真棒";
        Assert.True(UICamera.Tap(bar.sendButton));
        Shows("评论成功");
        Served("comment/activity.do", served);
        // Single holds because the user's earlier comments were removed, so the new one is his
        // only one.
        var stored = Harness.Server.Store.Table("activityComments").Single(c => (long?)c["personId"] == 1);
        Assert.Equal("画得真棒", (string)stored["content"]);
        // The store keeps the activity id as a long, so it is compared with 3L.
        Assert.Equal(3L, (long)stored["activityId"]);
        var shown = Shown<PinLunLabelContentClick>(list);
        // The new comment comes first, ahead of the older ones.
        Assert.Equal(new[] { "画得真棒", "期待更多作品。", "孩子们画得真好！" }, shown.Select(Content));
        // The floor label also carries the time, so only its start is checked. The two earlier
        // comments make the new one floor 3.
        Assert.StartsWith("第3楼", shown[0].transform.parent.Find("LabelFloorAndTime").GetComponent<UILabel>().text);
        Assert.Equal("测试学员", shown[0].transform.parent.Find("LabelName").GetComponent<UILabel>().text);
        // one comment each: the input is locked now
        Assert.False(bar.sendButton.activeSelf);
        Assert.True(bar.sendButtonBlue.activeSelf);
        Assert.Equal("您已评论", bar.inputLabel.defaultText);
        // the new first row's photo opens its writer's space
        Assert.True(UICamera.Tap(shown[0].Photo));
        // Current may return null until the space page is open, hence the null-conditional read.
        Harness.Until(() => Current<MySpace>()?.name.text == "测试学员", "writer's space shown");
    }

    [Fact]
    public void WorksPageByTypeSortedAndSearchedByUser()
    {
        Open();
        // Works that the test user uploaded in an earlier run would change the titles shown, so
        // they are removed.
        Harness.Server.Store.Table("works").RemoveAll(w => (long?)w["personId"] == 1);
        var detail = ActivityTests.OpenDetail(3);
        var page = Reach<Activity_ZuopinPage>(() => UICamera.Tap(detail.transform.Find("works").gameObject), "activity/player/work/list.do");
        var list = page.listContainer.GetComponent<UIList>();
        // pictures, newest first
        Assert.Equal(new[] { "春天", "我的家" }, Titles(list));
        // sorted by views
        var drop = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<DropdownListControl>();
        // Upload date is the default sort.
        Assert.Equal("上传日期", drop.selectedText.text);
        Assert.True(UICamera.Tap(drop.selectedText.gameObject));
        // The option is found by its label text, and the tap goes to the label's parent object,
        // the dropdown item itself.
        Assert.True(UICamera.Tap(drop.listItemContainer.GetComponentsInChildren<UILabel>().First(l => l.text == "浏览次数").transform.parent.gameObject));
        // Settle waits for the re-sorted list's request to be answered and its rows to be drawn.
        Settle();
        Assert.Equal(new[] { "我的家", "春天" }, Titles(list));
        // one user's works
        var search = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopInputSearchMenu>();
        search.KeyWord.transform.parent.GetComponent<UIInput>().value = "李小红";
        search.SetSearchClick();
        Settle();
        // Searching by an entrant's name leaves only that entrant's picture.
        Assert.Equal(new[] { "春天" }, Titles(list));
        // the text tab
        var tabs = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopTabControlScript>();
        Assert.True(UICamera.Tap(tabs.tabs[2]));
        Settle();
        // The text tab lists only the one text work.
        Assert.Equal(new[] { "画画的故事" }, Titles(list));
    }

    // The works page of activity 3, with count more works of its entrant stored first
    static Activity_ZuopinPage OpenWorks(int count)
    {
        // The works are inserted while the store's Sync lock is held, as the other store writes in
        // these tests are.
        var store = Harness.Server.Store;
        lock (store.Sync)
            for (int i = 0; i < count; i++)
                store.Insert("works", new Newtonsoft.Json.Linq.JObject { ["activityId"] = 3, ["playerId"] = 1, ["type"] = 0, ["title"] = "翻页作品" + i, ["click"] = 0, ["uploadTime"] = 1700000000000 + i, ["name"] = "王小明" });
        var detail = ActivityTests.OpenDetail(3);
        return Reach<Activity_ZuopinPage>(() => UICamera.Tap(detail.transform.Find("works").gameObject), "activity/player/work/list.do");
    }

    static void RemoveWorks()
    {
        // The ?? "" keeps StartsWith from running on a work that has no title.
        lock (Harness.Server.Store.Sync) Harness.Server.Store.Table("works").RemoveAll(w => ((string)w["title"] ?? "").StartsWith("翻页作品"));
    }

    [Fact]
    public void WorksScrolledWhileTheNextPageLoadsAskForItOnce()
    {
        Open();
        try
        {
            // 130 extra works give the list more pages than the second one.
            var page = OpenWorks(130);
            // The drag area is a sibling of the list container under the same parent.
            var drag = page.listContainer.transform.parent.Find("Drag").gameObject;
            int served = Harness.Served().Count;
            // many drags before the reply: page 2 is asked for once, not page 3 behind it
            for (int i = 0; i < 50; i++) UICamera.Drag(drag, new Vector2(0, 100), 2);
            Settle();
            // This xUnit overload passes when exactly one served line equals the expected one,
            // whatever else was served.
            Assert.Single(Harness.Served().Skip(served), "POST activity/player/work/list.do -> ok");
        }
        finally
        {
            RemoveWorks();
        }
    }

    [Fact]
    public void WorksPageThatFailedIsNotCountedAsLoaded()
    {
        Open();
        // The real handler is kept so the finally block can put it back.
        var works = Harness.Action("activity/player/work/list.do");
        // page 2 fails (the server answers an error)
        Harness.Server.Api.On("activity/player/work/list.do", r => r.Int("page") == 2 ? throw new Server.ApiError("服务器繁忙") : works(r));
        try
        {
            var page = OpenWorks(70);
            var drag = page.listContainer.transform.parent.Find("Drag").gameObject;
            // Drags at most 50 times and stops as soon as the server log has a line with that
            // prefix.
            for (int i = 0; i < 50 && !Harness.Served().Any(l => l.StartsWith("POST activity/player/work/list.do -> 2")); i++) UICamera.Drag(drag, new Vector2(0, 100), 2);
            Shows("服务器繁忙");
            // 60 of 72 works loaded: the list is not at its end, the next scroll asks for page 2 again
            Assert.False(page.isEnd());
        }
        finally
        {
            // Restoring the handler and removing the added works keeps the failure and the extra
            // works out of later tests.
            Harness.Server.Api.On("activity/player/work/list.do", works);
            RemoveWorks();
        }
    }

    [Fact]
    public void EntrantsSearchedByNameOpenAnEntrantsDetailWithWorksAndAVote()
    {
        Open();
        // The test user's earlier votes are removed so the entrant detail's vote button starts
        // enabled.
        Harness.Server.Store.Table("votes").RemoveAll(v => (long?)v["personId"] == 1);
        var detail = ActivityTests.OpenDetail(3);
        var page = Reach<ParticipantUser>(() => UICamera.Tap(detail.transform.Find("joinUser").gameObject), "activity/player/list.do");
        // A local function, because the list is rebuilt after each search and the rows have to be
        // read again.
        List<ParticipantUserItemClick> Entrants() => Shown<ParticipantUserItemClick>(page.participantUserUIList);
        Assert.Equal(new[] { "王小明", "李小红", "张小华", "测试学员" }, Entrants().Select(e => e.UserName.text));
        // The second entrant has reached round 1.
        Assert.Equal("入围第1轮", Entrants()[1].Detail.text);
        var search = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopInputSearchMenu>();
        int served = Harness.Served().Count;
        search.KeyWord.transform.parent.GetComponent<UIInput>().value = "小红";
        search.SetSearchClick();
        Served("activity/player/list.do", served);
        // Assert.Single also returns the only entrant left after the search.
        var entrant = Assert.Single(Entrants());
        Assert.Equal("李小红", entrant.UserName.text);

        // the photo opens the entrant's detail: profile, works in tabs, one vote
        served = Harness.Served().Count;
        // Opening the detail asks for both the entrant's profile and the entrant's works, and
        // Reach waits for both.
        var x = Reach<Activity_XuanshouXiangqinPage>(() => Assert.True(UICamera.Tap(entrant.Photo.gameObject)),
            "activity/player.do", "activity/player/work/list.do");
        Assert.Equal(new[] { "李小红", "入围第1轮", "得票数：3", "性别：女" }, x.initLabels.Take(4).Select(l => l.text));
        var list = x.listContainer.GetComponent<UIList>();
        // The first view shows the entrant's text work; tab 0 switches to the picture.
        Assert.Equal(new[] { "画画的故事" }, Titles(list));
        Assert.True(UICamera.Tap(x.tabControls[0]));
        Settle();
        Assert.Equal(new[] { "春天" }, Titles(list));
        // The vote button sits in the page root's bottom bar and is found by its collider's name.
        var vote = x.GetComponentInParent<YXPageRoot>().YXBottombar.GetComponentsInChildren<BoxCollider>().Single(c => c.name == "Vote").gameObject;
        Assert.Equal("我要投票", vote.GetComponentInChildren<UILabel>().text);
        Assert.True(UICamera.Tap(vote));
        Shows("投票成功");
        Settle();
        // Player 2's votes go from 3 to 4 on the server.
        Assert.Equal(4, Harness.Server.Store.Table("votes").Count(v => (long?)v["playerId"] == 2));
        // After the vote, the button stops taking taps.
        Assert.False(vote.GetComponent<BoxCollider>().enabled);
    }
}
