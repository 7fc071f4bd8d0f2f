/*
 * Page with an empty title whose one button opens phone verification in ChangePayPwd mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetWalletSecCode : YXPage
{
    public GameObject ChangePayPwd;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("");
        AddTopBarChild("TopBtnBack");
        UIEventListener.Get(ChangePayPwd).onClick = ChangePayPwdOnClick;
        return base.PreOpen(data);
    }

    void ChangePayPwdOnClick(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // VerificationPhone reads "PageType" to pick SMS type 2 for this mode and passes it on to
        // the pay password page.
        data.Add("PageType", VerificationPhoneTypeEnum.ChangePayPwd);
        PageJump.ToPage("Wallet/VerificationPhone", data);
    }
}
