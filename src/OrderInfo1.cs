/*
 * Shows an order's serial number, title and amount taken from the page's open data, and lets the
 * user request an Alipay or WeChat payment for it. A pay button click disables that button's
 * collider and posts the activity id and serial number to an endpoint chosen by pageType. On
 * success, the returned fields go to an Android native call and the button is re-enabled.
 * CheckOrderState queries the order's status and shows the result on the mask, then HideMask
 * returns to backToPage after three seconds. updateList collects the request paths that
 * BeforeClose hands back when the page closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderInfo1 : YXPage
{
    public UILabel No;
    public UILabel Content;
    public UILabel Price;
    public GameObject mask;
    //activity id
    private long activityID;
    public GameObject btn_aliPay;
    public GameObject btn_wxPay;

    private int backToPage;

    /// <summary>
    /// Allows one automatic WeChat request retry per page instance; it is never reset to true, so a
    /// later failure shows the error and re-enables the button without retrying.
    /// </summary>
    private bool wxCtyOnceMoreAgain = true;


    private TopBtnBack topBtnBack;

    private OrderInfoPageType pageType;
    ///跳转微信app
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "WXOrderToPay")]
    private static extern void WXOrderToPay(string strs);

    /// <summary>
    /// 订单是否支付成功后的需要更新列表
    /// </summary>
    List<string> updateList = new List<string>();

    public override void OnOpen(Dictionary<string, object> data)
    {
        topBtnBack = AddTopBarChild("TopBtnBack").transform.FindChild("Icon").GetComponent<TopBtnBack>();

        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("订单支付");

        base.OnOpen(data);

        No.text = ((string)(data["sn"])).ToString();
        Content.text = (string)data["title"];
        // Unboxing to float? needs a boxed float or null here; a null amount prints as an empty
        // string.
        Price.text = ((float?)(data["amount"])).ToString();
        // The value must be a boxed long; a boxed int would throw InvalidCastException on this
        // unboxing.
        activityID = (long)data["activityId"];

        backToPage = (int)data["type"];

        // Only type 2 replaces the top back button's handler, so that back navigation goes to
        // backToPage.
        if(backToPage == 2)
        {
            topBtnBack.OnBtnClik = Back;
        }
        // If the key is absent, pageType keeps its default of 0 and the activity endpoints are
        // used.
        if (data.ContainsKey("pageType"))
        {
            pageType = (OrderInfoPageType)(int)data["pageType"];
        }

        btn_wxPay.SetActive(true);
        btn_aliPay.SetActive(true);

        UIEventListener.Get(btn_aliPay).onClick = OnAliPay;
        UIEventListener.Get(btn_wxPay).onClick = OnWxPay;

        updateList.Add("payLog/my.do");
        // A pageType of 0 refreshes activity/role.do; TehuikechenPay refreshes
        // courseBrief/role.do; other values add nothing beyond payLog/my.do.
        if ((int)(pageType) == 0)
        {
            updateList.Add("activity/role.do");
        }
        else if (pageType == OrderInfoPageType.TehuikechenPay)
        {
            updateList.Add("courseBrief/role.do");
        }
    }
    void OnWxPay(GameObject go)
    {
        btn_wxPay.GetComponent<BoxCollider>().enabled = false;
        DoWxPost();
    }

    /// <summary>
    /// 支付宝request
    /// </summary>
    private void DoAliPost()
    {
        Dictionary<string, object> paramDict = new Dictionary<string, object>();
        // pageType 0 posts to the activity endpoint, and every other value posts to the
        // courseBrief endpoint, with the same parameters.
        if ((int)pageType == 0)
        {
            paramDict.Add("activityId", activityID);
            paramDict.Add("sn", No.text);
            Http.Post<AliOrderModel>(string.Empty, "activity/pay/al.do", paramDict, OnAliSuccessCallBack, OnAliFailCallback, OnAliErrCallback);
        }
        else
        {
            paramDict.Add("activityId", activityID);
            paramDict.Add("sn", No.text);
            Http.Post<AliOrderModel>(string.Empty, "courseBrief/al.do", paramDict, OnAliSuccessCallBack, OnAliFailCallback, OnAliErrCallback);
        }

        // The message box is shown after the request is issued, so it reports on a request already
        // in flight.
        YXFrame.Instanse().ShowMsgBox("获取订单信息中");
    }

    /// <summary>
    /// 银联支付。服务器返回seril，通过初始化android方法进行银联支付唤醒
    /// </summary>
    void unionpay(string tn)
    {
        //安卓调用
        UIRootInit.rootInstance.CallAndroidFunction("unionpay", tn);
    }
  

    void OnAliErrCallback(string message)
    {
        YXFrame.Instanse().ShowMsgBox(message);
        btn_aliPay.GetComponent<BoxCollider>().enabled = true;
    }

    void OnAliFailCallback(string message)
    {
        YXFrame.Instanse().ShowMsgBox(message);
        btn_aliPay.GetComponent<BoxCollider>().enabled = true;
    }

    void OnAliSuccessCallBack(AliOrderModel result)
    {
        Debug.LogWarning(result.msg);
        // The server's msg string goes unchanged to the native "alipay" call.
        UIRootInit.rootInstance.CallAndroidFunction("alipay", result.msg);
        btn_aliPay.GetComponent<BoxCollider>().enabled = true;
    }

    private void DoWxPost()
    {
        Dictionary<string, object> paramDict = new Dictionary<string, object>();
        if ((int)pageType == 0)
        {
            paramDict.Add("activityId", activityID);
            paramDict.Add("sn", No.text);
            Http.Post<WOrderModel>(string.Empty, "activity/pay/wx.do", paramDict, OnWXSuccessCallBack, OnFailCallBack, OnErrCallBack);
        }
        else
        {
            paramDict.Add("activityId", activityID);
            paramDict.Add("sn", No.text);
            Http.Post<WOrderModel>(string.Empty, "courseBrief/wx.do", paramDict, OnWXSuccessCallBack, OnFailCallBack, OnErrCallBack);
        }
        YXFrame.Instanse().ShowMsgBox("获取订单信息中");
    }
    void OnErrCallBack(string message)
    {
        Debug.LogError(message);
        if (wxCtyOnceMoreAgain)
        {
            DoWxPost();
            YXFrame.Instanse().ShowMsgBox("将会再次尝试连接一次");
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox(message);
            btn_wxPay.GetComponent<BoxCollider>().enabled = true;
        }
        // The flag is cleared after the branch, so a failure of the retried request takes the else
        // branch and re-enables the button.
        wxCtyOnceMoreAgain = false;
    }


    /// <summary>
    /// This shares the single retry flag with OnErrCallBack, so one failure and one error together
    /// use up the retry.
    /// </summary>
    void OnFailCallBack(string message)
    {
        Debug.LogError(message);
        if (wxCtyOnceMoreAgain)
        {
            DoWxPost();
            YXFrame.Instanse().ShowMsgBox("将会再次尝试连接一次");
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox(message);
            btn_wxPay.GetComponent<BoxCollider>().enabled = true;
        }
        wxCtyOnceMoreAgain = false;
    }
    void OnWXSuccessCallBack(WOrderModel result)
    {
        // The native "wxpay" call receives these seven fields by position, in this fixed order.
        object[] para = new object[7];
        para[0] = result.appid;
        para[1] = result.noncestr;
        para[2] = result.package;
        para[3] = result.partnerid;
        para[4] = result.prepayid;
        para[5] = result.sign;
        para[6] = result.timestamp;

        Debug.LogWarning(result.appid + ";" + result.noncestr + ";" + result.package + ";" + result.partnerid + ";" + result.prepayid + ";" + result.sign + ";" + result.timestamp);
        UIRootInit.rootInstance.CallAndroidFunction("wxpay", para);
        btn_wxPay.GetComponent<BoxCollider>().enabled = true;

    }

    void OnAliPay(GameObject go)
    {
        btn_aliPay.GetComponent<BoxCollider>().enabled = false;
        DoAliPost();
    }

    /// <summary>
    /// 检查订单状态
    /// plat --3android微信支付--8ip5微信支付--7android支付宝--9ip5支付宝
    /// </summary>
    public void CheckOrderState(string type)
    {
        // The mask stays visible until HideMask runs three seconds after any of the three
        // callbacks.
        mask.SetActive(true);
        Dictionary<string, object> datas = new Dictionary<string, object>();
        datas.Add("sn", No.text);
        datas.Add("plat", type);
        Http.Post<OrderStateModel>(string.Empty, "Orders/query.do", datas, PaySuccessCallBack, PayFailCallBack, PayErrCallBack);
    }

    void PayErrCallBack(string message)
    {
        // Invoke finds HideMask by its name string, so renaming that method stops the mask from
        // hiding without a compile error.
        this.Invoke("HideMask", 3f);
        mask.GetComponentInChildren<UILabel>().text = message;
    }

    void PayFailCallBack(string message)
    {
        this.Invoke("HideMask", 3f);
        mask.GetComponentInChildren<UILabel>().text = message;
    }
    void PaySuccessCallBack(OrderStateModel result)
    {
        this.Invoke("HideMask", 3f);
        // Only "2" and "1" change the mask text; any other joinState leaves the earlier text but
        // still hides the mask and navigates back.
        if (result.joinState == "2")
        {
            // On success payLog/my.do is added again, so the list can hold it twice.
            updateList.Add("payLog/my.do");
            updateList.Add("courseStudent/liststudent.do");//课程 已报名
            mask.GetComponentInChildren<UILabel>().text = "付款成功";
        }
        else if (result.joinState == "1")
        {
            mask.GetComponentInChildren<UILabel>().text = "支付失败";
        }

    }

    void HideMask()
    {
        mask.SetActive(false);
        YXFrame.Instanse().BackToPage(backToPage);
    }

    public override List<string> BeforeClose()
    {
        // The live list is returned, not a copy.
        return updateList;
    }

    void Back(GameObject go)
    {
        YXFrame.Instanse().BackToPage(backToPage);
    }
}
