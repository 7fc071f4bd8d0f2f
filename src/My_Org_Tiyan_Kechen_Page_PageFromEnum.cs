/// <summary>
/// Where My_Org_Tiyan_Kechen_Page was opened from: 0 "我的" (own lists with the join/collect tabs),
/// 1 a person's space (joined list only).
/// </summary>
public enum My_Org_Tiyan_Kechen_Page_PageFromEnum
{
    Mine = 0,
    Space = 1,
}
