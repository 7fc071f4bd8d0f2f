/*
 * Shows a paged timeline of news items for one activity, fetched from the server and fed into a
 * TimerShaftUIList. OnOpen reads the activity id, builds the top bar, sets up the list, and
 * schedules the first request. Each successful response turns one page of ActivityNews rows into
 * list item data and appends it to the list. The first item of the first non-empty page is flagged
 * so the list can highlight it. UIListRefresh requests the next page until isEnd reports that page
 * times rows has reached the server's total.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityTimerShaft : YXPage {

	public TimerShaftUIList timerShaftUIList;
	public GameObject Details;
	public GameObject ItemPrefab;

	private int page;
	private int rows;
	private int Total;
	private long activityId;
	private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
	private bool isFirst;
	private List<ActivityNews> activityNews;
	private TopShare topShare;


	public override void OnOpen (Dictionary<string, object> data = null)
	{
		// The cast unboxes, so the dictionary value must be a boxed long; a boxed int here throws
		// InvalidCastException.
		activityId = (long)data["activityId"];
		AddTopBarChild("TopBtnBack");
		AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("活动详情");

		topShare = (AddTopBarChild("TopShare").transform.FindChild("Icon")).GetComponent<TopShare>();
		topShare.shareType = ShareTypeEnum.Pic;
		topShare.title = "艺讯";
		topShare.contentText = string.Empty;

		// Climbs four parents up the hierarchy to reach the page's Background sprite, so this only
		// works while the page sits at that depth.
		this.transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";

		UIEventListener.Get(Details).onClick = PageJumpDetails;
		
		page = 1;
		rows = 40;
		isFirst = true;
		UIDatalist = new List<UIListItemDataStruct>();
		timerShaftUIList.Init(GetComponent<ActivityTimerShaft>(),185);

		timerShaftUIList.SetPrefab(ItemPrefab,1,rows,true,20);


		// Invoke looks DoPost up by its string name, so renaming the method silently stops the
		// first load.
		Invoke("DoPost",0.2f);
	}
	
	private void DoPost()
	{
		// Only the first page shows the full-screen loading overlay; later pages rely on the list
		// footer state set in UIListRefresh.
		if(page==1)
		{
			YXFrame.Instanse().ShowLoading("加载中");
		}
		var dic = new Dictionary<string, object>();
		dic.Add("activityId",activityId);
		dic.Add("page",page);
		dic.Add("rows",rows);
		// Sends activityId, page and rows; the success callback appends the returned page, and the
		// other two callbacks handle failures.
		Http.Post<ActivityNewsModels>(string.Empty,"activityNews/listApp.do",
		                              dic,TimerShaftSuccessCallBack,FailCallback,ErrCallback,false,null,0.3f,this);
	}

	private void TimerShaftSuccessCallBack(ActivityNewsModels result)
	{
		// The list footer is hidden before any check, so it clears even when the result is null or
		// empty.
		ObletroTool.UIListPageHideLoading(gameObject);

		if(result==null)
		{
			return;
		}
		// Total is stored before the empty-rows return, so isEnd uses the server count even when
		// this page has no rows.
		Total = (int)result.total;

		if(result.rows.Count==0){
			return;
		}

		activityNews = result.rows;

		// The same list object is reused, and clearing it means AddData receives only this page's
		// rows.
		UIDatalist.Clear();

		// Only the first non-empty response marks its first row; TimerShaftUIList.InitItemData
		// reads ActivityNews.isFirst to draw that item as selected.
		if(isFirst)
		{
			activityNews[0].isFirst = true;
			isFirst = false;
		}

		for(int i=0;i<activityNews.Count;i++)
		{
			uiListItemDataStruct = new UIListItemDataStruct();

			uiListItemDataStruct.img = activityNews[i].img;
			uiListItemDataStruct.data = activityNews[i];

			UIDatalist.Add(uiListItemDataStruct);
		}
		// Passes the server total and whether this is page 1 along with the new rows.
		timerShaftUIList.AddData(UIDatalist, (int)result.total,page==1);


	}


	private void PageJumpDetails(GameObject go)
	{
		YXFrame.Instanse().Back();
	}

	/// <summary>
	/// With rows 40 and Total 95, pages 1 and 2 give 40 and 80, which are below 95, and page 3
	/// gives 120, so loading ends after page 3. While Total is 0, isEnd stays false.
	/// </summary>
	public override bool isEnd ()
	{
		bool isFinished = (page*rows>=Total && Total>0) ? true : false;
		return isFinished;
	}

	public override void UIListRefresh (LoadingStateEnum loadingState = LoadingStateEnum.None)
	{
		// The None state advances to the next page unless all rows are loaded; any other state
		// only shows the load-all footer.
		if(loadingState==LoadingStateEnum.None)
		{
			if(isEnd())
			{
				return;
			}
			page ++;
			ObletroTool.UIListPageShowLoading(gameObject,LoadingStateEnum.Loading);
			DoPost();
		}else
		{
			ObletroTool.UIListPageShowLoading(gameObject,LoadingStateEnum.LoadAll);
		}
	}
}
