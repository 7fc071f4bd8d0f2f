/*
 * Shows the interview places passed in by the opening page, sorted from nearest to farthest.
 * OnOpen adds the top bar and reads the "orgPlace" list. It then configures placeUIList for one
 * item per row and 40 rows, and sorts by distance. Half a second later, DoPost hands the whole
 * list to the UI list in a single call. The page and rows fields follow the same paging pattern as
 * the network lists, but no later pages are fetched here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择面试地点
/// </summary>
public class InterviewPlaceList : YXPage 
{

    public GameObject ItemContainer, PlaceItem;
    public PlaceUIList placeUIList;
    // values...
    private int page;
    private int rows;
    private int Total;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    private List<OrgPlace> orgList;
    public double tempDouble;

    public override void OnOpen(Dictionary<string, object> data = null) 
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("选择活动面试地点");
        if (data["orgPlace"] != null)
        {
            orgList = (List<OrgPlace>)data["orgPlace"];
            Total = orgList.Count;
        }
        page = 1;   //Task启动的页面
        rows = 40;
        UIDatalist = new List<UIListItemDataStruct>();
        placeUIList.Init(gameObject.GetComponent<InterviewPlaceList>(), 183, 0);
        placeUIList.SetPrefab(PlaceItem, 1, rows, true, 20);
        uiListItemDataStruct = new UIListItemDataStruct();
        // Sorting runs before the delayed DoPost, so the list receives rows already in
        // nearest-first order.
        DistanceSort();
        Invoke("DoPost", 0.5f);
    }

    void DistanceSort()
    {//冒泡排序（从近到远）
        for (int i = 0; i < orgList.Count; i++)
        {
            // Each place's distance field is filled through the out argument from its longitude
            // and latitude before the sort compares them.
            ObletroTool.GetDistanceFromJWD(orgList[i].longitude, orgList[i].latitude,out orgList[i].distance);
        }
        OrgPlace o;
        // Bubble sort: after pass i the largest i+1 distances sit at the end, so the inner bound
        // shrinks by one. Strict < leaves equal distances in their original order. For example,
        // 5,2,9 becomes 2,5,9 in the first pass.
        for(int i=0;i<orgList.Count;i++)
        {
            for (int j = 0; j < orgList.Count - i - 1; j++)
            {
                if(orgList[j + 1].distance < orgList[j].distance)
                {
                    o = orgList[j + 1];
                    orgList[j + 1] = orgList[j];
                    orgList[j] = o;
                }
            }
        }
    }

    private void DoPost()
    {
            for (int i = 0; i < orgList.Count; i++)
            {
                uiListItemDataStruct.img = orgList[i].img;
                uiListItemDataStruct.data = orgList[i];
                UIDatalist.Add(uiListItemDataStruct);
            }
            // Total is the number of places, and page is still 1 here, so the final argument is
            // true.
            placeUIList.AddData(UIDatalist, Total, page == 1);
    }

    public override bool isEnd()
    {
        // With 40 rows and 25 places, 1*40 >= 25 gives true. An empty list (Total 0) never reports
        // the end.
        bool b = page * rows >= Total && Total > 0;
        return b;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            // Nothing is loaded in either case, because every place was already added by DoPost.
            if (isEnd()) { return; }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }
}
