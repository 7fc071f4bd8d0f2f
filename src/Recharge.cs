/*
 * Collects a top-up amount and runs two requests in a chain: the amount goes to purse/pay.do,
 * which returns an order sn, and that sn goes to Orders/pay/ump.do, which returns a trade number
 * for the native Android "Upay" call. The public CheckOrderState later queries Orders/query.do
 * with the stored sn. On success it records a refresh key and opens the result page after one
 * second. The Confirm collider is turned off while an order is in progress, and OnUPFailCallback
 * or SetBoxColliderEnableOrNot turn it back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Recharge : YXPage
{
    public UIInput Amount;

    public GameObject Confirm;

    public GameObject Mask;

    /// <summary>
    /// Order number from purse/pay.do. CheckOrderState sends it, so it must be set before a status
    /// query.
    /// </summary>
    string sn;

    private OrderInfoPageType pageType = OrderInfoPageType.Recharge;
    /// <summary>
    /// Page count from the caller, 0 when not given. It is passed on as backToPage + 1 to the
    /// result page.
    /// </summary>
    private int backToPage;

    /// <summary>
    /// Gets "payLog/my.do" after a confirmed payment.
    /// </summary>
    private List<string> updateList;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("充值");
        AddTopBarChild("TopBtnBack");
        updateList = new List<string>();
        // The cast needs a boxed int under "backToPage".
        if (data != null && data.ContainsKey("backToPage"))
        {
            backToPage = (int)data["backToPage"];
        }
        UIEventListener.Get(Confirm).onClick = ConfirmOnClick;
        return base.PreOpen(data);
    }

    void ConfirmOnClick(GameObject go)
    {
        if (Amount.value == null || Amount.value == "")
        {
            YXFrame.Instanse().ShowMsgBox("请输入金额");
            return;
        }

        // For example, "0.005" is rejected and "0.01" passes.
        if (Convert.ToDouble(Amount.value) < 0.01)
        {
            YXFrame.Instanse().ShowMsgBox("金额数不正确");
            return;
        }

        // Turning off the collider and showing a loading overlay that blocks input keeps a second
        // tap from starting another order while the chain runs.
        Confirm.GetComponent<BoxCollider>().enabled = false;
        YXFrame.Instanse().ShowLoading(blockInput: true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("amount", Amount.value);
        Http.Post<PursePayModel>("", "purse/pay.do", data, PursePayCallBack, FailCallback_, FailCallback_);
    }

    void PursePayCallBack(PursePayModel result)
    {
        // The second request is only sent when the server returned an sn. The sn is kept for
        // CheckOrderState.
        if(result.sn != null)
        {
            sn = result.sn;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("sn", sn);
            Http.Post<UPayModel>("", "Orders/pay/ump.do", data, UPayCallBack, FailCallback_, FailCallback_);
        }
    }

    void UPayCallBack(UPayModel result)
    {
        // Loading ends here. The trade number goes to the native function "Upay".
        YXFrame.Instanse().HideLoading();
        if (result.tradeNo != null)
        {
            UIRootInit.rootInstance.CallAndroidFunction("Upay", result.tradeNo);
        }
    }

    void FailCallback_(string message)
    {
        // Only non-null messages hide the loading overlay and show a box. The gameObject check
        // uses Unity's null test so no box is shown for a destroyed page.
        if (message != null)
        {
            YXFrame.Instanse().HideLoading();
            if (gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }

    /// <summary>
    /// Mask covers the page while the query runs. It sends the sn from PursePayCallBack together
    /// with the platform string from the caller.
    /// </summary>
    public void CheckOrderState(string type)
    {
        Mask.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("sn", sn);
        data.Add("plat", type);
        Http.Post<OrderStateModel>("", "Orders/query.do", data, PaySuccessCallBack, OnUPFailCallback, OnUPFailCallback);
    }

    void PaySuccessCallBack(OrderStateModel result)
    {
        YXFrame.Instanse().HideLoading();
        // "2" is the success case and "1" the failure case, which removes Mask. Any other state
        // changes nothing.
        if (result.joinState == "2")
        {
            updateList.Add("payLog/my.do");
            // Invoke looks the method up by name after 1 s, so renaming PaySucessPageJump would
            // silently stop the jump.
            Invoke("PaySucessPageJump", 1);
        }
        else if (result.joinState == "1")
        {
            Mask.SetActive(false);
            YXFrame.Instanse().ShowMsgBox("支付失败");
        }
    }

    void OnUPFailCallback(string message)
    {
        YXFrame.Instanse().HideLoading();
        YXFrame.Instanse().ShowMsgBox(message);
        // A failed query re-enables Confirm so the user can try again.
        Confirm.GetComponent<BoxCollider>().enabled = true;
    }

    void PaySucessPageJump()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("pageType", pageType);
        // The amount is parsed again from the input text, for example "12.5" becomes 12.5f.
        dic.Add("amount", (float)Convert.ToDouble(Amount.value));
        dic.Add("backToPage", backToPage + 1);
        PageJump.ToPage("Wallet/PayResult", dic, false, true);
    }

    void SetBoxColliderEnableOrNot(string enableOrNot)
    {
        // Only the exact strings "true" and "false" change the collider. Any other value leaves it
        // as it is.
        if (enableOrNot == "true")
        {
            Confirm.GetComponent<BoxCollider>().enabled = true;
        }

        else if (enableOrNot == "false")
        {
            Confirm.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
