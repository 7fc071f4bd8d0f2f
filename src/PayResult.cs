/*
 * Shows the result after a recharge or an order payment. PreOpen reads the amount, id, pageType,
 * consumeId and backToPage values from data. It then lays out either a centred done button for a
 * recharge or the done and order-details buttons for other types. The done button calls
 * BackToPage, and so does the top back button when backToPage is 2 or more. BeforeClose returns a
 * list of endpoints: four that are always added, plus one chosen by pageType.
 */
using System.Collections.Generic;
using UnityEngine;

public class PayResult : YXPage {

    //充值、订单完成 - -Label
    public UILabel Price;
        
    //完成按钮
    public GameObject Achieve;

    //查看订单详情
    public GameObject OrderInfo;

    //完成时底下的详细文字说明
    public UILabel Tip;

    //一整行文字说明
    public GameObject Xiane;

    //钱
    private float amount;

    //页面类型
    private OrderInfoPageType pageType;

    private string state;

    private long consumeId;

    //序列号，剩余时间查询用
    private string sn;

    //回退按钮
    private TopBtnBack topBtnBack;

    //返回几级页面信息
    private int backToPage;

    //刷新信息
    private List<string> updateList;

    private long id;

    // 顶栏标题
    private TopTitle topTitle;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        //初始化顶栏
        topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        topBtnBack = AddTopBarChild("TopBtnBack").transform.FindChild("Icon").GetComponent<TopBtnBack>();

        updateList = new List<string>();

        if (data != null)
        {
            if (data.ContainsKey("amount"))
            {
                // The value must be a boxed float; unboxing a boxed double here throws
                // InvalidCastException. For example, 12.5f is shown as "12.5元".
                amount = (float)data["amount"];
                Price.text = amount + "元";
            }
            if (data.ContainsKey("id"))
            {
                id = (long)data["id"];
            }
            //充值成功页面
            if (data.ContainsKey("pageType"))
            {
                pageType =(OrderInfoPageType)((int)data["pageType"]);
                //显示充值界面
                if (pageType == OrderInfoPageType.Recharge)
                {
                    topTitle.SetTitle("充值结果");
                    Tip.text = "账户充值成功，请返回钱包首页，查看账户可用余额。";
                    Achieve.SetActive(true);
                    UIEventListener.Get(Achieve).onClick = Back;
                    Vector3 centerAchieve = Achieve.transform.localPosition;
                    // Setting x to 0 centres the done button, because the order-details button
                    // stays hidden for a recharge.
                    centerAchieve.x = 0;//让按钮居中
                    Achieve.transform.localPosition = centerAchieve;
                }
                else//订单完成页面
                {
                    topTitle.SetTitle("订单结果");
                    Tip.text = "订单支付完成";
                    Achieve.SetActive(true);
                    UIEventListener.Get(Achieve).onClick = Back;
                    OrderInfo.SetActive(true);
                    UIEventListener.Get(OrderInfo).onClick = OrderInfoOnClick;
                }

            }
            //订单完成页面传过来的订单id
            if (data.ContainsKey("consumeId")&&data["consumeId"]!=null)
            {
                // The null check is needed because the key can be present with a null value, and
                // unboxing null to long would throw.
                consumeId = (long)data["consumeId"];
            }

            //返回几级页面
            if (data.ContainsKey("backToPage"))
            {
                backToPage = (int)data["backToPage"];
                if (backToPage >= 2)
                {
                    topBtnBack.OnBtnClik = Back;
                }
            }
        }

        //这个界面跳转，所跳到的界面都需要刷新数据
        updateList.Add("purse/info.do");
        updateList.Add("payLog/my.do");
        updateList.Add("courseStudent/liststudent.do");
        updateList.Add("Orders/info.do");
        // pageType also stays 0 when no pageType key was passed, so that case gets
        // "activity/role.do" too.
        if ((int)pageType == 0)
        {
            updateList.Add("activity/role.do");
        }
        else if (pageType == OrderInfoPageType.TehuikechenPay)
        {
            updateList.Add("courseBrief/role.do");
        }
       
        return base.PreOpen(data);
    }

    /// <summary>
    /// 查看订单详情
    /// </summary>
    private void OrderInfoOnClick(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("consumeId", consumeId);
        data.Add("id", id);
        // pageType is passed on as the enum value itself, not as an int.
        data.Add("pageType", pageType);
        // The details page gets one more level, so going back from there skips past this page as
        // well.
        data.Add("backToPage", backToPage+1);

        PageJump.ToPage("Mine/ConsumeDetails",data);
    }


    private void XianeOnClick(GameObject go)
    {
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
