/// <summary>
/// 我的机构/课程/特惠课程/免费体验 页面类型. The value indexes My_Org_Tiyan_Kechen_Page.preFabs, and plus one
/// it is the SearchResultUIList result type (MyOrg .. MyMianfeitiyan).
/// </summary>
public enum My_Org_Tiyan_Kechen_Page_PageTypeEnum
{
    Org = 0,
    Kechen = 1,
    TehuiKechen = 2,
    Mianfeitiyan = 3,
}
