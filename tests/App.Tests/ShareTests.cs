using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

/// <summary>
/// Share: an activity detail's share button (TopShare) through Share on the "Camera" object: the screenshot
/// with the QR code goes up to ShTemp.do, the ShareSDK stand-in's menu gets the activity's text and link, and a share
/// that went out is counted (activity/share.do).
/// </summary>
public class ShareTests
{
    static int Shares(long activityId)
    {
        lock (Harness.Server.Store.Sync)
        {
            return (int)Harness.Server.Store.FindById("activities", activityId)["share"];
        }
    }

    /// <summary>Opens activity 1's detail, taps its share button and waits until the share menu was shown.</summary>
    static void ShareActivity()
    {
        ActivityTests.Open();
        ActivityTests.OpenDetail(1);
        ShareSDK.LastShareContent = null;
        var share = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopShare>();
        Assert.True(UICamera.Tap(share.gameObject));
        Harness.Until(() => ShareSDK.LastShareContent != null, "share menu shown");
        Harness.Frames(0.5f);
    }

    [Fact]
    public void SharedActivityGoesToTheMenuWithItsTitleAndLinkAndIsCounted()
    {
        int before = Shares(1);
        int pictures = Harness.Server.Store.Pictures.Keys.Count(k => k.StartsWith("share/temp/"));
        var posted = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => { if (text.EndsWith("ShTemp.do")) posted.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            ShareSDK.NextResult = ResponseState.Success;
            ShareActivity();
            Harness.Until(() => Harness.Served().Contains("POST activity/share.do -> ok"), "share counted");
            Harness.Frames(0.3f);
        }
        finally
        {
            ShareSDK.NextResult = ResponseState.Cancel;
            Application.logMessageReceived -= log;
        }
        var content = ShareSDK.LastShareContent;
        Assert.Equal("少儿钢琴演奏大赛快来参加吧~", content["content"]);
        Assert.Equal("居然还可以带孩子这么玩儿，赶紧点开看看～", content["title"]);
        Assert.Equal("http://127.0.0.1:" + Harness.Server.HttpPort + "/selbevex/wechat.do?page=activity/actdetail&activityId=1", content["url"]);
        Assert.True(System.IO.File.Exists((string)content["image"]));
        // the screenshot with the QR code went up first and is kept on the picture host
        Assert.Contains("POST ShTemp.do -> ok", Harness.Served());
        // with the session cookie, over TLS to the API host
        Assert.Equal("https://127.0.0.1/" + Harness.Server.Context + "/ShTemp.do", Assert.Single(posted));
        Assert.NotEmpty(Harness.Server.Store.Pictures["share/temp/" + (pictures + 1) + ".jpg"]);
        Assert.Equal(before + 1, Shares(1));
        Assert.Contains("分享成功", Harness.Messages());
        Assert.False(YXFrame.Instanse().erWeima.activeSelf);
    }

    [Fact]
    public void CancelledShareIsNotCounted()
    {
        int before = Shares(1);
        ShareActivity();
        Harness.Frames(1f);
        Assert.Equal("http://127.0.0.1:" + Harness.Server.HttpPort + "/selbevex/wechat.do?page=activity/actdetail&activityId=1", ShareSDK.LastShareContent["url"]);
        Assert.DoesNotContain("POST activity/share.do -> ok", Harness.Served());
        Assert.Equal(before, Shares(1));
        Assert.DoesNotContain("分享成功", Harness.Messages());
    }
}
