/// <summary>
/// 启动配置 c.txt (DownloadText): v 版本号, wi 服务器地址, wn 应用名, wp 网页端口,
/// pi 图片服务器地址, pp 图片端口, st 保持会话的间隔秒数, u 更新包下载地址.
/// </summary>
public class IpSettings
{
    public string v;
    public string wi;
    public string wn;
    public string wp;
    public string pi;
    public string pp;
    public string st;
    public string u;
}
