/*
 * Runs the activity works page: tabs choose picture, video or text works, a dropdown chooses the
 * sort order and the top search filters by title. Each type-and-order pair has its own cached slot
 * in requestDatas, holding the server total and every loaded entry. Switching back to a loaded
 * combination therefore shows it without a new request. RequestInterface posts one page of 60
 * rows, and requestCallback stores the reply in its slot and shows it when its type is still
 * selected. UIListRefresh asks for the next page as the list scrolls. RequestErrorOrFail rolls
 * back currmentPage and isRequestList when a request fails.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玄首作品页面
/// </summary>
public class Activity_ZuopinPage : YXPage
{
    public GameObject listContainer;
    public GameObject zuopinTextItemContainer;
    public GameObject zuopinPicItemContainer;
    public GameObject emptyLabel;

    /// <summary>
    /// Last page requested or loaded for the current slot, counted from 1. A value of 1 makes
    /// RequestInterface start a fresh list.
    /// </summary>
    private int currmentPage;

    /// <summary>
    /// Rows per request. It is also the page size used to rebuild currmentPage from a cache and to
    /// detect the end of the data.
    /// </summary>
    private const int requestRows = 60;
    private const int orderRegularCount = 3;

    /// <summary>
    /// Number of sort orders, which is how far apart the slots of one type lie in requestDatas.
    /// </summary>
    private const int tabSelectCount = 3;

    private ActivityProductionType currmentSelectType;

    private bool isRequestList = false;

    /// <summary>
    /// Keyword of the latest first-page request, reused when later pages are fetched.
    /// </summary>
    private string searchKeyWord;

    /// <summary>
    /// Its selected item data (1, 0 or 2) is both the order sent to the server and the offset
    /// within a type's slots.
    /// </summary>
    private DropdownListControl dropdownListControl;
    private long? activityId;

    /// <summary>
    /// Nine slots, one per type and order. Key is the server's total and stays null until a first
    /// page arrives. Value holds every loaded entry in page order.
    /// </summary>
    private List<KeyValuePair<int?, List<UIListItemDataStruct>>> requestDatas = new List<KeyValuePair<int?, List<UIListItemDataStruct>>>();

    public long? GetActivityId()
    {
        return this.activityId;
    }

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        this.AddTopBarChild("TopBtnBack");

        TopInputSearchMenu searchMenu = this.AddTopBarChild("TopInputSearchUser").GetComponent<TopInputSearchMenu>();
        searchMenu.SetMsg("搜索用户作品");
        searchMenu.OnSearchInput += this.OnSearchInput;

        GameObject tabControlObj = this.AddTopBarChild("XuanshouZuopinTopControl");
        TopTabControlScript tabControlScript = tabControlObj.GetComponent<TopTabControlScript>();

        List<string> dropListText = new List<string>();
        dropListText.Add("浏览次数");
        dropListText.Add("上传日期");
        dropListText.Add("作者");
        List<object> dropListData = new List<object>();
        // Values behind the three sort choices, sent as the order: browse count is 1, upload date
        // is 0 and author is 2.
        dropListData.Add(1);
        dropListData.Add(0);
        dropListData.Add(2);

        this.dropdownListControl = ObletroTool.AddDropdownListControl(tabControlObj, DropdownListSelectChange, new Vector3(340, 440, 0), dropListText, dropListData, null, 72, 1).GetComponent<DropdownListControl>();

        if (data != null && data.ContainsKey("activityId"))
        {
            // The argument must be a boxed long or null, since unboxing to long? accepts no other
            // numeric type.
            this.activityId = (long?)data["activityId"];
        }
        if (data != null && data.ContainsKey("workType"))
        {
            // workType must be a boxed int. It is unboxed first and then cast to the enum.
            this.currmentSelectType = (ActivityProductionType)(int)data["workType"];
        }

        this.InitTabControl(tabControlScript);

        // Creates the nine empty slots that GetDataIndex addresses: three orders for each of the
        // two non-text types, plus three from index 6 for text.
        for (int i = 0; i < 3 + 6; i++)
        {
            this.requestDatas.Add(new KeyValuePair<int?, List<UIListItemDataStruct>>(null, null));
        }

        this.currmentPage = 1;
        // The first request runs 0.2 s later through Invoke, which looks up FirstRequest by name.
        base.Invoke("FirstRequest", 0.2f);
    }

    private void InitTabControl(TopTabControlScript tabScript)
    {
        // The tab index equals the type's value, except for Text, which always maps to tab 2.
        int initSelectTabIndex = (int)this.currmentSelectType;
        if (this.currmentSelectType == ActivityProductionType.Text)
        {
            initSelectTabIndex = 2;
        }
        tabScript.SetTabTouchCallback(this.TabSelect, initSelectTabIndex);
    }

    private void DropdownListSelectChange(GameObject control, int index)
    {
        this.ChangedTypeOrChangedSortRegular();
    }

    /// <summary>
    /// 第一次进入页面的时候获取数据
    /// </summary>
    private void FirstRequest()
    {
        this.RequestInterface();
    }

    private void OnSearchInput(string inputText)
    {
        this.currmentPage = 1;
        this.RequestInterface(inputText);
    }

    /// <summary>
    /// Slot index is the type value times 3 plus the order data for picture and video, and 6 plus
    /// the order data for text. For example, type 1 sorted by browse count (order 1) gives 4, and
    /// text sorted by author gives 8.
    /// </summary>
    private int GetDataIndex(ActivityProductionType zuopinType)
    {
        if (zuopinType == ActivityProductionType.Text)
        {
            return 6 + (int)this.dropdownListControl.GetSelectItemData();
        }
        return (int)zuopinType * tabSelectCount + (int)this.dropdownListControl.GetSelectItemData();
    }

    /// <summary>
    /// Rebuilds the shared list for the selected type and hands it entries from the start along
    /// with the total. It does nothing when the container lacks the list or the WrapC component.
    /// </summary>
    private void ShowFirstPageData(List<UIListItemDataStruct> data, int totalCount)
    {
        Activity_XuanshouZuopin_UIList uiList = this.listContainer.GetComponent<Activity_XuanshouZuopin_UIList>();
        WrapC wrapC = this.listContainer.GetComponent<WrapC>();
        if (uiList == null || wrapC == null)
            return;

        ObletroTool.UIListPageHideLoading(this.gameObject);
        // Set first, because the texture lookup and empty-state text of the items built below read
        // it.
        uiList.SetProductionType(this.currmentSelectType);

        bool removeEmptyObjectv = true;
        if (this.currmentSelectType == ActivityProductionType.Video)
        {
            removeEmptyObjectv = false;
        }

        if (this.currmentSelectType == ActivityProductionType.Text)
        {
            wrapC.itemSize = 184;

            uiList.Init(this, 182, 2);
            uiList.SetPrefab(this.zuopinTextItemContainer, 1, requestRows, removeEmptyObjectv, 20);
        }
        else
        {
            wrapC.itemSize = 359;

            uiList.Init(this, 359, 0);
            uiList.SetPrefab(this.zuopinPicItemContainer, 3, requestRows, removeEmptyObjectv, 20);
        }
        uiList.SetListActionFinished(false);
        uiList.AddData(data, totalCount, true);
    }

    private void ChangedTypeOrChangedSortRegular()
    {
        // A slot that has a Key already holds data, so the page count is rebuilt by rounding up
        // and the cache is shown. For example, 130 entries give 130 / 60 = 2, plus one for the
        // remainder, which is page 3.
        KeyValuePair<int?, List<UIListItemDataStruct>> currmentDatas = this.requestDatas[this.GetDataIndex(this.currmentSelectType)];
        if (currmentDatas.Key.HasValue)
        {
            int dataCount = currmentDatas.Value.Count;
            this.currmentPage = (dataCount / requestRows);
            if (dataCount % requestRows != 0)
            {
                this.currmentPage++;
            }
            this.ShowFirstPageData(currmentDatas.Value, currmentDatas.Key.Value);
        }
        else
        {
            this.currmentPage = 1;
            // An empty slot restarts from page 1 with a new request. No keyword is passed, so any
            // earlier search is dropped.
            this.RequestInterface();
        }
    }

    private ActivityProductionType GetProductionTypeFromTabIndex(int index)
    {
        // Tabs 0 and 1 map directly to type values. Any index from 2 up means Text.
        if (index >= 2)
        {
            return ActivityProductionType.Text;
        }
        return (ActivityProductionType)index;
    }

    /// <summary>
    /// 选择Tab
    /// </summary>
    /// <param name="index"></param>
    private void TabSelect(int index)
    {
        // The tab index is compared with the current type's numeric value.
        if ((int)this.currmentSelectType == index)
        {
            // 点击了同一个按钮，作无改变操作
            return;
        }

        this.currmentSelectType = this.GetProductionTypeFromTabIndex(index);
        this.ChangedTypeOrChangedSortRegular();
    }

    #region 请求数据
    private void RequestInterface(string nameKeyWord = null)
    {
        // Page 1 empties the list, shows the loading overlay and stores the keyword. Later pages
        // are sent the stored keyword by UIListRefresh.
        if (this.currmentPage == 1)// 是否第一页
        {
            ObletroTool.ClearChildren(this.listContainer);
            this.searchKeyWord = nameKeyWord;

            YXFrame.Instanse().ShowLoading("加载中", null, null, true);
        }
        Dictionary<string, object> httpDic = new Dictionary<string, object>();
        httpDic.Add("page", this.currmentPage);
        httpDic.Add("rows", requestRows);
        httpDic.Add("activityId", this.activityId);
        // title is sent only for a non-empty keyword.
        if (nameKeyWord != null && nameKeyWord != string.Empty)
        {
            httpDic.Add("title", nameKeyWord);
        }
        httpDic.Add("type", (int)this.currmentSelectType);
        httpDic.Add("order", (int)this.dropdownListControl.GetSelectItemData());

        // The page is captured here so the callbacks know which page they answer, even if
        // currmentPage moves before the reply. Both failure paths roll back first and then report
        // the message.
        int requestPage = this.currmentPage;
        Http.Post<Activity_XuanshouZuopinListModel>("activity/player/work/list.do", string.Empty, httpDic, result => this.requestCallback(result, requestPage), message => { this.RequestErrorOrFail(requestPage); this.FailCallback(message); }, message => { this.RequestErrorOrFail(requestPage); this.ErrCallback(message); }, false, null, .3f);
    }

    private void RequestErrorOrFail(int requestPage)
    {
        // Frees the list so the next scroll may send a request.
        this.isRequestList = false;
        // 失败的页下次滚动时重新请求
        if (requestPage > 1 && this.currmentPage == requestPage)
        {
            // Example: page 3 fails while still current, so currmentPage drops to 2 and the next
            // UIListRefresh raises it back to 3. Page 1 failures keep the value 1.
            this.currmentPage--;
        }
    }

    private void requestCallback(Activity_XuanshouZuopinListModel result, int responsePage)
    {
        // The loading overlay and request guard are cleared before anything else, so a reply whose
        // result is not 1 or that has no rows still frees the list.
        ObletroTool.UIListPageHideLoading(this.gameObject);
        this.isRequestList = false;
        if (result.result != 1 || result.rows == null)
        {
            return;
        }

        // The slot is chosen by the reply's type with the dropdown's current order. A reply for a
        // tab that is no longer selected still fills its own type's slot.
        int index = this.GetDataIndex((ActivityProductionType)result.type.Value);
        List<UIListItemDataStruct> requestData = new List<UIListItemDataStruct>();
        for (int i = 0; i < result.rows.Count; i++)
        {
            UIListItemDataStruct dataCell = new UIListItemDataStruct();
            // Type 0 entries use their contents as the image, and text entries use their img
            // field. Any other type gets no image.
            if (result.rows[i].type.Value == 0)
            {
                dataCell.img = result.rows[i].contents;
            }
            else if (result.rows[i].type.Value == (int)ActivityProductionType.Text)
            {
                dataCell.img = result.rows[i].img;
            }
            dataCell.data = result.rows[i];
            requestData.Add(dataCell);
        }

        if (responsePage == 1) // 是否第一页
        {
            // Page 1 replaces the slot, and a null total is stored as 0.
            this.requestDatas[index] = new KeyValuePair<int?, List<UIListItemDataStruct>>(result.total == null ? 0 : result.total, requestData);
        }
        else
        {
            // Later pages append to the slot's list, which a page 1 reply must already have
            // created.
            this.requestDatas[index].Value.AddRange(requestData);
        }

        // Only a reply for the selected type reaches the list: page 1 rebuilds it, and later pages
        // are appended together with the total.
        if (this.currmentSelectType == (ActivityProductionType)result.type.Value)
        {
            Activity_XuanshouZuopin_UIList uiList = this.listContainer.GetComponent<Activity_XuanshouZuopin_UIList>();
            uiList.SetListActionFinished(false);
            if (responsePage == 1) // 是否第一页
            {
                this.ShowFirstPageData(requestData, this.requestDatas[index].Key.Value);
            }
            else
            {
                uiList.AddData(requestData, this.requestDatas[index].Key.Value, false);
            }
        }
    }

    public override bool isEnd()
    {
        // The end is reached once the requested pages cover the total; for example, a total of 130
        // and page 3 give 180 >= 130. A total of 0 never counts as the end. The current slot must
        // already have a Key.
        int currmentTotalCount = this.requestDatas[this.GetDataIndex(this.currmentSelectType)].Key.Value;
        bool end = this.currmentPage * requestRows >= currmentTotalCount && currmentTotalCount > 0;
        return end;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        // Only the None state pages forward. Any other state shows the all-loaded indicator.
        if (loadingState == LoadingStateEnum.None)
        {
            //无数据请求情况下才能去继续请求数据
            if (this.isEnd())
            {
                return;
            }
            else if (!this.isRequestList)
            {
                // Set until the reply, or its failure, so scrolling meanwhile sends no second request.
                this.isRequestList = true;
                this.currmentPage++;
                ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.Loading, 20);
                this.RequestInterface(this.searchKeyWord);
            }
        }
        else
        {
            ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll, 20);
        }
    }

    public override void UIListCurrmentLowPosition(Vector3 p)
    {
        // Keeps emptyLabel at the lowest position the list reports.
        this.emptyLabel.transform.localPosition = p;
    }
    #endregion
}
