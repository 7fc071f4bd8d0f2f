/// <summary>
/// 浏览页面类型 for the page-view analytics events: 机构, 课程, 特惠课程, 活动. Sent as its number.
/// </summary>
public enum Umen_LiulanPage_PageType
{
    ORGNAZATION = 0,
    KECHEN = 1,
    TEHUIKECHEN = 2,
    HUODONG = 3,
}
