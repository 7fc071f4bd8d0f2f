/*
 * Declares a result type that wraps a rows list of ActivityType records, whose enable field is
 * nullable.
 */
using System.Collections.Generic;
public class ActivityTypeModel : Model.ResultModel
{
    public List<ActivityType> rows;
}
public class ActivityType
{
    public long id;
    public string name;
    public string img;
    public int? enable;
}
