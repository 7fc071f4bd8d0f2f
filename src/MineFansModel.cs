/*
 * Declares a result type with a hasNext int and rows of Fan records.
 */
using System.Collections.Generic;
public class MineFansModel : Model.ResultModel
{
    public int hasNext;
    public List<Fan> rows;
}
public class Fan
{
    /// <summary>
    /// C# member names are case-sensitive, so code must write Id here, not the lower-case id used
    /// elsewhere.
    /// </summary>
    public long Id;
    public long? personId;
    public long? time;
    public string img;
    public string name;
    public string yiAge;
    public long? rank;
    public long? duration;
    public int? type;
    /// <summary>
    /// isAtt is a plain int here, while MySpaceModel.isAtt is a bool.
    /// </summary>
    public int isAtt;
    public string speciality;
}
