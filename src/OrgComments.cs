/*
 * Declares comment result types. OrgCommentsModel holds three OrgCommetAnyType groups, each with a
 * nullable total, a rows list and a nullable next. MyCommetModel holds two MyCommentType groups,
 * each with a list and a plain int next. OrgCommet and OrgCommet_my carry similar data under
 * different field names.
 */
using System.Collections.Generic;


public class OrgCommentsModel : Model.ResultModel
{
    public string state;
    public OrgCommetAnyType g;
    public OrgCommetAnyType n;
    public OrgCommetAnyType w;
}
public class OrgCommetAnyType
{
    public int? total;
    public List<OrgCommet> rows;
    public int? next;
}
public class MyCommetModel : Model.ResultModel
{
    public MyCommentType o;
    public MyCommentType a;
}
public class MyCommentType
{
    public List<OrgCommet_my> list;
    public int next;
}
public class OrgCommet
{
    public int id;
    public string title;
    public string content;
    public long commentTime;
    public int orgEnv;
    public int service;             //服务
    public int quality;             //质量
    public int cost;                //性价比
    public long personId;
    public string img;
    public string name;
    public int? status;
}
public class OrgCommet_my
{
    public int id;
    public string title;
    public string content;
    /// <summary>
    /// ctime and pid stand where OrgCommet has commentTime and personId, so copying data between
    /// the two classes means renaming fields.
    /// </summary>
    public long ctime;
    public int orgEnv;
    public int service;
    public int quality;
    public int cost;
    public long pid;
    public long rid;
    public int status;
    public string img;
    public string name;
}
