using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The video list (VideoList, "SelbevexZixun/VideoList"): the newest video as the header, the rest as rows.</summary>
public class VideoTests
{
    [Fact]
    public void FirstVideoIsTheHeaderTheOthersAreRowsAndARowPlaysInTheWebPage()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        var page = ActivityPages.Open<VideoList>("SelbevexZixun/VideoList", null);
        Harness.Until(() => Harness.Shown<VideoItemClick>(page.uiList).Count == 2, "video rows shown");
        var zhezhao = page.transform.Find("TopVideoTexture/zhezhao").gameObject;
        Harness.Until(() => zhezhao.activeSelf, "header picture loaded");

        // the newest video is the header: its title on the top bar, its picture on top
        var root = YXFrame.Instanse().GetCurrentYXPageRoot();
        Assert.Contains("少儿舞蹈基本功", root.GetComponentsInChildren<UILabel>().Select(l => l.text));
        Assert.NotNull(page.transform.Find("TopVideoTexture/TopTexture").GetComponent<UITexture>().mainTexture);
        var rows = Harness.Shown<VideoItemClick>(page.uiList).OrderBy(r => -r.transform.localPosition.y).ToList();
        string Text(VideoItemClick row, string name) => row.transform.GetChild(0).Find(name).GetComponent<UILabel>().text;
        Assert.Equal(new[] { "小提琴的持弓", "钢琴入门第一课" }, rows.Select(r => Text(r, "title")));
        Assert.Equal(new[] { "第2期", "第1期" }, rows.Select(r => Text(r, "period")));
        Assert.Equal("2025-01-13", Text(rows[0], "publishTime"));

        // a row plays its video: the web page's view loads the play page on the web host
        Assert.True(UICamera.Tap(rows[1].gameObject));
        var web = NewsTests.WebView();
        Assert.Equal("http://" + Http.Instance().hostAndwp + "video/play.do?id=1", web.currentUrl);
        Assert.True(web.isShown);
    }
}
