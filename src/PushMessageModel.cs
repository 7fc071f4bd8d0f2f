/*
 * Declares a result type that wraps rows of PushMessageData, a record with the same fields as
 * IOSMess but a separate type.
 */
using System.Collections.Generic;

public class PushMessageModel : Model.ResultModel
{
    public List<PushMessageData> rows;
}
public class PushMessageData
{
    public long id;
    public long personId;
    public long organizationId;
    public string title;
    public string content;
    public long type;
    public long? time;
}
