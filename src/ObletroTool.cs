/*
 * Gathers shared static helpers for the app's pages: device location and distance, city lookup,
 * list and search requests, label text, logout, web views, money and age formatting, analytics
 * events and push-message navigation. Most helpers read or write the static fields of
 * UserAccountInformation, so they share login, city and position state. Search calls
 * GetMyPosition(out), which calls GetMyPosition(), which refreshes the stored longitude and
 * latitude from the Android side before the request is built. ExitAccount posts the exit request,
 * and only its success callback clears the session and profile fields and reloads the Index level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//工具类
public class ObletroTool
{
    /// <summary>
    /// Vertical offsets passed as vPos to UIListPageShowLoading, which places the loading item at
    /// that y when it first creates it; use 70 instead of 20 when the page has a bottom bar.
    /// </summary>
    public const int UIlistPageNoBottomLoadingPos = 20; //一般情况下，上拉加载-loading时的控件高度
    public const int UIlistPageHaveBottomLoadingPos = 70; //有底部bottombar情况下，上拉加载-loading时的控件高度
    public const int searchRows = 50;     //搜索请求一页应请求的item数目

    /// <summary>
    /// Default showMaxLength for the label helpers; with showAll false, longer text is cut to this
    /// many characters including the trailing "...".
    /// </summary>
    public const int textShowMaxLength = 14;

    public const string CHANEL = "garrivio";
    public const string UMEN_EVENT_JIHUOSHU = "用户激活";
    public const string UMEN_EVENT_OPENAPPLOGIN = "开启APP登录";
    public const string UMEN_EVENT_LIULANPAGE = "浏览页面";


    //根据经纬度获取两个点之间的直线距离
    public static void GetDistanceFromJWD(double? longitude, double? latitude, out double dis)
    {
        // The distance is computed by the root object from the given point, so that object must
        // exist before this is called.
        dis = UIRootInit.rootInstance.CalcDistance(longitude, latitude);
    }

    //与GetDistanceFromJWD功能相同，返回值为string
    public static string GetStringdistanceFromJWD(double? longitude, double? latitude)
    {
        double dis;
        GetDistanceFromJWD(longitude, latitude, out dis);
        // One decimal then "km", e.g. 3.14159 becomes "3.1km".
        return String.Format("{0:F1}", dis) + "km";
    }

    //获取本机定位的经纬度,并保存在UserAccountInformation中
    public static void GetMyPosition(bool showTip = false)
    {
        if (UIRootInit.rootInstance != null)
        {
            // Any exception here, such as a malformed reply or a failed double.Parse, is
            // swallowed, so the stored longitude and latitude keep their previous values.
            try
            {
                string jwd;
                // The Android reply is expected as "longitude,latitude"; the first part is stored
                // as longitude and the second as latitude.
                UIRootInit.rootInstance.CallAndroidFunction("getMyPos", string.Empty, out jwd);
                // A null reply means no position is available; the tip about GPS is shown only
                // when showTip is true.
                if (jwd == null)
                {
                    if (showTip)
                        YXFrame.Instanse().ShowMsgBox("请确认GPS是否已开启");

                    return;
                }

                string[] str = jwd.Split(',');
                UserAccountInformation.longitude = double.Parse(str[0]);
                UserAccountInformation.latitude = double.Parse(str[1]);
            }
            catch { }
        }
    }


    //获取本机定位的经纬度,并返回
    public static void GetMyPosition(out string jwd)
    {
        // Refreshes the stored position first, without a tip, then reports whatever is stored,
        // which may be an older value if the refresh failed.
        ObletroTool.GetMyPosition();
        if (UserAccountInformation.longitude != null)
        {
            // The output is latitude first, the reverse of the Android reply, e.g. stored
            // longitude 116.4 and latitude 39.9 give "39.9,116.4".
            jwd = UserAccountInformation.latitude + "," + UserAccountInformation.longitude;
        }
        else
        {
            jwd = null;
        }
    }

    //拉取列表(机构或活动)
    public static void Search(Http.HttpRequestSuccCallback<SearchRequestModel> succCallback = null,
        Http.HttpRequestFailCallback failCallback = null,
        Http.HttpRequestErrorCallback errorCallback = null,
            int? age = null,
            string searchType = "org",
            int? subjectId = null,
            int? dis = null,
            string keyWord = null,
            int? price = null,
            int? form = null,
            string order = null,
            int page = 1,
            int rows = 50,
            bool useCache = true, YXPage yxPage = null)
    {
        // The blocking loading indicator appears only for the first page; later pages rely on the
        // list's own bottom loading item.
        if (page == 1)
        {
            YXFrame.Instanse().ShowLoading("加载中", null, null, false);
        }

        Dictionary<string, object> p = new Dictionary<string, object>();

        long? cityid = null;
        long? c = UserAccountInformation.cityId;

        // Without a city id the search is not sent; the indicator just shown is hidden and an
        // error box is shown instead.
        if (c == null)
        {
            YXFrame.Instanse().HideLoading();
            YXFrame.Instanse().ShowMsgBox("城市参数错误");
            return;
        }

        cityid = UserAccountInformation.cityId;

        p.Add("city", cityid);
        if (age != null)
        {
            // For age, subjectId, price, form and dis, null or -1 both mean no filter, and the key
            // is left out of the request.
            if (age != -1)
                p.Add("age", age);
        }
        string jwd = null;
        GetMyPosition(out jwd);
        // The "pt" key is sent only when a stored longitude exists.
        if (jwd != null) p.Add("pt", jwd);
        // Other search types carry a one-digit subtype as their last character, e.g. "org2" sends
        // t="org" and type=2.
        if (searchType == "org" || searchType == "act")
        {
            p.Add("t", searchType);
        }
        else
        {
            p.Add("t", searchType.Substring(0, searchType.Length - 1));
            p.Add("type", int.Parse((searchType[searchType.Length - 1] + string.Empty)));
        }
        if (subjectId != null)
        {
            if (subjectId != -1)
                p.Add("prof", subjectId);

        }
        // An empty keyword or the catch-all sub-specialty label sends no "kw" key.
        if (keyWord != null && keyWord.Length > 0 && keyWord != "全部子专业")
        {
            p.Add("kw", keyWord);
        }
        if (price != null)
        {
            if (price != -1)
                p.Add("priceInt", price);

        }
        if (form != null)
        {
            if (form != -1)
                p.Add("form", form);
        }
        if (order != null)
        {
            p.Add("order", order);
        }

        if (dis != null)
        {
            if (dis != -1)
                p.Add("d", dis);
        }
        p.Add("page", page);
        p.Add("rows", rows);
        // The page and rows values go to the server unchanged, and yxPage is passed through to
        // Http.Post.
        Http.Post<SearchRequestModel>(string.Empty, "search/q.do", p, succCallback, failCallback, errorCallback, useCache, null, 0f, yxPage);
    }

    //清空对象的Children对象
    public static void ClearChildren(GameObject parentObj)
    {
        try
        {
            // The count is read once and every child is destroyed; because Unity destroys objects
            // at the end of the frame, DetachChildren unparents them so the parent's childCount is
            // 0 right away.
            int n = parentObj.transform.childCount;
            for (int i = 0; i < n; i++)
            {
                GameObject child = parentObj.transform.GetChild(i).gameObject;
                GameObject.DestroyObject(child);
            }
            parentObj.transform.DetachChildren();
        }
        catch (MissingReferenceException m)
        {
            Debug.LogWarning(m.Message);
        }
    }

    //根据城市名字，获取相应城市code
    public static long? GetCityId(string cityName)
    {

        // Returns null when the city list has not been loaded yet or no name is given.
        if (UserAccountInformation.cityList == null || cityName == null)
        {
            return null;
        }
        // Tries the exact name, then the name with the city suffix, then with the district suffix,
        // e.g. a name without its suffix still finds the entry stored with it.
        if (UserAccountInformation.cityList.ContainsKey(cityName))
        {

            return UserAccountInformation.cityList[cityName];
        }

        else if (UserAccountInformation.cityList.ContainsKey(cityName + "市"))
        {

            return UserAccountInformation.cityList[cityName + "市"];
        }
        else if (UserAccountInformation.cityList.ContainsKey(cityName + "区"))
        {

            return UserAccountInformation.cityList[cityName + "区"];
        }
        else
        {
            return null;
        }
    }

    //初始化地图相关信息, 使得可以通过名字和纬度获取相应信息
    public static void InitMapScript(GameObject obj, string jwd, string name)
    {
        if (obj != null)
        {
            // Does nothing when the object or its OpenMap component is missing.
            OpenMap om = obj.GetComponent<OpenMap>();
            if (om)
            {
                om.SetData(jwd, name);
            }
        }
    }

    //当程序启动是，调用安卓移动位置接口，获取城市名
    public static void GetCityNameFormAndroid()
    {
        if (UIRootInit.rootInstance != null)
        {
            string s;
            // The reply is stored as is, including null when Android returns nothing.
            UIRootInit.rootInstance.CallAndroidFunction("GetCityName", string.Empty, out s);
            UserAccountInformation.currentCityName = s;
        }
    }

    //解析后台发送的城市名和城市代码, 并保存在本地
    public static void ParseCityCode(List<Serachcity> listCity)
    {
        // Each call replaces the whole lookup table rather than merging into it.
        UserAccountInformation.cityList = new Dictionary<string, long>();
        foreach (Serachcity item in listCity)
        {
            // When the server sends the same name twice, the first id is kept.
            if (!UserAccountInformation.cityList.ContainsKey(item.name))
            {
                UserAccountInformation.cityList.Add(item.name, item.id);

            }
        }

        // Six fixed names with fixed ids are added after the server entries, with Add rather than
        // the duplicate check used above.
        UserAccountInformation.cityList.Add("北京市", 5);
        UserAccountInformation.cityList.Add("天津市", 6);
        UserAccountInformation.cityList.Add("上海市", 13);
        UserAccountInformation.cityList.Add("重庆市", 26);
        UserAccountInformation.cityList.Add("澳门市", 37);
        UserAccountInformation.cityList.Add("香港市", 36);



        // The table is saved under the "cityList" key of NativeStorage.
        NativeStorage.PutObject("cityList", UserAccountInformation.cityList);
    }

    //接口用于请求活动列表（1，2手风琴型 3图片循环）
    public static void RequestActivityList(long activityType, int page, int rows, Http.HttpRequestSuccCallback<ActivityListModel> succCallback, bool useCache = true, Http.HttpRequestFailCallback failCallback = null, Http.HttpRequestErrorCallback errorCallback = null)
    {
        Dictionary<string, object> p = new Dictionary<string, object>();
        // activityType picks the list kind, per the method's comment: 1 and 2 for accordion lists,
        // 3 for the image carousel.
        p.Add("type", activityType);
        p.Add("page", page);
        p.Add("rows", rows);
        Http.Post<ActivityListModel>(string.Empty, "activity/listApp.do", p, succCallback, failCallback, errorCallback, useCache);
    }

    //与活动相关的接口，用于请求评论
    public static void RequestActivityPinlun(long? activityId, int page, int rows, Http.HttpRequestSuccCallback<ActivityPinlunModel> succCallback, bool useCache = true, Http.HttpRequestFailCallback failCallback = null, Http.HttpRequestErrorCallback errorCallback = null)
    {
        // A null activity id sends nothing and invokes no callback.
        if (activityId == null)
        {
            return;
        }

        if (page == 1)
        {
            // Only the first page shows the loading indicator.
            YXFrame.Instanse().ShowLoading("加载中", null, null, true);
        }

        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("activityId", activityId);
        p.Add("page", page);
        p.Add("rows", rows);

        Http.Post<ActivityPinlunModel>(string.Empty, "comment/activity.do", p, succCallback, failCallback, errorCallback, useCache);
    }

    //设置对象的文字
    public static UILabel SetChildLabelText(GameObject parentPrefab, string childLabelName, string labelText, Boolean showAll = true, int showMaxLength = textShowMaxLength)
    {
        if (labelText == null || parentPrefab == null)
        {
            return null;
        }

        // Looks only for a child with this name under the parent; a missing child or null text
        // returns null without touching any label.
        Transform trans = parentPrefab.transform.FindChild(childLabelName);
        if (trans == null)
        {
            return null;
        }

        // With showAll false and showMaxLength 14, a 20-character text becomes its first 11
        // characters plus "...", 14 in all.
        if (!showAll && labelText.Length > showMaxLength)
        {
            labelText = labelText.Substring(0, showMaxLength - 3) + "...";
        }
        // With showAll false, a limit of 0 sets the label to empty text.
        if (!showAll && showMaxLength == 0)
        {
            labelText = string.Empty;
        }
        // The returned label is the one just written, so callers can adjust it further.
        UILabel label = trans.GetComponent<UILabel>();

        label.text = string.Empty;
        label.text = labelText;
        return label;
    }

    //设置文字对象的文字
    public static void SetLabelText(UILabel label, string labelText, Boolean showAll = true, int showMaxLength = textShowMaxLength)
    {
        if (label == null || labelText == null)
        {
            return;
        }

        // Same truncation rule as SetChildLabelText.
        if (!showAll && labelText.Length > showMaxLength)
        {
            labelText = labelText.Substring(0, showMaxLength - 3) + "...";
        }
        if (!showAll && showMaxLength == 0)
        {
            labelText = string.Empty;
        }
        label.text = string.Empty;

        label.text = labelText;
    }

    //得到勇士的等级
    public static long GetLv(int Hours)
    {

        // Returns the largest n with 1+2+…+n not above Hours: for 6, subtracting 0,1,2,3 reaches
        // 0, so 3; for 7 the sum goes negative at 4, so 3. Zero or negative input gives 0.
        int lv = 0;
        int Sum = Hours;
        for (int i = 0; i <= Hours; i++)
        {
            Sum -= i;
            if (Sum < 0)
            {
                lv = i - 1;
                break;
            }
            else if (Sum == 0)
            {
                lv = i;
                break;
            }
        }
        return lv;
    }

    //切换账户
    public static void ExitAccount()
    {
        // Local login data is cleared before the request, so it stays cleared even if the exit
        // request fails.
        NativeStorage.DeleteKey("password");
        NativeStorage.Put("isLogin", "false");
        Dictionary<string, object> p = new Dictionary<string, object>();
        // No failure or error callback is given, so in-memory account fields are reset only in
        // ExitSuccCallback.
        Http.Post<ResultModel>(string.Empty, "personAccount/exit.do", p, ExitSuccCallback, null, null, false);
    }

    //切换账户，成功后的回调，显示登录界面，并清空之前账户的相关信息
    public static void ExitSuccCallback(ResultModel result)
    {
        // Session, profile fields and stored password are cleared before the message is shown and
        // the Index level is loaded.
        Http._session = null;
        UnityEngine.GameObject.Find("Camera").GetComponent<Share>().ExitLogin();
        UserAccountInformation.isLogin = false;
        UserAccountInformation.id = 0;
        // Assigning null through the faceImg setter also drops the cached faceTexture.
        UserAccountInformation.faceImg = null;
        UserAccountInformation.name = null;
        UserAccountInformation.sex = null;
        UserAccountInformation.contact = null;
        UserAccountInformation.address = null;
        UserAccountInformation.speciality = null;
        UserAccountInformation.yiAge = null;
        UserAccountInformation.height = null;
        UserAccountInformation.weight = null;
        UserAccountInformation.birth = null;
        UserAccountInformation.loginType = null;
        NativeStorage.DeleteKey("password");
        YXFrame.Instanse().ShowMsgBox("您已成功退出登录!");
        UnityEngine.Application.LoadLevel("Index");
    }

    //加载一个网页页面在unity里， 使得可以查看该网页
    public static void OpenWeb(GameObject page, string url, int top = 0, int left = 0, int bottom = 0, int right = 0)
    {
        // Pages without YXPageInfo are ignored; a WebviewContainer is added on first use and
        // reused afterwards.
        YXPageInfo pageInfo = page.GetComponent<YXPageInfo>();
        if (pageInfo == null) return;

        WebviewContainer wc = page.GetComponent<WebviewContainer>();
        if (wc == null)
        {
            wc = page.AddComponent<WebviewContainer>();
        }
        // Converts layout units to screen pixels, e.g. a 1080-wide screen over a standard width of
        // 720 gives 1.5.
        float scale = (float)Screen.width / FrameConst.standardWidth;
        string hstr = null;
        UIRootInit.rootInstance.CallAndroidFunction("getStatusBarHeight", string.Empty, out hstr);
        // Without a status bar height from Android, nothing is opened.
        if (hstr == null) return;
        int statusBarHeight = int.Parse(hstr);
        // Top is the status bar height plus the scaled topbar and top offsets; bottom is scaled,
        // while left and right are passed unscaled.
        wc.OpenUrl(url, statusBarHeight + (int)((pageInfo.topbarHeight + top) * scale), left, (int)(bottom * scale), right);
    }

    //显示登陆界面，并增加参数，如果用户成功登陆会跳转到相应页面
    public static void ShowLoginpage(Dictionary<string, object> toLoginParam = null)
    {
        YXFrame.Instanse().ToPage("Login/LoginPage", toLoginParam);
    }

    //获取相应时间的年龄
    public static int GetAge(long birthMillSecond)
    {
        // Whole years between the birth time and today, minus one when today's month and day come
        // before the birthday's.
        DateTime date = TimeUtil.GetDateTime(birthMillSecond);
        DateTime today = System.DateTime.Today;
        int age = today.Year - date.Year;
        if (today.Month < date.Month || (today.Month == date.Month && today.Day < date.Day))
        {
            age--;
        }
        return age;
    }

    //得到优惠信息
    public static string GetPriceYouhuiDescription(int discountType, float discount)
    {
        // Maps the integer discount type to text; the discount value is printed as given.
        YouHuiEnum discountTypeEnum = (YouHuiEnum)discountType;

        switch (discountTypeEnum)
        {
            case YouHuiEnum.JianJia:
                return "减价" + discount + "元";

            case YouHuiEnum.XianJia:
                return "现价只要" + discount + "元";

            case YouHuiEnum.DaZhe:
                return "打" + discount + "折";
        }

        // Any other discount type gives null.
        return null;
    }

    //展示一个大图界面，准备从网络上拉取图片
    public static ShowBigPicturePrefab ShowBigPicture()
    {
        // Adds the big picture prefab as a child of the frame and returns its component, ready for
        // the caller to load an image into it.
        GameObject itemPre = NGUITools.AddChild(YXFrame.Instanse().gameObject, ResourcesManager.GetPagePrefab("ShowBigPicturePrefab"));
        return itemPre.GetComponent<ShowBigPicturePrefab>();
    }

    //检查是否时间已经禁用
    public static bool TimeIsFinished(long finishDateTime)
    {
        DateTime date = DateTime.Now; ;

        // Compares the current time, converted by TimeUtil, with the finish time; true when now is
        // at or past it.
        if (TimeUtil.GetTimeStamp(date) >= finishDateTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //在UIList终底加载数据提示信息
    public static void UIListPageShowLoading(GameObject page, LoadingStateEnum loadingState, int vPos = UIlistPageNoBottomLoadingPos)
    {
        // Reuses the page's UIListPageShowLoading component, or adds one on first use.
        UIListPageShowLoading loadingComp = page.gameObject.GetComponent<UIListPageShowLoading>();
        if (loadingComp == null)
        {
            loadingComp = page.gameObject.AddComponent<UIListPageShowLoading>();

        }

        loadingComp.ShowLoading(loadingState, vPos);
    }

    //在UIList终底加载数据提示信息 消失
    public static void UIListPageHideLoading(GameObject page)
    {
        UIListPageShowLoading loadingComp = page.gameObject.GetComponent<UIListPageShowLoading>();
        if (loadingComp != null)
        {
            loadingComp.HiddenLoading();
        }

        // Also hides the frame's blocking loading indicator, such as the one Search shows for page
        // 1.
        YXFrame.Instanse().HideLoading();
    }

    //将城市Id和城市名字存储在本地
    public static void SaveCityIdToLocale()
    {
        // Saves only when both the city id and the current city name are set; otherwise nothing is
        // written.
        if (UserAccountInformation.cityId != null && UserAccountInformation.currentCityName != null)
        {

            NativeStorage.PutObject("cityId", UserAccountInformation.cityId);
            NativeStorage.PutObject("cityName", UserAccountInformation.currentCityName);
        }
    }

    //增加下拉列表控件，参数为下拉列表的父对象， 指定显示在哪个位置
    //		arrowPos:页面指针位置
    public static GameObject AddDropdownListControl(GameObject pageTopbar,
        DropdownListControl.SelectedCallbackDelegate selectCallback,
        Vector3 arrowPos,
        List<string> listItems,
        List<object> itemDatas = null,
        DropdownListControl.ClickArrowCallbackDelegate clickArrowCallback = null,
        int itemDistanceFromSelectText = 50,
        int defaultSelectIndex = 0)
    {

        // Returns null for a null parent, an empty item list or a negative offset or index.
        if (pageTopbar == null || listItems == null || listItems.Count == 0 || itemDistanceFromSelectText < 0 || defaultSelectIndex < 0)
        {
            return null;
        }

        // When data items are supplied there must be exactly one per text item.
        if (itemDatas != null && itemDatas.Count != listItems.Count)
        {
            return null;
        }

        GameObject rcPrefab = UnityEngine.Resources.Load<GameObject>("PagePrefabs/DropdownListControl");
        if (rcPrefab == null)
        {
            return null;
        }

        GameObject dropList = NGUITools.AddChild(pageTopbar, rcPrefab);
        // The control is placed at a fixed y of -640 under the top bar before its items are added.
        dropList.transform.localPosition = new Vector3(0, -640, 0);
        dropList.GetComponent<DropdownListControl>().AddItems(selectCallback, arrowPos, listItems, itemDatas, clickArrowCallback, itemDistanceFromSelectText, defaultSelectIndex);
        return dropList;
    }

    //根据交易类型获取相应枚举的中文字符串
    public static string GetStringJiaoyiType(QianbaoJiaoyiTypeEnum type)
    {
        // Unknown transaction types give null.
        switch (type)
        {
            case QianbaoJiaoyiTypeEnum.QianbaoPay:
                return "钱包支付";
            case QianbaoJiaoyiTypeEnum.QianbaoTuikuan:
                return "钱包退款";
            case QianbaoJiaoyiTypeEnum.Chongzhi:
                return "充值";
            case QianbaoJiaoyiTypeEnum.Tixian:
                return "提现";
            case QianbaoJiaoyiTypeEnum.ZhifuPintaiZhifu:
                return "支付平台支付";
            case QianbaoJiaoyiTypeEnum.ZhifuPintaiTuikuan:
                return "支付平台退款";
        }
        return null;
    }

    /// <summary>
    /// 返回金额的字符串，带逗号
    /// </summary>
    public static string GetMoneyString(double money)
    {
        // Always two decimals; the while loop below then inserts a comma before each group of
        // three integer digits.
        string str = string.Format("{0:F2}", money);

        int sd = str.Length;

        int priceBianHui = 0;
        int index = str.Length - 6 - 4 * priceBianHui;
        // For 1234567.89, "1234567.89" gets a comma at 4, then at 1, giving "1,234,567.89"; the
        // loop stops when the character before the index is not a digit, so "-123.45" is left
        // alone.
        while (index - 1 >= 0 && char.IsDigit(str[index - 1]))
        {
            str = str.Insert(index, ",");
            index = str.Length - 6 - 4 * (++priceBianHui);
        }

        return str;
    }

    /// <summary>
    /// 设置faceObject的图片
    /// </summary>
    /// <param name="faceObject"></param>
    public static void SetPlayerFaceTexture(GameObject faceObject)
    {
        // Only applies a texture that has already been downloaded; otherwise the picture is set
        // later by UpdateCurrmentPagesFaceTexture when the download finishes.
        if (faceObject == null || UserAccountInformation.faceImg == null)
        {
            return;
        }

        UITexture uiTexture = faceObject.GetComponent<UITexture>();
        if (uiTexture == null) { return; }

        if (UserAccountInformation.faceTexture != null)
        {
            uiTexture.mainTexture = UserAccountInformation.faceTexture;
        }
    }



    /// <summary>
    /// Starts the analytics session tagged with the CHANEL value; TalkingdataStop ends it.
    /// </summary>
    public static void UMenStart()
    {
          TalkingDataPlugin.SessionStarted("YOUR_TALKINGDATA_APP_ID",CHANEL);
    }

    public static void TalkingdataStop()
    {
        TalkingDataPlugin.SessionStoped();
    }

    /// <summary>
    /// 激活数事件
    /// </summary>
    public static void UmenEvent_JihuoShu()
    {
        TalkingDataPlugin.TrackEvent(UMEN_EVENT_JIHUOSHU);
    }

    /// <summary>
    /// 开启APP数事件
    /// </summary>
    public static void UmenEvent_OpenAppLogin()
    {
        TalkingDataPlugin.TrackEvent(UMEN_EVENT_OPENAPPLOGIN);
    }

    /// <summary>
    /// 打开页面数目
    /// </summary>
    /// <param name="id">页面id，如机构id, 活动id</param>
    /// <param name="name">页面标题</param>
    /// <param name="pageType">页面类型，如机构，活动</param>
    public static void UmenEvent_liulanPage(long id, string name, Umen_LiulanPage_PageType pageType)
    {
        // All event attributes are sent as strings, including the page type as its integer value
        // and the current user id.
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("attributeId", id.ToString());
        d.Add("name", name);
        d.Add("type", ((int)pageType).ToString());
        d.Add("personId", UserAccountInformation.id.ToString());
        TalkingDataPlugin.TrackEventWithParameters(UMEN_EVENT_LIULANPAGE, string.Empty, d);
    }

    /// <summary>
    /// 打开页面结束或开始
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="pageType"></param>
    /// <param name="isStart"></param>
    public static void UmenEvent_liulanPageTime(long id, string name, Umen_LiulanPage_PageType pageType, bool isStart)
    {
        // Types other than the three checked below are labelled as organisation.
        string type = "机构";
        if (pageType == Umen_LiulanPage_PageType.KECHEN)
        {
            type = "课程";
        }
        else if (pageType == Umen_LiulanPage_PageType.TEHUIKECHEN)
        {
            type = "特惠课程";
        }
        else if (pageType == Umen_LiulanPage_PageType.HUODONG)
        {
            type = "活动";
        }

        // A start and an end call with the same arguments build the same page name, so they pair
        // up as one page view.
        string pageName = type + "：id=" + id + " name= " + name;

        if (isStart)
        {
            TalkingDataPlugin.TrackPageBegin(pageName);
        }
        else
        {
            TalkingDataPlugin.TrackPageEnd(pageName);
        }
    }

    public static void UpdateCurrmentPagesFaceTexture()
    {
        // Walks only the frame's direct children, and for each one with a page root, body and
        // YXPage passes the current face texture, even when it is null.
        YXFrame frame = YXFrame.Instanse();

        for (int i = 0; i < frame.gameObject.transform.childCount; i++)
        {
            Transform trans = frame.gameObject.transform.GetChild(i);
            YXPageRoot pageRoot = trans.gameObject.GetComponent<YXPageRoot>();
            if (pageRoot == null) continue;

            YXBody yxbody = pageRoot.GetYXBodyScript();
            if (yxbody == null) { continue; }

            YXPage yxpage = yxbody.page.GetComponent<YXPage>();
            if (yxpage == null) continue;

            // A failing page is skipped so the remaining pages are still updated.
            try
            {
                yxpage.UpdatePlayerFaceTexture(UserAccountInformation.faceTexture);
            }
            catch
            { }
        }
    }

    public static void AndroidPlatformStartPushMessage()
    {
        // Semicolon-separated parameter string: user id, then the push endpoint URL on the current
        // host, then 7200.
        string param = UserAccountInformation.id.ToString() + ";" + Http.Instance().host + "/messagePush/messagepush.do;7200";
        UIRootInit.rootInstance.CallAndroidFunction("OnNotificationStart", param);
    }

    public static void ReadPushmessage(string strType_relationId_messageId)
    {
        // Expects "type,relationId,messageId"; any other number of parts is ignored.
        Debug.Log("param:" + strType_relationId_messageId);
        char[] div = { ',' };
        string[] p = strType_relationId_messageId.Split(div);
        if (p.Length != 3) return;
        MessageSubType type = (MessageSubType)((int)long.Parse(p[0]));

        long relationId;
        // An unparseable relation id becomes 0, whereas the type and message id are parsed with
        // Parse.
        long.TryParse(p[1], out relationId);

        long messageId = long.Parse(p[2]);

        // The message is marked read before any page is opened.
        MessageController.Instance().ReadMesage(messageId);
        Dictionary<string, object> param = null;
        string page = null;

        switch (type)
        {
            case MessageSubType.activity:
                param = new Dictionary<string, object>();
                param.Add("id", relationId);
                page = "ActivityDetail/ActivityDetail2";
                break;
            case MessageSubType.course:
                param = new Dictionary<string, object>();
                param.Add("id", relationId);
                page = "TehuiKechenXiangqin_Page";
                break;
            // Order messages open the message center flagged as coming from a push.
            case MessageSubType.order:
                param = new Dictionary<string, object>();
                param.Add("isPush", true);
                page = "MessageCenter/messageCenter";
                break;
            // Recharge and withdrawal refunds only mark the message read and open no page.
            case MessageSubType.recharge://充值退款
            case MessageSubType.Withdraw://提现退款
                break;
        }
        if (page != null)
            YXFrame.Instanse().ToPage(page, param);
    }

    /// <summary>
    /// Same parsing and routing as ReadPushmessage, except that order messages open the consume
    /// details page with the relation id.
    /// </summary>
    public static void AppReadPushmessage(string strType_relationId_messageId)
    {
        Debug.Log("param:" + strType_relationId_messageId);
        char[] div = { ',' };
        string[] p = strType_relationId_messageId.Split(div);
        if (p.Length != 3) return;
        MessageSubType type = (MessageSubType)((int)long.Parse(p[0]));

        long relationId;
        long.TryParse(p[1], out relationId);

        long messageId = long.Parse(p[2]);

        MessageController.Instance().ReadMesage(messageId);
        Dictionary<string, object> param = null;
        string page = null;
        switch (type)
        {
            case MessageSubType.activity:
                param = new Dictionary<string, object>();
                param.Add("id", relationId);
                page = "ActivityDetail/ActivityDetail2";
                break;
            case MessageSubType.course:
                param = new Dictionary<string, object>();
                param.Add("id", relationId);
                page = "TehuiKechenXiangqin_Page";
                break;
            // Here the relation id is passed as the consume id.
            case MessageSubType.order:
                param = new Dictionary<string, object>();
                param.Add("consumeId", relationId);
                page = "Mine/ConsumeDetails";
                break;
            case MessageSubType.recharge://充值退款
            case MessageSubType.Withdraw://提现退款
                break;
        }
        if (page != null)
            YXFrame.Instanse().ToPage(page, param);
    }

}
