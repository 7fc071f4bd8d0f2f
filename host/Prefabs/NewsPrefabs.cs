using System.Collections.Generic;
using UnityEngine;
using static Prefab;

/// <summary>
/// The news pages: the web page (a WebviewContainer that holds the web view), the news list with its category
/// tabs, the video list and the assessment list.
/// </summary>
public static class NewsPrefabs
{
    public static void Register()
    {
        Page("WebPage", typeof(WebPage), YXPageType.SubPage, go => go.AddComponent<WebviewContainer>());
        Page("SelbevexZixun/SelbevexZixunList", typeof(SelbevexZixunList), YXPageType.SubPage, News);
        Page("SelbevexZixun/VideoList", typeof(VideoList), YXPageType.SubPage, Videos);
        Page("Evaluate/EvaluatePage", typeof(EvaluatePage), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<EvaluatePage>();
            page.evaUiList = List<EvaItemUiList>(go, 85, direct: true);
            page.EvaItemPrefab = Row(1, item =>
            {
                var row = item.AddComponent<EvaItem>();
                row.indexLabel = Label(item, "Index");
                row.titlelabel = Label(item, "Title");
            });
        });
    }

    /// <summary>The news list: two news per row (title label first), the category tabs (child 0: their marker).</summary>
    static void News(GameObject go)
    {
        var page = go.GetComponent<SelbevexZixunList>();
        page.listContainer = List<YixunzixunList_UIList>(go, 124, direct: true).gameObject;
        page.listRowPrefab = Row(2, item =>
        {
            Label(item, "Title");
            item.AddComponent<YixunzixunListItemClick>();
        });
        page.titleLabels = new List<UILabel>();
        for (int i = 0; i < 2; i++)
        {
            var tab = Label(go, "Tab" + i);
            tab.gameObject.AddComponent<BoxCollider>();
            Child(tab.gameObject, "Selected").SetActive(false);
            page.titleLabels.Add(tab);
        }
        page.PageContainer = Child(go, "PageContainer");
        page.PageContainer.SetActive(false);
    }

    /// <summary>The video list: the header picture (TopVideoTexture) and one video per row.</summary>
    static void Videos(GameObject go)
    {
        var page = go.GetComponent<VideoList>();
        page.uiList = List<VideoUIList>(go, 182, direct: true);
        page.VideoItem = Row(1, item =>
        {
            Child(item, "img", typeof(UITexture));
            foreach (var name in new[] { "title", "detail", "period", "publishTime" })
            {
                Label(item, name);
            }
        }, 170, typeof(VideoItemClick), typeof(BoxCollider));
        var top = Child(go, "TopVideoTexture");
        Child(top, "TopTexture", typeof(UITexture), typeof(BoxCollider));
        Child(top, "zhezhao", typeof(UISprite));
    }
}
