/*
 * Tests the my page, another person's space and the profile pages. StartApp starts a scene with a
 * probe page. Open jumps to a path and polls until a component of the wanted type exists, then
 * runs 0.6 s of frames. NewUserLoggedIn creates a person and a phone account in the server store
 * only when that phone has no account yet. It then logs in by filling the login page's inputs and
 * tapping its button, and returns UserAccountInformation.id; other test classes can call it
 * because it is internal. Ms turns a local DateTime into the Unix milliseconds that the store
 * keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The my page, a person's space, completing the profile and the profile page.</summary>
public class MyPageTests
{
    /// <summary>
    /// Half a second of frames lets the start page settle before the first jump.
    /// </summary>
    static StartScene StartApp()
    {
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        return scene;
    }

    static T Open<T>(string path, Dictionary<string, object> data = null) where T : YXPage
    {
        PageJump.ToPage(path, data);
        T page = null;
        // The assignment inside the condition keeps the found page for the return.
        // FindObjectOfType searches the whole scene, not just the top page.
        Harness.Until(() => (page = UnityEngine.Object.FindObjectOfType<T>()) != null, path + " open");
        Harness.Frames(0.6f);
        return page;
    }

    /// <summary>A person with a phone account (password 123456) made on the server, logged in through the login page.</summary>
    internal static long NewUserLoggedIn(string phone, string name, long fans = 0, long follows = 0, long? birth = null)
    {
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // When the phone already has an account, that person is reused unchanged, so this
            // call's name, counts and birth are ignored.
            if (store.Find("accounts", "accountNo", phone) == null)
            {
                var person = store.Insert("persons", new JObject
                {
                    ["name"] = name, ["sex"] = 0, ["contact"] = phone, ["place"] = null, ["speciality"] = null, ["height"] = null,
                    ["weight"] = null, ["birth"] = birth, ["yiAge"] = null, ["img"] = null, ["fansCount"] = fans, ["attentionCount"] = follows,
                });
                // The account links to the person through the id that the store assigned when the
                // person row was inserted.
                store.Insert("accounts", new JObject { ["accountNo"] = phone, ["password"] = "123456", ["personId"] = person["id"] });
            }
        }
        var login = Open<Login>("Login/LoginPage");
        GameObject.Find("SpriteUserNameBg").GetComponent<UIInput>().value = phone;
        GameObject.Find("LoginSpriteMimaBg").GetComponent<UIInput>().value = "123456";
        UICamera.Tap(login.loginButton);
        // A destroyed login page compares equal to null in Unity, so this waits for both the login
        // and the page closing.
        Harness.Until(() => UserAccountInformation.isLogin && login == null, "logged in");
        Harness.Frames(0.5f);
        return UserAccountInformation.id;
    }

    static long Ms(DateTime local)
    {
        // A DateTime of unspecified kind is taken as local time. For example, 2001-03-04 at local
        // midnight in UTC+8 becomes 2001-03-03T16:00Z in milliseconds.
        return new DateTimeOffset(local).ToUnixTimeMilliseconds();
    }

    [Fact]
    public void CompletedProfileIsStoredAndShownWithTheRightAge()
    {
        var scene = StartApp();
        long id = NewUserLoggedIn("13900000088", "新学员", birth: Ms(new DateTime(2001, 3, 4)));
        var page = Open<PersonInfo>("Mine/PersonInfo");
        Harness.Until(() => UserAccountInformation.listProfession != null, "professions fetched");
        Assert.Equal("新学员", page.Name.text);
        Assert.Equal("13900000088", page.Phone.text);
        Assert.Equal("2001-03-04", page.Brithdy.text);

        // Every edited label on the page sits under a UIInput, and setting that input's value
        // stands for typing into it.
        UIInput Typed(UILabel label) => label.transform.parent.GetComponent<UIInput>();
        Typed(page.Name).value = "王小明";
        Typed(page.Year).value = "2";
        UICamera.Tap(page.selectSex);
        UICamera.Tap(page.showSex.transform.Find("Female").gameObject);
        Assert.Equal("女", page.Sex.text);

        // a birthday that comes tomorrow, 20 years back: 19 years old today
        DateTime birthday = DateTime.Today.AddYears(-20).AddDays(1);
        // The picker's year, month and day columns are turned one at a time, and the choice is
        // confirmed; the label is then expected to show the date as yyyy-MM-dd.
        UICamera.Tap(page.selectBrithdy);
        Harness.Frames(0.1f);
        var picker = page.showBrithdy.GetComponent<SelectBrithday>();
        ActivityPages.Turn(picker.Year, birthday.Year);
        ActivityPages.Turn(picker.Month, birthday.Month);
        ActivityPages.Turn(picker.Day, birthday.Day);
        UICamera.Tap(picker.ConfirmBtn);
        Assert.Equal(birthday.ToString("yyyy-MM-dd"), page.Brithdy.text);

        UICamera.Tap(page.selectAdvantage);
        Harness.Frames(0.1f);
        var dance = page.showAdvantage.GetComponent<SelectAdvantage>().Grid.GetComponentsInChildren<UILabel>().First(l => l.text == "舞蹈");
        UICamera.Tap(dance.transform.parent.gameObject);
        Assert.Equal("舞蹈", page.Advantage.text);

        // a phone in the wrong form: the page's message, nothing sent
        Typed(page.Phone).value = "12345678901";
        // The submit button is the right button of the bottom bar under the page's root, not a
        // child of the page itself.
        var submit = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<ActivityBottomBar>().RightBtn;
        UICamera.Tap(submit);
        Assert.Contains("请输入正确的手机号码", Harness.Messages());
        // No request containing personedit.do may appear in the served log.
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("personedit.do"));

        Typed(page.Phone).value = "13900000089";
        UICamera.Tap(submit);
        Harness.Until(() => Harness.Messages().Contains("提交成功"), "submitted");
        var row = Harness.Server.Store.FindById("persons", id);
        Assert.Equal("王小明", (string)row["name"]);
        // Choosing Female is stored as sex 1.
        Assert.Equal(1, (int)row["sex"]);
        // The stored birth is the local midnight of the chosen day in milliseconds, the same value
        // Ms gives.
        Assert.Equal(Ms(birthday), (long)row["birth"]);
        Assert.Equal("舞蹈", (string)row["speciality"]);
        Assert.Equal("2", (string)row["yiAge"]);
        Assert.Equal("13900000089", (string)row["contact"]);
        var frame = Harness.SceneAnew(scene.frame);

        var info = Open<MineInfo>("Mine1.0/MineInfo");
        Assert.Equal("王小明", info.Name.text);
        Assert.Equal("女", info.Sex.text);
        Assert.Equal("舞蹈", info.Major.text);
        Assert.Equal("2", info.Yiage.text);
        Assert.Equal("13900000089", info.Tel.text);
        // The age is worked out from the stored birth. Twenty years back plus one day has not yet
        // reached its twentieth anniversary, so 19 is shown.
        Assert.Equal("19", info.Age.text);

        // log out from the profile page
        Assert.True(NativeStorage.HasKey("password"));
        UICamera.Tap(info.QuitBtn);
        Harness.SceneAnew(frame);
        // Logging out sends exit.do, clears isLogin and removes the saved password.
        Assert.Contains("POST personAccount/exit.do -> ok", Harness.Served());
        Assert.False(UserAccountInformation.isLogin);
        Assert.False(NativeStorage.HasKey("password"));
    }

    [Fact]
    public void MyPageShowsTheServersCountsLevelAndRank()
    {
        StartApp();
        long id = NewUserLoggedIn("13900000090", "计数学员", fans: 3, follows: 5);
        // 27 days of practice long ago (more than 2^31 ms) and 10 hours this week: 658 hours, level 35
        long now = Ms(DateTime.Now);
        // The week start comes from the server's own helper and the same now, so the second
        // practice falls inside the week the server counts.
        long weekStart = Server.Practice.WeekStart(now).ToUnixTimeMilliseconds();
        lock (Harness.Server.Store.Sync)
        {
            // From 60 days ago to 33 days ago is 27 × 86,400,000 = 2,332,800,000 ms, which is
            // above int.MaxValue, 2,147,483,647. Together with the 10 hours below, that makes 648
            // + 10 = 658 hours.
            Harness.Server.Store.Insert("practices", new JObject { ["personId"] = id, ["startTime"] = now - 60L * 86400000, ["endTime"] = now - 33L * 86400000 });
            // Starting one minute after the week start keeps the 10 × 3,600,000 ms span inside
            // this week.
            Harness.Server.Store.Insert("practices", new JObject { ["personId"] = id, ["startTime"] = weekStart + 60000, ["endTime"] = weekStart + 60000 + 10L * 3600000 });
        }

        var page = Open<My_Main_Page>("My_MainPage");
        // numLabels are read as fans (3), follows (5), level (35) and rank (1), in index order 0
        // to 3.
        Harness.Until(() => page.numLabels[0].text == "3", "counts shown");
        Assert.Equal("计数学员", page.labelName.text);
        Assert.Equal("5", page.numLabels[1].text);
        Assert.Equal("35", page.numLabels[2].text);
        Assert.Equal("1", page.numLabels[3].text);
        Assert.Contains("POST my/myIndex.do -> ok", Harness.Served());
    }

    [Fact]
    public void AnotherPersonsSpaceShowsThemAndFollowsAndUnfollows()
    {
        StartApp();
        long me = NewUserLoggedIn("13900000091", "访客");
        // The id is passed as a long in the jump data, and it picks the person whose space opens.
        var space = Open<MySpace>("Mine/MySpace", new Dictionary<string, object> { { "id", 2L } });
        Harness.Until(() => space.name.text == "李小雨", "their space shown");
        Assert.Equal("舞蹈", space.speciality.text);
        Assert.Equal("李小雨的空间", space.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text);
        Assert.True(space.AttBtn.activeSelf);
        Assert.False(space.CalAttBtn.activeSelf);
        // The fan count is read from the label, so the checks below depend only on changes, not on
        // the seeded count.
        int fans = int.Parse(space.fance.text);

        UICamera.Tap(space.AttBtn);
        Harness.Until(() => space.CalAttBtn.activeSelf, "followed");
        Assert.False(space.AttBtn.activeSelf);
        Assert.Equal((fans + 1).ToString(), space.fance.text);
        // A fan relation from this person to person 2 now exists in the store, and the stored
        // fansCount rose by one as well.
        Assert.NotNull(Server.Fans.Find(Harness.Server.Store, me, 2));
        Assert.Equal(fans + 1, (int)Harness.Server.Store.FindById("persons", 2)["fansCount"]);

        UICamera.Tap(space.CalAttBtn);
        Harness.Until(() => space.AttBtn.activeSelf, "unfollowed");
        Assert.Equal(fans.ToString(), space.fance.text);
        // Unfollowing deletes the relation and puts the label back to its value before the follow.
        Assert.Null(Server.Fans.Find(Harness.Server.Store, me, 2));
    }
}
