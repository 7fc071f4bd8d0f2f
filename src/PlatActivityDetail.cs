/*
 * Declares a Registration record, an activity detail result and its parts. PlatActivityDetail
 * bundles one Activity with two RankStudy lists, counts, a time, an OrgPlace list and an sn
 * string. Activity uses non-nullable numbers apart from amount, so unset values read 0, unlike
 * ActivityListModel.ActivityListItemData.
 */
using System.Collections.Generic;

public class Registration
{
    public long id;
    public long personId;
    public long relationId;
    public string name;
    public string contact;
    public string place;
    public string speciality;
    /// <summary>
    /// height and weight are float?, while birth and time are non-nullable longs.
    /// </summary>
    public float? height;
    public float? weight;
    public string yiAge;
    public long birth;
    public byte type;
    public byte state;
    public long time;
    public byte? sex;
    public long regPlace;
    public string img;
}
public class PlatActivityDetail : Model.ResultModel
{
    public Activity activity;
    public int news;
    public int timePhase;
    public List<RankStudy> regList;
    public List<RankStudy> rankList;
    public long commentsCount;
    public long time;
    public List<OrgPlace> orgList;
    public int regState;
    public string sn;
}

public class RankStudy
{
    public long id;
    public string img;
    public int rank;
}
public class Activity
{
    public long id;
    public string title;
    public long createTime;
    public string type;
    public string img;
    public long timeResult;
    public long timeRace;
    public long timeReg;
    public byte phase;
    public string imgs;
    public byte labelStar;
    public byte exportOrg;
    public string orgList;
    public byte isExportOrg;
    public byte isFree;
    public float? amount;
    public byte state;
}
