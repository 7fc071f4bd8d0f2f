/*
 * Draws one calendar cell. SetDate must run before the cell can be tapped, because it stores the
 * date and the calendar that the tap handler uses.
 */
using System;
using UnityEngine;

/// <summary>
/// 日历中的一格 (TCalendar.DayItemPrefab): 显示日期数字, 不在当月的日子变灰; 点击时清除其他格的选中,
/// 选中本格并让日历显示该日的日期、星期和农历.
/// </summary>
public class TDayItem : MonoBehaviour
{
    public UILabel dayLabel;
    //选中标记
    public GameObject selected;
    public Color monthColor = new Color(0.3f, 0.3f, 0.3f, 1);
    public Color otherMonthColor = new Color(0.7f, 0.7f, 0.7f, 1);

    private DateTime date;
    private TCalendar calendar;

    public void SetDate(DateTime time, TCalendar calendar)
    {
        date = time;
        this.calendar = calendar;
        if (dayLabel == null)
            dayLabel = GetComponentInChildren<UILabel>();
        dayLabel.text = time.Day.ToString();
        DateTime month = calendar.GetCalendarTime();
        // The month shown by the calendar decides the colour: while March is shown, a 28 February
        // cell gets otherMonthColor.
        dayLabel.color = (time.Year == month.Year && time.Month == month.Month) ? monthColor : otherMonthColor;
        // A reused cell starts without its selected marker.
        noSelected();
        UIEventListener.Get(gameObject).onClick = Click;
    }

    void Click(GameObject go)
    {
        // Clearing every cell first leaves only this cell marked.
        calendar.ClearSelected();
        if (selected != null)
            selected.SetActive(true);
        calendar.ShowSelctedTime(date);
    }

    public void noSelected()
    {
        if (selected != null)
            selected.SetActive(false);
    }
}
