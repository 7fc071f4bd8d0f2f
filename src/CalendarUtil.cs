/*
 * Maps a DayOfWeek to its calendar column and Chinese name, and a date to its Chinese lunar month
 * and day names through .NET's ChineseLunisolarCalendar.
 */
using System;
using System.Globalization;

/// <summary>
/// 日历工具 (TCalendar): 星期的列号 (周日为第 1 列) 和中文名, 以及农历的月份和日子
/// (ChineseLunisolarCalendar, 1901-2100).
/// </summary>
public static class CalendarUtil
{
    private static readonly ChineseLunisolarCalendar lunar = new ChineseLunisolarCalendar();
    private static readonly string[] weekNames = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
    private static readonly string[] monthNames = { "正", "二", "三", "四", "五", "六", "七", "八", "九", "十", "冬", "腊" };
    private static readonly string[] dayTens = { "初", "十", "廿", "三" };
    private static readonly string[] dayUnits = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

    //星期在日历中的列号，周日 = 1 … 周六 = 7
    public static int GetWeekInt(DayOfWeek week)
    {
        return (int)week + 1;
    }

    public static string GetWeekString(DayOfWeek week)
    {
        return weekNames[(int)week];
    }

    //农历月份名，如 "正"、"闰四"、"腊"
    public static string GetLunarMonth(DateTime time)
    {
        int year = lunar.GetYear(time);
        int month = lunar.GetMonth(time);
        int leap = lunar.GetLeapMonth(year);
        bool isLeap = false;
        // 有闰月的年份有 13 个月，闰月及其后的月份序号要减一
        if (leap > 0 && month >= leap)
        {
            // Example: GetLeapMonth 5 means the fifth of thirteen months is the leap month, so
            // month 5 becomes 闰四 and month 6 becomes 五.
            isLeap = month == leap;
            month--;
        }
        return (isLeap ? "闰" : "") + monthNames[month - 1];
    }

    //农历日子，如 "初五"、"十五"、"廿三"、"三十"
    public static string GetLunarDayOfMonth(DateTime time)
    {
        int day = lunar.GetDayOfMonth(time);
        // Round days are special cases because day % 10 - 1 would be -1 for them; otherwise 15
        // gives 十 + 五 and 23 gives 廿 + 三.
        if (day == 10) return "初十";
        if (day == 20) return "二十";
        if (day == 30) return "三十";
        return dayTens[day / 10] + dayUnits[day % 10 - 1];
    }
}
