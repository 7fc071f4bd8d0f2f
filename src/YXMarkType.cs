/// <summary>
/// 遮罩类型: 点击遮罩时关闭的是左侧边栏还是消息中心.
/// </summary>
public enum YXMarkType
{
    LeftSideBar,
    MsgCenter,
}
