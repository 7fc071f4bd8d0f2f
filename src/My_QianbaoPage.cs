/*
 * Shows the wallet balance and bank-card binding state, and routes seven buttons to other pages.
 * OnOpen wires the buttons and schedules RequestQianbaoInfo, which posts two requests; their
 * callbacks fill strPhoneNo, mYuE and bindCardsInfo. btnClick reads those fields to build the
 * parameters for the target page. UpdateInterface repeats both requests when it is told that
 * wallet or card data changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class My_QianbaoPage : YXPage {

    /// <summary>
    /// Button order matters: btnClick maps each button's index in this list to a destination.
    /// btns[2] is the withdraw button, which QianbaoInfoSuccCallback can hide.
    /// </summary>
    public List<GameObject> btns;
    public UILabel labelYuE;
    public UITexture face;
    public UILabel labelCardNum;
    public GameObject spriteArrow;

    private float mYuE;
    private List<BindCardListModel.CardInfo> bindCardsInfo;
    private string strPhoneNo;



    public override void OnOpen(Dictionary<string, object> data = null)
    {

        // The back button is routed through ClickBackBtn, so it always opens My_MainPage.
        AddTopBarChild("TopBtnBack").GetComponentInChildren<TopBtnBack>().OnBtnClik = ClickBackBtn;
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的钱包");

        ObletroTool.SetPlayerFaceTexture(face.gameObject);

        for (int i = 0; i < btns.Count; i++)
        {
            UIEventListener.Get(btns[i]).onClick = btnClick;
        }




        Invoke("RequestQianbaoInfo", 0.2f);

    }

    private void ClickBackBtn(GameObject btn){
        YXFrame.Instanse().ToPage("My_MainPage");
    }

    private void RequestQianbaoInfo(){

        // Both requests run under one loading indicator, which only BindCardCountSuccCallback
        // hides.
        YXFrame.Instanse().ShowLoading("加载中");
        Http.Post<QianbaoInfoModel>(string.Empty, "purse/info.do", null, QianbaoInfoSuccCallback, FailCallback, ErrCallback);
        Http.Post<BindCardListModel>(string.Empty, "purse/card/bindlist.do", null, BindCardCountSuccCallback, FailCallback, ErrCallback);

    }

    private void QianbaoInfoSuccCallback(QianbaoInfoModel info){
        if (info.result != 1){
            return;
        }

        if (info.cash != null){

            // The withdraw button is shown only when cash is 0; a null cash leaves it as it was.
            btns[2].SetActive(info.cash == 0);

        }


        strPhoneNo = info.phone;

        // A missing balance is shown and stored as 0.
        float yu = info.balance != null ? (float)info.balance : 0;
        labelYuE.text = ObletroTool.GetMoneyString(yu) + "元";
        mYuE = yu;


    }

    private void BindCardCountSuccCallback(BindCardListModel result){
        YXFrame.Instanse().HideLoading();

        if (result.result != 1){
            return;
        }

        bindCardsInfo = result.rows;

        int count = 0;
        if (result.rows != null)
        {
            count = result.rows.Count;
        }

        // Any bound card switches the label to "已绑定" and shows the arrow; with no rows, the label
        // reads "未绑定".
        labelCardNum.text = count > 0 ? "已绑定" : "未绑定";
        spriteArrow.SetActive(count > 0);
        
    }


    private bool IsBindCard()
    {
        return bindCardsInfo != null && bindCardsInfo.Count > 0;
    }




    private void btnClick(GameObject objBtn) {
        // A clicked object not in btns gives -1, falls to default and opens nothing.
        int index = btns.IndexOf(objBtn);
        string strToPage = null;
        Dictionary<string, object> param = null;


        switch (index)
        {
            //充值记录
            case 0:{
                    strToPage = "Mine/MySpace";
            }
            break;

            //充值余额
            case 1:{
                    strToPage = "Wallet/URecharge";
                    param = new Dictionary<string, object>();
                    param.Add("backToPage", 1);
            }
            break;

            //体现
            case 2:{
                // Without a bound card, withdrawal first opens the card list. With one, the first
                // bound card and the current balance go to the withdraw page. Until the callbacks
                // arrive, strPhoneNo is null and mYuE is 0.
                if (!IsBindCard()) {
                    strToPage = "Wallet/BankCardList";
                    param = new Dictionary<string, object>();
                    param.Add("phoneNum", strPhoneNo);

                }else {
                    strToPage = "Wallet/Withdraw";
                    param = new Dictionary<string, object>();
                    param.Add("amount", mYuE);
                    param.Add("bankName", bindCardsInfo[0].cname);
                    param.Add("bankNum", bindCardsInfo[0].cno);
                    param.Add("phoneNum", strPhoneNo);
                }
            }
            break;

            //账单
            case 3:{
                    strToPage = "My_ZhangdanPage";
            }
            break;

            //银行卡
            case 4:
            {
                        strToPage = "Wallet/MyBankCard";
                        param = new Dictionary<string, object>();
                        param.Add("phoneNum", strPhoneNo);

            }
            break;

            //修改支付密码
            case 5:{
                    strToPage = "Wallet/VerificationPhone";
                    param = new Dictionary<string, object>();
                    param.Add("phoneNum", strPhoneNo);
                    param.Add("PageType", VerificationPhoneTypeEnum.ChangePayPwd);
            }
            break;

            //忘记密码
            case 6:
            {
                    strToPage = "Wallet/VerificationPhone";
                    param = new Dictionary<string, object>();
                    param.Add("phoneNum", strPhoneNo);
                    param.Add("PageType", VerificationPhoneTypeEnum.ForgetPayPwd);
            }
            break;


            default: break;
        }

        if (strToPage != null){
            YXFrame.Instanse().ToPage(strToPage, param);
        }

    }

    public override void UpdateInterface(List<string> list)
    {
        if (list == null){
            return;
        }

        // Either endpoint name, or the general "updateInterface" key, triggers a reload of both
        // requests.
        if (list.Contains("purse/info.do") || list.Contains("purse/card/bindlist.do") || list.Contains("updateInterface")){
            RequestQianbaoInfo();
        }
    }
}
