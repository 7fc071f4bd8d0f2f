/*
 * Withdraws money to a bound bank card after a six-digit pay password typed on a custom keypad.
 * The keypad is made on the first tap of the password field, and its handler updates the masked
 * dots and the password string together. Confirm checks the amount against the balance and the
 * password length, then posts the pin to purse/pin/check.do. Only after that succeeds does it post
 * the amount to purse/cash.do. On success Bg1 is swapped for Bg2 and "purse/info.do" is recorded
 * for BeforeClose. Any failure clears the password and goes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Withdraw : YXPage
{
    public UILabel BankCard;

    public UIInput Price;

    public UILabel PwdLable;

    public GameObject Confirm;

    public GameObject ForgetPwd;

    public GameObject AchieveBtn;

    public GameObject Bg1;

    public GameObject Bg2;
    /// <summary>
    /// Raw digits, one per dot shown in PwdLable. It starts null, and string concatenation treats
    /// null as empty, so the first digit still appends.
    /// </summary>
    string password;

    /// <summary>
    /// Balance from the caller, used as the upper limit for the amount.
    /// </summary>
    float amount;

    /// <summary>
    /// Null until the first tap on the password field.
    /// </summary>
    PsdKeyBoard psdKeyBoard;

    string bankName;
    string bankNum;
    string phoneNum;

    private List<string> updateList;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("提现");
        AddTopBarChild("TopBtnBack");

        updateList = new List<string>();

        if (data != null)
        {
            if (data.ContainsKey("amount"))
            {
                // The cast needs a boxed float under "amount".
                amount = (float)data["amount"];
            }
            if (data.ContainsKey("bankName"))
            {
                bankName = (string)data["bankName"];
            }
            if (data.ContainsKey("bankNum"))
            {
                bankNum = (string)data["bankNum"];
            }

            if (data.ContainsKey("phoneNum"))
            {
                phoneNum = (string)data["phoneNum"];
            }

            // Shows the bank name and the last four card digits, so bankNum needs at least four
            // characters.
            BankCard.text = bankName + "  尾号" + bankNum.Substring(bankNum.Length - 4, 4);
            Price.label.text = "可提现金额" + amount + "元";
        }

        // The tap target is the parent of the label, not the label itself.
        UIEventListener.Get(PwdLable.transform.parent.gameObject).onClick = PwdLableOnClick;

        UIEventListener.Get(ForgetPwd).onClick = ForgetPwdOnClick;

        UIEventListener.Get(Confirm).onClick = ConfirmOnClick;

        UIEventListener.Get(BankCard.gameObject).onClick = BankCardOnClick;

        UIEventListener.Get(AchieveBtn).onClick = AchieveBtnClick;

        return base.PreOpen(data);
    }

    void PwdKeyBoard_PsdKeyBoardClickEvent(string num, bool isDel)
    {
        // A digit is added only while fewer than six dots are shown. Delete removes one character
        // from both strings, so their lengths always match.
        if (!isDel)
        {
            if (PwdLable.text.Length < 6)
            {
                PwdLable.text += "●";
                password += num;
            }
        }
        else
        {
            if (PwdLable.text.Length > 0)
            {
                PwdLable.text = PwdLable.text.Substring(0, PwdLable.text.Length - 1);
                password = password.Substring(0, password.Length - 1);
            }
        }
    }

    /// <summary>
    /// The phone number is passed on so VerificationPhone can show it and send the SMS without
    /// asking for it again.
    /// </summary>
    void ForgetPwdOnClick(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("phoneNum", phoneNum);
        data.Add("PageType", VerificationPhoneTypeEnum.ForgetPayPwd);
        PageJump.ToPage("Wallet/VerificationPhone", data);
    }

    void ConfirmOnClick(GameObject go)
    {
        if (Price.value == null || Price.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请输入金额");
            return;
        }
        // Same 0.01 minimum as top-up. The empty check above comes first so this parse never sees
        // an empty string.
        if (Convert.ToDouble(Price.value) < 0.01)
        {
            YXFrame.Instanse().ShowMsgBox("金额数不正确");
            return;
        }
        // For example, with a balance of 100, "100.01" is rejected and "100" passes.
        if ((float)Convert.ToDouble(Price.value) > amount)
        {
            YXFrame.Instanse().ShowMsgBox("钱包余额不足");
            return;
        }
        // The dot count stands in for the password length, and six are needed.
        if (PwdLable.text.Length < 6)
        {
            YXFrame.Instanse().ShowMsgBox("密码格式不正确");
            return;
        }
        YXFrame.Instanse().ShowLoading(blockInput: true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pin", password);
        Http.Post<ResultModel>("", "purse/pin/check.do", data, InputPayPwdSucessCallBack, FailCallback_, FailCallback_);
    }

    void InputPayPwdSucessCallBack(ResultModel result)
    {
        // Runs only after the pin check succeeds. The raw input text is sent as the amount.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("amount", Price.value);
        Http.Post<ResultModel>("", "purse/cash.do", data, WithdrawSucCallBack, FailCallback_, FailCallback_);
    }

    void FailCallback_(string message)
    {
        if (message != null)
        {
            // Clears the typed password, then shows the message and goes back, so after a failure
            // the page closes instead of staying open for another try.
            YXFrame.Instanse().HideLoading();
            PwdLable.text = "";
            password = "";
            if (gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
                YXFrame.Instanse().Back();
            }
        }
    }

    void WithdrawSucCallBack(ResultModel result)
    {
        YXFrame.Instanse().HideLoading();
        // Read through BeforeClose when the page closes.
        updateList.Add("purse/info.do");
        Bg1.SetActive(false);
        psdKeyBoard.gameObject.SetActive(false);
        Bg2.SetActive(true);
    }

    void BankCardOnClick(GameObject go)
    {
    }

    void PwdLableOnClick(GameObject go)
    {
        // Subscribing only when the keypad is created keeps the handler from being added twice.
        // Later taps only show the keypad again.
        if (psdKeyBoard == null)
        {
            psdKeyBoard = AddBottomBarChild("PsdKeyBoard").GetComponent<PsdKeyBoard>();
            psdKeyBoard.PsdKeyBoardClickEvent += PwdKeyBoard_PsdKeyBoardClickEvent;
        }
        else
        {
            psdKeyBoard.ShowKeyBoard();
        }
    }

    void AchieveBtnClick(GameObject go)
    {
        YXFrame.Instanse().Back();
    }

    public override List<string> BeforeClose()
    {
        return updateList;
    }
}
