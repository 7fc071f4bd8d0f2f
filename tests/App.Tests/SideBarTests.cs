using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The side bar's menus: clear cache with its size, feedback to the platform, terms, about.</summary>
public class SideBarTests
{
    /// <summary>Main page Test/A open, then the side bar slid fully open.</summary>
    static StartScene Start()
    {
        var scene = Harness.Start("Test/A", () => Harness.Page("Test/A", typeof(ProbePage), YXPageType.Normal));
        Harness.Until(() => scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "main page open");
        Harness.Frames(0.5f);
        return scene;
    }

    static void OpenSideBar(StartScene scene)
    {
        scene.frame.ShowSideBar();
        Harness.Until(() => scene.frame.transform.localPosition.x == scene.frame.pageMoveToRightX, "side bar open");
        Harness.Frames(0.1f);
    }

    static T Page<T>(StartScene scene) where T : YXPage
    {
        return scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    static string Title(StartScene scene)
    {
        return scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<TopTitle>()?.GetComponent<UILabel>().text;
    }

    [Fact]
    public void ClearCacheMenuShowsTheCacheSizeAndEmptiesTheFolders()
    {
        var scene = Start();
        string images = Path.Combine(Application.persistentDataPath, "ImageCache");
        string share = Path.Combine(Application.persistentDataPath, "Share");
        Directory.CreateDirectory(Path.Combine(images, "sub"));
        Directory.CreateDirectory(share);
        File.WriteAllBytes(Path.Combine(images, "a.png"), new byte[1024 * 1024]);
        File.WriteAllBytes(Path.Combine(images, "sub", "b.png"), new byte[256 * 1024]);
        File.WriteAllBytes(Path.Combine(share, "s.png"), new byte[256 * 1024]);

        OpenSideBar(scene);
        Harness.Until(() => scene.sideBar.cacheSizeLabel.text == "1.50M", "cache size shown");

        UICamera.Tap(scene.sideBar.mSidebarMenus[2]);
        Assert.False(Directory.Exists(images));
        Assert.False(Directory.Exists(share));
        var loading = UnityEngine.Object.FindObjectOfType<HttpLoading>();
        Assert.Equal("正在清除缓存", loading.infoLabel.text);
        Harness.Until(() => Harness.Messages().Contains("清除缓存完成"), "cleared");
        Assert.Equal("0.00M", scene.sideBar.cacheSizeLabel.text);
        Assert.False(loading.gameObject.activeSelf);
    }

    [Fact]
    public void FeedbackIsCheckedForEmptyTextAndBannedWordsThenStored()
    {
        var scene = Start();
        Harness.LogIn();
        OpenSideBar(scene);
        UICamera.Tap(scene.sideBar.mSidebarMenus[1]);
        Harness.Until(() => Page<Feedback>(scene)?.labelShowNumber.text == "还能输入200字", "feedback page open");
        var feedback = Page<Feedback>(scene);
        var input = feedback.Value.GetComponent<UIInput>();
        var submit = feedback.transform.Find("Submit").gameObject;
        Assert.Equal("意见反馈", Title(scene));

        input.value = "   ";
        UICamera.Tap(submit);
        Assert.Contains("输入的内容不能为空!", Harness.Messages());

        input.value = "这里有赌博广告";
        UICamera.Tap(submit);
        Harness.Until(() => Harness.Messages().Contains("包含敏感词汇!"), "banned word found");
        Harness.Frames(0.5f);
        Assert.Same(feedback, Page<Feedback>(scene));

        const string text = "希望增加更多舞蹈课程";
        input.value = text;
        Harness.Frames(0.1f);
        Assert.Equal("还能输入190字", feedback.labelShowNumber.text);
        UICamera.Tap(submit);
        Harness.Until(() => Page<OrgConsult2>(scene)?.Content.text == text, "preview open");
        var preview = Page<OrgConsult2>(scene);
        Assert.Equal("以下是你给星桥的建议信息：", preview.prompt.text);
        Assert.DoesNotContain(Harness.Served(), l => l.Contains("feedbackPlatform"));
        Harness.Frames(0.5f);

        // the session ran out on the server: the login page comes, and after logging in the same preview sends
        lock (Harness.Server.Store.Sync) Harness.Server.Store.Sessions.Clear();
        UICamera.Tap(preview.Button1);
        Harness.Until(() => scene.frame.GetCurrmentPagePath() == "Login/LoginPage" && Page<Login>(scene)?.loginButton.activeInHierarchy == true, "login asked");
        var login = scene.frame.GetCurrentYXPageRoot();
        Harness.Frames(0.5f);
        Harness.LogIn();
        scene.frame.Back();
        Harness.Until(() => login == null, "back on the preview");
        Harness.Frames(0.5f);
        UICamera.Tap(preview.Button1);
        Harness.Until(() => Harness.Messages().Contains("提交成功"), "submitted");
        var row = Harness.Server.Store.Table("feedbackPlatform").Single();
        Assert.Equal(text, (string)row["content"]);
        Assert.Equal(1L, (long)row["person_id"]);
        Assert.True(preview.Button2.activeSelf && !preview.Button1.activeSelf);

        // back on the form, the text sent is cleared
        scene.frame.Back();
        Harness.Until(() => preview == null, "back to the form");
        Assert.Equal("", input.value);
        Assert.Equal("请在此输入您的宝贵意见哦！", feedback.Value.transform.GetChild(0).GetComponent<UILabel>().text);
    }

    [Fact]
    public void TermsAndAboutMenusOpenTheirPages()
    {
        var scene = Start();
        OpenSideBar(scene);
        UICamera.Tap(scene.sideBar.mSidebarMenus[3]);
        Harness.Until(() => Title(scene) == "使用条款和隐私政策", "terms open");
        Assert.Equal("Settings/Exceptions", scene.frame.GetCurrmentPagePath());

        Harness.Frames(0.5f);
        OpenSideBar(scene);
        UICamera.Tap(scene.sideBar.mSidebarMenus[4]);
        Harness.Until(() => Title(scene) == "关于艺讯", "about open");
        Assert.Equal("Settings/AboutSelbeVex", scene.frame.GetCurrmentPagePath());
    }
}
