/*
 * Declares data holders made only of public fields, with no methods. Each container class derives
 * from Model.ResultModel and adds its own fields, often a rows list of a nested item class. List
 * fields stay null until assigned, and non-nullable numbers read 0 when unset. MyIndexModel's two
 * nested classes are also reused by MySpaceModel, so changing them changes both.
 */
using System.Collections.Generic;

public class ActivityListModel : Model.ResultModel
{
    public List<ActivityListItemData> rows;

    /// <summary>
    /// Has the same field names as Activity, but every numeric member except state is nullable
    /// here, so an unset value stays null instead of reading 0.
    /// </summary>
    public class ActivityListItemData
    {
        public long? id;
        public string title;
        public long? createTime;
        public string type;
        public string img;
        public long? timeResult;
        public long? timeRace;
        public long? timeReg;
        public byte? phase;
        public string imgs;
        public byte? labelStar;
        public byte? exportOrg;
        public string orgList;
        public byte? isExportOrg;
        public byte? isFree;
        public float? amount;
        public byte state;
    }
}

public class ActivityPinlunModel : Model.ResultModel
{
    public int state;
    public List<ActivityPinLunItemData> rows;

    /// <summary>
    /// The four scores are float here, while OrgCommet keeps the same four scores as int; floor
    /// exists only in this class.
    /// </summary>
    public class ActivityPinLunItemData
    {
        public int floor;
        public int id;
        public string title;
        public string content;
        public long commentTime;
        public float orgEnv;
        public float service;
        public float quality;
        public float cost;
        public long personId;
        public string img;
        public string name;
        public int? status;
    }
}

/// <summary>
/// All seven members are strings, timestamp included, so a numeric time must be turned into text
/// before it is stored here.
/// </summary>
public class WOrderModel : Model.ResultModel
{
    public string appid;
    public string noncestr;
    public string package;
    public string partnerid;
    public string prepayid;
    public string sign;
    public string timestamp;
}

public class AliOrderModel : Model.ResultModel
{
    public string msg;
}

public class OrderStateModel : Model.ResultModel
{
    public string joinState;
}

/// <summary>
/// Shared item shape for the three lists of JoinActModel.
/// </summary>
public class ActivityHashMap
{
    public long id;
    public string title;
    public string img;
}

public class JoinActModel : Model.ResultModel
{
    public List<ActivityHashMap> dream;
    public List<ActivityHashMap> star;
    public List<ActivityHashMap> practice;
}

public class MyIndexModel : Model.ResultModel
{
    public StudyTimeInfo step;
    public WeekRank last;
    public long fansCount;
    public long attentionCount;

    /// <summary>
    /// MySpaceModel.step also uses this type; both fields are non-nullable, so unset values read 0.
    /// </summary>
    public class StudyTimeInfo
    {
        public long time;
        public long first;
    }

    /// <summary>
    /// MySpaceModel.last also uses this type; all three fields are nullable, unlike the
    /// non-nullable PracticeMyLast with the same names.
    /// </summary>
    public class WeekRank
    {
        public long? rank;
        public long? rankUpdate;
        public long? rate;
    }
}
