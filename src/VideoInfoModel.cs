using System.Collections.Generic;

/// <summary>
/// video/listVideo.do 的返回: 视频 rows, total 为视频总数.
/// </summary>
public class VideoInfoModel : ResultModel
{
    public List<VideoInfo> rows;
}
