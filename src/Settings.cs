/// <summary>
/// 应用设置: 本地版本号, 保持会话间隔, 开屏广告开关, 内存缓存刷新倒计时.
/// </summary>
public class Settings
{
    /// <summary>
    /// 本地版本号, compared with c.txt's v (FrameConst.version without its label).
    /// </summary>
    public static string vision = "1.0124.0110";

    /// <summary>
    /// 保持会话的间隔秒数, taken from c.txt's st.
    /// </summary>
    public static string st;

    /// <summary>
    /// 开屏广告只显示一次.
    /// </summary>
    public static bool ShowAD = true;

    /// <summary>
    /// 内存缓存 (Cache) 清空前的剩余秒数, counted down by YXFrame.
    /// </summary>
    public static float timeForCacheRefresh = 10 * 60;
}
