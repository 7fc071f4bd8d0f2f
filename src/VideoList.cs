/*
 * Shows a video page whose first video fills a top banner and whose remaining videos fill a paged
 * list. Opening resets paging state and posts the first request after a short delay. The first
 * response is split between banner and list; later responses go wholly to the list. The list view
 * drives later pages through isEnd and UIListRefresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VideoList : YXPage
{

    public GameObject VideoItem;
    public VideoUIList uiList;
    private UITexture TopTexture;
    private List<VideoInfo> videoList;
    private int page;
    private int rows;
    private int Total;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    private bool isFirst;
    private GameObject zhezhao;
    private VideoInfo info;
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        TopTexture = transform.FindChild("TopVideoTexture").FindChild("TopTexture").GetComponent<UITexture>();
        zhezhao = TopTexture.transform.parent.FindChild("zhezhao").gameObject;
        zhezhao.SetActive(false);
        UIEventListener.Get(TopTexture.gameObject).onClick = TopTextureClick;
        videoList = new List<VideoInfo>();
        info = new VideoInfo();
        page = 1;
        rows = 40;
        Total = 0;
        UIDatalist = new List<UIListItemDataStruct>();
        isFirst = true;
        uiList.Init(gameObject.GetComponent<VideoList>(), 182, 0);
        uiList.SetPrefab(VideoItem, 1, rows, true, 20);
        // The first request is posted 0.35 seconds after opening, through Unity's Invoke by method
        // name.
        Invoke("DoPost", 0.35f);
    }

    private void DoPost()
    {
        if (page == 1)
        {
            YXFrame.Instanse().ShowLoading("加载中");
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("page", page);
        dic.Add("rows", rows);
        YXFrame.Instanse().ShowLoading();
        Http.Post<VideoInfoModel>(
            string.Empty,
            "video/listVideo.do",
            dic,
            VideoInfoSuccessCallBack,
            FailCallback,
            ErrCallback,
            true,
            null,
            0.3f,
            null
            );
    }

    private void VideoInfoSuccessCallBack(VideoInfoModel result)
    {
        // Responses after the page starts closing are dropped.
        if (willBeClose)
        {
            return;
        }
        ObletroTool.UIListPageHideLoading(gameObject);
        videoList = result.rows;
        Total = result.total.Value;
        if (result == null)
        {
            return;
        }
        // Cleared each time so AddData receives only this response's rows.
        UIDatalist.Clear();

        // First response only: video 0 becomes the top banner and page title and is left out of
        // the list.
        if (isFirst)
        {
            // An empty first page throws on index 0; the catch logs it and the loops below still
            // run.
            try
            {
                if (videoList[0].topImg != null)
                {
                    StartCoroutine(DownLoadPic.GetImg(videoList[0].topImg, TopTexture, TopTextureSucessBack, null, null, 0.6f));
                }
                if (videoList[0].title != null)
                {
                    AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle(videoList[0].title);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }

            if (videoList.Count > 0)
            {
                info = videoList[0];
            }
            for (int i = 1; i < videoList.Count; i++)
            {
                uiListItemDataStruct = new UIListItemDataStruct();
                uiListItemDataStruct.img = videoList[i].img;
                uiListItemDataStruct.data = videoList[i];
                UIDatalist.Add(uiListItemDataStruct);
            }
            isFirst = false;
        }
        else
        {
            for (int i = 0; i < videoList.Count; i++)
            {
                uiListItemDataStruct = new UIListItemDataStruct();
                uiListItemDataStruct.img = videoList[i].img;
                uiListItemDataStruct.data = videoList[i];
                UIDatalist.Add(uiListItemDataStruct);

            }
        }

        // The list total is one less than the server total because the first video sits in the
        // banner: a total of 41 leaves 40 list rows. Page 1 tells the list to start over.
        uiList.AddData(UIDatalist, (int)result.total -1, page == 1);
    }

    /// <summary>
    /// Opens the banner video; before the first response info is an empty VideoInfo.
    /// </summary>
    void TopTextureClick(GameObject go)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("url", info.path);
        dic.Add("title", info.title);
        YXFrame.Instanse().ToPage("WebPage", dic, true, true);
    }

    /// <summary>
    /// The overlay is shown only once the banner image has downloaded.
    /// </summary>
    void TopTextureSucessBack()
    {
        zhezhao.SetActive(true);
    }
    /// <summary>
    /// Ends once pages times rows reaches the total: with 40 rows and a total of 90, page 3 gives
    /// 120 and ends. Before any response Total is 0, so it never reports the end.
    /// </summary>
    public override bool isEnd()
    {
        bool v = page * rows >= Total && Total > 0;
        return v;
    }

    /// <summary>
    /// Raises page before posting; any loading state other than None shows the load-all indicator
    /// instead.
    /// </summary>
    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
            page++;
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 20);
            DoPost();
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }
}
