/*
 * Plain data holders: two ResultModel subclasses, one carrying sn and joinState and one carrying a
 * list of news rows, plus the news row type and a place type with coordinates, address and
 * distance.
 */
using System.Collections.Generic;

public class ActivityModels : ResultModel {
    public string sn;
    public int joinState;
}

public class ActivityNewsModels : ResultModel
{
    public List<ActivityNews> rows;
}

public class ActivityNews
{
    public long id;
    public string title;
    public long createTime;
    public string detail;
    public string img;
    public string detailUrl;
    public long activityId;
    public bool isFirst = false;//是不是列表时间最近的
}

public class OrgPlace
{
    public long id;
    public string NAME;
    public string img;
    public double longitude;
    public double latitude;
    public int labelVip;
    public string addr;
    public double distance;
}
