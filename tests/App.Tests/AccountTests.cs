/*
 * Tests that drive the login page and related account flows by tapping the UI, then check both the
 * client's state (UserAccountInformation, NativeStorage) and the server's store and its
 * served-request log. Each test starts scene "Test/Main" with a ProbePage, opens a page through
 * PageJump, fills UIInput fields found by object name, taps buttons with UICamera.Tap and waits
 * with Harness.Until. Harness.Served() yields lines such as "POST sendSMSVerification.do -> ok" or
 * "GET keepSession.do -> -2 未登录或登录已过期", which the tests count or match. SMS codes are read
 * straight from the server's store rather than from any message. Tests that change the seeded
 * account "13800000001" or the ShareSDK settings put them back at the end, because other tests log
 * in with that account and rely on those defaults.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

/// <summary>The login page (login, register, find password, QQ/WeChat), log out, session expiry.</summary>
public class AccountTests
{
    /// <summary>
    /// Waits until a Login component exists and its login button is active, then lets half a second
    /// of frames pass before the page is used; data goes to PageJump.ToPage as given.
    /// </summary>
    static Login OpenLogin(Dictionary<string, object> data = null)
    {
        PageJump.ToPage("Login/LoginPage", data);
        Login page = null;
        Harness.Until(() => (page = Object.FindObjectOfType<Login>()) != null && page.loginButton.activeInHierarchy, "login page open");
        Harness.Frames(0.5f);
        return page;
    }

    /// <summary>
    /// GameObject.Find only sees active objects, so the field must be on the visible step of the
    /// page, or GetComponent is called on null and throws.
    /// </summary>
    static UIInput Field(string name)
    {
        return GameObject.Find(name).GetComponent<UIInput>();
    }

    /// <summary>
    /// Null while the tip dialog is hidden, so Until(() =&gt; Tip(page) != null) waits for the next
    /// message to appear.
    /// </summary>
    static string Tip(Login page)
    {
        return page.tipDialog.activeSelf ? page.tipDialog.transform.Find("LabelState").GetComponent<UILabel>().text : null;
    }

    /// <summary>
    /// Counts exact matches, so "POST sendSMSVerification.do -&gt; ok" does not count a failed
    /// send.
    /// </summary>
    static int Count(string served)
    {
        return Harness.Served().Count(l => l == served);
    }

    /// <summary>
    /// Reads the code stored under key phone + "/0" while holding Store.Sync. The dictionary
    /// indexer throws when no code has been made, so call this only after the send has been served.
    /// </summary>
    static string SmsCode(string phone)
    {
        lock (Harness.Server.Store.Sync) return Harness.Server.Store.SmsCodes[phone + "/0"].Code;
    }

    static StartScene StartApp()
    {
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        return scene;
    }

    /// <summary>
    /// Steps: empty-field check, register with an SMS code, skip into the app, log out, a wrong and
    /// then the right password, and finally a keep-alive that needs the session.
    /// </summary>
    [Fact]
    public void RegisterLogOutThenLogInWithWrongAndRightPassword()
    {
        var scene = StartApp();
        var page = OpenLogin();

        // an empty phone field: the page's own prompt, nothing sent
        UICamera.Tap(page.loginButton);
        // The login page rejects the empty phone itself, so Tip can be read at once and no
        // login.do line appears.
        Assert.Equal("账号不是手机号码", Tip(page));
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("login.do"));

        // register with the code the server issued; the send button waits 60 s
        const string phone = "13900000077";
        UICamera.Tap(page.registerButton);
        Assert.Equal("注册", page.pageTitle.text);
        Field("RegisterSpriteUserNameBg").value = phone;
        UICamera.Tap(page.registerSendYanzhenma);
        Harness.Until(() => Count("POST sendSMSVerification.do -> ok") == 1, "code sent");
        // After 2.2 s the button is disabled and its label shows the seconds left, which must be
        // between 50 and 58.
        Harness.Frames(2.2f);
        Assert.False(page.registerSendYanzhenma.GetComponent<BoxCollider>().enabled);
        Assert.InRange(int.Parse(page.registerSendYanzhenma.transform.Find("LabelTime").GetComponent<UILabel>().text), 50, 58);
        // 59 more seconds makes over 61 in total, so the countdown has ended and the button is
        // active again.
        Harness.Frames(59f);
        Assert.True(page.registerSendYanzhenma.GetComponent<BoxCollider>().enabled);
        Assert.Equal("发送验证码", page.registerSendYanzhenma.transform.Find("LabelTime").GetComponent<UILabel>().text);
        Field("RegisterSpriteMimaBg").value = "abc12345";
        // The code issued earlier still passes even after the countdown, since it is checked
        // against the server's record.
        Field("SpriteYanzhenMaBg").value = SmsCode(phone);
        UICamera.Tap(page.registerResetBtn);
        Harness.Until(() => page.afterRegisterSuccPage.activeInHierarchy, "registered");
        Assert.Equal("注册成功！", Tip(page));
        Assert.Contains(Harness.Server.Store.Table("accounts"), a => (string)a["accountNo"] == phone);

        // "skip": logs in with the saved account and starts scene 1 anew; then log out as the my page's button does
        UICamera.Tap(page.jump);
        // SceneAnew gives the new frame, which replaces scene.frame from here on.
        var frame = Harness.SceneAnew(scene.frame);
        Assert.True(UserAccountInformation.isLogin);
        long newId = UserAccountInformation.id;
        Assert.Equal(phone, (string)Harness.Server.Store.FindById("persons", newId)["contact"]);
        // Logging out clears the login state and the saved password but keeps "userName", which is
        // why the phone is filled in again below.
        ObletroTool.ExitAccount();
        frame = Harness.SceneAnew(frame);
        Assert.Equal("Test/Main", frame.GetCurrmentPagePath());
        Assert.False(UserAccountInformation.isLogin);
        Assert.Equal(0, UserAccountInformation.id);
        Assert.False(NativeStorage.HasKey("password"));

        // the login page again: the saved phone is filled in; a wrong password fails
        Harness.Frames(0.5f);
        page = OpenLogin();
        Assert.Equal(phone, Field("SpriteUserNameBg").value);
        Field("LoginSpriteMimaBg").value = "wrong-one";
        UICamera.Tap(page.loginButton);
        Harness.Until(() => Tip(page) != null, "failure shown");
        Assert.Equal("用户名或密码错误", Tip(page));
        Assert.False(UserAccountInformation.isLogin);

        Field("LoginSpriteMimaBg").value = "abc12345";
        UICamera.Tap(page.loginButton);
        Harness.Until(() => UserAccountInformation.isLogin, "logged in");
        Assert.Equal(newId, UserAccountInformation.id);
        Assert.Equal(LOGIN_TYPE.AccountLogin, UserAccountInformation.loginType);
        Assert.Equal(phone, NativeStorage.GetString("userName"));
        // page == null holds once Unity has destroyed the Login object.
        Harness.Until(() => page == null, "login page closed");

        // the next request carries the session: keepSession.do (sent when the app regains focus) needs a login
        frame.SendMessage("OnApplicationFocus");
        Harness.Until(() => Harness.Served().Any(l => l.Contains("keepSession.do")), "keep-alive answered");
        Assert.Contains("GET keepSession.do -> ok", Harness.Served());
    }

    [Fact]
    public void FindPasswordNeedsTheCodeAndTwoEqualPasswords()
    {
        StartApp();
        var page = OpenLogin();
        const string phone = "13800000001";
        Field("SpriteUserNameBg").value = phone;
        UICamera.Tap(page.forgetPasswordButton);
        Assert.Equal("忘记密码", page.pageTitle.text);
        Assert.Equal(phone, GameObject.Find("UserNameFindPage").GetComponent<UILabel>().text);

        UICamera.Tap(page.findPasswordSendYanzhenma);
        Harness.Until(() => Count("POST sendSMSVerification.do -> ok") == 1, "code sent");
        // Chooses a six-digit code that is sure to differ from the issued one: "111111" when the
        // server made "000000", otherwise "000000".
        Field("FindCode").value = "000000" == SmsCode(phone) ? "111111" : "000000";
        UICamera.Tap(page.findPasswordResetBtn);
        Harness.Until(() => Tip(page) != null, "wrong code refused");
        Assert.Equal("验证码不正确，请重新获取", Tip(page));
        Assert.True(page.findPasswordPageYanzhenmaPanel.activeInHierarchy);

        Field("FindCode").value = SmsCode(phone);
        UICamera.Tap(page.findPasswordResetBtn);
        Harness.Until(() => page.findPasswordPageCommitPasswordPanel.activeInHierarchy, "code accepted");
        Assert.Equal("重置密码", page.pageTitle.text);
        // back from the new password goes to the code step, whose button sends the code again
        UICamera.Tap(page.backButton);
        Assert.Equal("忘记密码", page.pageTitle.text);
        Assert.Equal(phone, GameObject.Find("UserNameFindPage").GetComponent<UILabel>().text);
        Field("FindCode").value = SmsCode(phone);
        UICamera.Tap(page.findPasswordResetBtn);
        Harness.Until(() => page.findPasswordPageCommitPasswordPanel.activeInHierarchy, "code accepted again");

        Field("Mima1").value = "newpass1";
        Field("Mima2").value = "newpass2";
        UICamera.Tap(page.findPasswordResetBtn);
        // The two passwords are compared on the page itself: Tip is read without waiting and no
        // resetPassword.do line appears.
        Assert.Equal("两次输入的密码不同", Tip(page));
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("resetPassword.do"));

        Field("Mima2").value = "newpass1";
        UICamera.Tap(page.findPasswordResetBtn);
        Harness.Until(() => page.loginButton.activeInHierarchy, "back on the login form");
        Assert.Equal("newpass1", (string)Harness.Server.Store.Find("accounts", "accountNo", phone)["password"]);
        // the reset is over: back leaves the login page
        UICamera.Tap(page.backButton);
        Harness.Until(() => page == null, "login page closed");

        page = OpenLogin();
        Field("SpriteUserNameBg").value = phone;
        Field("LoginSpriteMimaBg").value = "newpass1";
        UICamera.Tap(page.loginButton);
        Harness.Until(() => UserAccountInformation.isLogin, "logged in with the new password");
        // Id 1 is the seeded person behind "13800000001"; HomeLogsInSilentlyWithTheSavedAccount
        // expects the same id.
        Assert.Equal(1, UserAccountInformation.id);
        // Puts back the seeded password "123456" in the store directly, because
        // ExpiredSessionOpensLoginEveryTimeAndLoginGoesBack and
        // HomeLogsInSilentlyWithTheSavedAccount log in with it.
        Harness.Server.Store.Find("accounts", "accountNo", phone)["password"] = "123456";
    }

    [Fact]
    public void ChangePasswordFromTheMyPageNeedsTheCodeAndStoresTheNewPassword()
    {
        StartApp();
        const string phone = "13900000388";
        MyPageTests.NewUserLoggedIn(phone, "改密学员");
        PageJump.ToPage("My_MainPage");
        My_Main_Page my = null;
        Harness.Until(() => (my = Object.FindObjectOfType<My_Main_Page>()) != null, "my page open");
        Harness.Frames(0.6f);
        UICamera.Tap(my.mainClickItem[(int)My_Main_Page_MainItemEnum.MimaXiugai]);
        Harness.Frames(0.6f);
        var page = Object.FindObjectOfType<ChangePassword>();
        Assert.Equal(phone, page.PhoneNum.text);

        page.PasswordInput1.value = page.PasswordInput2.value = "newpass1";
        UICamera.Tap(page.Confirm);
        // With the code field empty the page stops before any request and only shows the message.
        Assert.Contains("验证码为空", Harness.Messages());

        UICamera.Tap(page.GetCodeBtn);
        Harness.Until(() => Count("POST sendSMSVerification.do -> ok") == 1, "code sent");
        page.CodeInput.value = SmsCode(phone);
        UICamera.Tap(page.Confirm);
        Harness.Until(() => Harness.Messages().Contains("修改成功"), "password changed");
        Harness.Frames(0.6f);
        Assert.Equal("My_MainPage", YXFrame.Instanse().GetCurrmentPagePath());
        Assert.Equal("newpass1", (string)Harness.Server.Store.Find("accounts", "accountNo", phone)["password"]);
    }

    [Fact]
    public void WeChatLoginMakesOneAccountPerOpenidAndCancelStaysLoggedOut()
    {
        StartApp();
        var page = OpenLogin();
        try
        {
            // default: the user cancels in the WeChat app
            UICamera.Tap(GameObject.Find("TextureWXLogin"));
            Harness.Frames(0.3f);
            Assert.Contains("微信登录取消", Harness.Messages());
            Assert.False(UserAccountInformation.isLogin);
            Assert.DoesNotContain(Harness.Served(), l => l.Contains("sso.do"));

            // The WeChat sex value "2" is expected to come out as UserAccountInformation.sex 1,
            // and exactly one new person row to be made.
            ShareSDK.NextResult = ResponseState.Success;
            ShareSDK.UserInfo = new Hashtable { { "openid", "wx-open-1" }, { "nickname", "微信用户" }, { "sex", "2" }, { "headimgurl", "" } };
            int persons = Harness.Server.Store.Table("persons").Count;
            UICamera.Tap(GameObject.Find("TextureWXLogin"));
            Harness.Until(() => UserAccountInformation.isLogin, "WeChat login");
            Assert.Equal(LOGIN_TYPE.WXLogin, UserAccountInformation.loginType);
            Assert.Equal("微信用户", UserAccountInformation.name);
            Assert.Equal((byte?)1, UserAccountInformation.sex);
            // A WeChat login saves no phone number on the device.
            Assert.False(NativeStorage.HasKey("userName"));
            Assert.Equal(persons + 1, Harness.Server.Store.Table("persons").Count);
            long id = UserAccountInformation.id;

            // the same WeChat user again: the same person
            Harness.Frames(0.5f);
            // The same openid a second time must log in as the same person and add no row.
            page = OpenLogin();
            UICamera.Tap(GameObject.Find("TextureWXLogin"));
            Harness.Until(() => UserAccountInformation.isLogin, "WeChat login again");
            Assert.Equal(id, UserAccountInformation.id);
            Assert.Equal(persons + 1, Harness.Server.Store.Table("persons").Count);
        }
        finally
        {
            // Puts the static ShareSDK settings back (cancel, no user info, no authorizations) so
            // later tests start from cancel.
            ShareSDK.NextResult = ResponseState.Cancel;
            ShareSDK.UserInfo = new Hashtable();
            ShareSDK.Authorized.Clear();
        }
    }

    [Fact]
    public void ExpiredSessionOpensLoginEveryTimeAndLoginGoesBack()
    {
        var scene = StartApp();
        Harness.LogIn();
        for (int round = 1; round <= 2; round++)
        {
            // Clearing the sessions under Sync makes the server forget the login, so the next
            // keepSession.do answers -2.
            lock (Harness.Server.Store.Sync) Harness.Server.Store.Sessions.Clear();
            scene.frame.SendMessage("OnApplicationFocus");
            Harness.Until(() => scene.frame.GetCurrmentPagePath() == "Login/LoginPage", "login page opened, round " + round);
            Assert.Equal("GET keepSession.do -> -2 未登录或登录已过期", Harness.Served().Last(l => l.Contains("keepSession.do")));
            Assert.False(UserAccountInformation.isLogin);
            Login page = null;
            Harness.Until(() => (page = Object.FindObjectOfType<Login>()) != null && page.loginButton.activeInHierarchy, "login page shown");
            Harness.Frames(0.5f);

            Field("SpriteUserNameBg").value = "13800000001";
            Field("LoginSpriteMimaBg").value = "123456";
            UICamera.Tap(page.loginButton);
            Harness.Until(() => UserAccountInformation.isLogin && page == null, "logged in and back");
            Assert.Equal("Test/Main", scene.frame.GetCurrmentPagePath());
            scene.frame.SendMessage("OnApplicationFocus");
            // Each round adds two keepSession.do lines, the expired one and the ok one, so the
            // running count is 2 after round 1 and 4 after round 2.
            Harness.Until(() => Harness.Served().Count(l => l.Contains("keepSession.do")) == 2 * round, "keep-alive again");
            Assert.Equal("GET keepSession.do -> ok", Harness.Served().Last(l => l.Contains("keepSession.do")));
        }
    }

    /// <summary>
    /// "123456" is the seeded password and logs in; "changed1" fails and must fail without a
    /// visible error.
    /// </summary>
    [Theory]
    [InlineData("123456", true)]
    [InlineData("changed1", false)]
    public void HomeLogsInSilentlyWithTheSavedAccount(string savedPassword, bool loggedIn)
    {
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        // the account an earlier login saved on the device
        NativeStorage.Put("userName", "13800000001");
        NativeStorage.Put("password", savedPassword);
        UserAccountInformation.currentCityName = "成都";
        UserAccountInformation.cityId = 126;

        PageJump.ToPage("Home/Home", null);
        Harness.Until(() => Harness.Served().Any(l => l.StartsWith("POST personAccount/login.do")), "silent login sent");
        // Waits until the HTTP queue is empty, so every request that opening the page caused has
        // been answered before the checks.
        Harness.Until(() => Http.queueSize() == 0, "requests done");
        Harness.Frames(0.5f);
        Assert.Equal(loggedIn, UserAccountInformation.isLogin);
        Assert.Equal("Home/Home", scene.frame.GetCurrmentPagePath());
        // A failed silent login shows no "用户名或密码错误" message to the user.
        Assert.DoesNotContain("用户名或密码错误", Harness.Messages());
        if (loggedIn)
        {
            Assert.Equal(1, UserAccountInformation.id);
            Assert.Equal("测试学员", UserAccountInformation.name);
            Assert.Equal(LOGIN_TYPE.AccountLogin, UserAccountInformation.loginType);
        }
        // The saved account is tried exactly once, whatever the result.
        Assert.Single(Harness.Served(), l => l.StartsWith("POST personAccount/login.do"));
    }
}
