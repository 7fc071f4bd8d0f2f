/// <summary>
/// 顶部选项卡: 0 参加的, 1 收藏的 (the index of the tapped MyTopTabControl button).
/// </summary>
public enum Top_Select_Type
{
    Join = 0,
    Collect = 1,
}
