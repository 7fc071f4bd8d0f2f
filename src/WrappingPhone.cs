/*
 * Binds a phone number to the wallet by SMS code. GetCodeOnClick checks the number and asks for an
 * SMS of type 5, and WrappingOnClick posts phone and code to purse/phone/set.do. On success it
 * opens the pay password page in SetPayPwd mode, passing the confirmed number and a fixed
 * backToPage of 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class WrappingPhone : YXPage
{
    public UIInput Phone;

    public UIInput Code;

    public GameObject GetCode_Btn;

    public GameObject Wrapping_Btn;

    string phoneNum;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        UIEventListener.Get(Wrapping_Btn).onClick = WrappingOnClick;
        UIEventListener.Get(GetCode_Btn).onClick = GetCodeOnClick;
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("绑定手机号");
        AddTopBarChild("TopBtnBack");
        return base.PreOpen(data);
    }

    void WrappingOnClick(GameObject go)
    {
        // Same phone rule as the other wallet pages: 11 digits starting with 1 followed by 3, 4,
        // 5, 7 or 8.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("^1[34578]\\d{9}$");
        if (!rex.IsMatch(Phone.value) || Phone.value.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        // The code is only checked for being non-empty here. The server checks whether it is
        // right.
        if (Code.value == null || Code.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请输入验证码");
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("phone", Phone.value);
        data.Add("code", Code.value);      

        Http.Post<ResultModel>("", "purse/phone/set.do", data, WrappingSucessBack, FailCallback, ErrCallback);
    }

    void WrappingSucessBack(ResultModel result)
    {
        // The number is saved only after the server has accepted the binding.
        phoneNum = Phone.value;
        YXFrame.Instanse().ShowMsgBox("绑定成功");
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The mode is sent under the key "type".
        data.Add("type", VerificationPhoneTypeEnum.SetPayPwd);
        // A fixed count of 2 is passed to the next page instead of a counted value.
        data.Add("backToPage", 2);
        data.Add("phoneNum", phoneNum);
        PageJump.ToPage("Wallet/PayPasswordPage", data, false, true);
    }

    void GetCodeOnClick(GameObject go)
    {
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("^1[34578]\\d{9}$");
        if (!rex.IsMatch(Phone.value) || Phone.value.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }

        // Starts the button's countdown before the request goes out.
        GetCode_Btn.GetComponent<GetCodeBtn>().SetCodeBtn();
        Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("mobile", Phone.value);
            // SMS type 5 is used for binding a phone. There is no success callback, so success
            // shows only through the countdown.
            data.Add("type", 5);

        Http.Post<ResultModel>("", "sendSMSVerification.do", data, null, FailCallback, ErrCallback);
    }
}
