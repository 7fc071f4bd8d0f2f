/*
 * Checks the wallet's phone by SMS code before going to the pay password page. PreOpen reads
 * PageType, backToPage and phoneNum. The number is only ever taken from the caller and is shown
 * masked. GetCodeOnClick picks an SMS type code from the page type, and ConfirmOnClick posts phone
 * and code to purse/phone/check.do. On success, the same type and phone go to
 * Wallet/PayPasswordPage with backToPage + 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class VerificationPhone : YXPage
{
    private string phoneNum;

    public UILabel PhoneNum;

    public GameObject GetCodeBtn;

    public UIInput CodeInput;

    public GameObject Confirm;

    /// <summary>
    /// Stays at 0 when PageType is not given. GetCodeOnClick treats 0 like ChangePayPwd.
    /// </summary>
    private VerificationPhoneTypeEnum type;

    /// <summary>
    /// Defaults to 0 when absent.
    /// </summary>
    private int backToPage;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("钱包安全");
        AddTopBarChild("TopBtnBack");
        if (data != null)
        {
            if (data.ContainsKey("PageType"))
            {
                type = (VerificationPhoneTypeEnum)data["PageType"];
            }
            if (data.ContainsKey("backToPage"))
            {
                backToPage = (int)data["backToPage"];
            }
        }

        if (data != null && data.ContainsKey("phoneNum"))
        {
            phoneNum = (string)data["phoneNum"];
            Debug.LogError(phoneNum);
            SetPhoneNum(phoneNum);
        }

        UIEventListener.Get(Confirm).onClick = ConfirmOnClick;

        UIEventListener.Get(GetCodeBtn).onClick = GetCodeOnClick;
        return base.PreOpen(data);
    }

    void GetCodeOnClick(GameObject go)
    {
        // Needs 11 digits that start with 1, with 3, 4, 5, 7 or 8 as the second digit. For
        // example, "13812345678" passes and "12812345678" fails.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("^1[34578]\\d{9}$");
        if (!rex.IsMatch(phoneNum) || phoneNum.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }

        // Starts the button's countdown before the request goes out.
        GetCodeBtn.GetComponent<GetCodeBtn>().SetCodeBtn();
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("mobile", phoneNum);

        // 0 and ChangePayPwd send type 2 and ForgetPayPwd sends 3. Any other type sends no "type"
        // field.
        if (type == 0)
        {
            data.Add("type", 2);
        }
        else if (type == VerificationPhoneTypeEnum.ForgetPayPwd)
        {
            data.Add("type", 3);
        }
        else if (type == VerificationPhoneTypeEnum.ChangePayPwd)
        {
            data.Add("type", 2);
        }

        // There is no success callback, so on success only the countdown started above shows.
        Http.Post<ResultModel>("", "sendSMSVerification.do", data, null, FailCallback, ErrCallback);
    }

    void ConfirmOnClick(GameObject go)
    {
        if (CodeInput.value == null || CodeInput.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请输入验证码");
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("phone", phoneNum);
        data.Add("code", CodeInput.value);
        Http.Post<ResultModel>("", "purse/phone/check.do", data, CheckSucessCallBack, FailCallback, ErrCallback);
    }

    void CheckSucessCallBack(ResultModel result)
    {

        YXFrame.Instanse().ShowMsgBox("验证成功");
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Adds one for this page so the next page can count back past it.
        data.Add("backToPage", backToPage + 1);
        data.Add("PageType", type);
        data.Add("phoneNum", phoneNum);
     
        PageJump.ToPage("Wallet/PayPasswordPage", data, false, true);
    }

    void SetPhoneNum(string num)
    {
        if (num != null && num.Length == 11)
        {
            // For example, "13812345678" becomes "138****5678". Numbers that are not 11 characters
            // leave the label unchanged.
            PhoneNum.text = num.Substring(0, 3) + "****" + num.Substring(7);
        }
    }
}
