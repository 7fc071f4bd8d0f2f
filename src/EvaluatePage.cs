/*
 * Pages through evaluation entries. OnOpen sets up the top bar and share link, resets paging to 20
 * rows from page 1, configures evaUiList and requests the first page after 0.2 s. Each response
 * fills UIDatalist and passes it to the list, and UIListRefresh asks for the next page as the list
 * scrolls. httpPostFinished allows only one request to be pending at a time, and isEnd stops
 * requests once page × rows reaches the total.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvaluatePage : YXPage
{

    public GameObject ItemContainer;
    public GameObject EvaItemPrefab;
	
	int rows;
	int? Total;
	int page;
	
	
	List<UIListItemDataStruct> UIDatalist;
	UIListItemDataStruct uiListItemDataStruct;
    public EvaItemUiList evaUiList;
	/// <summary>
	/// Cleared while a request is pending. UIListRefresh sends nothing until it is set again.
	/// </summary>
	bool httpPostFinished = true;
	/// <summary>
	/// True until the first list response. Only that response sets Total, and the flag is also
	/// passed to AddData.
	/// </summary>
	bool isFirstRequest = true;
	TopShare topShare;

   


    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("亲子测评");
        topShare = AddTopBarChild("TopShare").transform.FindChild("Icon").GetComponent<TopShare>();
        topShare.shareType = ShareTypeEnum.Url;
		topShare.title =  "孩子天赋有多高，测测就知道～～";
        topShare.contentText = "孩子天赋有多高，测测就知道～～";        
        // The share link is built from the host, port and path name in the downloaded settings.
        topShare.url = string.Format("http://{0}:{1}/{2}/wechat.do?page=review/review", DownloadText.ipSettings.wi, DownloadText.ipSettings.wp, DownloadText.ipSettings.wn);
		

		
		rows = 20;
		Total = 0;
		page = 1;
		UIDatalist = new List<UIListItemDataStruct>();
		
        evaUiList.Init(this, 85, 0);
        evaUiList.SetPrefab(EvaItemPrefab, 1, rows, false,15);
        
        
        Invoke("httpPost",0.2f);
    }

    void httpPost()
    {
        getEvaluateList();

    }

    //测试UIList数据
    void testData()
    {
        // Generates placeholder entries: 20 per page, or 10 once page × rows passes 50, with a
        // total of 50. They are then fed to the list like a real response.
        int num = 20;
		
		if(page*rows > 50)
		{
			num = 10;
		}
		
		List<Evaluate> _data = new List<Evaluate>();
		for(int i=0;i<num;i++)
		{
			Evaluate item = new Evaluate();
			item.id = i;
			item.title = i+"ffffffffffffffffffffffffffffffffffff";
			_data.Add(item);
		}
		
		httpPostFinished = true;
        YXFrame.Instanse().HideLoading();
		if(isFirstRequest && _data!=null)
		{
			Total = 50;
		}
		
		UIDatalist.Clear();
		for(int i = 0;i<_data.Count;i++)
        {
            uiListItemDataStruct = new UIListItemDataStruct();
            uiListItemDataStruct.data = _data[i];
			UIDatalist.Add(uiListItemDataStruct);
        }
		
		evaUiList.AddData(UIDatalist,Total.Value,isFirstRequest);
		isFirstRequest = false;
    }


   //向服务器请求测评列表的数据
    void getEvaluateList()
    {
       
        Dictionary<string, object> _postStruct = new Dictionary<string, object>();
        _postStruct.Add("page", page);
        _postStruct.Add("rows", rows);
        Http.Post<EvaluateModel>(string.Empty, "testQuestion/query.do", _postStruct, getEvaluateListCallBack, FailCallback, ErrCallback);

        // The full-screen loading view shows only for the first page. Later pages use the list's
        // own indicator, set in UIListRefresh.
        if (page == 1)
        {
            YXFrame.Instanse().ShowLoading("加载中");
        }
        httpPostFinished = false;
    }

    void getEvaluateListCallBack(EvaluateModel result)
    {
        // Ignores responses that arrive while the page is closing.
        if (willBeClose)
        {
            return;
        }

        httpPostFinished = true;
        ObletroTool.UIListPageHideLoading(gameObject);
        if (isFirstRequest)
        {
            if (result.total != null)
            {
                Total = result.total.Value;
            }
        }

        UIDatalist.Clear();
        for (int i = 0; i < result.rows.Count; i++)
        {
            uiListItemDataStruct = new UIListItemDataStruct();
            uiListItemDataStruct.data = result.rows[i];
            UIDatalist.Add(uiListItemDataStruct);
        }

        // Uses result.total when present, otherwise the stored total.
        evaUiList.AddData(UIDatalist, result.total ?? Total.Value, isFirstRequest);
        isFirstRequest = false;
    }

    //是否获取数据结束
    public override bool isEnd()
    {
        var _r = false;
        // Example with a total of 45: page 2 gives 40, so loading continues; page 3 gives 60, so
        // the list has ended. A total of 0 or null never ends the list.
        if (Total != null && page * rows >= Total && Total > 0)
        {
            _r = true;
        }
        return _r;
    }

    //UI列表下拉
    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }

            if (httpPostFinished)
            {
                // The page number advances only when no request is pending, so quick repeated
                // scrolls do not skip pages.
                page++;
                ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading);
                httpPost();
            }
        }
        else
        {
            // Any state other than None only shows the all-loaded indicator.
            ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll);
        }
    }
}
