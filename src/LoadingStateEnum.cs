/// <summary>
/// 列表分页加载状态: None = 可以请求下一页, Loading = 正在加载, LoadAll = 已全部加载,
/// HomeLoadingText = 首页底部的提示文字.
/// </summary>
public enum LoadingStateEnum
{
    None,
    Loading,
    LoadAll,
    HomeLoadingText,
}
