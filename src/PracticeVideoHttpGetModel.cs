/*
 * Declares a result type that wraps rows of ActivityVideo. period is a string, not a number, so it
 * must be parsed before any arithmetic.
 */
using System.Collections.Generic;
public class ActivityVideoModel : Model.ResultModel
{
    public List<ActivityVideo> rows;
}
public class ActivityVideo
{
    public long id;
    public string title;
    public long createTime;
    public string period;//播放时长
    public string detail;
    public string img;
    public string path;
    public long activityId;
}
