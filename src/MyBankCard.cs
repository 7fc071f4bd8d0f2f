/*
 * Shows the user's bound bank cards. On open the page stores the phone number, wires up the hidden
 * add-card button and fetches the bound list after 0.2 seconds. If no cards come back, the
 * add-card button is shown at the top. Otherwise each card becomes a prefab item, stacked
 * downward, whose click opens the unbinding page with that card's name and number. The add-card
 * button opens the bank list page and passes the phone number. A refresh from UpdateInterface
 * fetches the list again and records the endpoint in returnlist, which BeforeClose hands back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyBankCard : YXPage
{
    public GameObject AddBankCard;
    public GameObject BankItemPrefab;

    private BindCardListModel myBankCardListCache;

    bool refresh;

    private string phoneNum;

    /// <summary>
    /// Keeps the instantiated card items so that clearCacheItem can destroy them before a refetch.
    /// </summary>
    private List<GameObject> itemObjCache = new List<GameObject>();

    private List<string> returnlist = new List<string>();

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        if (data != null && data.ContainsKey("phoneNum"))
        {
            phoneNum = (string)data["phoneNum"];
        }

        var topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        topTitle.SetTitle("我的银行卡");
        var topBtnBack = AddTopBarChild("TopBtnBack");
        UIEventListener.Get(AddBankCard).onClick = AddBankCardOnClick;
        AddBankCard.SetActive(false);
        Invoke("GetMyBankCardList", .2f);

        return base.PreOpen(data);
    }

    /// <summary>
    /// 获取可绑定银行卡列表
    /// </summary>
    private void GetMyBankCardList()
    {
        // The old card items are destroyed before the request, so the new result is never drawn on
        // top of the previous one.
        clearCacheItem();
        Dictionary<string, object> data = new Dictionary<string, object>();

        Http.Post<BindCardListModel>(string.Empty, "purse/card/bindlist.do", null, GetMyBankCardListSuccess, FailCallback, ErrCallback);
        YXFrame.Instanse().ShowLoading();
    }


    /// <summary>
    /// 获取可绑定银行返回，更新页面
    /// </summary>
    private void GetMyBankCardListSuccess(BindCardListModel result)
    {
        YXFrame.Instanse().HideLoading();
        myBankCardListCache = result;

        //添加银行卡按钮是否显示
        if (myBankCardListCache.rows == null || myBankCardListCache.rows.Count == 0)
        {
            AddBankCard.SetActive(true);
            // y = -26 is the same position as the first card item, so the button takes that slot
            // when the list is empty.
            AddBankCard.transform.localPosition = new Vector3(0, -26, 0);
        }
        else
        {
            AddBankCard.SetActive(false);
            for (int i = 0; i < myBankCardListCache.rows.Count; i++)
            {
                var item = NGUITools.AddChild(gameObject, BankItemPrefab);
                itemObjCache.Add(item);

                ((UILabel)item.transform.GetChild(0).FindChild("name").GetComponent<UILabel>()).text = myBankCardListCache.rows[i].cname;
                ((UILabel)item.transform.GetChild(0).FindChild("cardNum").GetComponent<UILabel>()).text = myBankCardListCache.rows[i].cno;
                // A local copy is taken inside the loop so each click closure keeps its own row
                // rather than a shared loop variable.
                var information = myBankCardListCache.rows[i];
                UIEventListener.Get(item).onClick = (GameObject o) =>
                {
                    string url = "Wallet/UnwrappingBank";
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("cname", information.cname);
                    data.Add("cno", information.cno);
                    YXFrame.Instanse().ToPage(url, data, false, false);

                };

                Vector3 tempVec = new Vector3(0, -26, 0);
                // Items stack downward by their widget height. With a height of 100, the item at i
                // = 2 sits at y = -26 - 200 = -226.
                tempVec.y -= item.GetComponent<UIWidget>().height * i;
                item.transform.localPosition = tempVec;
            }
        }

    }

    /// <summary>
    /// 添加银行卡按钮点击，跳转到可供绑定的银行卡列表页
    /// </summary>
    private void AddBankCardOnClick(GameObject go)
    {
        string url = "Wallet/BankCardList";
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("phoneNum", phoneNum);
        YXFrame.Instanse().ToPage(url, data, false, false);
    }

    #region==通用接口========
    public override List<string> BeforeClose()
    {
        return returnlist;
    }
    //重写更新界面接口
    public override void UpdateInterface(List<string> list)
    {
        
   
           
            
            if (list != null && (list.Contains("MyBankCard/refresh") || list.Contains("updateInterface")))
            {
                // Each refresh appends the endpoint again, so returnlist can hold the same string
                // more than once.
                returnlist.Add("purse/card/bindlist.do");
                GetMyBankCardList();
            }
        
         
       
    }

    #endregion

    private void clearCacheItem()
    {
        foreach (var item in itemObjCache)
        {
            Destroy(item);
        }
    }

    private string GetHideCno(string cno)
    {
        // Keeps the first four and last four characters: "6222020012345678" becomes
        // "6222*****5678". Substring throws ArgumentOutOfRangeException when cno is shorter than 4
        // characters.
        return cno.Substring(0, 4) + "*****" + cno.Substring(cno.Length - 4, 4);
    }
}
