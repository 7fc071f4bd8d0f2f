/// <summary>
/// Declares shared records that many result types use. None of them derive from ResultModel; other
/// classes wrap them as single fields or lists. Organization backs OrganizationModel.org and
/// MySpaceModel.rowsOrg, while CourseBrief and ActivityList appear in course, detail, organization
/// and space results.
/// </summary>
public class ConSultation
{
    //预约咨询实体
    public long id;
    public long organizationId;
    public string name;
    public string phone;
    public long time;
}
public class Organization
{
    public long id;
    /// <summary>
    /// Field names mix snake_case and camelCase, and ORHttpModel and
    /// SearchHotOrgModel.SearchOneData carry near-copies of these fields under their own spellings,
    /// so a new field must be added to each class separately.
    /// </summary>
    public string instruduction;
    public string brief;
    public string contact;
    public int? status;
    public long? parentId;
    public double? longitude;
    public double? latitude;
    public string teacher_instruduction;
    public string honour_instruduction;
    public string addr;
    public int? province;
    public int? city;
    public int? region;
    public string name;
    public string img; //logo
    public string imgs;
    public int? collect_count;
    /// <summary>
    /// grade_score (float?) and gradeScore (float) are separate fields; assigning one leaves the
    /// other unchanged, and gradeScore reads 0 when unset.
    /// </summary>
    public float? grade_score;
    public int? grade_count;
    public float gradeAve;
    public string age_group;
    public string acq_type;
    public string keyword;
    public string profession_id;
    public int? min_age;
    public int? max_age;
    /// <summary>
    /// click is a non-nullable long here, unlike the nullable click in CourseBrief and
    /// ActivityList.
    /// </summary>
    public long click;
    public int? countStar;
    public int? countPre;
    /// <summary>
    /// labelVip is a non-nullable byte here, while CourseBrief and ActivityList use byte?.
    /// </summary>
    public byte labelVip;
    public float gradeScore;
}

public class Photo
{
    public long id;
    /// <summary>
    /// organization_id and group_id are nullable and can stay null.
    /// </summary>
    public long? organization_id;
    public string img;
    public long? group_id;
    public long? time;
}

public class CourseBrief
{
    public long id;
    public long? organizationId;
    public string imgs;
    public string content;
    public string teacherName;
    public long? startTime;
    public long? endTime;
    public string onceDuration;
    /// <summary>
    /// priceInt is int?, while totalPrice and duration are strings, so any arithmetic on those two
    /// needs parsing first.
    /// </summary>
    public int? priceInt;
    public long? time;
    /// <summary>
    /// state is short? here and in ActivityList.
    /// </summary>
    public short? state;
    public long? type;
    public string duration;
    public string totalPrice;
    public string teacher_ids;
    public string addr;
    public int? stuCount;
    public byte? labelPre;
    public byte? labelVip;
    public int? form;
    public string contact;
    /// <summary>
    /// Coordinates are float? here, which holds about seven significant digits, fewer than the
    /// double? coordinates of Organization.
    /// </summary>
    public float? latitude;
    public float? longitude;
    public float? oldAmount;
    public float? amount;
    public int? discountType;
    public float? discount;
    public string organizationName;
    public int? minAge;
    public int? maxAge;
    public string superiority;
    public string preferential;
    public int? click;
    public string img;
    public string name;
    public int? colState;
}

/// <summary>
/// Shares several fields with CourseBrief but spells its teacher id list teacherIds, where
/// CourseBrief uses teacher_ids.
/// </summary>
public class ActivityList
{
    public long id;
    public long? organizationId;
    public long? activityId;
    public string organizationName;
    public string title;
    public long? startTime;
    public long? endTime;
    public string addr;
    public string content;
    public string img;
    public string imgs;
    public string suitableObject;
    public string goal;
    public string insObj;
    public string type;
    public string detail;
    /// <summary>
    /// gradeScore, gradeCount and gradeAve are all nullable, and gradeAve is stored as its own
    /// field.
    /// </summary>
    public float? gradeScore;
    public int? gradeCount;
    public float? gradeAve;
    public long? time;
    public short? state;
    public string teacherDetail;
    public int? numLimit;
    public long? professionId;
    public int? minAge;
    public int? maxAge;
    public string onceDuration;
    public string teacherIds;
    public byte? labelStar;
    public byte? labelPre;
    public byte? labelVip;
    public long? click;
}

/// <summary>
/// Mixes person_id with camelCase names; only id and person_id are non-nullable numbers.
/// </summary>
public class Student
{
    public long id;
    public long person_id;
    public string name;
    public byte? sex;
    public string contact;
    public string speciality;
    public int? age;
    public long? rank;
    public string yiAge;
    public string img;
    public long? duration;
}

/// <summary>
/// AuditionCourceDetailModel.list_tea holds these records; organization_id is nullable.
/// </summary>
public class Teacher
{
    public long id;
    public long? organization_id;
    public string name;
    public string img;
    public string type;
    public string aptitude;
    public string characteristics;
}
