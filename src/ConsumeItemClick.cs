/*
 * Binds one order row of the consumption list. Init copies an order record into the labels, picks
 * the activity or course id by goodsType, and sets the status text, colour and pay-button
 * visibility from the state code. Tapping the row opens the order detail page, the pay button
 * opens the payment page, and the delete button cancels the order through Orders/delete.do. After
 * an unpaid order is cancelled, its data is removed from the owning MyConsume list and the unpaid
 * list is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemClick : MonoBehaviour {

    /// <summary>
    /// id is the activity id when goodsType is 0 and relationId otherwise; it is sent as the detail
    /// and payment target.
    /// </summary>
    public long id;
    public UILabel name;
    public UILabel num;
    public UILabel time;
    public UILabel amount;
    public UILabel type;
    public UITexture img;

    public GameObject payBtn;
    public GameObject deleteBtn;

    private string sn;
    private MyConsumeInfo consumeInfo;
    private long pageType;
    /// <summary>
    /// state is the order's state code, kept for DeleteSuccessCallBack.
    /// </summary>
    private int state;
    private MyConsume script;
   void ItemClick(GameObject go)
    {
        // Passes the target id, the page type and the order id; a goodsType other than 0 or 1 adds
        // no pageType key.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", id);
        if (consumeInfo.goodsType == 0)
        {
            param.Add("pageType", OrderInfoPageType.ActivityPay);
        }
        else if (consumeInfo.goodsType == 1)
        {
            param.Add("pageType", OrderInfoPageType.TehuikechenPay);
        }
        param.Add("consumeId", consumeInfo.id);
        YXFrame.Instanse().ToPage("Mine/ConsumeDetails", param, false, false);
    }
    /// <summary>
    /// 初始化我的消费
    /// </summary>
    public void Init(MyConsumeInfo info,MyConsume s)
    {
        script = s;
        if (info.goodsType == 0)
        {
            id = (long)info.activityId;
        }
        else
        {
            id = (long)info.relationId;
        }
        consumeInfo = info;
        // Names longer than 12 characters show their first 12 characters plus "...", e.g. a
        // 15-character name is cut to 12.
        if (info.name.Length > 12)
        {
            name.text = info.name.Substring(0, 12) + "...";
     
        }
        else
        {
            name.text = info.name.ToString();
        }
        if (info.sn != null)
        {
            sn = info.sn;
            num.text = info.sn;
        }
        else if (info.orgName == null || info.orgName == string.Empty)
        {
            num.transform.parent.gameObject.SetActive(false);
        }
        if (info.amount == null)
        {
            amount.text = "0元";
        }
        else
        {
            amount.text = info.amount + "元";
        }
        if (info.orderTime != null)
        {
            time.text = TimeUtil.GetDateTime((long)info.orderTime).ToString("yyyy-MM-dd  HH:mm:ss");
        }
        state = (int)(long)info.state;
        // Codes outside 1 to 7 leave the label, its colour and the pay button as they were.
        if (state >= 1 && state <= 7)
        {
            // Subtracting 1 maps codes 1 to 7 onto cases 0 to 6, and only code 1 (unpaid) shows
            // the pay button; e.g. code 4 hits case 3 and shows refunding in red.
            switch (state - 1)
            {
                case 0:
                    payBtn.SetActive(true);
                    type.text = "未支付";
                    type.color = new Color32(255, 0, 0, 255);
                    break;
                case 1:
                    payBtn.SetActive(false);
                    type.text = "已支付";
                    type.color = new Color32(81, 210, 190, 255);
                    break;
                case 2:
                    payBtn.SetActive(false);
                    type.text = "已取消";
                    type.color = new Color32(183, 183, 183, 255);
                    break;
                case 3:
                    payBtn.SetActive(false);
                    type.text = "退款中";
                    type.color = new Color32(255, 0, 0, 255);
                    break;
                case 4:
                    payBtn.SetActive(false);
                    type.text = "已退款";
                    type.color = new Color32(183, 183, 183, 255);
                    break;
                case 5:
                    payBtn.SetActive(false);
                    type.text = "已完成";
                    type.color = new Color32(90, 149, 85, 255);
                    break;
                case 6:
                    payBtn.SetActive(false);
                    type.text = "退款失败";
                    type.color = new Color32(255, 0, 0, 255);
                    break;
            }
        }
        UIEventListener.Get(payBtn).onClick = JumpToPay;
        UIEventListener.Get(deleteBtn).onClick = DeleteInfo;
        // The listener is on the parent object, so tapping anywhere on the whole row opens the
        // details.
        UIEventListener.Get(transform.parent.gameObject).onClick = ItemClick;
      
    }
    /// <summary>
    /// 跳到支付页面
    /// </summary>
    void JumpToPay(GameObject go)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("sn", sn);
        param.Add("title", consumeInfo.name);        
        param.Add("amount", consumeInfo.amount);
        param.Add("backToPage", 1);
        param.Add("activityId", id);
        // Uses the same keys as ConsumeDetails.RightBtnClick, with amount taken straight from the
        // order record.
        if (consumeInfo.goodsType == 0)
        {
            param.Add("pageType", OrderInfoPageType.ActivityPay);
        }
        else if (consumeInfo.goodsType == 1)
        {
            param.Add("pageType", OrderInfoPageType.TehuikechenPay);
        }

        PageJump.ToPage("Payment/OrderInfo", param, false,true);
    
    }
    /// <summary>
    /// 取消订单
    /// </summary>
    void DeleteInfo(GameObject go)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", consumeInfo.id);
        Http.Post<ResultModel>(string.Empty, "Orders/delete.do", param, DeleteSuccessCallBack, FailCallback, ErrCallback);
    }
    private void DeleteSuccessCallBack(ResultModel result)
    {
        YXFrame.Instanse().ShowMsgBox("取消成功");
        // On success the row switches in place to cancelled and hides both buttons.
        payBtn.SetActive(false);
        deleteBtn.SetActive(false);
        type.text = "已取消";
        type.color = new Color32(255, 0, 0, 255);
        // This checks the field state, which Init sets from the order's state code; 1 means the
        // order was unpaid.
        if (state == 1)
        {
            // The row's data index is found from this object, that entry is removed, and the
            // unpaid list is refreshed.
            int a = script.consumUIList.GetDataIndexFromGameObject(gameObject);
            script.consumUIList.DeleteData(a);
            script.ReashNoPayList();
        }
     
    }
    private void FailCallback(string message)
    {
        // Failures are only logged, and the row stays unchanged.
        Debug.LogError(message);
    }
    private void ErrCallback(string message)
    {
        Debug.LogError(message);
    }
   
}
