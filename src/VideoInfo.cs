/// <summary>
/// 视频列表中的一期视频 (video/listVideo.do 的 rows): 头图 topImg (第一条作为页头), 标题, 列表图 img,
/// 播放地址 path, 简介 detail, 期数 period, 发布时间 publishTime (毫秒时间戳).
/// </summary>
public class VideoInfo
{
    public string topImg;
    public string title;
    public string img;
    public string path;
    public string detail;
    public int? period;
    public long publishTime;
}
