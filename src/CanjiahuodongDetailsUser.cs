/*
 * Declares a result type that wraps a rows list of ParticUser records; their id is a string, not a
 * number.
 */
using System.Collections.Generic;
public class ParticipantUserModel : Model.ResultModel
{
    public List<ParticUser> rows;
}
public class ParticUser
{
    public string img;
    public string name;
    public string phase;
    public string id;
}
