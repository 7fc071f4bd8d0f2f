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

    static GameObject Button(GameObject parent, string name, params Type[] more)
    {
        return Harness.Child(parent, name, new[] { typeof(UIWidget), typeof(BoxCollider) }.Concat(more).ToArray());
    }

    /// <summary>Sets the named public fields of target to what make builds for each name.</summary>
    static void Set(object target, Func<string, object> make, params string[] fields)
    {
        foreach (var f in fields) target.GetType().GetField(f).SetValue(target, make(f));
    }

    /// <summary>A rating of five stars, each with its lit overlay "start_y".</summary>
    static SelectStar Rating(GameObject parent, string name, bool canSelect)
    {
        var rating = Harness.Child(parent, name).AddComponent<SelectStar>();
        rating.canSelect = canSelect;
        rating.stars = Enumerable.Range(0, 5).Select(i =>
        {
            var star = Button(rating.gameObject, "Star" + i);
            Harness.Child(star, "start_y", typeof(UISprite)).SetActive(false);
            return star;
        }).ToList();
        return rating;
    }

    static UIInput Input(GameObject parent, string name)
    {
        var input = Button(parent, name, typeof(UIInput)).GetComponent<UIInput>();
        input.label = Harness.Label(input.gameObject, "Label");
        return input;
    }

    /// <summary>A child with a grid in it (the org and course pages' tab panels hold their lists so).</summary>
    static void Panel(GameObject parent, string name)
    {
        Harness.Child(Harness.Child(parent, name, typeof(UIPanel)), "Grid", typeof(UIGrid));
    }

    static void Prefabs()
    {
        Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal);
        Harness.Page("Payment/OrderInfo", typeof(ProbePage));
        OrgPrefabs.Common();
        OrgPrefabs.TopBar("TopBtnCollection", go => Button(go, "Btn", typeof(UISprite), typeof(TopBtnCollection)));
        OrgPrefabs.BottomBar("OrgDetailsBottom", go =>
        {
            var bar = go.GetComponent<OrgDetailsBottom>();
            foreach (var side in new[] { "left", "right" })
            {
                var button = Button(go, side, typeof(UIButton));
                Set(bar, f => f.EndsWith("Label") ? Harness.Label(button, "Label") : button, side + "Button", side + "ButtonLabel");
                button.GetComponent<UIButton>().onClick.Add(new EventDelegate(bar, side == "left" ? "Phone" : "Hint"));
            }
        }, typeof(UIWidget), typeof(OrgDetailsBottom));

        Harness.Page(DetailPage, typeof(OrgDetail2), YXPageType.SubPage, go =>
        {
            var page = go.AddComponent<UIWidget>().GetComponent<OrgDetail2>();
            Set(page, f => Button(go, f), "Comment", "environment", "teachers", "activity", "helpText");
            Set(page, f => Harness.Label(go, f), "orgName", "addr", "click", "orgbrief");
            Set(page, f => Harness.Child(go, f, typeof(UITexture)).GetComponent<UITexture>(), "photo");
            page.StudyIn = Button(go, "StudyIn", typeof(PageJumpOnClick));
            Harness.Child(page.helpText, "Text", typeof(UILabel)).SetActive(false);
            page.Tab = Harness.Child(go, "Tab", typeof(TabPrefbs));
            for (int i = 0; i < 3; i++) Panel(page.Tab, "Tab" + i);
            page.Stars = Harness.Child(go, "Stars");
            page.Stars.AddComponent<SetStarts>().startList = Rating(page.Stars, "List", false).stars;
            page.addressObj = Harness.Child(go, "Address");
            page.Grid = Harness.Child(go, "Badges", typeof(UIGrid));
            page.VIP = Harness.Child(go, "Vip", typeof(UISprite));
            page.VIP.SetActive(false);
            page.Hui = Harness.Asset("Test/Hui", null, typeof(UISprite));
            page.Star = Harness.Asset("Test/Star", null, typeof(UISprite));
            // children in the order the page reads them: picture, name, address, views, discount badge
            page.CourseItem = Harness.Asset("Test/CourseItem", item =>
            {
                Harness.Child(Harness.Child(item, "Pic"), "Texture", typeof(UITexture));
                Harness.Label(item, "Name");
                Harness.Label(Harness.Child(item, "Addr"), "Label");
                Harness.Label(item, "Click");
                Harness.Child(item, "Hui", typeof(UISprite)).SetActive(false);
                Button(item, "bg", typeof(PageJumpOnClick));
                Harness.Label(Harness.Child(item, "SpriteMap"), "Addr");
            }, typeof(UIWidget));
            page.tehuiKechenPrefab = OrgPrefabs.SearchRow(SearchTypeEnum.tehuikechen, "LabelKechenName", "LabelPrice", "LabelYouhuiDescription").transform.GetChild(0).gameObject;
            Harness.Child(page.tehuiKechenPrefab, "TextureKechen", typeof(UITexture));
            Harness.Child(page.tehuiKechenPrefab, "SpriteRenzhenFlag", typeof(UISprite));
            page.Album = Enumerable.Range(0, 3).Select(i => Harness.Child(go, "Album" + i, typeof(UITexture)).GetComponent<UITexture>()).ToArray();
        });

        Harness.Page("Mine1.0/OrgComment", typeof(OrgConmment), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<OrgConmment>();
            page.Comment = Input(go, "Comment");
            Set(page, f => Button(go, f), "Confirm", "ConfirmDisabled", "GoodTab", "NormalTab", "BadTab");
            page.Tabs = new[] { page.GoodTab, page.NormalTab, page.BadTab };
            foreach (var tab in page.Tabs)
            {
                Harness.Child(tab, "Normal", typeof(UISprite));
                Harness.Child(tab, "Selected", typeof(UISprite));
            }
            page.TabLabel = page.Tabs.Select(t => Harness.Label(t, "Label")).ToArray();
            Set(page, f => Rating(go, f, true), "environment", "service", "quality", "valueOfMonety");
            var list = OrgPrefabs.List<UIWidget>(go, 350);
            page.bodyScrollView = list.transform.parent.GetComponent<UIScrollView>();
            page.listContainer = list.gameObject;
            page.lowEmptyGameObject = Harness.Child(go, "Low");
            page.CommentItemPrefab = Harness.Asset("Test/CommentItem", item =>
            {
                var ci = item.GetComponent<CommentItem>();
                ci.CommentLabel = Button(item, "Content", typeof(UILabel), typeof(UIDragScrollView)).GetComponent<UILabel>();
                ci.HeadPhoto = Button(item, "Head", typeof(UITexture)).GetComponent<UITexture>();
                ci.Name = Harness.Label(item, "Name");
                Set(ci, f => Rating(item, f, false), "environment", "service", "quality", "valueOfMonety");
            }, typeof(UIWidget), typeof(CommentItem), typeof(ItemDragScrollView));
        });

        Harness.Page("Org/OrgDetail2.0/ConSultation", typeof(ConSulatation), YXPageType.SubPage, go =>
            Set(go.GetComponent<ConSulatation>(), f => f == "Confirm" ? Button(go, f) : (object)Input(go, f).label, "Name", "Tel", "Confirm"));

        Harness.Page(DiscountPage, typeof(OrgCourseDetail2), YXPageType.SubPage, go =>
        {
            var page = go.AddComponent<UIWidget>().GetComponent<OrgCourseDetail2>();
            page.pageType = OrgCourseDetail2.CourseType.TehuiKechen;
            Set(page, f => Harness.Label(go, f), "Name", "AdjustAge", "Price", "ClassNumbers", "Click", "TeachInfo", "ClassGoodness",
                "ClassFavorable", "labelOrgName", "labelOldPrice", "labelYouhuiDescription");
            page.Hui = Harness.Child(go, "Hui", typeof(UISprite));
            page.photo = Harness.Child(go, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            page.Text = Button(go, "Text");
            Harness.Child(page.Text, "Full", typeof(UILabel)).SetActive(false);
            page.Tab = Harness.Child(go, "Tab", typeof(TabPrefbs));
            Panel(page.Tab, "Tab0");
            Panel(page.Tab, "Tab1");
            // a student row: name, rank, level, head picture, then the child whose name keeps the person id
            page.StudentItem = Harness.Asset("Test/StudentItem", item =>
            {
                foreach (var l in new[] { "Name", "Rank", "Lv" }) Harness.Label(item, l);
                Harness.Child(Harness.Child(item, "Head"), "Texture", typeof(UITexture), typeof(BoxCollider));
                foreach (var c in new[] { "Sex", "Age", "PersonId" }) Harness.Child(item, c);
            }, typeof(UIWidget));
        });

        Harness.Page("Org/ApplyOrg/ApplyOrg", typeof(ApplyOrg), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<ApplyOrg>();
            Set(page, f => Input(go, f).label, "Name", "Sex", "Brithdy", "Phone", "Advantage", "Year");
            Set(page, f => Button(go, f), "selectSex", "selectAdvantage", "selectBrithdy", "showAdvantage", "showBrithdy");
            page.Time = Harness.Label(Harness.Child(go, "TimeRow"), "Time");
            page.showSex = Harness.Child(go, "ShowSex");
            Harness.Label(Button(page.showSex, "Man"), "Label").text = "男";
            Harness.Label(Button(page.showSex, "Woman"), "Label").text = "女";
            page.apply = Button(go, "Apply", typeof(UISprite), typeof(UIButton));
            page.apply.GetComponent<UIButton>().onClick.Add(new EventDelegate(page, "Apply"));
        });
    }

    /// <summary>Takes out, when disposed, the rows a test added to the server's tables (the server lives for the whole run).</summary>
    sealed class StoreRows : IDisposable
    {
        readonly Dictionary<string, List<JObject>> before;

        public StoreRows(params string[] tables)
        {
            lock (Harness.Server.Store.Sync) before = tables.ToDictionary(t => t, t => Harness.Server.Store.Table(t).ToList());
        }

        public void Dispose()
        {
            lock (Harness.Server.Store.Sync)
                foreach (var t in before) Harness.Server.Store.Table(t.Key).RemoveAll(r => !t.Value.Contains(r));
        }
    }

    static int Count(string action)
    {
        return Harness.Served().Count(l => l == "POST " + action + " -> ok");
    }

    /// <summary>Steps until action was answered `times` times and the queue is empty, then a little more.</summary>
    static void Answered(string action, int times)
    {
        Harness.Until(() => Count(action) >= times && Http.queueSize() == 0, action);
        Harness.Frames(0.6f);
    }

    static T Current<T>() where T : YXPage
    {
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    static void Start()
    {
        Harness.Start("Test/Main", Prefabs);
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
        using var kept = new StoreRows("comments", "collects", "reservations");
        Start();
        // as a search row opens it
        PageJump.ToPage(DetailPage, new Dictionary<string, object> { { "id", (long?)1L }, { "jwd", "30.62,104.07,星光钢琴学校" } });
        var detail = Current<OrgDetail2>();
        Answered("organization/listInfo.do", 1);
        Assert.Equal("星光钢琴学校", detail.orgName.text);
        var courses = detail.Tab.transform.GetChild(1).GetChild(0);
        Assert.Equal(new[] { "少儿钢琴启蒙班", "钢琴考级冲刺班" },
            Enumerable.Range(0, courses.childCount).Select(i => courses.GetChild(i).GetChild(1).GetComponent<UILabel>().text));
        Assert.Equal("暑期钢琴特惠营", detail.Tab.transform.GetChild(2).GetChild(0).GetChild(0).Find("LabelKechenName").GetComponent<UILabel>().text);

        // no reviews yet; one with stars is stored and listed, and the page (told "reviewed") offers no way to send another
        UICamera.Tap(detail.Comment);
        var comments = Current<OrgConmment>();
        Answered("comment/org.do", 1);
        Assert.Empty(comments.listContainer.GetComponentsInChildren<CommentItem>());
        comments.Comment.value = "老师讲得很细致，孩子学得很开心，环境也不错。";
        foreach (var (rating, stars) in new[] { (comments.environment, 5), (comments.service, 5), (comments.quality, 4), (comments.valueOfMonety, 3) })
            UICamera.Tap(rating.stars[stars - 1]);
        UICamera.Tap(comments.Confirm);
        Answered("comment/addOrg.do", 1);
        Answered("comment/org.do", 2);
        var stored = Harness.Server.Store.Table("comments").Single(c => (long)c["organizationId"] == 1);
        Assert.Equal(new[] { 1L, 5, 5, 4, 3 }, new[] { (long)stored["personId"], (int)stored["orgEnv"], (int)stored["service"], (int)stored["quality"], (int)stored["cost"] });
        var item = comments.listContainer.GetComponentInChildren<CommentItem>();
        Assert.Equal(new[] { "老师讲得很细致，孩子学得很开心，环境也不错。", "测试学员" }, new[] { item.CommentLabel.text, item.Name.text });
        Assert.Equal(4, item.quality.stars.Count(s => s.transform.Find("start_y").gameObject.activeSelf));
        Assert.Contains("评论成功", Harness.Messages());
        Assert.False(comments.Confirm.activeSelf);
        Assert.True(comments.ConfirmDisabled.activeSelf);
        Assert.Equal("您已评论", comments.Comment.defaultText);

        // mean score 4.25: the middling-and-bad tab is empty, the good tab lists it
        UICamera.Tap(comments.BadTab);
        Answered("comment/org.do", 3);
        Assert.Empty(comments.listContainer.GetComponentsInChildren<CommentItem>());
        UICamera.Tap(comments.NormalTab);
        Answered("comment/org.do", 4);
        Assert.Single(comments.listContainer.GetComponentsInChildren<CommentItem>());

        YXFrame.Instanse().Back();
        Harness.Frames(1f);

        // collect, then collects/collects.do reports it collected; a second tap uncollects
        var collect = Object.FindObjectOfType<TopBtnCollection>();
        int queries = Count("collects/collects.do");
        UICamera.Tap(collect.gameObject);
        Answered("collects/collects.do", queries + 1);
        Assert.Equal(1, Count("collects/collectsadd.do"));
        Assert.Equal("图标-试听-收藏", collect.GetComponent<UISprite>().spriteName);
        Assert.Single(Harness.Server.Store.Table("collects"), c => (long)c["personId"] == 1 && (long)c["relationId"] == 1 && (long)c["type"] == 0);
        UICamera.Tap(collect.gameObject);
        Answered("collects/collectsdelete.do", 1);
        Assert.Equal("图标-试听-未收藏", collect.GetComponent<UISprite>().spriteName);
        Assert.DoesNotContain(Harness.Server.Store.Table("collects"), c => (long)c["relationId"] == 1 && (long)c["type"] == 0);

        // book a consultation from the bottom bar: an empty name or a malformed phone sends nothing
        UICamera.Tap(Object.FindObjectOfType<OrgDetailsBottom>().rightButton);
        var consult = Current<ConSulatation>();
        Harness.Frames(0.6f);
        UIInput name = consult.Name.transform.parent.GetComponent<UIInput>(), tel = consult.Tel.transform.parent.GetComponent<UIInput>();
        tel.value = "13912345678";
        UICamera.Tap(consult.Confirm);
        Assert.Contains("请完善你所需要填写的信息", Harness.Messages());
        name.value = "张三";
        tel.value = "1,912345678";
        UICamera.Tap(consult.Confirm);
        Assert.Contains("请输入正确的手机号码", Harness.Messages());
        Harness.Frames(0.6f);
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("reservation/add.do"));
        tel.value = "13912345678";
        UICamera.Tap(consult.Confirm);
        Answered("reservation/add.do", 1);
        Assert.Contains("提交成功", Harness.Messages());
        var booking = Harness.Server.Store.Table("reservations").Single(b => (string)b["name"] == "张三");
        Assert.Equal(new object[] { 1L, "13912345678", 1L }, new object[] { (long)booking["organizationId"], (string)booking["phone"], (long)booking["personId"] });
    }

    [Fact]
    public void EnrolInADiscountCourseMakesItsOrderAndThePageAsksForPayment()
    {
        using var kept = new StoreRows("orgRegistrations", "orders");
        Start();
        PageJump.ToPage(DiscountPage, new Dictionary<string, object> { { "id", (long?)3L } });
        var course = Current<OrgCourseDetail2>();
        Answered("courseBrief/role.do", 1);
        Answered("courseStudent/liststudent.do", 1);
        Assert.Equal(new[] { "暑期钢琴特惠营", "价格：1200元", "减价400元（在线报名特惠）", "报名" },
            new[] { course.Name.text, course.Price.text, course.labelYouhuiDescription.text, course.odb.rightButtonLabel.text });

        // the form comes filled from the profile; enrolling a paid course makes its order and opens it
        UICamera.Tap(course.odb.rightButton);
        var apply = Current<ApplyOrg>();
        Harness.Frames(0.6f);
        Assert.Equal(new[] { "测试学员", "13800000001", "男", "钢琴" }, new[] { apply.Name.text, apply.Phone.text, apply.Sex.text, apply.Advantage.text });
        UICamera.Tap(apply.apply);
        Answered("courseBrief/reg.do", 1);
        Answered("courseBrief/pay.do", 1);
        var order = Harness.Server.Store.Table("orders").Single(o => (long)o["personId"] == 1 && (int)o["gt"] == 1 && (long)o["rid"] == 3);
        Assert.Equal(1200.0, (double)order["amount"]);
        var orderPage = Current<ProbePage>();
        Assert.Equal(new object[] { (string)order["sn"], 3L }, new[] { orderPage.opened["sn"], orderPage.opened["activityId"] });

        // back on the course: the student list has the user, and the button now asks for the payment
        YXFrame.Instanse().Back();
        Harness.Frames(1f);
        YXFrame.Instanse().Back();
        Answered("courseBrief/role.do", 2);
        Answered("courseStudent/liststudent.do", 2);
        Assert.Equal("测试学员", course.Tab.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal("支付", course.odb.rightButtonLabel.text);
        var reg = Harness.Server.Store.Table("orgRegistrations").Single(g => (long)g["relationId"] == 3);
        Assert.Equal(new[] { 1L, 3L, 1L }, new[] { (long)reg["personId"], (long)reg["type"], (long)reg["state"] });
    }
}
