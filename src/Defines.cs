/// <summary>
/// Cookie names sent with every Http request.
/// </summary>
public class Defines
{
    /// <summary>
    /// 会话 cookie 名.
    /// </summary>
    public const string COOKIE_KEY_SSESION = "JSESSIONID";

    /// <summary>
    /// 客户端标识 cookie, always sent.
    /// </summary>
    public const string COOKIE_KEY_SSESION_DATA = "client";
    public const string COOKIE_KEY_SSESION_DATA_V = "app";
}
