/*
 * Binds a savings card. The card number is typed twice into inputs that both group digits in fours
 * as the user types, and the form also takes name, bank branch (City), ID number, phone and SMS
 * code. ConfirmOnClick checks in this order: card format, matching numbers, phone, code, ID length
 * and empty fields. It then posts to purse/card/bind.do with spaces removed from the card number.
 * On success it adds refresh keys for BeforeClose and returns with BackToPage(backToPage).
 */
using UnityEngine;
using System.Collections.Generic;

public class WrappingBankCard : YXPage
{
    public UIInput CardNum;

    public UIInput CardNum_Temp;

    public UIInput Name;

    public UIInput City;

    public UIInput IDCard;

    public UIInput Phone;

    public UIInput Code;

    public GameObject GetCodeBtn_;

    public GameObject Confirm;

    /// <summary>
    /// Number of pages to go back after binding, from the caller.
    /// </summary>
    private int backToPage;

    private string bankCardName;

    /// <summary>
    /// Previous lengths of the two card inputs. Formatting only runs when the new text is longer,
    /// so deleting never adds spaces.
    /// </summary>
    private int Length_Temp;

    private int Length;

    /// <summary>
    /// Bank id from "bid", 0 if absent, sent with the bind request.
    /// </summary>
    private int bankId;

    public string phoneNum;

    List<string> updateList;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("绑定银行卡");
        AddTopBarChild("TopBtnBack");
        if (data != null)
        {
            if (data.ContainsKey("BankCardName"))
            {
                bankCardName = (string)data["BankCardName"];
                // Both placeholders name the chosen bank.
                CardNum.label.text = "请输入您" + bankCardName + "的储蓄卡卡号";
                CardNum_Temp.label.text = "请输入您" + bankCardName + "的储蓄卡卡号";
            }
            if (data.ContainsKey("backToPage"))
            {
                backToPage = (int)data["backToPage"];
            }
            if (data.ContainsKey("bid"))
            {
                bankId = (int)data["bid"];
            }
            if (data.ContainsKey("phoneNum"))
            {
                phoneNum = (string)data["phoneNum"];
                // Phone is filled in from the caller but can still be edited.
                Phone.value = phoneNum;
            }
        }
        updateList = new List<string>();

        UIEventListener.Get(Confirm).onClick = ConfirmOnClick;

        UIEventListener.Get(GetCodeBtn_).onClick = GetCodeOnClick;

