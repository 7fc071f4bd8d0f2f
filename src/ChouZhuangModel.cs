/*
 * Declares result types that wrap CourseBrief and ActivityList records, either as rows lists or as
 * the single cb and ac fields, with nullable state ints alongside.
 */
using System.Collections.Generic;
public class CourseBriefModel : Model.ResultModel
{
    public List<CourseBrief> rows;
}
public class AuditionCourceModel : Model.ResultModel
{
    public List<ActivityList> rows;
}
public class TehuiKechenApplyStateModel : Model.ResultModel
{
    public int? reg;
    public int? regState;
    /// <summary>
    /// end is a nullable long, like the other time values in these models.
    /// </summary>
    public long? end;
}

public class CourseBriefDetailModel : Model.ResultModel
{
    public CourseBrief cb;
    public int? colState;
}
public class AuditionCourceDetailModel : Model.ResultModel
{
    public ActivityList ac;
    public string orgName;
    public int? colState;
    public List<Teacher> list_tea;
}
