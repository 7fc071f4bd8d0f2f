/*
 * Handles the six-digit payment password in one of four modes chosen by PageType. In the set,
 * change and forget modes the password is entered twice. The first confirm stores it in
 * password_Temp and rebinds the confirm button to the second-step handler, which posts both
 * entries to the set endpoint when they match and otherwise resets to step one. In input mode the
 * confirm button is hidden, and the password is checked as soon as six digits are entered; on
 * success the wallet page opens. Digits come from a PsdKeyBoard added to the bottom bar the first
 * time it is needed. PwdLable shows one dot per digit while password holds the real digits.
 */
using System.Collections.Generic;
using UnityEngine;

public class PayPasswordPage : YXPage
{

    // 顶栏标题
    private TopTitle topTitle;
    
    //提示语
    public UILabel Message;

    //输入密码栏
    public UILabel PwdLable;

    //确认按钮
    public GameObject ConfirmBtn;

    //忘记密码按钮
    public GameObject ForgetPwd;

    //提示栏
    public GameObject Tip;

    //密码
    private string password;

    //确认密码
    private string password_Temp;

    //返回第几级页面
    private int backToPage;

    //页面类型
    private VerificationPhoneTypeEnum type;

    //是否输入密码
    private bool isInputPwd;

    //回退更新界面数据
    private List<string> updateList;

    private TopBtnBack topBtnBack;

    private PsdKeyBoard psdKeyBoard;

    private string phoneNum;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        topTitle.SetTitle("支付密码");
        topBtnBack = AddTopBarChild("TopBtnBack").transform.FindChild("Icon").GetComponent<TopBtnBack>();
        isInputPwd = false;
        updateList = new List<string>();


        // Keys that are missing leave the defaults: the enum's zero value for type, 0 for
        // backToPage, and null for phoneNum.
        if (data != null)
        {
            if (data.ContainsKey("PageType"))
            {
                // The stored value is unboxed as int before being cast to the enum.
                type = (VerificationPhoneTypeEnum)(int)data["PageType"];
            }
            if (data.ContainsKey("backToPage"))
            {
                backToPage = (int)data["backToPage"];
            }
            if (data.ContainsKey("phoneNum"))
            {
                phoneNum = (string)data["phoneNum"];
            }
        }

        //根据类型，请求不同的接口
        switch (type)
        {
            //设置支付密码
            case VerificationPhoneTypeEnum.SetPayPwd:
                Message.text = "请设置您的支付密码";
                // Only the set mode adds "purse.do" to the list that BeforeClose returns.
                updateList.Add("purse.do");
                UIEventListener.Get(ConfirmBtn).onClick = SetPayPwd_ConfirmBtnOnClick;
                break;

            //修改支付密码
            case VerificationPhoneTypeEnum.ChangePayPwd:
                Message.text = "请设置新的支付密码";
                UIEventListener.Get(ConfirmBtn).onClick = SetPayPwd_ConfirmBtnOnClick;
                break;

            //忘记密码
            case VerificationPhoneTypeEnum.ForgetPayPwd:
                Message.text = "请设置新的支付密码";
                UIEventListener.Get(ConfirmBtn).onClick = SetPayPwd_ConfirmBtnOnClick;
                break;

            //输入支付密码
            case VerificationPhoneTypeEnum.InputPayPwd:
                Message.text = "请输入您的支付密码";
                ConfirmBtn.SetActive(false);
                Vector3 tempVec = ForgetPwd.transform.localPosition;
                tempVec.y = -382f;
                ForgetPwd.transform.localPosition = tempVec;
                ForgetPwd.SetActive(true);
                // This flag makes the keyboard handler submit the check as soon as the sixth digit
                // arrives.
                isInputPwd = true;
                break;
            default:
                break;
        }

        // With backToPage of 2 or more, the top back button goes back that many levels; otherwise
        // it keeps its default action.
        if (backToPage >= 2)
        {
            topBtnBack.OnBtnClik = Back;
        }

        UIEventListener.Get(PwdLable.parent.gameObject).onClick = PwdLableOnClick;

        // Called with null so the keyboard opens as soon as the page does. This first call creates
        // the keyboard.
        PwdLableOnClick(null);

        UIEventListener.Get(ForgetPwd).onClick = ForgetPwdOnClick;
       

