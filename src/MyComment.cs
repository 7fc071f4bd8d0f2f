/*
 * Fills two tabbed comment lists: one with the person's org ratings (type 0) and one with their
 * activity comments (type 3). Opening builds both lists and shows the org tab. A moment later it
 * asks comment/my.do for page 1 of both types. Each reply goes to the list of its type, and `next`
 * is stored per type as that list's next page. Scrolling a list to its end calls UIListRefresh,
 * which asks only for the next page of the tab on screen. It does nothing once `next` is 0 or a
 * request is still waiting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 我的评论 page ("Mine/MyComment"): the signed-in person's org ratings (type 0) and activity comments
/// (type 3) in two tabbed lists, loaded from comment/my.do (groups o and a, paged by `next`, 0 =
/// no more). A deleted row asks for its list again through ReashCommentList.
/// </summary>
public class MyComment : YXPage
{
    private const int requestRows = 20;

    public GameObject orgTab;
    public GameObject activityTab;
    public MyCommentUIList commentUIList_org;
    public MyCommentUIList commentUIList_activity;
    public GameObject orgItemPrefab;
    public GameObject activityItemPrefab;

    private int currType = 0;
    /// <summary>
    /// One flag for both lists: set when any request starts, cleared by whichever reply or failure
    /// comes back first.
    /// </summary>
    private bool isRequest = false;
    /// <summary>
    /// Next page per type, starting at 1; 0 means that list has nothing more to load.
    /// </summary>
    private Dictionary<int, int> nextPage = new Dictionary<int, int>() { { 0, 1 }, { 3, 1 } };

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的评论");
        AddTopBarChild("TopBtnBack");

        commentUIList_org.Init(this, 300);
        commentUIList_org.SetPrefab(orgItemPrefab, 1, requestRows, true, 6);
        commentUIList_activity.Init(this, 200);
        commentUIList_activity.SetPrefab(activityItemPrefab, 1, requestRows, true, 8);

        UIEventListener.Get(orgTab).onClick = delegate(GameObject go) { ShowType(0); };
        UIEventListener.Get(activityTab).onClick = delegate(GameObject go) { ShowType(3); };
        ShowType(0);

        // Invoke finds RequestInterface by its name, so renaming that method stops the first load.
        Invoke("RequestInterface", 0.1f);
    }

    void ShowType(int type)
    {
        currType = type;
        // Only visibility changes here; both lists keep their data and their paging.
        commentUIList_org.gameObject.SetActive(type == 0);
        commentUIList_activity.gameObject.SetActive(type == 3);
    }

    void RequestInterface()
    {
        YXFrame.Instanse().ShowLoading();
        RequestComments(0, 1);
        RequestComments(3, 1);
    }

    /// <summary>
    /// 刷新 one list (0 org ratings, 3 activity comments) from its first page.
    /// </summary>
    public void ReashCommentList(int type)
    {
        RequestComments(type, 1);
    }

    void RequestComments(int type, int page)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("personId", UserAccountInformation.id);
        param.Add("type", type);
        param.Add("page", page);
        param.Add("rows", requestRows);
        isRequest = true;
        // The reply delegate carries type and page, so CommentsCallBack knows which list to fill
        // and whether this is a first page.
        Http.Post<MyCommetModel>(string.Empty, "comment/my.do", param,
            delegate(MyCommetModel result) { CommentsCallBack(result, type, page); }, ListFailCallback, ListFailCallback);
    }

    void CommentsCallBack(MyCommetModel result, int type, int page)
    {
        isRequest = false;
        ObletroTool.UIListPageHideLoading(gameObject);
        if (willBeClose || result == null)
        {
            return;
        }

        MyCommentType comments = type == 0 ? result.o : result.a;
        List<UIListItemDataStruct> datas = new List<UIListItemDataStruct>();
        if (comments != null && comments.list != null)
        {
            for (int i = 0; i < comments.list.Count; i++)
            {
                UIListItemDataStruct item = new UIListItemDataStruct();
                item.img = comments.list[i].img;
                item.data = comments.list[i];
                datas.Add(item);
            }
        }
        // A reply without this group sets 0, which ends paging for that list.
        nextPage[type] = comments == null ? 0 : comments.next;
        // The flag is true only for page 1, as sent by RequestInterface and ReashCommentList.
        GetList(type).AddData(datas, page == 1);
    }

    void ListFailCallback(string message)
    {
        isRequest = false;
        ObletroTool.UIListPageHideLoading(gameObject);
        FailCallback(message);
    }

    MyCommentUIList GetList(int type)
    {
        return type == 0 ? commentUIList_org : commentUIList_activity;
    }

    public override bool isEnd()
    {
        return nextPage[currType] == 0;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // Any state other than None, such as LoadAll, only shows that footer and sends no request.
        if (loadingState != LoadingStateEnum.None)
        {
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll);
            return;
        }
        if (isEnd() || isRequest)
        {
            return;
        }
        ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading);
        RequestComments(currType, nextPage[currType]);
    }
}
