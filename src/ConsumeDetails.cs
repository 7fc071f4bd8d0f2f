/*
 * Shows one order's details. Opening with a consumeId requests Orders/info.do, and its callback
 * sets the status label, the bottom-bar buttons and the countdown. The callback then uses the
 * returned rid and gt to request either activity or course details, which fill the name, image,
 * info labels, phone number and organization id. Fields shared across these steps (id, pageType,
 * sn, amount, title, telNum, orgId) are read later by the click handlers for paying, cancelling,
 * refunding, calling and opening detail pages. A repeating CodeTimer counts the remaining time
 * down and re-requests the order when it reaches zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConsumeDetails : YXPage
{
    public UITexture Img;
    public UILabel Name;
    public UILabel Type;
    public UILabel showInfo_1;
    public UILabel showInfo_2;
    public UILabel showInfo_3;
    public GameObject Tel;
    public UILabel OrgName;
    public UILabel State;
    public UILabel Num;
    public UILabel TimeLable;
    public UILabel Amount;
    public UILabel CountDown;
    /// <summary>
    /// telNum holds the first number from the course contact or the activity contact, and TelClick
    /// dials it.
    /// </summary>
    private string telNum;
    private ActivityBottomBar bottomBtn;
    /// <summary>
    /// id starts from the opening data and is then replaced by the order's rid; it identifies the
    /// activity or course for detail requests, page jumps and payment.
    /// </summary>
    private long id;
    /// <summary>
    /// pageType chooses activity or course handling in OrgOrActInfoPost, JumpToOrg and
    /// JunpToActOrCur, and is overwritten from the order's gt.
    /// </summary>
    private OrderInfoPageType pageType;
    private string sn;
    private string state;
    private string time;
    /// <summary>
    /// amount is the sum of the order's pamount and amount; it is shown in Amount and passed to the
    /// payment page.
    /// </summary>
    private float amount;
    private string countDown;
    private string title;
    /// <summary>
    /// consumeId is the order id sent to both Orders/info.do and Orders/delete.do.
    /// </summary>
    private long consumeId;
    /// <summary>
    /// isReash is set whenever the order may have changed (countdown end, refund, cancel, external
    /// refresh), so BeforeClose asks for payLog/my.do.
    /// </summary>
    private bool isReash;
    private int backToPage;
    private List<string> updateList;
    /// <summary>
    /// orgId stays 0 until a detail response arrives, and JumpToOrg does nothing while it is 0.
    /// </summary>
    private long orgId;
    /// <summary>
    /// restAllTime is the remaining milliseconds reported by the server, and nowTime is the
    /// realtimeSinceStartup when that value arrived; CodeTimer subtracts the elapsed whole seconds
    /// from it.
    /// </summary>
    private long restAllTime;
    private float nowTime;
    private int restTime;
    /// <summary>
    /// tipInfo is the suffix appended after the m:ss countdown text.
    /// </summary>
    private string tipInfo;
    /// <summary>
    /// openMapParam is the "latitude,longitude,title" string sent to the Android openMap function;
    /// MapInvoking checks it for null.
    /// </summary>
    private string openMapParam; 
    /// <summary>
    /// Each opening value is unboxed to an exact type, so id and consumeId must be boxed longs and
    /// backToPage an int, or the cast throws InvalidCastException. The order request is sent only
    /// when consumeId is present, and the click listeners are attached either way.
    /// </summary>
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        this.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("订单详情");   
        this.AddTopBarChild("TopBtnBack");
        updateList = new List<string>();

        if (data != null)
        {
            if (data.ContainsKey("id"))
            {
                id = (long)data["id"];
            }
            if (data.ContainsKey("backToPage"))
            {
                backToPage = (int)data["backToPage"];
            }
            if (data.ContainsKey("pageType"))
            {
                pageType = (OrderInfoPageType)((int)data["pageType"]);
        
            }
            if(data.ContainsKey("consumeId"))
            {
                consumeId = (long)data["consumeId"];
                OrderInfoPost();
 
            }
        }
        // Tapping the name or the image opens the activity or course page, depending on pageType.
        UIEventListener.Get(Name.gameObject).onClick = JunpToActOrCur;
        UIEventListener.Get(Img.gameObject).onClick = JunpToActOrCur;
        UIEventListener.Get(Tel).onClick = TelClick;
        UIEventListener.Get(OrgName.gameObject).onClick = JumpToOrg;
        return base.PreOpen(data);
    }
    /// <summary>
    /// 活动还是课程详情的请求
    /// </summary>
    private void OrgOrActInfoPost( OrderInfoPageType pageType_)
    {
        // Page types other than these two leave Type unchanged and send no detail request.
        switch (pageType_)
        {
            case OrderInfoPageType.ActivityPay:
                Type.text = "活动";
                ActDetailsHttpPost(); 
           
                break;
            case OrderInfoPageType.TehuikechenPay:
                Type.text = "课程";
                CourDetailsHttpPost(); 
                break;
        }
    }
    /// <summary>
    /// 订单详情请求
    /// </summary>
    private void OrderInfoPost()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", consumeId);
        // Failure and error both go to FailCallback_, which hides the loading indicator that
        // CodeTimer shows before its re-request.
        Http.Post<OrdersInfoModel>(string.Empty, "Orders/info.do", param, OrderInfoCallBack, FailCallback_, FailCallback_);
    }
    /// <summary>
    /// 订单详情请求回调
    /// </summary>
    private void OrderInfoCallBack(OrdersInfoModel result)
    {
        YXFrame.Instanse().HideLoading();

        if (result.state != null)
        {
            // State codes: 1 unpaid, 2 paid, 3 cancelled, 4 refunding, 5 refunded, 6 completed, 7
            // refund failed. Only 1, 2 and 6 add a bottom bar, and any code outside 1 to 7 leaves
            // State unchanged.
            switch (result.state)
            {
                case 1:
                    // Each response adds a new bottom bar, so CodeTimer and UpdateInterface
                    // destroy the previous one before they request again.
                    bottomBtn = this.AddBottomBarChild("ActivityBottomBar").GetComponent<ActivityBottomBar>();
                    bottomBtn.SetName("取消订单", "立即支付");
                    UIEventListener.Get(bottomBtn.LeftBtn).onClick = LeftBtnClick;
                    UIEventListener.Get(bottomBtn.RightBtn).onClick = RightBtnClick;
                    State.color = new Color32(255, 0, 0, 255);
                    // SetRestTime anchors the countdown to bottomBtn, so it is called only after
                    // the bar above has been assigned.
                    if (result.rest != null)
                    {
                        // Unpaid orders count down to automatic cancellation.
                        SetRestTime("后自动取消订单",(long)result.rest);
                    }
                    State.text = "未支付";
                    break;
                case 2:
                    bottomBtn = this.AddBottomBarChild("ActivityBottomBar").GetComponent<ActivityBottomBar>();
                    bottomBtn.SetCenterBtn("申请退款", true);            
                    UIEventListener.Get(bottomBtn.CenterBtn).onClick = OrderPayBtnClick;
                    State.color = new Color32(81, 210, 190, 255);
                    State.text = "已支付";
                    if (result.rest != null)
                    {
                        // Paid orders count down to the end of the refund window.
                        SetRestTime("后不可退款", (long)result.rest);
                    }
                    break;


                case 3:
 
                    State.text = "已取消";
                    State.color = new Color32(183, 183, 183, 255);
                    break;


                case 4:

                    State.text = "退款中";
                    State.color = new Color32(255, 0, 0, 255);
                    break;

                case 5:

                    State.text = "已退款";

                    State.color = new Color32(183, 183, 183, 255);


                    break;

                case 6:
                    bottomBtn = this.AddBottomBarChild("ActivityBottomBar").GetComponent<ActivityBottomBar>();
                    bottomBtn.SetCenterBtn("售后服务", true);
                    // After-sales reuses TelClick, so it dials the number loaded by the detail
                    // request.
                    UIEventListener.Get(bottomBtn.CenterBtn).onClick = TelClick;
                    

                    State.color = new Color32(90, 149, 85, 255);
                    State.text = "已完成";
                    break;

                case 7:
              
                    State.text = "退款失败";
                    State.color = new Color32(255, 0, 0, 255);
                    break;


            }
        }
        // With no remaining time, any countdown left from an earlier response is stopped and its
        // text cleared, e.g. when an unpaid order comes back cancelled.
        if (result.rest == null)
        {
            CancelInvoke("CodeTimer");
            CountDown.text = string.Empty;
        }
        if (result.sn != null)
        {
            Num.text = result.sn;
            sn = result.sn;
        }
        if (result.otime != null)
        {
            if (TimeLable != null)
            {
              
                    if (result.otime != null)
                        TimeLable.text = TimeUtil.GetDateTime((long)result.otime).ToString("yyyy-MM-dd  HH:mm:ss");
                
            }
        }
        // The total is pamount plus amount when both are present, e.g. pamount 30 and amount 20
        // show ￥50.
        if(result.pamount != null)
        {
            amount = (float)result.pamount;
        }
       if (result.amount !=null)
       {
           amount += (float)result.amount;
       }

       Amount.text = "￥"+amount;
       
       // The order's rid and gt decide which detail request runs; without rid, no name, image or
       // contact is loaded.
       if (result.rid != null)
       {
           id = (long)result.rid;
           pageType = (OrderInfoPageType)(result.gt);

           P.LogGreen("id" + id + "type" + result.gt);
           OrgOrActInfoPost(pageType);
       }

      
  
    }
    /// <summary>
    /// 设置剩余时间倒计时
    /// </summary>
    void SetRestTime(string value, long rest)
    {
        // Records the remaining milliseconds and the current real time and shows the first text at
        // once. It then runs CodeTimer once per second, starting one second later.
        CountDown.gameObject.SetActive(true);
        restAllTime = rest;
        nowTime = Time.realtimeSinceStartup;
        CountDown.SetAnchor(bottomBtn.transform.parent.gameObject, 0, 100, 0, 60);
        tipInfo = value;
        CountDown.text = GetMSTime(rest) + tipInfo;
        // Cancelling first means a refresh never leaves two repeating timers running.
        CancelInvoke("CodeTimer");
        InvokeRepeating("CodeTimer", 1f, 1f);
    }
    /// <summary>
    /// Converts milliseconds to m:ss by integer division: 125000 gives 125 seconds, so min 2 and
    /// sec 5, shown as "2:05". Minutes are not capped, so 3600000 shows "60:00".
    /// </summary>
    string GetMSTime(long msTime)
    {
        int min = (int)(msTime / 1000 / 60);
        int sec = (int)(msTime / 1000 - min * 60); 
        if (sec < 10)
        {   
            return min + ":0" + sec;
        }
        return min + ":" + sec;
    }
    void CodeTimer()
    {
        // Elapsed time is rounded to whole seconds before being turned into milliseconds: with
        // restAllTime 90000 and 3.4 s elapsed, restTime is 90000 - 3000 = 87000, shown as "1:27".
        restTime = (int)restAllTime - ((int)Math.Round(Time.realtimeSinceStartup - nowTime)) * 1000; 
        Debug.LogError(restTime);
        // At zero the page marks itself for a list refresh, removes the bottom bar and re-requests
        // the order; the callback then rebuilds the status and buttons.
        if (restTime <= 0)
        {
            YXFrame.Instanse().ShowLoading();
            isReash = true;
            if (bottomBtn != null)
            {
                Destroy(bottomBtn.gameObject);
            }
            CountDown.text = string.Empty;
            OrderInfoPost();
            CancelInvoke("CodeTimer");
        }
        else if (CountDown != null)
        {
            CountDown.text = GetMSTime(restTime) + tipInfo;
        }

    }
    /// <summary>
    ///课程详情请求
    /// </summary>
    private void CourDetailsHttpPost()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        // The course is looked up by the id taken from the order's rid.
        param.Add("courseId", id);
        Http.Post<CourseBriefDetailModel>(string.Empty, "courseBrief/listInfo.do", param, CBOrgDetail, FailCallback, ErrCallback);
    }
    /// <summary>
    /// 课程详情请求回调
    /// </summary>
    private void CBOrgDetail(CourseBriefDetailModel result)
    {
        if (result.cb.contact != null)
        {
            // Contact may hold several comma-separated numbers, and only the first is kept, e.g.
            // "123,456" gives "123".
            telNum = result.cb.contact.Split(',')[0];
        }
        if (result.cb.organizationId != null)
        {
            // For courses, orgId is the organization id that JumpToOrg sends to the organization
            // page.
            orgId =(int) result.cb.organizationId;
        }
        if (result.cb.img != null && result.cb.img != string.Empty)
        {
            if (Img != null)
            {
                StartCoroutine(DownLoadPic.GetImg(result.cb.img, Img));
            }
        }
        if (result.cb.organizationName != null)
        {
            OrgName.text = result.cb.organizationName;
        }
        if (result.cb.name != null)
        {
            title = result.cb.name;
            Name.text = result.cb.name;
        }
        if (result.cb.minAge != null && result.cb.maxAge != null)
        {
            showInfo_1.text = "课程适龄 : " + result.cb.minAge + "-" + result.cb.maxAge + "岁";
        }
        if (result.cb.form != null)
        {
            // Form codes 0, 1 and 2 map to one-to-one, small class and large class; any other code
            // leaves the label unchanged.
            switch (result.cb.form)
            {
                case 0:
                    showInfo_2.text = "授课形式 : 1对1";
                    break;
                case 1:
                    showInfo_2.text = "授课形式 : 小班";
                    break;
                case 2:
                    showInfo_2.text = "授课形式 : 大班";
                    break;
            }
        }
        if (result.cb.duration != null)
        {
            showInfo_3.text = "总课时 : " + result.cb.duration;
        }

    }
    /// <summary>
    /// 活动详情请求
    /// </summary>
    private void ActDetailsHttpPost()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("activityId", id);
        Http.Post<ActivityDetailsModel>(string.Empty, "activity/v2/listInfo.do", param, ActDetailsSucessCallBack, FailCallback, ErrCallback);
    }
    /// <summary>
    /// 活动详情请求回调
    /// </summary>
    private void ActDetailsSucessCallBack(ActivityDetailsModel result)
    {
        if (result.actContact != null)
        {
            telNum = result.actContact;
        }
        if (result.actId != null)
        {
            // For activities, orgId holds actId, which JumpToOrg sends as actId to the sponsor
            // page.
            orgId = (long)result.actId;
        }
        if (result.img != null && result.img != string.Empty)
        {
            StartCoroutine(DownLoadPic.GetImg(result.img, Img));
        }
        if (result.actName != null)
        {
            OrgName.text = result.actName;
        }
        if (result.title != null)
        {
            title = result.title;
            Name.text = result.title;
        }
        if (result.minAge != null && result.maxAge != null)
        {
            
            string  age =  "活动年龄 : " + result.minAge + "-" + result.maxAge + "岁";
            showInfo_1.text = age;
                
        }
        if (result.phase != null)
        {
            showInfo_2.text = "活动状态 : " + result.phase;
        }
        string Location = string.Empty;
        if(result.address != null && result.address != string.Empty)
        {
            Location = result.address;
            // Addresses longer than 12 characters show their first 12 characters plus "...", e.g.
            // a 20-character address is cut to 12.
            if(Location.Length >12)
            {
                showInfo_3.text = "地址 : "+Location.Substring(0,12)+"...";
            }
          else
            {
                showInfo_3.text = "地址 : "+Location;
            }
        }
        // The map tap handler is attached only when both coordinates exist.
        if(result.latitude != null && result.longitude != null
            && result.latitude != null && result.longitude != null )
        {

            // For example, latitude 31.2, longitude 121.5 and title T give "31.2,121.5,T".
            openMapParam = result.latitude + "," + result.longitude + "," + result.title;
            UIEventListener.Get(showInfo_3.gameObject).onClick = ShowMap;
        }
        if (result.actContact != null)
        {
            telNum = result.actContact;
        }
    }
    /// <summary>
    /// 机构,赞助商详情跳转
    /// </summary>
    void JumpToOrg(GameObject go)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Taps made before a detail response sets orgId do nothing.
        if (orgId == 0)
        {
            return; 
        }
        // Activities open the sponsor page keyed by actId, and courses open the organization page
        // keyed by id; other page types do nothing.
        switch (pageType)
        {
            case OrderInfoPageType.ActivityPay:
                param.Add("actId", orgId);
                PageJump.ToPage("Org/OrgDetail2.0/SponsorDetail", param, false, true);  //赞助商详情
                break;
            case OrderInfoPageType.TehuikechenPay:
                param.Add("id", orgId);
                PageJump.ToPage("Org/OrgDetail2.0/OrgDetail2.0",param,false,true);
                break;
        }
    }
    void JunpToActOrCur(GameObject go)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        switch (pageType)
        {
            case OrderInfoPageType.ActivityPay:
                // An id of 0 means no activity or course has been loaded yet.
                if (id == 0)
                {
                    return;
                }
                param.Add("id", id);
                PageJump.ToPage("ActivityDetail/ActivityDetail2", param, false, true);
                break;
            case OrderInfoPageType.TehuikechenPay:
                if (id == 0)
                {
                    return;
                }
                param.Add("id", id);
                PageJump.ToPage("TehuiKechenXiangqin_Page", param, false, true);
                break;
        }
    }
    /// <summary>
    /// 申请退款
    /// </summary>
    void OrderPayBtnClick(GameObject go)
    {
        // Loading stays visible until RefundSucessCallBack or FailCallback_ hides it. The refund
        // is identified by the order number sn from the order response.
        YXFrame.Instanse().ShowLoading();
        Dictionary<string, object> param = new Dictionary<string, object>();        
        param.Add("sn",sn);
        Http.Post<OrdersRefundModel>(string.Empty, "Orders/refund.do", param, RefundSucessCallBack, FailCallback_, FailCallback_);
    }
    private void FailCallback_(string message)
    {
        // Only a non-null message hides the loading indicator and is shown. The gameObject check
        // skips the box once this page's object has been destroyed.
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
    /// 退款申请回调            
    /// </summary>
    private void RefundSucessCallBack(OrdersRefundModel result)
    {
        YXFrame.Instanse().HideLoading();
        // Marks the page for a list refresh and replaces the refund button text: state 0 shows
        // refund succeeded, 1 shows refund processing, and other states leave the button as it is.
        isReash = true;
        CountDown.text = string.Empty;
        if (result.state == 0)
        {
            bottomBtn.SetCenterBtn("退款成功",false);
        }
        else if (result.state == 1)
        {
            bottomBtn.SetCenterBtn("退款处理中", false);
        }
    }
    /// <summary>
    /// 取消订单
    /// </summary>
    private void LeftBtnClick(GameObject go)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Cancelling uses the order id consumeId, not the order number sn.
        param.Add("id", consumeId);
        Http.Post<ResultModel>(string.Empty, "Orders/delete.do", param, DeleteSuccessCallBack, FailCallback, ErrCallback);

    }
    /// <summary>
    /// 删除成功回调
    /// </summary>
    private void DeleteSuccessCallBack(ResultModel result)
    {
        // isReash is set before going back, so BeforeClose asks for the payment log refresh.
        isReash = true;
        YXFrame.Instanse().Back();
        YXFrame.Instanse().ShowMsgBox("取消成功");
    }

    /// <summary>
    /// 立即结算
    /// </summary>
    private void RightBtnClick(GameObject go)
    {
        // Uses the same keys as ConsumeItemClick.JumpToPay. activityId carries id for courses too,
        // and backToPage is fixed at 1.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("sn", sn);
        param.Add("backToPage", 1);
        param.Add("title", title);
     
        param.Add("activityId", id);
        param.Add("amount",amount);
        param.Add("pageType", pageType);
        PageJump.ToPage("Payment/OrderInfo", param, false,true);
    }
    private void TelClick(GameObject go)
    {
        // Calling requires login; otherwise the user is told to log in and the login page opens.
        // The number is dialled through the Android bridge function Phone.
        if (UserAccountInformation.isLogin)
        {
            if (telNum != null && telNum != string.Empty)
            {
                UIRootInit.rootInstance.CallAndroidFunction("Phone", telNum);
            }
            else
            {
                YXFrame.Instanse().ShowMsgBox("暂无联系电话");
            }
         
            
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
        }
    }
    /// <summary>
    /// 关闭界面回调
    /// </summary>
    public override List<string> BeforeClose()
    {
        // payLog/my.do is added only after a refund, cancel, countdown end or external refresh has
        // set isReash.
        if (isReash)
        {
            updateList.Add("payLog/my.do");
        }
        return updateList;
    }
    /// <summary>
    /// 刷新界面回调
    /// </summary>
    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            // When Orders/info.do is in the list, the order is fully reloaded. The old bottom bar
            // is destroyed first because OrderInfoCallBack adds a new one.
            if (list.Contains("Orders/info.do"))
            {
                isReash = true;
                if (bottomBtn != null)
                {
                    Destroy(bottomBtn.gameObject);
                }
                OrderInfoPost(); 
            }
        }
    }
    /// <summary>
    /// 显示地图
    /// </summary>
    void ShowMap(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // The map opens through MapInvoking 0.2 s after the button sound starts playing.
        Invoke("MapInvoking",0.2f);
    }
    void MapInvoking()
    {
        // Does nothing when no coordinates were loaded or the UI root is missing.
        if (openMapParam != null && UIRootInit.rootInstance != null)
        {
            UIRootInit.rootInstance.CallAndroidFunction("openMap", openMapParam);
        }
    }
}
