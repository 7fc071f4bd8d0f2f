/*
 * Shows a bound bank card from the caller's cname and cno, asks for confirmation, then posts
 * purse/card/unbind.do. After a successful unbind, "MyBankCard/refresh" is added to returnlist
 * before going back, so BeforeClose hands that key back when the page closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnwrappingBank : YXPage
{
    public UILabel BankNameLabel;

    public UILabel BankCardLabel;

    public GameObject ConfirmBtn;

    string cname;
    string cno;

    List<string> returnlist = new List<string>();

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        // data must contain both "cname" and "cno" as strings.
        cname = (string)data["cname"];
        cno = (string)data["cno"];

        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的银行卡");
        AddTopBarChild("TopBtnBack");
        UIEventListener.Get(ConfirmBtn).onClick = ConfirmBtnClick;
        // The labels are filled 0.2 s later through Invoke, which finds InitPage by name.
        Invoke("InitPage", 0.2f);
        return base.PreOpen(data);
    }

    void InitPage()
    {
        BankNameLabel.text = cname;

        BankCardLabel.text = cno;
    }

    void ConfirmBtnClick(GameObject go)
    {
        // PsdKeyBoard_InputPwdClickEvent runs only if the user confirms the tip.
        ConfirmTip.Instanse().ShowConfirmTip("您确认解除本银行卡的绑定吗？如果解绑后再次使用本卡，需要重新绑定", PsdKeyBoard_InputPwdClickEvent);
    }

    void PsdKeyBoard_InputPwdClickEvent()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        Http.Post<ResultModel>("", "purse/card/unbind.do", null, UnbindSucess, FailCallback, ErrCallback);
        YXFrame.Instanse().ShowLoading(blockInput: true);
    }

    void UnbindSucess(ResultModel result)
    {
        YXFrame.Instanse().HideLoading();
        // Added before Back so the key is in the list when BeforeClose runs.
        returnlist.Add("MyBankCard/refresh");
        YXFrame.Instanse().ShowMsgBox("操作成功");
        YXFrame.Instanse().Back();
    }

    public override List<string> BeforeClose()
    {
        return returnlist;
    }

    string GetHideCno(string cno)
    {
        // Keeps the first four and last four characters, for example "6222001234567890" becomes
        // "6222*****7890". The input needs at least four characters.
        return cno.Substring(0, 4) + "*****" + cno.Substring(cno.Length - 4, 4);
    }
}
