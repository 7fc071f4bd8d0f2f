/*
 * Changes the password of the stored account through three server calls: it requests an SMS code,
 * then on Confirm validates that code, and only when the code passes does it reset the password.
 * The validation reply starts the reset request, so the loading text changes between the two
 * steps. Only the reset success hides the loading, saves the new password and goes back. A failure
 * or error in any call goes to the page's FailCallback and ErrCallback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 密码修改 ("Mine/ChangePassword"): changes the logged-in account's password by the steps of the
/// login page's find-password flow: a code sent to the account's own number
/// (sendSMSVerification.do), the code checked (personAccount/smsCodeValidate.do), then the new
/// password given twice (personAccount/resetPassword.do). After "修改成功" it goes back to 我的.
/// </summary>
public class ChangePassword : YXPage
{
    public UILabel PhoneNum;
    public GameObject GetCodeBtn;
    public UIInput CodeInput;
    public UIInput PasswordInput1;
    public UIInput PasswordInput2;
    public GameObject Confirm;

    private string phoneNo;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("密码修改");
        AddTopBarChild("TopBtnBack");

        // 登录时保存的账号
        phoneNo = NativeStorage.GetString("userName");
        PhoneNum.text = phoneNo;
        UIEventListener.Get(GetCodeBtn).onClick = GetCodeOnClick;
        UIEventListener.Get(Confirm).onClick = ConfirmOnClick;
    }

    //发送验证码
    void GetCodeOnClick(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        GetCodeBtn.GetComponent<GetCodeBtn>().SetCodeBtn();
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("mobile", phoneNo);
        param.Add("type", 0);
        // The send request has no success callback, so only a failure or an error is reported and
        // nothing here waits for the code to arrive.
        Http.Post<ResultModel>(string.Empty, "sendSMSVerification.do", param, null, FailCallback, ErrCallback);
    }

    //提交验证码，验证通过后提交新密码
    void ConfirmOnClick(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // Input is checked here before any request, in this order: empty code, password under 6
        // characters, then the two passwords differing; the first check that fails shows its
        // message and stops.
        if (CodeInput.value.Length == 0)
        {
            YXFrame.Instanse().ShowMsgBox("验证码为空");
            return;
        }
        if (PasswordInput1.value.Length < 6)
        {
            YXFrame.Instanse().ShowMsgBox("密码少于6位");
            return;
        }
        if (!PasswordInput1.value.Equals(PasswordInput2.value))
        {
            YXFrame.Instanse().ShowMsgBox("两次输入的密码不同");
            return;
        }
        YXFrame.Instanse().ShowLoading("正在提交验证码");
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("accountNo", phoneNo);
        param.Add("smsCode", CodeInput.value);
        Http.Post<ResultModel>(string.Empty, "personAccount/smsCodeValidate.do", param, CodeValidateSucc, FailCallback, ErrCallback);
    }

    void CodeValidateSucc(ResultModel r)
    {
        YXFrame.Instanse().ShowLoading("正在提交密码");
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("accountNo", phoneNo);
        // PasswordInput1 is read again here, when the validation reply arrives, not at the moment
        // Confirm was tapped.
        param.Add("password", PasswordInput1.value);
        Http.Post<ResultModel>(string.Empty, "personAccount/resetPassword.do", param, ResetPasswordSucc, FailCallback, ErrCallback);
    }

    //成功的修改了密码
    void ResetPasswordSucc(ResultModel r)
    {
        YXFrame.Instanse().HideLoading();
        // 自动登录用新密码
        NativeStorage.Put("password", PasswordInput1.value);
        YXFrame.Instanse().ShowMsgBox("修改成功");
        YXFrame.Instanse().Back();
    }
}
