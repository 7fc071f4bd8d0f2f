/// <summary>
/// 返回时候刷新逻辑: which refresh a page does when the user comes back to it. None = no refresh.
/// </summary>
public enum JumpTypeEnum
{
    None,
}
