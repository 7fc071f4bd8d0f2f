/*
 * Suggestion page for an organisation. OnOpen needs organization_id in the page data. Apply
 * refuses empty text, then opens the OrgConsult 2 preview with Content, Type 1 and the id.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrgAdvice : YXPage
{
    public GameObject Value;

    private long organization_id;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        organization_id = (long)data["organization_id"];
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("给机构的建议");
    }


    public void Apply()
    {
        string Values = Value.GetComponent<UIInput>().value;
        if (Values == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("输入的内容不能为空!");
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Content", Values);
        // Type 1 makes the preview post to the organisation feedback endpoint.
        data.Add("Type", 1);
        data.Add("organization_id", organization_id);
        PageJump.ToPage("Org/OrgConsult/OrgConsult 2", data, false, true, false);
    }
}
