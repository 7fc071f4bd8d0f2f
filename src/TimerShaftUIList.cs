/*
 * Drives the timeline list layout and item binding for ActivityTimerShaft. It estimates how many
 * rows fit on screen and decides when to prefetch more data. It fills each item prefab from one
 * ActivityNews: title, detail link, optional image, day and month, and the highlighted state.
 * Click and selection components are read from the prefab's parent rather than from the prefab
 * itself.
 */
using System;
using UnityEngine;

public class TimerShaftUIList : UIList {

	private ActivityNews activityNews;

	protected override int GetScreenCanShowRowCount ()
	{
		// Usable height is the screen height minus the top and bottom bar heights of the page info
		// on the parent.
		YXPageInfo Head = gameObject.transform.parent.GetComponent<YXPageInfo>();
		float panelY = this.panel.transform.localPosition.y;

		float useableScreenHeight = FrameConst.screenHeight-Head.topbarHeight-Head.bottombarHeight;
		
		useableScreenHeight = FrameConst.screenHeight-Head.topbarHeight-Head.bottombarHeight;

		// The float is truncated to int before the division. For example, a usable height of 1000
		// with a row pitch of 185 gives 1000 / 185 = 5.
		int lineCount = (int)useableScreenHeight / (oneItemHeight+oneItemVDistance);

		// A leftover of more than 15 units counts as a partly visible row. In the example, 1000 -
		// 5*185 = 75, so lineCount becomes 6.
		if(Mathf.Abs(useableScreenHeight-lineCount*(oneItemHeight+oneItemVDistance))>15)
		{
			lineCount++;
		}
		

		return lineCount;
	}
	
	protected override bool PreRefreshCondition (int screenShowStartIndex)
	{
		// Returns true when fewer than half a page of loaded items lie past the first visible
		// index. For example, with 40 items, lineItemCount 1 and searchRows 40, start index 20
		// gives 39 - 20 = 19, and 19 < 20 is true.
		return requestDatas.Count-1-screenShowStartIndex*(lineItemCount)<searchRows/2;
	}
	
	protected override void InitItemData (GameObject itemFrefab, object data)
	{
		activityNews = (ActivityNews)data;

		UILabel Title = itemFrefab.transform.FindChild("ItemValue").FindChild("Title").GetComponent<UILabel>();
		Title.text = activityNews.title;

		UILabel DetailsTxt =  itemFrefab.transform.FindChild("ItemValue").FindChild("Details").GetComponent<UILabel>();


		// The click component and ItemInfo sit on the prefab's parent, so the prefab must be a
		// child of that item object.
		var itemClick = itemFrefab.transform.parent.GetComponent<TimerShaftItemClick>();
		itemClick.DetailsTxt = activityNews.detail;
		itemClick.url = activityNews.detailUrl;
		itemClick.title = activityNews.title;

		GameObject Img =  itemFrefab.transform.FindChild("ItemValue").FindChild("Img").gameObject;

		// With no image, the Img child is hidden and the title and details anchors move left to
		// fill its space; the click component's length is set to 56 instead of 46.
		if(activityNews.img==null || activityNews.img == string.Empty)
		{
			Img.SetActive(false);
			Title.leftAnchor.Set(1,20);
			DetailsTxt.leftAnchor.Set(0,20);
			itemFrefab.transform.parent.GetComponent<TimerShaftItemClick>().length = 56;
		}else
		{
			Img.SetActive(true);
			Title.leftAnchor.Set(1,161);
			DetailsTxt.leftAnchor.Set(0,0);
			itemFrefab.transform.parent.GetComponent<TimerShaftItemClick>().length = 46;


		}
		// createTime is converted through TimeUtil, and only the day number and month number are
		// shown.
		DateTime dt = TimeUtil.GetDateTime(activityNews.createTime);

		UILabel day = itemFrefab.transform.FindChild("ItemTimerShaft").FindChild("day").GetComponent<UILabel>();
		day.text = dt.Day.ToString();

		UILabel month =  itemFrefab.transform.FindChild("ItemTimerShaft").FindChild("month").GetComponent<UILabel>();
		month.text = dt.Month.ToString()+"月";

		ItemInfo itemInfo = itemFrefab.transform.parent.GetComponent<ItemInfo>();
		// The first item is drawn as selected. Any other item that ItemInfo still marks as
		// selected is switched to the unselected sprites and colour, and the rest are left
		// untouched.
		if(activityNews.isFirst)
		{
			itemInfo.isSelect = true;
			itemInfo.Select.SetActive(true);
			itemInfo.UnSelect.SetActive(false);
			day.color = itemInfo.selectColor;
		}else if(itemInfo.isSelect)
		{
			itemInfo.Select.SetActive(false);
			itemInfo.UnSelect.SetActive(true);
			day.color = itemInfo.unSelectColor;
		}

	}

}
