/*
 * Declares a result type with a rows list, and a small record with id, NAME and addr.
 */
using System.Collections.Generic;
public class ActivityPlaceModel : Model.ResultModel
{
    public List<OrgPlace> rows;
}
public class ActivityPlace
{
    public long id;
    public string NAME;
    public string addr;
}
