/*
 * Declares detail, similar-item, sn and flag result types, each deriving from Model.ResultModel,
 * plus the SimilaAct and TimeList records they hold. ActivityDetailsModel embeds a timeList of
 * named start and end pairs. Almost every numeric field is nullable, so unset values stay null
 * rather than 0. UserAuthorityModel's first four ints are the exception.
 */
using System.Collections.Generic;
public class ActivityDetailsModel : Model.ResultModel
{
    public string actName;
    public string actContact;
    public long? actId;
    public string city;
    public float? amount;
    public string phase;
    public int? minAge;
    public int? maxAge;
    public int? share;
    public int? collect;
    public int? plimit;
    public int? click;

    public string imgs;
    public string img;
    /// <summary>
    /// Each TimeList entry has nullable start and end longs, so either bound may be null on its
    /// own.
    /// </summary>
    public List<TimeList> timeList;
    public string title;
    public int? colState;
    public string detailUrl;
    public string regField;
    public int? news;
    public int? end;
    public int? exportOrg;
    public int? type;
    public string cityName;
    /// <summary>
    /// Coordinates are double? here, unlike the float? pair in CourseBrief.
    /// </summary>
    public double? longitude;
    public double? latitude;
    public string address;
    public string regFieldCustom;
}
public class SimilaActrivityModel : Model.ResultModel
{
    public List<SimilaAct> rows;
}
public class ActivitySnModel : Model.ResultModel
{
    public string sn;
    public float? balance;
    public long? id;
}
/// <summary>
/// The first four flags are plain int, so they read 0 when unset, and any test reads them as
/// numbers rather than bools; the remaining fields are nullable.
/// </summary>
public class UserAuthorityModel : Model.ResultModel
{
    public int reg;             //true可以报名，false禁止报名
    public int work;            //true可以选手注册，false禁止选手注册
    public int vote;            //true可以投票，false禁止投票
    public int pay;             //true可以支付，false禁止可以支付
    public int? regState;
    public int? workType;
    public int? workNum;
    public int? uploaded;
    public int? regLimit;
}
public class SimilaAct
{
    public long? id;
    public string title;
    public string phase;
    public long? startTime;
    public long? endTime;
    public int? newsCount;
    public int? videoCount;
    public string img;
    public string current;
}
public class TimeList
{
    public long? start;
    public long? end;
    public string name;
}
