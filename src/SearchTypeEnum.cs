/// <summary>
/// 搜索类型: 机构, 课程, 特惠课程, 免费体验 (试听课; search/q.do 的 "act").
/// </summary>
public enum SearchTypeEnum
{
    org = 0,
    kechen = 1,
    tehuikechen = 2,
    mianfeitiyan = 3,
}
