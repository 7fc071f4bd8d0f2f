/*
 * Preview page that only adds the back button and its title.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrgAdvice2 : YXPage
{

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("建议信息预览");
    }
}
