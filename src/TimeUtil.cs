/*
 * Converts between DateTime values and millisecond counts since 1 January 1970 in the device's
 * local time zone. It also formats and splits millisecond durations into hours, minutes, months
 * and days.
 */
using System;
using System.Security.Cryptography;
using System.Net.Sockets;
public class TimeUtil
{

    public static long GetTimeStamp(DateTime time)
    {
        long timestamp = 0;
        // The epoch is shifted to local time, so a local DateTime gives a Unix millisecond value:
        // in UTC+8, local midnight on 2 January 1970 minus 08:00 on 1 January gives 57600000.
        DateTime dateStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        timestamp = (long)(time - dateStart).TotalMilliseconds;
        return timestamp;
    }

    public static long GetMonthStartTimeStamp(DateTime time){
		// Drops the time of day. For example, the 15th at 14:30 becomes the 1st at 00:00.
		DateTime monthStart = time.Date.AddDays(1 - time.Day);
		P.LogGreen("monthStart" + monthStart);
		return GetTimeStamp(monthStart);
	}
	
	public static long GetMonthEndTimeStamp(DateTime time){
		// The end is the first instant of the next month, so any January day gives 1 February
		// 00:00.
		DateTime monthStart = time.Date.AddDays(1 - time.Day);
		DateTime monthEnd = monthStart.AddMonths(1);
		P.LogGreen("monthEnd:" + monthEnd);
		return GetTimeStamp(monthEnd);
	}
	
	public static string TimeTranstrom(long time){
		long t = time /1000;
		// For 5400000 ms, t is 5400 and the result is 1小时30分钟; exactly 3600 seconds is not above
		// the threshold and shows as 60分钟.
		if (t > 3600) {
			return t/3600 + "小时" + t%3600/60 + "分钟";
		}
		return t/60 + "分钟";
	}
	
	public static int TimeTrastromtoInt(long time){
		return (int)(time/1000);
	}
	
	public static DateTime GetDateTime(long miliSecond)
    {
        System.DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

        System.DateTime newtime = time.AddMilliseconds(miliSecond);
        return newtime;
    }

    public static int GetMonthNum(long miliSecond)
    {
        DateTime time = GetDateTime(miliSecond);
        return time.Month;
    }

    public static int GetDayNum(long miliSecond)
    {
        DateTime time = GetDateTime(miliSecond);
        return time.Day;
    }

    public static int GetTimeMonth(long miliSecond)
    {
        System.DateTime start = DateTime.Today;
        int months = 1;
        // Counts the whole calendar months from today that fit in the duration, so the result
        // depends on the date. From 1 January, 30 days gives 0; from 1 February in a non-leap
        // year, it gives 1.
        while ((long)(start.AddMonths(months) - start).TotalMilliseconds <= miliSecond)
        {
            months++;
        }
        return months - 1;   
    }

    public static int GetTimeDay(long miliSecond)
    { 
        // Days are counted after skipping GetTimeMonth's whole months, so the two methods together
        // split a duration into months plus the remaining days.
        DateTime start = DateTime.Today.AddMonths(GetTimeMonth(miliSecond));
        long ds = (long)(start - DateTime.Today).TotalMilliseconds;
        int days = 1;
        while ((long)(start.AddDays(days) - start).TotalMilliseconds <= miliSecond - ds)
        {
            days++;
        }
        return days - 1;
    }

	public static long GetAllHours(long miliSecond){
		long all = miliSecond / 1000;
		if (all > 3600) {
			return all/3600;
		}
		return 0;
	}
}
