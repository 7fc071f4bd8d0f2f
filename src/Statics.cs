using System.Collections.Generic;

/// <summary>
/// Shared events and storage keys.
/// </summary>
public class Statics
{
    /// <summary>
    /// 用户账号输入成功事件: handlers added with EventDelegate.Add run when it is executed.
    /// </summary>
    public static List<EventDelegate> EVENT_INPUT_USER_ACCOUNT_SUCCESSFUL = new List<EventDelegate>();

    /// <summary>
    /// NativeStorage key of the saved session.
    /// </summary>
    public const string KEY_NAME_UACCOUNT_SESSION = "UAccountSession";
}
