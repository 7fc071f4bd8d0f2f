/*
 * Runs a payment page that either pays an activity or course order or tops up a wallet, with an
 * optional balance deduction and a choice of external pay method. PreOpen reads the navigation
 * data, may ask the server for an order number and balance, and wires the pay button to
 * RechargeOnClick or Pay_BtnOnClick depending on pageType. Payment goes through GetToPay, which
 * posts to an endpoint chosen by payType and pageType and hands the reply to the native layer
 * through CallAndroidFunction. When the balance covers everything, it goes instead straight to the
 * purse endpoint after the password keyboard. CheckOrderState, called from outside, queries the
 * order and on success schedules PaySucessPageJump. BeforeClose returns the endpoints to refresh.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using UnityEngine;

public class OrderInfo : YXPage
{
    public UILabel Name;
    public UILabel Amount;
    public UIInput RechargeInput;
    public UILabel NeedPay;
    public UILabel BalanceLabel;

    public GameObject Pay_Btn;

    /// <summary>
    /// Pay-method buttons; each needs an ItemInfo whose value becomes payType when clicked, and all
    /// are hidden when the balance covers the whole amount.
    /// </summary>
    public List<GameObject> SpriteList;

    public GameObject RechargeBg;
    public GameObject OrderBg;

    public GameObject AllBg;

    /// <summary>
    /// 支付方式
    /// </summary>
    private string payType;

    /// <summary>
    /// 余额支付
    /// </summary>
    public GameObject Balance;

    /// <summary>
    /// 支付金额
    /// </summary>
    private float amount;

    /// <summary>
    /// Amount still owed after any balance deduction; 0 means the balance covers it and
    /// PsdKeyBoard_InputPwdClickEvent pays from the purse alone.
    /// </summary>
    private float needPayAmount;

    /// <summary>
    /// 余额金额
    /// </summary>
    private float? balanceAmount;

    /// <summary>
    /// ItemInfo on Balance; its isSelect flag decides whether the password keyboard is shown and
    /// whether pamount is sent with the payment request.
    /// </summary>
    private ItemInfo balanceInfo;

    public GameObject mask;

    /// <summary>
    /// 订单ID
    /// </summary>
    private long activityID;

    /// <summary>
    /// Page depth to return to; 2 or more routes the back button and HideMask through BackToPage,
    /// and PaySucessPageJump passes it on plus one.
    /// </summary>
    private int backToPage;

    private TopBtnBack topBtnBack;

    /// <summary>
    /// 订单号
    /// </summary>
    private string sn;

    /// <summary>
    /// 标题
    /// </summary>
    private string title;

    /// <summary>
    /// Stays null unless passed in or returned by the order request; together with balanceAmount it
    /// decides whether PreOpen requests the order at all.
    /// </summary>
    private long? consumeId;

    private TopTitle topTitle;

    //阿里支付
    [DllImport("__Internal")]
    private static extern void _iosAliPay_CallPayOrder(string orderString);

    //微信支付
    [DllImport("__Internal")]
    private static extern void WXOrderToPay(string strs);

    /// <summary>
    /// Allows one automatic retry of DoWxPost after a failure or error; it is cleared after the
    /// first such callback and is not set back in the shown code.
    /// </summary>
    private bool wxCtyOnceMoreAgain = true;

    /// <summary>
    /// Endpoints handed back by BeforeClose; entries can repeat, since payLog/my.do is added in
    /// PreOpen and again on a confirmed payment.
    /// </summary>
    List<string> updateList = new List<string>();

    //订单类型
    private OrderInfoPageType pageType;

    private PsdKeyBoard psdKeyBoard;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        // The back icon's component is kept so its click handler can be replaced when backToPage
        // is 2 or more.
        this.topBtnBack = AddTopBarChild("TopBtnBack").transform.FindChild("Icon").GetComponent<TopBtnBack>();
        this.topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        // Empty payType means no method chosen; Pay_BtnOnClick, RechargeOnClick and GetToPay all
        // test for it.
        payType = string.Empty;
        for (int i = 0; i < SpriteList.Count; i++)
        {
            UIEventListener.Get(SpriteList[i]).onClick = SelectPayType;
        }

        if (data != null)
        {
            if (data.ContainsKey("consumeId"))
            {
                // Values are unboxed with direct casts, so callers must pass a boxed long here and
                // a float, string or int for the other keys; any other type throws
                // InvalidCastException.
                this.consumeId = (long)data["consumeId"];
            }

            if(data.ContainsKey("pageType"))
            {
                this.pageType = (OrderInfoPageType)data["pageType"];
            }

            if (data.ContainsKey("balanceAmount"))
            {
                this.balanceAmount = (float)data["balanceAmount"];
                // A zero balance hides the balance option so it can't be selected; any other value
                // wires BalanceOnClick. The label shows the balance either way.
                if (this.balanceAmount == 0 && this.balanceAmount != null)
                {
                    Balance.SetActive(false);
                }
                else
                {
                  
                        UIEventListener.Get(Balance).onClick = BalanceOnClick;

                }
                
                BalanceLabel.text = balanceAmount + "元";
            }

            if (data.ContainsKey("title"))
            {
                this.title = (string)data["title"];
                this.Name.text = title;
            }

            if (data.ContainsKey("sn"))
            {
                this.sn = (string)data["sn"];
            }

            if (data.ContainsKey("activityId"))
            {    
                this.activityID = (long)data["activityId"];
                // The order request is skipped only when both a balance and a consumeId came in
                // the data, since GetOrderInfoSuccCallback would only fill those same fields plus
                // sn.
                if (this.balanceAmount != null && this.consumeId != null)
                {
                    //不操作
                }
                else
                {
                    if (pageType == OrderInfoPageType.TehuikechenPay)
                    {
                        Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
                        dictionary4.Add("courseId", activityID);
                        Http.Post<ActivitySnModel>(string.Empty, "courseBrief/pay.do", dictionary4, GetOrderInfoSuccCallback, null, null, false, null, 0.3f, null);

                    }
                    else if (this.pageType == OrderInfoPageType.Activity)
                    {
                        Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
                        dictionary2.Add("activityId", activityID);
                        Http.Post<ActivitySnModel>(string.Empty, "activity/pay.do", dictionary2, GetOrderInfoSuccCallback, FailCallback, ErrCallback, false, null, 0.3f, null);
                    }
                    else
                    {
                        // Any other page type with an activityId only relabels the name and sends
                        // no request.
                        Name.text = "钱包充值";
                    }
                }
            }
          
            if (data.ContainsKey("amount"))
            {
                this.amount = (float)data["amount"];
                Amount.text = amount + "元";
                // needPayAmount starts equal to amount; BalanceOnClick lowers it when the balance
                // is selected.
                this.needPayAmount = this.amount;
                NeedPay.text = amount + "元";
            }
            if (data.ContainsKey("backToPage"))
            {
                this.backToPage = (int)data["backToPage"];
            }
            // backToPage stays 0 when the key is absent, so the default back behaviour is kept.
            if (this.backToPage >= 2)
            {
                this.topBtnBack.OnBtnClik = Back;
            }

        }

        ///充值页面
        if (this.pageType == OrderInfoPageType.Recharge)
        {
            // Recharge mode swaps the order panel for the amount input and moves AllBg to local y
            // -128.
            this.OrderBg.SetActive(false);
            this.RechargeBg.SetActive(true);

            Vector3 newPos = this.AllBg.transform.localPosition;
            newPos.y = -128;
            this.AllBg.transform.localPosition = newPos;

            UIEventListener.Get(Pay_Btn).onClick = RechargeOnClick;
            this.topTitle.SetTitle("账户充值");
        }
        else
        {
            UIEventListener.Get(Pay_Btn).onClick = Pay_BtnOnClick;
            this.topTitle.SetTitle("订单支付");
        }
        // payLog/my.do is listed for refresh on every page type; activities and courses add their
        // own role endpoint.
        updateList.Add("payLog/my.do");

        if (this.pageType == OrderInfoPageType.Activity)
        {
            updateList.Add("activity/role.do");
        }
        else if (this.pageType == OrderInfoPageType.TehuikechenPay)
        {
            updateList.Add("courseBrief/role.do");
        }

        // balanceInfo is read at the end of PreOpen, before any click can reach BalanceOnClick or
        // Pay_BtnOnClick, which both use it.
        balanceInfo = Balance.GetComponent<ItemInfo>();
        return base.PreOpen(data);
    }

    /// <summary>
    /// Fills sn, balanceAmount and consumeId from the order reply, keeping earlier values for any
    /// null field; the balance option is shown or hidden as in PreOpen.
    /// </summary>
    private void GetOrderInfoSuccCallback(ActivitySnModel result)
    {
        if (result.sn != null)
        {
            this.sn = result.sn;
        }
        if (result.balance != null)
        {
            this.balanceAmount = result.balance;
            if (this.balanceAmount == 0 && this.balanceAmount != null)
            {
                Balance.SetActive(false);
            }
            else if(Balance != null) 
            {
                UIEventListener.Get(Balance).onClick = BalanceOnClick;
            }
            BalanceLabel.text = balanceAmount + "元";
        }

        if (result.id != null)
        {
            this.consumeId = result.id;
        }
    }

    /// <summary>
    /// Runs after the password is entered. With nothing owed the order is settled from the purse by
    /// sn; with money still owed the external method pays the rest while the balance part travels
    /// as pamount.
    /// </summary>
    void PsdKeyBoard_InputPwdClickEvent()
    {
        if (this.needPayAmount == 0)
        {
            YXFrame.Instanse().ShowLoading();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("sn", this.sn);
            Http.Post<PursePayModel>(string.Empty, "Orders/pay/purse.do", dictionary, OrdersPayPurseCallBack, FailCallback_, FailCallback_, false, null, 0.3f, null);
        }
        else if (this.needPayAmount > 0)
        {
            this.GetToPay();
        }
    }

    /// <summary>
    /// Hides loading and shows the message only when a message is given.
    /// </summary>
    void FailCallback_(string message)
    {
        if (message != null)
        {
            YXFrame.Instanse().HideLoading();
            if (this.gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }

    /// <summary>
    /// Takes a new sn from the reply when present, then settles that order from the purse.
    /// </summary>
    void PayPurseCallBack(PursePayModel result)
    {
        if (!(result.sn == null))
        {
            this.sn = result.sn;
        }

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("sn", this.sn);
        Http.Post<PursePayModel>(string.Empty, "Orders/pay/purse.do", dictionary, OrdersPayPurseCallBack, FailCallback_, FailCallback_, false, null, 0.3f, null);
    }

    /// <summary>
    /// The result page opens one second later through Invoke, which finds PaySucessPageJump by its
    /// name string, so renaming that method breaks this call.
    /// </summary>
    void OrdersPayPurseCallBack(PursePayModel result)
    {
        YXFrame.Instanse().HideLoading();
        

        base.Invoke("PaySucessPageJump", 1f);
    }

    void RechargeOnClick(GameObject go)
    {
        if (RechargeInput.value == null || RechargeInput.value == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请输入金额");
            return;
        }
        if (Convert.ToDouble(RechargeInput.value) < 0.01)
        {
            YXFrame.Instanse().ShowMsgBox("金额数不正确");
            return;
        }

        if (payType == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("请选择支付方式");
            return;
        }


        YXFrame.Instanse().ShowLoading();
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // The raw input text is sent as the amount; the sn in the reply is what GetToPay then
        // pays.
        dictionary.Add("amount", RechargeInput.value);

        Http.Post<PursePayModel>(string.Empty, "purse/pay.do", dictionary, PursePayCallBack, FailCallback_, FailCallback_, false, null, 0.3f, null);
    }

    void PursePayCallBack(PursePayModel result)
    {
        // Only a reply with an sn moves on to GetToPay.
        if (!(result.sn == null))
        {
            this.sn = result.sn;
            GetToPay();
        }
    }

    void Pay_BtnOnClick(GameObject go)
    {
        // A method is required only while something is still owed; with needPayAmount 0 the button
        // proceeds without one.
        if (this.needPayAmount > 0 && payType == string.Empty)
        {
            YXFrame.Instanse().HideLoading();
            YXFrame.Instanse().ShowMsgBox("请选择支付方式");
            return;
        }

        // With the balance selected a password is asked first; the keyboard is created and
        // subscribed once, then only shown again, so the handler is not added twice.
        if (this.balanceInfo.isSelect)
        {
            if (psdKeyBoard == null)
            {
                psdKeyBoard = AddBottomBarChild("PsdKeyBoard").GetComponent<PsdKeyBoard>();
                psdKeyBoard.InputPwdClickEvent += PsdKeyBoard_InputPwdClickEvent;
                psdKeyBoard.SetKeyBoardType(true);
            }
            else
            {
                psdKeyBoard.ShowKeyBoard();
            }
        }
        else
        {
            this.GetToPay();
        }
    }

    /// <summary>
    /// Disables the pay button's collider before posting so it can't be pressed twice; the ali
    /// handlers and the wx success handler re-enable it, and the wx failure handlers do so once the
    /// retry is used up.
    /// </summary>
    void GetToPay()
    {
        if (payType == string.Empty)
        {
            YXFrame.Instanse().HideLoading();
            YXFrame.Instanse().ShowMsgBox("请选择支付方式");
        }
        else if (payType == "alp")
        {
            Pay_Btn.GetComponent<BoxCollider>().enabled = false;
            this.DoAliPost();
        }
        else if (payType == "wx")
        {
            Pay_Btn.GetComponent<BoxCollider>().enabled = false;
            this.DoWxPost();
        }
    }

    /// <summary>
    /// 余额点击响应
    /// </summary>
    void BalanceOnClick(GameObject go)
    {
        // Toggles the balance deduction; deselecting restores the full amount and shows all pay
        // methods again.
        if (this.balanceInfo.isSelect)
        {
            this.balanceInfo.isSelect = false;
            this.balanceInfo.Select.SetActive(false);
            this.balanceInfo.GetComponent<UISprite>().color = this.balanceInfo.unSelectColor;

            this.NeedPay.text = this.amount + "元";

            this.needPayAmount = this.amount;

            for (int i = 0; i < SpriteList.Count; i++)
            {
                SpriteList[i].SetActive(true);
            }
        }
        else
        {
            this.balanceInfo.isSelect = true;
            this.balanceInfo.Select.SetActive(true);
            this.balanceInfo.GetComponent<UISprite>().color = this.balanceInfo.selectColor;
            // Example: balance 50 and amount 30 leave 0 to pay and hide the pay methods; balance
            // 20 and amount 30 leave 10 to pay by the chosen method.
            if (this.balanceAmount != null && this.balanceAmount >= this.amount)
            {
                this.NeedPay.text = "0元";
                this.needPayAmount = 0;

                for (int i = 0; i < SpriteList.Count; i++)
                {
                    SpriteList[i].SetActive(false);
                }
            }
            else
            {
                this.NeedPay.text = (this.amount - this.balanceAmount) + "元";

                this.needPayAmount = (float)((float?)this.amount - this.balanceAmount);
            }
        }
    }

    /// <summary>
    /// 选择支付方式响应
    /// </summary>
    void SelectPayType(GameObject go)
    {
        // Clears the first selected method found, then selects the clicked one; since only one
        // method is selected at a time, stopping at the first match suffices.
        for (int i = 0; i < this.SpriteList.Count; i++)
        {
            ItemInfo info = this.SpriteList[i].GetComponent<ItemInfo>();
            if (info.isSelect)
            {
                info.isSelect = false;
                info.Select.SetActive(false);
                info.GetComponent<UISprite>().color = info.unSelectColor;
                break;
            }
        }
        ItemInfo curinfo = go.GetComponent<ItemInfo>();
        curinfo.isSelect = true;
        curinfo.GetComponent<UISprite>().color = curinfo.selectColor;
        curinfo.Select.SetActive(true);
        // payType takes the ItemInfo's value; GetToPay acts only on "alp" and "wx".
        this.payType = curinfo.value;
    }

    /// <summary>
    /// 发送支付宝支付请求
    /// </summary>
    void DoAliPost()
    {
        // Fields depend on pageType: recharges send only sn, while activity and course payments
        // also send activityId and, if the balance is selected, pamount set to the whole balance.
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (this.pageType == OrderInfoPageType.Recharge)
        {
            dictionary.Add("sn", this.sn);
            Http.Post<AliOrderModel>(string.Empty, "Orders/pay/al.do", dictionary, OnAliSuccessCallBack, OnAliFailCallback, OnAliErrCallback, false, null, 0.3f, null);
        }
        else if (this.pageType == OrderInfoPageType.Activity)
        {
            dictionary.Add("activityId", this.activityID);
            dictionary.Add("sn", this.sn);
            if (this.balanceInfo.isSelect)
            {
                dictionary.Add("pamount", this.balanceAmount);
            }

            Http.Post<AliOrderModel>(string.Empty, "activity/pay/al.do", dictionary, OnAliSuccessCallBack, OnAliFailCallback, OnAliErrCallback, false, null, 0.3f, null);
        }
        else if (pageType == OrderInfoPageType.TehuikechenPay)
        {
            dictionary.Add("activityId", this.activityID);
            dictionary.Add("sn", this.sn);
            if (balanceInfo.isSelect)
            {
                dictionary.Add("pamount", this.balanceAmount);
            }

            Http.Post<AliOrderModel>(string.Empty, "courseBrief/al.do", dictionary, OnAliSuccessCallBack, OnAliFailCallback, OnAliErrCallback, false, null, 0.3f, null);
        }
        // The status message is shown right after posting, before any reply arrives.
        YXFrame.Instanse().ShowMsgBox("获取订单信息中");
    }

    void unionpay(string tn)
    {
        UIRootInit.rootInstance.CallAndroidFunction("unionpay", tn);
    }
    /// <summary>
    /// Error and failure are handled alike: hide loading, show the message and re-enable the pay
    /// button for another try.
    /// </summary>
    void OnAliErrCallback(string message)
    {
        YXFrame.Instanse().HideLoading();
        YXFrame.Instanse().ShowMsgBox(message);
        Pay_Btn.GetComponent<BoxCollider>().enabled = true;
    }

    void OnAliFailCallback(string message)
    {
        YXFrame.Instanse().HideLoading();
        YXFrame.Instanse().ShowMsgBox(message);
        Pay_Btn.GetComponent<BoxCollider>().enabled = true;

    }

    /// <summary>
    /// 接受支付宝返回结果
    /// </summary>
    void OnAliSuccessCallBack(AliOrderModel result)
    {
        // The reply's msg string is passed to the native side under the call name given to
        // CallAndroidFunction.
        YXFrame.Instanse().HideLoading();
        Debug.LogWarning(result.msg);
        UIRootInit.rootInstance.CallAndroidFunction("alipay", result.msg);
        Pay_Btn.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// 发送微信支付
    /// </summary>
    void DoWxPost()
    {
        // Builds the same fields as DoAliPost against the wx endpoints; OnErrCallBack and
        // OnFailCallBack also call it for their single retry.
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (this.pageType == OrderInfoPageType.Recharge)
        {
            dictionary.Add("sn", this.sn);
            Http.Post<WOrderModel>(string.Empty, "Orders/pay/wx.do", dictionary, OnWXSuccessCallBack, OnFailCallBack, OnErrCallBack, false, null, 0.3f, null);
        }
        else if (this.pageType == OrderInfoPageType.Activity)
        {
            dictionary.Add("activityId", this.activityID);
            dictionary.Add("sn", this.sn);
            if (this.balanceInfo.isSelect)
            {
                dictionary.Add("pamount", this.balanceAmount);
            }

            Http.Post<WOrderModel>(string.Empty, "activity/pay/wx.do", dictionary, OnWXSuccessCallBack, OnFailCallBack, OnErrCallBack, false, null, 0.3f, null);
        }
        else if (pageType == OrderInfoPageType.TehuikechenPay)
        {
            dictionary.Add("activityId", this.activityID);
            dictionary.Add("sn", this.sn);
            if (balanceInfo.isSelect)
            {
                dictionary.Add("pamount", this.balanceAmount);
            }

            Http.Post<WOrderModel>(string.Empty, "courseBrief/wx.do", dictionary, OnWXSuccessCallBack, OnFailCallBack, OnErrCallBack, false, null, 0.3f, null);
        }

        YXFrame.Instanse().ShowMsgBox("获取订单信息中");

    }

    void OnErrCallBack(string message)
    {
        YXFrame.Instanse().HideLoading();
        Debug.LogError(message);
        // The first error or failure re-posts once; the flag is then cleared, so fail, retry, fail
        // again ends with the button enabled and no third try.
        if (wxCtyOnceMoreAgain)
        {
            DoWxPost();
            YXFrame.Instanse().ShowMsgBox("将会再次尝试连接一次");
        }
        else
        {
            Pay_Btn.GetComponent<BoxCollider>().enabled = true;
        }
        wxCtyOnceMoreAgain = false;
    }

    void OnFailCallBack(string message)
    {
        YXFrame.Instanse().HideLoading();
        Debug.LogError(message);
        if (wxCtyOnceMoreAgain)
        {
            DoWxPost();
            YXFrame.Instanse().ShowMsgBox("将会再次尝试连接一次");
        }
        else
        {
            Pay_Btn.GetComponent<BoxCollider>().enabled = true;
        }
        wxCtyOnceMoreAgain = false;
    }

    /// <summary>
    /// 接受微信返回结果
    /// </summary>
    void OnWXSuccessCallBack(WOrderModel result)
    {
        YXFrame.Instanse().HideLoading();
        // The seven reply fields go to the native call in this fixed order.
        object[] objs = { result.appid, result.noncestr, result.package, result.partnerid, result.prepayid, result.sign, result.timestamp };
        Debug.LogWarning(result.appid + ";" + result.noncestr + ";" + result.package + ";" + result.partnerid + ";" + result.prepayid + ";" + result.sign + ";" + result.timestamp);
        UIRootInit.rootInstance.CallAndroidFunction("wxpay", objs);
        Pay_Btn.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// 查看订单状态
    /// </summary>
    /// <param name="type"></param>
    public void CheckOrderState(string type)
    {
        // Shows the mask while the order state is queried by sn and the given platform type; a
        // result handler or HideMask removes it.
        mask.SetActive(true);
        Dictionary<string, object> dictionary = new Dictionary<string, object>();

        dictionary.Add("sn", this.sn);
        dictionary.Add("plat", type);
        Http.Post<OrderStateModel>(string.Empty, "Orders/query.do", dictionary, PaySuccessCallBack, PayFailCallBack, PayErrCallBack, false, null, 0.3f, null);
    }

    /// <summary>
    /// On error or failure the message is written on the mask, and HideMask removes it after three
    /// seconds and leaves the page.
    /// </summary>
    void PayErrCallBack(string message)
    {
        YXFrame.Instanse().HideLoading();
        base.Invoke("HideMask", 3.0f);
        this.mask.GetComponentInChildren<UILabel>().text = message;
    }

    void PayFailCallBack(string message)
    {
        YXFrame.Instanse().HideLoading();
        base.Invoke("HideMask", 3.0f);
        this.mask.GetComponentInChildren<UILabel>().text = message;
    }

    void PaySuccessCallBack(OrderStateModel result)
    {
        YXFrame.Instanse().HideLoading();
        // joinState "2" means paid: the student list joins the refresh list and the result page
        // opens after one second. "1" hides the mask and reports failure; any other value leaves
        // the mask up.
        if (result.joinState == "2")
        {
            updateList.Add("payLog/my.do");
            updateList.Add("courseStudent/liststudent.do");
            this.Invoke("PaySucessPageJump", 1f);
        }
        else if (result.joinState == "1")//支付失败
        {
            mask.SetActive(false);
            YXFrame.Instanse().ShowMsgBox("支付失败");
        }
    }


    /// <summary>
    /// Passes pageType, consumeId, amount, id and backToPage plus one to the result page; for
    /// recharges the amount is re-read from the input, so "12.5" becomes 12.5f.
    /// </summary>
    void PaySucessPageJump()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("pageType", this.pageType);

        dictionary.Add("consumeId", this.consumeId);

        if (this.pageType == OrderInfoPageType.Recharge)
        {
            dictionary.Add("amount", (float)Convert.ToDouble(RechargeInput.value));
        }
        else
        {
            dictionary.Add("amount", this.amount);
        }
        dictionary.Add("id", this.activityID);
        Debug.LogError(this.backToPage + 1);
        dictionary.Add("backToPage", this.backToPage + 1);
        PageJump.ToPage("Wallet/PayResult", dictionary, false, true, false);
    }

    void HideMask()
    {
        mask.SetActive(false);
        // Leaves the page the same way the back button does: BackToPage for depths of 2 or more,
        // otherwise a plain Back.
        if (this.backToPage >= 2)
        {
            this.Back(null);
        }
        else
        {
            YXFrame.Instanse().Back();
        }
    }
    /// <summary>
    /// The list object itself is returned, so entries added up to this call are included.
    /// </summary>
    public override List<string> BeforeClose()
    {
        return this.updateList;
    }

    /// <summary>
    /// Returns to the stored backToPage level; used as the back button handler and by HideMask.
    /// </summary>
    void Back(GameObject go)
    {
        YXFrame.Instanse().BackToPage(this.backToPage);
    }
}
