/// <summary>
/// WebPage 分享按钮的分享方式 (打开数据 "shareType", int): 0 = 分享给朋友.
/// </summary>
public enum WebPageShareType
{
    Friends = 0,
}
