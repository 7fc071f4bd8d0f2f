using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 搜索类型栏 (top-bar prefab "SearchTopBar2.0") of the search result page: 机构 / 课程 / 特惠课程 buttons.
/// Select marks a button and sets the search type that TopInputSearch reads (searchTypeEnum and
/// the request type SearchType "org" / "cou0" / "cou1", AdvantageId the subject filter, null = all);
/// a tap on another button resets the result page to that type and runs the search again.
/// </summary>
public class SearchTopBar2 : MonoBehaviour
{
    public enum MenuInfo
    {
        Org = 0,
        Course = 1,
        Activity = 2,
    }

    /// <summary>
    /// The buttons in MenuInfo order; each one's first child is its selected marker.
    /// </summary>
    public List<GameObject> menuButtons;

    public SearchTypeEnum searchTypeEnum = SearchTypeEnum.org;
    public int? AdvantageId;
    public string SearchType = "org";

    private MenuInfo currentMenu = MenuInfo.Org;
    private SearchResult target;
    private Http.HttpRequestSuccCallback<SearchRequestModel> searchCallback;

    void Start()
    {
        if (menuButtons == null)
            return;

        for (int i = 0; i < menuButtons.Count; i++)
        {
            UIEventListener.Get(menuButtons[i]).onClick = MenuClick;
        }
    }

    public void SetSearchCallback(SearchResult target, Http.HttpRequestSuccCallback<SearchRequestModel> d)
    {
        this.target = target;
        this.searchCallback = d;
    }

    public void Select(MenuInfo menu)
    {
        currentMenu = menu;
        switch (menu)
        {
            case MenuInfo.Org:
                searchTypeEnum = SearchTypeEnum.org;
                SearchType = "org";
                break;
            case MenuInfo.Course:
                searchTypeEnum = SearchTypeEnum.kechen;
                SearchType = "cou0";
                break;
            default:
                // 第三个按钮是首页第三个入口的特惠课程 (SearchResult selects it for every type after 课程).
                searchTypeEnum = SearchTypeEnum.tehuikechen;
                SearchType = "cou1";
                break;
        }

        if (menuButtons == null)
            return;

        for (int i = 0; i < menuButtons.Count; i++)
        {
            if (menuButtons[i].transform.childCount > 0)
            {
                menuButtons[i].transform.GetChild(0).gameObject.SetActive(i == (int)menu);
            }
        }
    }

    void MenuClick(GameObject go)
    {
        MenuInfo menu = (MenuInfo)menuButtons.IndexOf(go);
        if (menu == currentMenu)
            return;

        Select(menu);
        if (target != null)
        {
            target.ReSetCurrmentSearchType(searchTypeEnum, null, AdvantageId, null, null, null, null);
            ObletroTool.Search(searchCallback, null, null, null, SearchType, AdvantageId);
        }
    }
}
