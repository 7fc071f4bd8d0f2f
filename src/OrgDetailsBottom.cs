/*
 * Runs the two bottom buttons of a detail page; SetButtonType sets their captions and clickability
 * from a ButtonType pair. Phone dials the stored number once the user is logged in. Hint acts on
 * the right button's type: it opens a consultation page, starts enrolment, or requests a payment
 * order. GetOrderInfoSuccCallback handles the order reply by filling the nested order dictionary
 * in data and opening the order page. The right button's collider is off while an action is in
 * progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrgDetailsBottom : MonoBehaviour
{

    public enum ButtonType
    {
        DianhuaZixun = 0, //默认电话咨询按钮
        YuyueZixun = 1,   //默认预约咨询按钮
        KechenBaoming = 2,//普通课程报名按钮
        KechenYibaomin = 3,//普通课程已报名按钮
        TehuiKechenBaoming = 4,// 特惠课程报名按钮
        TehuiKechenNoPay = 5,// 特惠活动还未支付按钮
        TehuiKechenBaomingZhifuFinished = 6,   //特惠课程已支付已报名按钮
        BaomingTimeFinished = 7  //报名截止时间到
    }
    private ButtonType leftButtonType;
    /// <summary>
    /// Starts as the consultation type, so Hint opens the consultation page if SetButtonType has
    /// not been called.
    /// </summary>
    private ButtonType rightButtontype = ButtonType.YuyueZixun;
    public string telephonenumber;
    /// <summary>
    /// The payment path needs an "orderInfoPageParam" dictionary containing "activityId"; the
    /// enrolment path writes into this dictionary directly.
    /// </summary>
    public Dictionary<string, object> data;
    public UILabel leftButtonLabel;
    public UILabel rightButtonLabel;
    public GameObject leftButton;
    public GameObject rightButton;


    /// <summary>
    /// Changes the caption and disables the collider but leaves rightButtontype unchanged, so Hint
    /// still follows the earlier type.
    /// </summary>
    public void SetCoursePage()
    {
        rightButton.GetComponent<BoxCollider>().enabled = false;
        rightButtonLabel.text = "报名";
    }
    public void SetButtonType(ButtonType left,ButtonType right)
    {
        leftButtonType = left;
        rightButtontype = right;
        leftButtonLabel.text = GetTypeText(left);
        rightButtonLabel.text = GetTypeText(right);
        SetButtonCanClick(leftButton, left);
        SetButtonCanClick(rightButton, right);
    }

    private void SetButtonCanClick(GameObject objButton,ButtonType type)
    {
        BoxCollider box = objButton.GetComponent<BoxCollider>();
        // The three finished states (already enrolled, enrolled and paid, deadline passed) disable
        // the collider so the button ignores taps; every other type re-enables it.
        if(type == ButtonType.TehuiKechenBaomingZhifuFinished||type == ButtonType.KechenYibaomin||type == ButtonType.BaomingTimeFinished)
        {
            box.enabled = false;
        }
        else
        {
            box.enabled = true;
        }
    }

    private string GetTypeText(ButtonType type)
    {
        switch(type)
        {
            case ButtonType.DianhuaZixun:
                return "电话咨询";
            case ButtonType.YuyueZixun:
                return "预约咨询";
            case ButtonType.TehuiKechenBaoming:
                return "报名";
            case ButtonType.KechenBaoming:
                return "报名";
            case ButtonType.TehuiKechenNoPay:
                return "支付";
            case ButtonType.TehuiKechenBaomingZhifuFinished:
                return "已报名支付";
            case ButtonType.KechenYibaomin:
                return "已报名";
            case ButtonType.BaomingTimeFinished:
                return "报名已截止";
            // Any unlisted value gives a null caption.
            default:
                return null;
        }
    }
    public void Phone()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        if (UserAccountInformation.isLogin)
        {
            // Waits 0.2 s before PhoneInvoking; Invoke calls it by its string name.
            Invoke("PhoneInvoking", 0.2f);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录后再拨打电话");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }
    }

    void LevelInvoking()
    {
        ObletroTool.ShowLoginpage(null);
    }

    public void Hint()
    {
        if(rightButtontype == ButtonType.YuyueZixun)
        {
            // With no data, the consultation tap does nothing.
            if (data != null)
            {
                YXFrame.Instanse().ToPage("Org/OrgDetail2.0/ConSultation", data, false, false);
            }
           
        }
        else if(rightButtontype == ButtonType.TehuiKechenBaoming || rightButtontype == ButtonType.KechenBaoming)
        {
            // Disabled at once to block double taps; it is re-enabled once the next page has been
            // opened.
            rightButton.GetComponent<BoxCollider>().enabled = false;
            if (!UserAccountInformation.isLogin)
            {
                YXFrame.Instanse().ShowMsgBox("请先登录后再报名");
                SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
                Dictionary<string, object> param = new Dictionary<string, object>();
                List<string> pathList = new List<string>();
                pathList.Add("courseBrief/role.do");
                pathList.Add("courseBrief/refresh");
                // Passes the login page a list of two interface paths under "updateInterface".
                param.Add("updateInterface", pathList);
                ObletroTool.ShowLoginpage(param);
                rightButton.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                // Remove followed by Add replaces the key without the ArgumentException that Add
                // throws on a duplicate; Remove does nothing when the key is absent.
                data.Remove("applyInterface");
                data.Add("applyInterface", "courseBrief/reg.do");
                rightButton.GetComponent<BoxCollider>().enabled = true;
                YXFrame.Instanse().ToPage("Org/ApplyOrg/ApplyOrg", data, false, false);
            }
        }
        else if(rightButtontype == ButtonType.TehuiKechenNoPay)
        {
            // Stays disabled until the order callback returns; it is re-enabled on success and on
            // failure.
            rightButton.GetComponent<BoxCollider>().enabled = false;
            Dictionary<string, object> payParam = new Dictionary<string, object>();
            // The course id is read from the nested "orderInfoPageParam" dictionary's "activityId"
            // entry.
            payParam.Add("courseId", ((Dictionary<string, object>)data["orderInfoPageParam"])["activityId"]);
            YXFrame.Instanse().ShowMsgBox("正在获取订单");
            // The reply goes to GetOrderInfoSuccCallback.
            Http.Post<ActivitySnModel>(string.Empty,"courseBrief/pay.do", payParam, GetOrderInfoSuccCallback);
        }
    }

    void GetOrderInfoSuccCallback(ActivitySnModel result)
    {
        // Only a result of 1 is treated as success; any other value shows a message and re-enables
        // the button.
        if (result.result == 1)
        {
            // thisdata is the dictionary stored inside data, so the keys written here remain in
            // data for later taps.
            Dictionary<string, object> thisdata = (Dictionary<string, object>)data["orderInfoPageParam"];
            // sn and pageType are added only when absent, so an earlier value wins. consumeId,
            // balanceAmount and backToPage are always overwritten with this reply's values.
            if (!thisdata.ContainsKey("sn"))
            {
                thisdata.Add("sn", result.sn);
            }
             thisdata.Remove("consumeId");
            thisdata.Add("consumeId", result.id);
            thisdata.Remove("balanceAmount");
            thisdata.Add("balanceAmount", result.balance);
            if (!thisdata.ContainsKey("pageType"))
            {
                thisdata.Add("pageType", (int)1);
            }
            thisdata.Remove("backToPage");
            thisdata.Add("backToPage", (int)1);
            rightButton.GetComponent<BoxCollider>().enabled = true;
            YXFrame.Instanse().ToPage("Payment/OrderInfo", thisdata, false, false);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("获取订单失败");
            rightButton.GetComponent<BoxCollider>().enabled = true;
        }
    }
    void PhoneInvoking()
    {
        // A null or empty number shows a message instead of calling the native phone function.
        if (telephonenumber != null && telephonenumber != string.Empty)
        {
            UIRootInit.rootInstance.CallAndroidFunction("Phone", telephonenumber);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("暂无联系电话");
        }
    }
}
