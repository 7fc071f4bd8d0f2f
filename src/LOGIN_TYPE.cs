/// <summary>
/// 登录类型: 手机号账号, QQ, 微信.
/// </summary>
public enum LOGIN_TYPE
{
    AccountLogin,
    QQLogin,
    WXLogin,
}
