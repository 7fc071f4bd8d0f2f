/*
 * Declares an upload result carrying two path strings and an id, a result that wraps rows of
 * Collect, and a result with a single state.
 */
using System.Collections.Generic;
public class UploadWorkModel : Model.ResultModel
{
    public string path;
    public string pathS;
    public long id;
}
public class CollectHttpGetModel : Model.ResultModel
{
    public List<Collect> rows;
}
public class ActCollectModel : Model.ResultModel
{
    public int state;
}
public class Collect
{
    public int id;
    public long? personId;
    public long? relationId;
    /// <summary>
    /// type is a nullable byte, holding 0 to 255 when set.
    /// </summary>
    public byte? type;
}
