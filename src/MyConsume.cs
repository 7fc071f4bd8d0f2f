/*
 * Lists the user's orders for each pair of top tab and sub-tab, and caches every pair's loaded
 * rows and "next" flag under a key made by joining the two tab values as text. A tab change shows
 * the cached rows, or requests page one when nothing is cached. Scrolling to the end of the list
 * requests the next page, sending the id of the last loaded order as the cursor. Each response is
 * appended to the cache of the tab pair that sent it, but it reaches the list only if that pair is
 * still selected. A "payLog/my.do" update clears the cache and reloads the current tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyConsume : YXPage {

    public ConsumeUIList consumUIList;
    public GameObject ConsumeItem;
    private List<MyConsumeInfo> consumeInfoList;
    private int postType;
    private int page;  //请求于客户端一致
    private int rows;
    //请求的代理参数每次重新赋值；
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    //所有请求数据在以下中缓存
    private Dictionary<string, List<UIListItemDataStruct>> requestDatas;
    /// <summary>
    /// Keys are the tab key with "next" added, for example "01next", and each value is the server's
    /// next flag for that pair.
    /// </summary>
    private Dictionary<string, int> nextDatas;

    private int next;

    private bool isReash; //请求到数据后可以翻页

    /// <summary>
    /// ttvInt and tlvInt hold the pair now selected, the Temp fields hold the last pair that was
    /// shown, and the Http fields hold the pair whose response is being handled.
    /// </summary>
    private int ttvInt;
    private int tlvInt;
    private int ttvIntTemp;
    private int tlvIntTemp;
    private int ttvIntHttp;
    private int tlvIntHttp;
    private MyConsumeTabTopBar topBarTabList;
    public override void OnOpen(Dictionary<string, object> data = null) {
        AddTopBarChild("TopBtnBack"); AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的订单");
        page = 1;
        rows = 40;
        // Starting at -1 means the first tab change never matches the last pair shown, so the
        // opening call always loads data.
        ttvIntTemp = -1;
        tlvIntTemp = -1;
        isReash = false;
       UIDatalist = new List<UIListItemDataStruct>();
        consumUIList.Init(this, 246);
        consumUIList.SetPrefab(ConsumeItem, 1, rows, true, 15);
        
        requestDatas = new Dictionary<string, List<UIListItemDataStruct>>();
        nextDatas = new Dictionary<string, int>();
        topBarTabList = AddTopBarChild("MyConsumeTopBar").GetComponent<MyConsumeTabTopBar>();
        topBarTabList.OnTopTabValueChange += new MyConsumeTabTopBar.ChangeTopTabValue(topBarTabList_OnTopTabValueChange);
        uiListItemDataStruct = new UIListItemDataStruct();
        consumeInfoList = new List<MyConsumeInfo>();
       
       
        topBarTabList_OnTopTabValueChange(MyConsumeTabTopBar.TopTabValue.con, MyConsumeTabTopBar.TabListValue.all);
    }
  

  
    /// <summary>
    /// The last cached order of the new pair is put back into consumeInfoList, so that a later page
    /// request uses its id as the cursor. If the pair is the same as the last one shown, nothing is
    /// reloaded.
    /// </summary>
    private void topBarTabList_OnTopTabValueChange(MyConsumeTabTopBar.TopTabValue ttv, MyConsumeTabTopBar.TabListValue tlv) {
        ttvInt = (int)ttv; tlvInt = (int)tlv;
        page = 1;
        consumeInfoList.Clear();
        List<UIListItemDataStruct> cached;
        if (requestDatas.TryGetValue(ttvInt.ToString() + tlvInt.ToString(), out cached) && cached.Count > 0) {
            consumeInfoList.Add((MyConsumeInfo)cached[cached.Count - 1].data);
        }
        if (ttvIntTemp == ttvInt && tlvIntTemp == tlvInt) { return; }
      
        page = 1;
        ttvIntTemp = (int)ttv; tlvIntTemp = (int)tlv;
        
        if (requestDatas.ContainsKey(ttvInt.ToString() + tlvInt.ToString())) {
            // Page was just set to 1, so AddData gets true; the key is, for example, "01" for top
            // tab 0 and sub-tab 1.
            consumUIList.AddData(requestDatas[ttvInt.ToString()+tlvInt.ToString()], page == 1);
            next = nextDatas[ttvInt.ToString()+tlvInt.ToString()+"next"];
        }
        else {
            TypePost(ttvInt, tlvInt);
        }
    }

    private void TypePost(int gtType,int state) {
        YXFrame.Instanse().ShowLoading();
        ttvIntHttp = gtType;
        tlvIntHttp = state;
        Dictionary<string, object> data = new Dictionary<string, object>();
        
        data.Add("rows", rows);
        // A sub-tab value of 0 sends no state field.
        if (state != 0) {
            data.Add("state", state);
        }
        data.Add("gt", gtType);
        // isReash stays false until a response arrives, and UIListRefresh will not ask for another
        // page while it is false.
        isReash = false;
        // The id cursor is sent only after the first page, when orders are loaded.
        if (consumeInfoList.Count > 0 && page != 1) {
            data.Add("id", consumeInfoList[consumeInfoList.Count - 1].id);
        }

        // The lambda sets the Http pair to this request's values again, so the response is cached
        // under the pair that asked for it even if a later request changed those fields.
        Http.Post<MyConsumeModel>(string.Empty, "Orders/my.do", data, result => { ttvIntHttp = gtType; tlvIntHttp = state; ConsumeSuccessCallBack(result); }, FailCallback, ErrCallback);
    }
    private void ConsumeSuccessCallBack(MyConsumeModel result) {
        ObletroTool.UIListPageHideLoading(base.gameObject);
        // On a null result isReash stays false, which stops further paging for now.
        if (result == null) { return; }
        isReash = true;
        UIDatalist.Clear();
        // Only this page's orders are kept, so the last one becomes the cursor for the next
        // request.
        consumeInfoList.Clear();
        next = result.next;
        if (result.list != null)
            consumeInfoList.AddRange(result.list);
        for (int i = 0; i < consumeInfoList.Count; i++) {
            uiListItemDataStruct = new UIListItemDataStruct();
            uiListItemDataStruct.img = consumeInfoList[i].img;
            uiListItemDataStruct.data = consumeInfoList[i];
            UIDatalist.Add(uiListItemDataStruct);
        }
        //将下一次数据请求一起缓存  第一次：请求到后存储如果没有就给字典赋值，赋值，是否下面的请求该应该是next是不是1;点击第二次下一页翻页继续请求，如果是下一页的话如果data里面有相同的key则进行
        //则进行记录，不是就之际进行赋值给Data;
       
        if ( requestDatas.ContainsKey(ttvIntHttp.ToString()+tlvIntHttp.ToString())) {
            List<UIListItemDataStruct> data = new List<UIListItemDataStruct>();
            data.AddRange(UIDatalist);
            requestDatas[ttvIntHttp.ToString()+tlvIntHttp.ToString()].AddRange(data);
            
        }
        else {
            List<UIListItemDataStruct> data = new List<UIListItemDataStruct>();
            data.AddRange(UIDatalist);
            requestDatas.Add(ttvIntHttp.ToString()+tlvIntHttp.ToString(), data);
        }
        if (nextDatas.ContainsKey(ttvIntHttp.ToString()+tlvIntHttp.ToString()+"next")) {
            nextDatas[ttvIntHttp.ToString()+tlvIntHttp.ToString()+"next"] = next;
        }
        else {
            nextDatas.Add(ttvIntHttp.ToString()+tlvIntHttp.ToString()+"next", next);
        }
            // A response for a pair that is no longer selected is cached but not shown.
            if (ttvIntHttp == ttvInt && tlvIntHttp == tlvInt) {
                Debug.LogError(UIDatalist.Count);
                consumUIList.AddData(UIDatalist, page == 1);
            }
    }

    /// <summary>
    /// Removing keys "01" and "11" drops the cached rows for sub-tab 1 under top tabs 0 and 1, so
    /// they are requested again the next time a tab change loads them.
    /// </summary>
    public void ReashNoPayList() {//任意取消一个订单则重新请求待支付订单
        if (requestDatas.ContainsKey("01")) {
            requestDatas.Remove("01");
        }
        if (requestDatas.ContainsKey("11")) {
            requestDatas.Remove("11");
        }
    }
    private void RemoveData() {
        requestDatas.Clear();
    }
    /// <summary>
    /// Only a next value of exactly 1 means more pages exist; 0 or 2, for example, ends the list.
    /// </summary>
    public override bool isEnd() {
        bool end = next != 1;
        return end;
    }
   
    /// <summary>
    /// Only the None state is handled; it either shows the load-all marker or, once the last
    /// request has returned, moves to the next page and requests it.
    /// </summary>
    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None) {
        if (loadingState == LoadingStateEnum.None) {
            if (isEnd()) {
                ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll);
            }
            else {
                if (isReash) {
                    page++;
                    ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.Loading);
                    TypePost(ttvInt, tlvInt);
                }
            }
        }
    }
    public override List<string> BeforeClose() {
        return new List<string>() { "Consume/refresh" };
    }
    /// <summary>
    /// Clearing the cache and setting page to 1 means no cursor is sent, so the current pair
    /// reloads from the start.
    /// </summary>
    public override void UpdateInterface(List<string> list) {
        if (list != null && list.Contains("payLog/my.do")) {
            RemoveData();
            page = 1;
            TypePost(ttvInt,tlvInt);
        }
    }
}
