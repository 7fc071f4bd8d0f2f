/*
 * Tests of the my-lists pages, run against the harness server's store. Each test first finds or
 * creates one phone account, clears that person's joined, collected and written rows, and logs the
 * account in. It then builds state in one of two ways: by tapping through detail, sign-up and
 * organisation pages, or by inserting rows straight into the store. After each page jump or tap,
 * frames are stepped until the served log shows the expected POST action answered ok, counting
 * only lines logged after the step began. List contents are read back as the texts of shown labels
 * that have a given object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>My joined and collected activities (My_activity) and organisations (My_Org_Tiyan_Kechen_Page), my reviews (MyComment).</summary>
public class MyListTests
{
    /// <summary>
    /// Every test here reuses this one account. Open clears its rows first, so tests can run in any
    /// order against a store that outlives them.
    /// </summary>
    const string Phone = "13900001401";

    /// <summary>The app logged in as a person who has joined, collected and written nothing yet.</summary>
    static long Open()
    {
        // Starts the app without logging in, because the account below may not exist yet on a
        // first run.
        ActivityTests.Open(logIn: false);

        var store = Harness.Server.Store;
        long me;
        // All reads and writes to the store in this block are made under store.Sync.
        lock (store.Sync)
        {
            var account = store.Find("accounts", "accountNo", Phone);
            // On a first run the person and the account are created. Later runs find the account
            // by its number and reuse its personId.
            if (account == null)
            {
                var person = store.Insert("persons", new JObject { ["name"] = "列表学员", ["sex"] = 0, ["contact"] = Phone, ["fansCount"] = 0, ["attentionCount"] = 0 });
                account = store.Insert("accounts", new JObject { ["accountNo"] = Phone, ["password"] = "123456", ["personId"] = person["id"] });
            }
            me = (long)account["personId"];
            // Clears this person's rows from each table the lists read, whatever an earlier test
            // or run left. A row with no personId casts to null, never equals me, and is kept.
            foreach (var table in new[] { "collects", "players", "orgRegistrations", "comments", "activityComments" })
            {
                store.Table(table).RemoveAll(row => (long?)row["personId"] == me);
            }
        }
        Harness.LogIn(Phone, "123456");
        // what the sign-up form fills in from the user's profile
        UserAccountInformation.contact = Phone;
        UserAccountInformation.sex = 0;
        // Unix milliseconds computed at UTC midnight, so the value does not depend on the
        // machine's time zone.
        UserAccountInformation.birth = new DateTimeOffset(2012, 5, 1, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
        // The personId is returned so tests can insert rows for this person directly.
        return me;
    }

    /// <summary>
    /// The first T under the current page's root, or null. It reflects whichever page is current at
    /// the moment of the call.
    /// </summary>
    static T Current<T>() where T : Component
    {
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    /// <summary>Opens a page as the app does and steps until the actions it asks for are answered.</summary>
    static T OpenPage<T>(string path, Dictionary<string, object> data, params string[] actions) where T : Component
    {
        // Frames are stepped first so any earlier transition has finished before the jump.
        Harness.Frames(0.5f);
        // The served count is taken before the jump, so Until only looks at lines logged after it.
        // An identical answer from an earlier step cannot satisfy the wait.
        int served = Harness.Served().Count;
        PageJump.ToPage(path, data);
        // Every listed action must appear as an ok answer after the mark, in any order. A page
        // that asks for several lists is only returned once all of them are in.
        Harness.Until(() => actions.All(a => Harness.Served().Skip(served).Contains("POST " + a + " -> ok")), path + " loaded");
        Harness.Settle();
        return Current<T>();
    }

    static void TapAndWait(GameObject go, string action)
    {
        int served = Harness.Served().Count;
        // Fails at once if the tap did not land on the object, instead of waiting for an answer
        // that would never come.
        Assert.True(UICamera.Tap(go));
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST " + action + " -> ok"), action);
        Harness.Settle();
    }

    static List<string> Rows(UIList list, string label)
    {
        // Texts of the shown objects whose name is exactly label, in Harness.Shown's order. Other
        // children, such as pictures and buttons, are skipped.
        return Harness.Shown<Transform>(list).Where(t => t.name == label).Select(t => t.GetComponent<UILabel>().text).ToList();
    }

    static bool ShowsEmpty(UIList list)
    {
        // Cast<Transform> enumerates direct children only, so only an Empty-named child one level
        // below the list counts.
        return list.transform.Cast<Transform>().Any(t => t.name.StartsWith("Empty") && t.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Joined activity 4 has no picture on the host, while collected activity 1 keeps its picture.
    /// The two tab taps happen back to back with no frames between them.
    /// </summary>
    [Fact]
    public void APictureStillArrivingWhenTheTabChangesBackStaysOffTheOtherTabsRow()
    {
        long me = Open();
        var store = Harness.Server.Store;
        byte[] joinedPicture;
        lock (store.Sync)
        {
            store.Insert("players", new JObject { ["personId"] = me, ["activityId"] = 4L });
            store.Insert("collects", new JObject { ["personId"] = me, ["type"] = 1, ["relationId"] = 1L });
            // the joined activity's picture is not on the picture host
            joinedPicture = store.Pictures["activity/a4.png"];
            store.Pictures.Remove("activity/a4.png");
        }
        try
        {
            var activities = OpenPage<My_activity>("My_activity", null, "my/v2/joinAct.do", "my/v2/colAct.do");
            var activityList = activities.listContainer.GetComponent<ActiviyUIList>();
            Assert.True(UICamera.Tap(Current<MyTopTabControl>().topButtons[1]));
            Assert.True(UICamera.Tap(Current<MyTopTabControl>().topButtons[0]));
            Harness.Frames(0.5f);
            Assert.Equal(new[] { "北京少儿合唱节" }, Rows(activityList, "ActivityName"));
            // Every shown texture is still empty. The joined activity's picture never loaded, and
            // the collected row's picture must not appear here.
            Assert.All(Harness.Shown<UITexture>(activityList), t => Assert.Null(t.mainTexture));
        }
        finally
        {
            // Runs even when an assert fails, because the store outlives the test.
            lock (store.Sync) store.Pictures["activity/a4.png"] = joinedPicture;
        }
    }

    [Fact]
    public void CollectedAndJoinedActivitiesAndCollectedOrganisationAreListedAndMyReviewDeletes()
    {
        long me = Open();

        // collect activity 1 with its detail page's star
        ActivityTests.OpenDetail(1);
        var star = Current<CollectionTopBar>();
        // The ok answer to collectsadd.do means the collect is stored before the page is left.
        TapAndWait(star.gameObject, "collects/collectsadd.do");
        YXFrame.Instanse().Back();

        // join activity 4 through its sign-up page (the form filled from the profile)
        SignUpTests.OpenSignUp(4);
        TapAndWait(Current<ActivitySignUpBottom>().signBtn, "activity/reg.do");
        Harness.Frames(1f);

        // collect organisation 2 with the organisation page's collect button
        Harness.Frames(0.5f);
        // The organisation page asks collects/collects.do for its collect state on opening.
        // Waiting for that answer makes the button show the current state before it is tapped.
        int asked = Harness.Served().Count;
        PageJump.ToPage("Org/OrgDetail2.0/OrgDetail2.0", new Dictionary<string, object> { { "id", 2L } });
        Harness.Until(() => Harness.Served().Skip(asked).Contains("POST collects/collects.do -> ok"), "collect state");
        Harness.Settle();
        TapAndWait(Current<TopBtnCollection>().gameObject, "collects/collectsadd.do");

        // my activities: the joined tab, then the collected tab
        var activities = OpenPage<My_activity>("My_activity", null, "my/v2/joinAct.do", "my/v2/colAct.do");
        var activityList = activities.listContainer.GetComponent<ActiviyUIList>();
        // The joined tab is shown first, listing activity 4. The collected tab lists activity 1.
        Assert.Equal(new[] { "北京少儿合唱节" }, Rows(activityList, "ActivityName"));
        // Button 1 is the collected tab and button 0 the joined tab. The same list object is
        // refilled on each switch, so it is read again after every tap.
        Assert.True(UICamera.Tap(Current<MyTopTabControl>().topButtons[1]));
        Harness.Frames(0.3f);
        Assert.Equal(new[] { "少儿钢琴演奏大赛" }, Rows(activityList, "ActivityName"));
        Assert.True(UICamera.Tap(Current<MyTopTabControl>().topButtons[0]));
        Harness.Frames(0.3f);
        Assert.Equal(new[] { "北京少儿合唱节" }, Rows(activityList, "ActivityName"));
        YXFrame.Instanse().Back();

        // my organisations: nothing joined (the list's empty state), the collected one on the collected tab
        var orgs = OpenPage<My_Org_Tiyan_Kechen_Page>("My_Org_Tiyan_KechenPage", new Dictionary<string, object>
        {
            { "id", me }, { "pageType", My_Org_Tiyan_Kechen_Page_PageTypeEnum.Org }, { "from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Mine },
        }, "my/joinOrg.do");
        var orgList = orgs.listContainer.GetComponent<SearchResultUIList>();
        Assert.Empty(Rows(orgList, "LabelOrgName"));
        // Nothing is joined, so there are no name rows and the Empty child is active.
        Assert.True(ShowsEmpty(orgList));
        // colOrg.do is only asked when the collected tab is tapped, so that tap waits for its
        // answer.
        TapAndWait(Current<MyTopTabControl>().topButtons[1], "my/colOrg.do");
        Assert.Equal(new[] { "艺苑舞蹈中心" }, Rows(orgList, "LabelOrgName"));
        Assert.False(ShowsEmpty(orgList));
        YXFrame.Instanse().Back();

        // my reviews: an organisation review and an activity comment; deleting the review
        var store = Harness.Server.Store;
        long review;
        lock (store.Sync)
        {
            // The insert returns the stored row with its new id. A cost of 3 is later read back as
            // the value-for-money rating's currIndex.
            review = (long)store.Insert("comments", new JObject
            {
                ["organizationId"] = 2L, ["personId"] = me, ["content"] = "老师很耐心", ["orgEnv"] = 5, ["service"] = 4, ["quality"] = 5, ["cost"] = 3,
                ["commentTime"] = 1767312000000L, ["status"] = 0,
            })["id"];
            store.Insert("activityComments", new JObject
            {
                ["activityId"] = 1L, ["personId"] = me, ["name"] = "列表学员", ["content"] = "期待比赛", ["time"] = 1767312000000L, ["status"] = 0,
            });
        }
        var comments = OpenPage<MyComment>("Mine/MyComment", null, "comment/my.do");
        // Counts comment/my.do answers over the whole log until there are at least two, so the
        // second list's fetch is in too.
        Harness.Until(() => Harness.Served().Count(l => l == "POST comment/my.do -> ok") >= 2, "both reviews lists");
        Harness.Settle();
        var mine = Harness.Shown<MyCommentItemClick>(comments.commentUIList_org);
        Assert.Equal(new[] { "老师很耐心" }, mine.Select(c => c.CommentLabel.text));
        Assert.Equal("艺苑舞蹈中心", mine[0].Name.text);
        // 3 is the cost stored in the inserted review.
        Assert.Equal(3, mine[0].valueOfMonety.currIndex);

        TapAndWait(mine[0].DeleteBtn, "comment/delete.do");
        // The organisation list empties without the page being reopened.
        Assert.Empty(Harness.Shown<MyCommentItemClick>(comments.commentUIList_org));
        lock (store.Sync)
        {
            Assert.Null(store.FindById("comments", review));
            // Only the organisation review leaves the store; this person's activity comment is
            // still there.
            Assert.Single(store.Table("activityComments"), c => (long?)c["personId"] == me);
        }
        // The activity list was already filled by the earlier comment/my.do answers, so it is read
        // right after the tap with no wait.
        Assert.True(UICamera.Tap(comments.activityTab));
        var activityComments = Harness.Shown<MyCommentItemClick>(comments.commentUIList_activity);
        Assert.Equal(new[] { "期待比赛" }, activityComments.Select(c => c.CommentLabel.text));
        // The activity comment was stored against activity 1, whose name is shown here.
        Assert.Equal("少儿钢琴演奏大赛", activityComments[0].Name.text);
    }
}
