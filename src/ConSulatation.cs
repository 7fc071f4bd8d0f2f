/*
 * Shows a consultation booking form for one organization. OnOpen stores the organization id from
 * the page data and wires the confirm button to Apply. Apply checks the name and phone fields,
 * then posts them with that id to reservation/add.do. A successful reply only shows a message box.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ConSulatation : YXPage
{
    public UILabel Name;

    public UILabel Tel;

    public GameObject Confirm;

    private long organizationId;

    public override void OnOpen(Dictionary<string, object> data)
    {
        // This is an unboxing cast, so the page data must hold this key as a boxed long; a missing
        // key or a boxed int throws here.
        this.organizationId = (long)data["organizationId"];
        base.AddTopBarChild("TopBtnBack");
        base.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("预约咨询");
        UIEventListener.Get(this.Confirm).onClick = new UIEventListener.VoidDelegate(this.Apply);
        // Climbs four parents to reach the shared page background and swaps its sprite, so the
        // page must be nested exactly that deep.
        base.transform.parent.parent.parent.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "背景-白色";
    }

    public void Apply(GameObject go)
    {
        // Accepts 11 digits starting with 1 followed by 3, 4, 5, 7 or 8.
        Regex regex = new Regex("^1[34578]\\d{9}$");
        // Blank fields are caught before the format check, so an empty phone gets the fill-in
        // message rather than the bad-number one.
        if (this.Name.text == string.Empty || this.Tel.text == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请完善你所需要填写的信息");
            return;
        }
        if (!regex.IsMatch(this.Tel.text) || this.Tel.text.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("name", this.Name.text);
        dictionary.Add("phone", this.Tel.text);
        dictionary.Add("organizationId", this.organizationId);
        // The reply model is not read; failures and errors go to FailCallback and ErrCallback from
        // the page base.
        Http.Post<ConSultationModel>(string.Empty, "reservation/add.do", dictionary, new Http.HttpRequestSuccCallback<ConSultationModel>(this.CSOrgDetail), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), false, null, 0.3f, null);
    }

    public void CSOrgDetail(ConSultationModel cs)
    {
        YXFrame.Instanse().ShowMsgBox("提交成功");
    }
}
