/// <summary>
/// 页面类型: Normal 页面替换堆栈顶 (主页面, 不可返回); SubPage 子页面从右侧滑入覆盖当前页面,
/// 返回键 / Back 回到下层页面.
/// </summary>
public enum YXPageType
{
    Normal,
    SubPage,
}
