using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One enquiry row from an institution message list.
/// </summary>
public class Consult_1
{
    /// <summary>
    /// id
    /// </summary>
    public long id;
    /// <summary>
    /// 学员编号
    /// </summary>
    public long person_id;
    /// <summary>
    /// 内容
    /// </summary>
    public string content;
    /// <summary>
    /// 联系方式
    /// </summary>
    public string contact;
    /// <summary>
    /// 时间
    /// </summary>
    public long time;
    /// <summary>
    /// 0未读,1已读
    /// </summary>
    public byte read_state;
   
}

/// <summary>
/// An enquiry row that also carries its institution id.
/// </summary>
public class Consult_2
{
    /// <summary>
    /// id
    /// </summary>
    public long id;
    /// <summary>
    /// 学员编号
    /// </summary>
    public long person_id;
    /// <summary>
    /// 内容
    /// </summary>
    public string content;
    /// <summary>
    /// 联系方式
    /// </summary>
    public string contact;
    /// <summary>
    /// 时间
    /// </summary>
    public long time;
    /// <summary>
    /// 0未读,1已读
    /// </summary>
    public byte read_state;
    /// <summary>
    /// 机构编号
    /// </summary>
    public long organization_id;
}

/// <summary>
/// 机构留言
/// </summary>
public class Conust_1HttpGetModel : ResultModel
{
    public List<Consult_1> rows;
}

/// <summary>
/// 平台留言
/// </summary>
public class Conust_2HttpGetModel : ResultModel
{
    public List<Consult_2> rows;
}


/// <summary>
/// Page for writing an enquiry to an institution; it sends the text to the shared preview page.
/// </summary>
public class OrgConsult : YXPage
{
    public GameObject Value;

    private long organization_id;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        // Opening without data or without organization_id throws.
        organization_id = (long)data["organization_id"];
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("咨询留言");
    }


    public void Apply()
    {
        string Values = Value.GetComponent<UIInput>().value;
        if (Values == string.Empty)
        {
            ButtonAudio.Instanse().Play();
            YXFrame.Instanse().ShowMsgBox("输入的内容不能为空!");
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Content", Values);
        // Type 1 makes the preview page post to the institution endpoint.
        data.Add("Type", 1);
        data.Add("organization_id", organization_id);
        PageJump.ToPage("Org/OrgConsult/OrgConsult 2", data, false, true, false);
    }
}
