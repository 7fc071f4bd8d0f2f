/// <summary>
/// 搜索类型: 机构, 课程, 特惠课程.
/// </summary>
public enum SearchTypeEnum
{
    org = 0,
    kechen = 1,
    tehuikechen = 2,
}