        EventDelegate.Add(CardNum.onChange, OnCardNumChange);
        EventDelegate.Add(CardNum_Temp.onChange, OnCardNum_TempChange);
        return base.PreOpen(data);
    }

    void GetCodeOnClick(GameObject go)
    {
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("^1[34578]\\d{9}$");
        if (!rex.IsMatch(Phone.value) || Phone.value.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }

        GetCodeBtn_.GetComponent<GetCodeBtn>().SetCodeBtn();

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("mobile", Phone.value);
        // SMS type 4 is used for card binding.
        data.Add("type", 4);

        Http.Post<ResultModel>("", "sendSMSVerification.do", data, null, FailCallback, ErrCallback);
    }

    void OnCardNumChange()
    {
        if (Length < CardNum.value.Length)
        {
            // Typing "1234" grows the length to 4, so a space is added, giving "1234 ". Lengths 9,
            // 14 and 19 do the same for later groups.
            if (CardNum.value.Length == 4 || CardNum.value.Length == 9 || CardNum.value.Length == 14 || CardNum.value.Length == 19)
            {
                CardNum.value = CardNum.value + " ";
                CardNum.label.text = CardNum.label.text + " ";
            }
            // If a fifth character arrives with no space before it, for example a pasted "12345",
            // a space is put before the last character, giving "1234 5".
            if (CardNum.value.Length == 5 || CardNum.value.Length == 10 || CardNum.value.Length == 15 || CardNum.value.Length == 20)
            {
                
                string temp = CardNum.value.Substring(CardNum.value.Length - 1, 1);
                if (temp != " ")
                {
                    CardNum.value= CardNum.value.Substring(0, CardNum.value.Length - 1) + " " + temp;
                }
            }
        }
        // Stored after every change, deletions included, so the next change compares against the
        // current length.
        Length = CardNum.value.Length;
    }

    void OnCardNum_TempChange()
    {
        // Same grouping as OnCardNumChange, for the confirmation input.
        if (Length_Temp < CardNum_Temp.value.Length)
        {
            if (CardNum_Temp.value.Length == 4 || CardNum_Temp.value.Length == 9 || CardNum_Temp.value.Length == 14 || CardNum_Temp.value.Length == 19)
            {
                CardNum_Temp.value = CardNum_Temp.value + " ";
                CardNum_Temp.label.text = CardNum_Temp.label.text + " ";
            }

            if (CardNum_Temp.value.Length == 5 || CardNum_Temp.value.Length == 10 || CardNum_Temp.value.Length == 15 || CardNum_Temp.value.Length == 20)
            {
                string temp = CardNum_Temp.value.Substring(CardNum_Temp.value.Length - 1, 1);
                if (temp != " ")
                {
                    CardNum_Temp.value = CardNum_Temp.value.Substring(0, CardNum_Temp.value.Length - 1) + " " + temp;
                }
            }
        }
        Length_Temp = CardNum_Temp.value.Length;
    }

    void ConfirmOnClick(GameObject go)
    {
        // After spaces are removed, exactly 16 or 19 digits are accepted.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("^(\\d{16}|\\d{19})$");
        if (!rex.IsMatch(CardNum.value.Replace(" ", "")))
        {
            YXFrame.Instanse().ShowMsgBox("银行卡格式不正确");
            return;
        }
        // Compared without spaces, so different grouping still matches.
        if (CardNum.value.Replace(" ", "") != CardNum_Temp.value.Replace(" ", ""))
        {
            YXFrame.Instanse().ShowMsgBox("两次输入的卡号不一致");
            return;
        }

        System.Text.RegularExpressions.Regex rex1 = new System.Text.RegularExpressions.Regex("^1[34578]\\d{9}$");
        if (!rex1.IsMatch(Phone.value) || Phone.value.Length != 11)
        {
            YXFrame.Instanse().ShowMsgBox("请输入正确的手机号码");
            return;
        }
        if (Code.value == null || Code.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请输入验证码");
            return;
        }

        // Only length is checked. For example, 17 characters are rejected and 18 pass.
        if(IDCard.value.Length < 18)
        {
            YXFrame.Instanse().ShowMsgBox("身份证号格式不正确");
            return;
        }

        if (Name.value == null || Name.value == "" ||
            City.value == null || City.value == "" ||
            IDCard.value == null || IDCard.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请填写完整信息");
            return;
        }


        YXFrame.Instanse().ShowLoading(blockInput: true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The server gets the digits without the grouping spaces.
        data.Add("cno", CardNum.value.Replace(" ", ""));
        data.Add("bid", bankId);
        data.Add("openBank", City.value);
        data.Add("phone", Phone.value);
        data.Add("code", Code.value);
        data.Add("name", Name.value);
        data.Add("idno", IDCard.value);
        // Both failure handlers hide loading and show the message but keep the page open so the
        // form can be corrected.
        Http.Post<ResultModel>("", "purse/card/bind.do", data, WrappingBankSucessCallBack, (string msg) => {
            YXFrame.Instanse().HideLoading();
            YXFrame.Instanse().ShowMsgBox(msg);
        }, (string msg) =>
        {
            YXFrame.Instanse().HideLoading();
            YXFrame.Instanse().ShowMsgBox(msg);
        });
    }

    void WrappingBankSucessCallBack(ResultModel result)
    {
        YXFrame.Instanse().HideLoading();
        // Two keys are returned through BeforeClose when the page closes.
        updateList.Add("MyBankCard/refresh");
        updateList.Add("purse/card/bindlist.do");
        YXFrame.Instanse().ShowMsgBox("绑定成功");
        YXFrame.Instanse().BackToPage((int)backToPage);
    }

    public override List<string> BeforeClose()
    {
        return updateList;
    }
}