        return base.PreOpen(data);
    }

    /// <summary>
    /// 密码框点击事件
    /// </summary>
    private void PwdLableOnClick(GameObject go)
    {
        // The keyboard is created and subscribed only once; later clicks just slide it back in, so
        // each key press reaches this page a single time.
        if (psdKeyBoard == null)
        {
            psdKeyBoard = AddBottomBarChild("PsdKeyBoard").GetComponent<PsdKeyBoard>();
            psdKeyBoard.Mask.SetActive(false);
            psdKeyBoard.PsdKeyBoardClickEvent += PwdKeyBoard_PsdKeyBoardClickEvent;
        }
        else
        {
            psdKeyBoard.ShowKeyBoard();  
        }
  
    }

    private void PwdKeyBoard_PsdKeyBoardClickEvent(string num, bool isDel)
    {
        if (!isDel)
        {
            // Capped at six characters. password starts out null, and concatenating null with a
            // digit gives just that digit.
            if (PwdLable.text.Length < 6)
            {
                PwdLable.text = PwdLable.text + "●";
                password = password + num;
            }
        }
        else
        {
            if (PwdLable.text.Length > 0)
            {
                PwdLable.text = PwdLable.text.Substring(0, PwdLable.text.Length - 1);
                // This assumes password and the label always have the same length; both are
                // changed together in every branch.
                password = password.Substring(0, password.Length - 1);
            }
        }
        //当点击键盘的时候，如果是输入支付密码界面，输入支付密码后立刻验证
        if (isInputPwd && PwdLable.text.Length == 6)
        {
            PwdLableOnChange();
        }
    }

    /// <summary>
    /// 设置支付界面--------------点击确认按钮
    /// </summary>
    private void SetPayPwd_ConfirmBtnOnClick(GameObject go)
    {
        // The first step accepts only six digits.
        if (PwdLable.text.Length < 6)
        {
            YXFrame.Instanse().ShowMsgBox("密码少于6位");
            return;
        }
        Message.text = "请再次输入您的支付密码";
        PwdLable.text = string.Empty;
        // The first entry is kept in password_Temp so the second entry can be compared with it.
        password_Temp = password;
        password = string.Empty;
        UIEventListener.Get(ConfirmBtn).onClick = AffirmPayPwd_ConfirmBtnOnClick;
    }

    /// <summary>
    /// 再次输入支付界面---------------点击确认按钮
    /// </summary>
    private void AffirmPayPwd_ConfirmBtnOnClick(GameObject go)
    {
        // password_Temp always holds six digits from the first step, so a match means the second
        // entry is complete too.
        if (password_Temp == password)
        {
            YXFrame.Instanse().ShowLoading();
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("pin", password);
            data.Add("pin1", password_Temp);

            // Both failure paths go through FailCallback_, which clears the entry.
            Http.Post<ResultModel>(string.Empty, "purse/pin/set.do", data, AffirmPayPwdSucessCallBack, FailCallback_, FailCallback_);
        }
        else
        {
            if (PwdLable.text.Length < 6)
            {
                YXFrame.Instanse().ShowMsgBox("密码少于6位");
                return;
            }
            YXFrame.Instanse().ShowMsgBox("两次输入的密码不一致");
            Message.text = "请设置您的支付密码";
            UIEventListener.Get(ConfirmBtn).onClick = SetPayPwd_ConfirmBtnOnClick;
            PwdLable.text = string.Empty;
            password = string.Empty;
            password_Temp = string.Empty;

        }

    }


    /// <summary>
    /// 设置两次支付密码一致时的回调
    /// </summary>
    private void AffirmPayPwdSucessCallBack(ResultModel result)
    {
        // On success the confirm button is rebound to go to the wallet page, while the keyboard
        // and the input row are hidden and the tip is shown.
        UIEventListener.Get(ConfirmBtn).onClick = SetPayPwdSucessClick;
        YXFrame.Instanse().HideLoading();
        psdKeyBoard.gameObject.SetActive(false);
        PwdLable.transform.parent.gameObject.SetActive(false);
        Tip.SetActive(true);
    }

    /// <summary>
    /// ------输入界面的密码改变-----验证密码
    /// </summary>
    private void PwdLableOnChange()
    {
        YXFrame.Instanse().ShowLoading();
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pin", password);

        Http.Post<ResultModel>(string.Empty, "purse/pin/check.do", data, InputPayPwdSucessCallBack, FailCallback_, FailCallback_);
    }

    private void FailCallback_(string message)
    {
        // A null message does nothing, so the loading indicator stays and the entry is kept.
        if (message != null)
        {
            YXFrame.Instanse().HideLoading();
            // The entry is cleared so the user has to type all six digits again.
            PwdLable.text = string.Empty;
            password = string.Empty;
            if (gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }

    /// <summary>
    /// 输入界面验证密码------成功回调
    /// </summary>
    private void InputPayPwdSucessCallBack(ResultModel result)
    {
        YXFrame.Instanse().HideLoading();
        Dictionary<string, object> data = new Dictionary<string, object>();
        // This key is spelled backToPage, the same as elsewhere.
        data.Add("backToPage", 2);
        data.Add("phoneNum", phoneNum);
        PageJump.ToPage("My_QianbaoPage", data);

    }

    /// <summary>
    /// 忘记支付密码
    /// </summary>
    private void ForgetPwdOnClick(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("PageType", VerificationPhoneTypeEnum.ForgetPayPwd);
        // One more level is passed on, so the verification page can step back past this page as
        // well.
        data.Add("backToPage", backToPage+1);
        data.Add("phoneNum", phoneNum);
        PageJump.ToPage("Wallet/VerificationPhone", data);
    }

    /// <summary>
    /// 设置支付密码成功
    /// </summary>
    private void SetPayPwdSucessClick(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("backToPage", 2);
        PageJump.ToPage("My_QianbaoPage", data);
    }

    private void Back(GameObject go)
    {
        YXFrame.Instanse().BackToPage(backToPage);
    }

    #region==通用接口========
    //重写获取突出当前界面之前要更新界面数据的接口
    public override List<string> BeforeClose()
    {
        return updateList;//在PreOpen中或其他接口中初始化；
    }
    #endregion
}
