/*
 * Lays out a month as 42 day items starting from the week that holds the 1st, caches them and
 * shows a year-month header. Each item gets this calendar so it can call back. ShowSelctedTime
 * formats a date with weekday and lunar month/day from CalendarUtil, and ClearSelected resets
 * every cached item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCalendar : MonoBehaviour
{
	/// <summary>
	/// Six weeks of seven days covers any month's layout.
	/// </summary>
	private const int _totalDateNum=42;

	public UILabel YearAndMonth;
	public UILabel FormatDate;
	public GameObject Days;
	public GameObject DayItemPrefab;

	private DateTime _dateTime;


	private Vector3 startPos = new Vector3(-306f,0,0);

	private List<GameObject> _itemCache=new List<GameObject>();
	public List<GameObject> itemCache{get{return _itemCache;}set{_itemCache=value;}}


	/// <summary>
	/// Each call adds 42 more items without removing earlier ones.
	/// </summary>
	public void CreateCalendar(DateTime time)
	{
		_dateTime = time;

		DateTime firstDay = _dateTime.AddDays(-(_dateTime.Day-1));

		int week = CalendarUtil.GetWeekInt(firstDay.DayOfWeek);

		DateTime day;
		day = new DateTime();


		for(int i=0;i<_totalDateNum;i++)
		{
			// With week 3, i=0 gives the 1st minus 2 days, so the 1st lands in cell 2.
			day = firstDay.AddDays(i - week + 1);

			GameObject o = NGUITools.AddChild(Days,DayItemPrefab);
			// Cells are 102 wide and 101 tall from startPos, e.g. i=9 sits in column 2, row 1, at
			// (-102, -101).
			o.transform.localPosition = new Vector3(i%7 * 102 + startPos.x,startPos.y- i/7 * 101,startPos.z);

			TDayItem t = o.GetComponent<TDayItem>();

			t.SetDate(day,this);

			var drv = o.GetComponent<UIDragScrollView>();
			if (drv == null) drv = o.AddComponent<UIDragScrollView>();

			var dr = o.GetComponent<YXBodyScrollViewDrag>();
			if (dr == null) dr = o.AddComponent<YXBodyScrollViewDrag>();

			itemCache.Add(o);
		}

		YearAndMonth.text = string.Format("{0}-{1}",_dateTime.Year,_dateTime.Month);
	}

	public void ShowSelctedTime(DateTime time)
	{
		FormatDate.text = string.Format("{0} {1} 农历{2}月{3}",time.ToString("yyyy年MM月dd日"),CalendarUtil.GetWeekString(time.DayOfWeek),CalendarUtil.GetLunarMonth(time),CalendarUtil.GetLunarDayOfMonth(time));
	}

	public DateTime GetCalendarTime()
	{
		return _dateTime;
	}

	public void ClearSelected()
	{
		foreach(var it in itemCache)
		{
			var t = it.GetComponent<TDayItem>();
			t.noSelected();
		}
	}
}
