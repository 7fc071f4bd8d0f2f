/*
 * Declares the Yixunzixun record and two results: one with a rows list, and one whose rows field
 * holds a single Yixunzixun rather than a list.
 */
using System.Collections.Generic;
public class Yixunzixun
{
    public long? id;
    public string title;
    /// <summary>
    /// publish_time is snake_case here, unlike publishTime in other records.
    /// </summary>
    public long? publish_time;
    public string type;
    public string path;
    public long category;
    public int sort;
}
public class YixunzixunListRequestModel : Model.ResultModel
{
    public List<Yixunzixun> rows;
}
public class YixunzixunDetialModel : Model.ResultModel
{
    public Yixunzixun rows;
}
