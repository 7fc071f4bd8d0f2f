/*
 * Tests the news page with its category tabs and banner, the web page, the assessment list and an
 * activity's news row. WebView polls until the current WebPage has a UniWebView with a URL set,
 * then returns it; other test classes can use it because it is public. Items lists the shown news
 * titles in reading order. Tests open pages through ActivityPages.Open, tap through UICamera and
 * compare the labels and URLs with the server's data and the Http host.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The news page (SelbevexZixunList: banner and category tabs), the web page (WebPage in the UniWebView
/// stand-in) and the assessment list (EvaluatePage).
/// </summary>
public class NewsTests
{
    /// <summary>The web view of the web page shown now, once it was given its URL.</summary>
    public static UniWebView WebView()
    {
        UniWebView web = null;
        // The null-conditional keeps the condition false while no WebPage is current. A null
        // currentUrl means the view has not yet been given an address.
        Harness.Until(() => (web = ActivityPages.Current<WebPage>()?.GetComponent<UniWebView>()) != null && web.currentUrl != null, "web page loaded");
        return web;
    }

    static List<string> Items(YixunzixunList_UIList list)
    {
        // Sorting by −y puts higher rows first, since y grows upward, and x orders items within
        // one row left to right. Parents at y 0 and −120 sort as 0 first.
        return Harness.Shown<YixunzixunListItemClick>(list).OrderBy(i => -i.transform.parent.localPosition.y).ThenBy(i => i.transform.localPosition.x)
            .Select(i => i.transform.GetChild(0).GetComponent<UILabel>().text).ToList();
    }

    [Fact]
    public void CategoriesFromTheDictionaryShowTheirNewsAndItemsOpenInTheWebPage()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        var page = ActivityPages.Open<SelbevexZixunList>("SelbevexZixun/SelbevexZixunList", null);
        var list = page.listContainer.GetComponent<YixunzixunList_UIList>();
        Harness.Until(() => Items(list).Count == 2, "first category's news");
        Assert.Equal(new[] { "艺术资讯", "考级资讯" }, page.titleLabels.Select(l => l.text));
        // The first child of each tab label is its selected mark, active only on the chosen tab.
        Assert.True(page.titleLabels[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new[] { "[展览]全国少儿美术作品展开幕", "[活动]暑期艺术夏令营报名开始" }, Items(list));
        Assert.True(page.PageContainer.activeSelf);

        // the other tab shows the other category's news, the first tab again its own
        Assert.True(UICamera.Tap(page.titleLabels[1].gameObject));
        Harness.Until(() => Items(list).Count == 1, "second category's news");
        Assert.Equal(new[] { "[考级]2025年钢琴考级报名通知" }, Items(list));
        Assert.True(page.titleLabels[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(page.titleLabels[0].transform.GetChild(0).gameObject.activeSelf);
        // Switching back and forth confirms that every tap reloads the list, not only the first
        // one.
        Assert.True(UICamera.Tap(page.titleLabels[0].gameObject));
        Harness.Until(() => Items(list).Count == 2, "first category's news again");
        Assert.True(UICamera.Tap(page.titleLabels[1].gameObject));
        Harness.Until(() => Items(list).Count == 1, "second category's news again");
        Harness.Frames(0.1f);

        // an item opens its page on the web host in the web page's view
        var item = Harness.Shown<YixunzixunListItemClick>(list).Single();
        Assert.True(UICamera.Tap(item.gameObject));
        var web = WebView();
        // The item's page is the web host's address plus information/3.html.
        Assert.Equal("http://" + Http.Instance().hostAndwp + "information/3.html", web.currentUrl);
        Assert.True(web.isShown);
        // The title appears shortened and ended with "...".
        Assert.Contains("2025年钢琴考级报名通...", YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentsInChildren<UILabel>().Select(l => l.text));

        // back on the news page, a banner picture opens the news item it names (informationImg/getInformation.do)
        YXFrame.Instanse().Back();
        // The same component is current again, so the news page stayed alive under the web page.
        Harness.Until(() => ActivityPages.Current<SelbevexZixunList>() == page, "news page again");
        var banner = page.GetComponentInChildren<BannerSelectState>();
        Assert.Equal(2, banner.texList.Count);
        Harness.Frames(0.5f);
        Assert.True(UICamera.Tap(banner.texList[0]));
        web = WebView();
        Assert.Equal("http://" + Http.Instance().hostAndwp + "information/1.html", web.currentUrl);
    }

    [Fact]
    public void AssessmentListShowsTheQuestionsAndOneOpensWithItsShareButton()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        var page = ActivityPages.Open<EvaluatePage>("Evaluate/EvaluatePage", null);
        Harness.Until(() => Harness.Shown<EvaItem>(page.evaUiList).Count == 3, "assessments shown");
        var rows = Harness.Shown<EvaItem>(page.evaUiList).OrderBy(r => -r.transform.parent.localPosition.y).ToList();
        Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.indexLabel.text));
        Assert.Equal(new[] { "孩子的音乐天赋测评", "孩子的绘画天赋测评", "孩子的舞蹈天赋测评" }, rows.Select(r => r.titlelabel.text));
        var share = page.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopShare>();
        // The share address points at the local test server's port with the review page.
        Assert.Equal("http://127.0.0.1:" + Harness.Server.HttpPort + "/selbevex/wechat.do?page=review/review", share.url);

        // a question opens on the picture host, with the page's own share button instead of TopShare's
        Assert.True(UICamera.Tap(rows[1].gameObject));
        var web = WebView();
        // Questions open under DownLoadPic.path, the picture host, instead of the web host.
        Assert.Equal(DownLoadPic.path + "test/art.html", web.currentUrl);
        var icon = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopShare>(true);
        // TopShare is found including inactive children, and it is disabled because this page
        // shows its own share button.
        Assert.False(icon.enabled);
    }

    [Fact]
    public void ActivityNewsRowOpensItsDetailPageInTheWebPage()
    {
        ActivityTests.Open();
        var detail = ActivityTests.OpenDetail(1);
        // The parent of detail.dian is the row that opens the activity's news list.
        Assert.True(UICamera.Tap(detail.dian.transform.parent.gameObject));
        var news = ActivityPages.Current<ActivityTimerShaft>();
        // The list reports that its loading has finished before any row is looked for.
        Harness.Until(() => news != null && news.timerShaftUIList.GetListActionFinished(), "news listed");
        Harness.Frames(0.5f);
        var row = Harness.Shown<TimerShaftItemClick>(news.timerShaftUIList).Single(t => t.title == "报名通道已开启");
        Assert.True(UICamera.Tap(row.gameObject));
        // The detail page's address is built from hostAndwp and activityNews/detail1.html.
        Assert.Equal("Http://" + Http.Instance().hostAndwp + "activityNews/detail1.html", WebView().currentUrl);
    }
}
