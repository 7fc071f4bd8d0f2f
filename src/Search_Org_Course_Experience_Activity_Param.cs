/// <summary>
/// 机构/课程/体验课/活动 列表的搜索状态 (type, city, keyword, paging) shared by the list pages;
/// Search runs it through ObletroTool.Search (search/q.do).
/// </summary>
public class Search_Org_Course_Experience_Activity_Param
{
    public static string searchType = "org";
    /// <summary>
    /// 活动类型 id; for "pact" it is sent as the type after the search type.
    /// </summary>
    public static int activityType;
    public static long? cityId;
    public static string keyWord;
    public static int page = 1;
    public static int searchRows = 50;

    public static Http.HttpRequestSuccCallback<SearchRequestModel> succCallback;
    public static Http.HttpRequestErrorCallback errorCallback;
    public static Http.HttpRequestFailCallback failCallback;

    public static void ResetDefalult()
    {
        searchType = "org";
        activityType = 0;
        cityId = null;
        keyWord = null;
        page = 1;
        searchRows = 50;
        succCallback = null;
        errorCallback = null;
        failCallback = null;
    }

    public static void Search(bool useCache)
    {
        // ObletroTool.Search reads a type other than "org"/"act" as name plus a one-digit
        // subtype, e.g. "pact3" sends t=pact and type=3.
        string type = searchType == "pact" ? searchType + activityType : searchType;
        ObletroTool.Search(succCallback, failCallback, errorCallback, null, type, null, null, keyWord,
            null, null, null, page, searchRows, useCache);
    }
}
