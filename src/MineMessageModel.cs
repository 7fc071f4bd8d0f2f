/*
 * Declares a result type that wraps rows of IOSMess, whose fields match PushMessageData one for
 * one.
 */
using System.Collections.Generic;
public class IOSMessModel:Model.ResultModel
{
	public List<IOSMess> rows;
}
public class IOSMess{
	public long id;
	public long personId;
	public long organizationId;
	public string title;
	public string content;
	public long type;
	public long? time;

}
