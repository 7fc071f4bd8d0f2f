/*
 * Ranking page that shows one server-supplied list of fans in a RankUIList. OnOpen sets up the
 * list for page 1 with 50 rows, then 0.5 s later DoPost shows a loading indicator and posts
 * person/findRank.do. GetRankListCallBack wraps each returned Fan and passes the whole set to the
 * list. Because page, rows and Total are fixed, isEnd reports the end at once and UIListRefresh
 * never asks for more. A refresh flag for my/myIndex.do passes through UpdateInterface and
 * BeforeClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankList : YXPage
{
    public GameObject RankItem;//排行榜列表中的每项预制物
    public RankUIList runkUIList;

    private int page;//开始页数
    private int rows;//设置拉取的条数
    private int Total;//总条数
    private List<UIListItemDataStruct> UIDatalist;
    UIListItemDataStruct uiListItemDataStruct;

    private List<Fan> list;//存储拉取回来的集合

    private bool isReash;//刷新

    public double tempDouble;
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("趣学排名");
        page = 1;
        rows = 50;
        // With page 1, rows 50 and Total 50, isEnd gives 1 * 50 >= 50 && 50 > 0, which is true.
        Total = 50;
        UIDatalist = new List<UIListItemDataStruct>();
        runkUIList.Init(this, 183, 0);
        runkUIList.SetPrefab(RankItem, 1, rows, true, 20);
        uiListItemDataStruct = new UIListItemDataStruct();


        Invoke("DoPost", 0.5f);
    }

    private void DoPost()
    {
        YXFrame.Instanse().ShowLoading("加载中", null, null, true);
        Http.Post<MineFansModel>(string.Empty, "person/findRank.do", null, GetRankListCallBack, FailCallback, ErrCallback, true);
    }

    /// <summary>
    /// 拉取排行榜信息的排行数据
    /// </summary>
    private void GetRankListCallBack(MineFansModel result)
    {
        ObletroTool.UIListPageHideLoading(gameObject);
        list = result.rows;//拿到服务器返回回来的集合
        for (int i = 0; i < list.Count; i++)
        {
            uiListItemDataStruct.img = list[i].img;
            uiListItemDataStruct.data = list[i];
            UIDatalist.Add(uiListItemDataStruct);
        }
        // page is never changed from 1, so the last argument is true on each call.
        runkUIList.AddData(UIDatalist, Total, page == 1);
    }

    public override bool isEnd()
    {
        // True once the pages fetched cover Total. Example: page 1, rows 50, Total 120 gives 50 >=
        // 120, which is false.
        bool isEnd = page * rows >= Total && Total > 0;
        return isEnd;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // With no loading state and the end reached it returns early; when not at the end it also
        // does nothing, so no further page is requested.
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }
        }
        else
        {
            // Any other loading state just shows the "load all" indicator.
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }

    public override void UpdateInterface(List<string> list)
    {
        if (list == null)
        {
            return;
        }
        // Set when another page reports that my/myIndex.do data changed. BeforeClose hands it back
        // on so the page beneath can refresh.
        if (list.Contains("my/myIndex.do"))
        {
            isReash = true;
        }
    }

    public override List<string> BeforeClose()
    {
        List<string> list = new List<string>();
        if (isReash)
        {
            list.Add("my/myIndex.do");
        }
        return list;
    }
}
