/*
 * End-to-end tests of the organisation pages against the harness server. They cover the detail
 * page with its reviews, collect button and consultation booking, paged review loading, joining an
 * organisation, and enrolling in a discount course. Each test snapshots the tables it writes
 * through StoreRows, and the added rows are removed on dispose. Waits count ok lines for an action
 * over the whole served log and step until the count reaches a target with Http's queue empty. A
 * target is therefore a running total: the fourth comment/org.do answer is awaited as 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class OrgTests
{
    const string DetailPage = "Org/OrgDetail2.0/OrgDetail2.0";
    const string DiscountPage = "TehuiKechenXiangqin_Page";

    /// <summary>Takes out, when disposed, the rows a test added to the server's tables (the server lives for the whole run).</summary>
    sealed class StoreRows : IDisposable
    {
        /// <summary>
        /// Each table's rows as they were at construction.
        /// </summary>
        readonly Dictionary<string, List<JObject>> before;

        public StoreRows(params string[] tables)
        {
            // ToList copies the list, so rows added to the table later are not in the snapshot.
            lock (Harness.Server.Store.Sync) before = tables.ToDictionary(t => t, t => Harness.Server.Store.Table(t).ToList());
        }

        public void Dispose()
        {
            // Removes each row that List.Contains does not find in the snapshot. Rows deleted
            // during the test are not put back.
            lock (Harness.Server.Store.Sync)
                foreach (var t in before) Harness.Server.Store.Table(t.Key).RemoveAll(r => !t.Value.Contains(r));
        }
    }

    static int Count(string action)
    {
        // Counts over the whole served log, not only the lines since some mark.
        return Harness.Served().Count(l => l == "POST " + action + " -> ok");
    }

    /// <summary>Steps until action was answered `times` times and the queue is empty, then a little more.</summary>
    static void Answered(string action, int times)
    {
        // Also waits for Http's queue to be empty, so a request queued behind the answered one has
        // gone out as well.
        Harness.Until(() => Count(action) >= times && Http.queueSize() == 0, action);
        Harness.Frames(0.6f);
    }

    static T Current<T>() where T : YXPage
    {
        // The first T under the current page's root, or null if the page has none.
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    static void Start()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        // The default login; later asserts expect its person to have id 1.
        Harness.LogIn();
        // the rest of the profile that the login page keeps
        UserAccountInformation.sex = 0;
        UserAccountInformation.contact = "13800000001";
        UserAccountInformation.speciality = "钢琴";
        UserAccountInformation.yiAge = "3";
        UserAccountInformation.birth = 1262275200000;
        Harness.Frames(0.5f);
    }

    [Fact]
    public void DetailReviewCollectAndBookingOfAnOrganisation()
    {
        // using var disposes at the end of the method, after every assert, and also when one of
        // them fails.
        using var kept = new StoreRows("comments", "collects", "reservations");
        Start();
        // as a search row opens it
        PageJump.ToPage(DetailPage, new Dictionary<string, object> { { "id", (long?)1L }, { "jwd", "30.62,104.07,星光钢琴学校" } });
        // The page is taken right after the jump, before its data arrives. Its labels are only
        // read once listInfo.do has been answered.
        var detail = Current<OrgDetail2>();
        Answered("organization/listInfo.do", 1);
        Assert.Equal("星光钢琴学校", detail.orgName.text);
        // Tab child 1 holds the course rows and child 2 the discount courses. The second child of
        // each course row is its name label.
        var courses = detail.Tab.transform.GetChild(1).GetChild(0);
        Assert.Equal(new[] { "少儿钢琴启蒙班", "钢琴考级冲刺班" },
            Enumerable.Range(0, courses.childCount).Select(i => courses.GetChild(i).GetChild(1).GetComponent<UILabel>().text));
        Assert.Equal("暑期钢琴特惠营", detail.Tab.transform.GetChild(2).GetChild(0).GetChild(0).Find("LabelKechenName").GetComponent<UILabel>().text);

        // no reviews yet; one with stars is stored and listed, and the page (told "reviewed") offers no way to send another
        UICamera.Tap(detail.Comment);
        var comments = Current<OrgConmment>();
        // The first review page arrives with nothing in it.
        Answered("comment/org.do", 1);
        Assert.Empty(comments.listContainer.GetComponentsInChildren<CommentItem>());
        comments.Comment.value = "老师讲得很细致，孩子学得很开心，环境也不错。";
        // Tapping star n-1 gives a rating of n. The ratings 5, 5, 4, 3 become the orgEnv, service,
        // quality and cost asserted below.
        foreach (var (rating, stars) in new[] { (comments.environment, 5), (comments.service, 5), (comments.quality, 4), (comments.valueOfMonety, 3) })
            UICamera.Tap(rating.stars[stars - 1]);
        UICamera.Tap(comments.Confirm);
        // The add is answered first, then the list is fetched again as the second comment/org.do
        // answer.
        Answered("comment/addOrg.do", 1);
        Answered("comment/org.do", 2);
        // Single holds because organisation 1 has no other review, and StoreRows removes this one
        // afterwards.
        var stored = Harness.Server.Store.Table("comments").Single(c => (long)c["organizationId"] == 1);
        Assert.Equal(new[] { 1L, 5, 5, 4, 3 }, new[] { (long)stored["personId"], (int)stored["orgEnv"], (int)stored["service"], (int)stored["quality"], (int)stored["cost"] });
        var item = comments.listContainer.GetComponentInChildren<CommentItem>();
        Assert.Equal(new[] { "老师讲得很细致，孩子学得很开心，环境也不错。", "测试学员" }, new[] { item.CommentLabel.text, item.Name.text });
        // A star counts as lit when its start_y child is active; 4 matches the quality rating.
        Assert.Equal(4, item.quality.stars.Count(s => s.transform.Find("start_y").gameObject.activeSelf));
        Assert.Contains("评论成功", Harness.Messages());
        // The send button is swapped for its disabled counterpart and the placeholder changes, so
        // no second review can be sent from this page.
        Assert.False(comments.Confirm.activeSelf);
        Assert.True(comments.ConfirmDisabled.activeSelf);
        Assert.Equal("您已评论", comments.Comment.defaultText);

        // mean score 4.25: the middling-and-bad tab is empty, the good tab lists it
        UICamera.Tap(comments.BadTab);
        // Each tab switch is one more fetch: the third answer here and the fourth below.
        Answered("comment/org.do", 3);
        Assert.Empty(comments.listContainer.GetComponentsInChildren<CommentItem>());
        UICamera.Tap(comments.NormalTab);
        Answered("comment/org.do", 4);
        Assert.Single(comments.listContainer.GetComponentsInChildren<CommentItem>());

        YXFrame.Instanse().Back();
        Harness.Frames(1f);

        // collect, then collects/collects.do reports it collected; a second tap uncollects
        var collect = Object.FindObjectOfType<TopBtnCollection>();
        // Counted first, because opening the page already asked collects/collects.do. The target
        // is one more than that count.
        int queries = Count("collects/collects.do");
        UICamera.Tap(collect.gameObject);
        Answered("collects/collects.do", queries + 1);
        Assert.Equal(1, Count("collects/collectsadd.do"));
        Assert.Equal("图标-试听-收藏", collect.GetComponent<UISprite>().spriteName);
        // An organisation collect is stored with type 0 and relationId set to the organisation's
        // id.
        Assert.Single(Harness.Server.Store.Table("collects"), c => (long)c["personId"] == 1 && (long)c["relationId"] == 1 && (long)c["type"] == 0);
        UICamera.Tap(collect.gameObject);
        Answered("collects/collectsdelete.do", 1);
        Assert.Equal("图标-试听-未收藏", collect.GetComponent<UISprite>().spriteName);
        Assert.DoesNotContain(Harness.Server.Store.Table("collects"), c => (long)c["relationId"] == 1 && (long)c["type"] == 0);

        // book a consultation from the bottom bar: an empty name or a malformed phone sends nothing
        UICamera.Tap(Object.FindObjectOfType<OrgDetailsBottom>().rightButton);
        var consult = Current<ConSulatation>();
        Harness.Frames(0.6f);
        // The Name and Tel labels sit under their UIInputs, and values are set through the inputs.
        UIInput name = consult.Name.transform.parent.GetComponent<UIInput>(), tel = consult.Tel.transform.parent.GetComponent<UIInput>();
        // The phone is filled but the name is empty, which gives the first message.
        tel.value = "13912345678";
        UICamera.Tap(consult.Confirm);
        Assert.Contains("请完善你所需要填写的信息", Harness.Messages());
        name.value = "张三";
        // A comma inside the number fails the phone check and gives the second message.
        tel.value = "1,912345678";
        UICamera.Tap(consult.Confirm);
        Assert.Contains("请输入正确的手机号码", Harness.Messages());
        Harness.Frames(0.6f);
        // Neither failed attempt posted reservation/add.do.
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("reservation/add.do"));
        tel.value = "13912345678";
        UICamera.Tap(consult.Confirm);
        Answered("reservation/add.do", 1);
        Assert.Contains("提交成功", Harness.Messages());
        var booking = Harness.Server.Store.Table("reservations").Single(b => (string)b["name"] == "张三");
        // The booking stores organisation 1 from the page, the phone as typed, and person 1.
        Assert.Equal(new object[] { 1L, "13912345678", 1L }, new object[] { (long)booking["organizationId"], (string)booking["phone"], (long)booking["personId"] });
    }

    // The reviews of organisation 3, with 15 more stored first, once their first page is answered
    static OrgConmment OpenReviews()
    {
        // Fifteen five-star reviews for organisation 3, each with a later commentTime than the one
        // before. The list's first row later reads 评论14.
        lock (Harness.Server.Store.Sync)
            for (int i = 0; i < 15; i++)
                Harness.Server.Store.Insert("comments", new JObject { ["organizationId"] = 3, ["personId"] = 2, ["content"] = "评论" + i, ["orgEnv"] = 5, ["service"] = 5, ["quality"] = 5, ["cost"] = 5, ["commentTime"] = 1767000000000 + i, ["status"] = 0 });
        // There is no LogIn, so sending a review opens the login page.
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        PageJump.ToPage("Mine1.0/OrgComment", new Dictionary<string, object> { { "orgId", 3L } });
        var comments = Current<OrgConmment>();
        Answered("comment/org.do", 1);
        return comments;
    }

    static void Scroll(GameObject drag, Func<bool> done)
    {
        // Drags up 100 at a time, at most 20 times, stopping once done is true. It does not fail
        // itself; the caller's next wait does.
        for (int i = 0; i < 20 && !done(); i++)
        {
            UICamera.Drag(drag, new Vector2(0, 100), 2);
            Harness.Frames(0.1f);
        }
    }

    [Fact]
    public void ReviewsScrolledToTheSecondPageReloadFromTheFirstAfterTheLoginPage()
    {
        using var kept = new StoreRows("comments");
        var comments = OpenReviews();
        var wrap = comments.listContainer.GetComponent<WrapC>();
        // minIndex is -9 with the first page in and -14 after the second page. The later asserts
        // use these two values to tell which pages are loaded.
        Assert.Equal(-9, wrap.minIndex);
        var drag = comments.listContainer.transform.parent.Find("Drag").gameObject;
        // Stops once the page-2 request has been answered.
        Scroll(drag, () => Count("comment/org.do") >= 2);
        Answered("comment/org.do", 2);
        Assert.Equal(-14, wrap.minIndex);

        // sending without a login opens the login page; back from it, the list is page 1 again, not page 2 twice
        UICamera.Tap(comments.Confirm);
        Harness.Until(() => YXFrame.Instanse().GetCurrmentPagePath() == "Login/LoginPage", "login page");
        Harness.LogIn();
        // Going back from the login page brings the third fetch. The list must be reset to page 1,
        // starting again from the newest review.
        YXFrame.Instanse().Back();
        Answered("comment/org.do", 3);
        Assert.Equal(-9, wrap.minIndex);
        Assert.Equal("评论14", comments.listContainer.transform.GetChild(0).GetComponent<CommentItem>().CommentLabel.text);

        // scrolled to page 2 again, a sent review reloads page 1 with it on top, not page 1 appended
        Scroll(drag, () => Count("comment/org.do") >= 4);
        Answered("comment/org.do", 4);
        // Page 2 is loaded again before sending, so a reload after the send has to replace it and
        // not append to it.
        Assert.Equal(-14, wrap.minIndex);
        comments.Comment.value = "老师讲得很细致，孩子学得很开心，环境也不错。";
        UICamera.Tap(comments.Confirm);
        Answered("comment/addOrg.do", 1);
        Answered("comment/org.do", 5);
        Assert.Equal(-9, wrap.minIndex);
        Assert.Equal("老师讲得很细致，孩子学得很开心，环境也不错。", comments.listContainer.transform.GetChild(0).GetComponent<CommentItem>().CommentLabel.text);
    }

    [Fact]
    public void AReviewPageThatFailedIsNotCountedAsLoaded()
    {
        using var kept = new StoreRows("comments");
        // The harness's own handler is kept so it can be wrapped here and restored afterwards.
        var reviews = Harness.Action("comment/org.do");
        // page 2 fails (the server answers an error)
        Harness.Server.Api.On("comment/org.do", r => r.Int("page") == 2 ? throw new Server.ApiError("服务器繁忙") : reviews(r));
        try
        {
            var comments = OpenReviews();
            var drag = comments.listContainer.transform.parent.Find("Drag").gameObject;
            // Stops once a comment/org.do line whose result begins with 2 is logged, instead of an
            // ok line.
            Scroll(drag, () => Harness.Served().Any(l => l.StartsWith("POST comment/org.do -> 2")));
            ActivityPages.Shows("服务器繁忙");
            // 10 of 15 reviews loaded: the list is not at its end, the next scroll asks for page 2 again
            Assert.False(comments.isEnd());
        }
        finally
        {
            // Restored in finally, so later tests get the normal handler back.
            Harness.Server.Api.On("comment/org.do", reviews);
        }
    }

    [Fact]
    public void NewAccountJoinsAnOrganisationWithThePickedBirthdayAndSpeciality()
    {
        using var kept = new StoreRows("orgRegistrations");
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        long id = MyPageTests.NewUserLoggedIn("13900000070", "新加入学员");
        // Type 0 and id 1 are asserted back on the stored registration.
        PageJump.ToPage("Org/ApplyOrg/ApplyOrg", new Dictionary<string, object> { { "type", 0 }, { "id", 1L } });
        var apply = Current<ApplyOrg>();
        Answered("profession/appQuery.do", 1);
        // The typed 2 is stored as yiAge.
        apply.Year.transform.parent.GetComponent<UIInput>().value = "2";

        // the birthday wheels turned to 2012-06-15, then the speciality 舞蹈 (id 3)
        UICamera.Tap(apply.selectBrithdy);
        Harness.Frames(0.1f);
        var wheels = apply.showBrithdy.GetComponent<SelectBrithday>();
        ActivityPages.Turn(wheels.Year, 2012);
        ActivityPages.Turn(wheels.Month, 6);
        ActivityPages.Turn(wheels.Day, 15);
        UICamera.Tap(wheels.ConfirmBtn);
        UICamera.Tap(apply.selectAdvantage);
        Harness.Frames(0.1f);
        // Taps the parent of the 舞蹈 label, which is the grid item itself; its id 3 is stored as
        // the speciality.
        var dance = apply.showAdvantage.GetComponent<SelectAdvantage>().Grid.GetComponentsInChildren<UILabel>().First(l => l.text == "舞蹈");
        UICamera.Tap(dance.transform.parent.gameObject);
        Assert.Equal(new[] { "2012-06-15", "舞蹈" }, new[] { apply.Brithdy.text, apply.Advantage.text });

        UICamera.Tap(apply.apply);
        Answered("registration/reg.do", 1);
        Assert.Contains("报名成功", Harness.Messages());
        var reg = Harness.Server.Store.Table("orgRegistrations").Single(g => (long)g["personId"] == id);
        // new DateTime has an unspecified kind, so DateTimeOffset treats it as local time. The
        // expected value is local midnight of the picked day.
        long birth = new DateTimeOffset(new DateTime(2012, 6, 15)).ToUnixTimeMilliseconds();
        Assert.Equal(new object[] { 0, 1L, birth, "3", "2" },
            new object[] { (int)reg["type"], (long)reg["relationId"], (long)reg["birth"], (string)reg["speciality"], (string)reg["yiAge"] });
    }

    [Fact]
    public void EnrolInADiscountCourseMakesItsOrderAndThePageAsksForPayment()
    {
        using var kept = new StoreRows("orgRegistrations", "orders");
        Start();
        PageJump.ToPage(DiscountPage, new Dictionary<string, object> { { "id", (long?)3L } });
        var course = Current<OrgCourseDetail2>();
        // Opening the course asks role.do and then liststudent.do.
        Answered("courseBrief/role.do", 1);
        Answered("courseStudent/liststudent.do", 1);
        Assert.Equal(new[] { "暑期钢琴特惠营", "价格：1200元", "减价400元（在线报名特惠）", "报名" },
            new[] { course.Name.text, course.Price.text, course.labelYouhuiDescription.text, course.odb.rightButtonLabel.text });

        // the form comes filled from the profile; enrolling a paid course makes its order and opens it
        UICamera.Tap(course.odb.rightButton);
        var apply = Current<ApplyOrg>();
        Harness.Frames(0.6f);
        // The name and phone come from the login and the profile that Start set.
        Assert.Equal(new[] { "测试学员", "13800000001", "男", "钢琴" }, new[] { apply.Name.text, apply.Phone.text, apply.Sex.text, apply.Advantage.text });
        UICamera.Tap(apply.apply);
        // Enrolling posts reg.do, then pay.do makes the order.
        Answered("courseBrief/reg.do", 1);
        Answered("courseBrief/pay.do", 1);
        // The order is matched by person 1, gt equal to Server.Orders.Course, and rid 3.
        var order = Harness.Server.Store.Table("orders").Single(o => (long)o["personId"] == 1 && (int)o["gt"] == Server.Orders.Course && (long)o["rid"] == 3);
        Assert.Equal(1200.0, (double)order["amount"]);
        var orderPage = Current<OrderInfo>();
        Harness.Until(() => orderPage.Amount.text == "1200元", "order shown");
        Assert.Equal("暑期钢琴特惠营", orderPage.Name.text);

        // back on the course: the student list has the user, and the button now asks for the payment
        YXFrame.Instanse().Back();
        Harness.Frames(1f);
        // Two Backs leave the order page and the form. The course page then fetches its two
        // actions a second time.
        YXFrame.Instanse().Back();
        Answered("courseBrief/role.do", 2);
        Answered("courseStudent/liststudent.do", 2);
        // The first student name under the course page's second tab.
        Assert.Equal("测试学员", course.Tab.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal("支付", course.odb.rightButtonLabel.text);
        var reg = Harness.Server.Store.Table("orgRegistrations").Single(g => (long)g["relationId"] == 3);
        // The registration stores person 1 with type 3 and state 1.
        Assert.Equal(new[] { 1L, 3L, 1L }, new[] { (long)reg["personId"], (long)reg["type"], (long)reg["state"] });
    }
}
