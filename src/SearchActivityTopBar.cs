using UnityEngine;

/// <summary>
/// 活动搜索栏 on the activity list: searching runs the list's search again from page 1 with the
/// typed keyword (an empty box searches all).
/// </summary>
public class SearchActivityTopBar : MonoBehaviour
{
    public UIInput input;
    public GameObject searchBtn;

    void Start()
    {
        if (searchBtn != null)
        {
            UIEventListener.Get(searchBtn).onClick = SearchClick;
        }
    }

    void SearchClick(GameObject go)
    {
        Search();
    }

    /// <summary>
    /// Also the UIInput's submit handler.
    /// </summary>
    public void Search()
    {
        input.RemoveFocus();
        Search_Org_Course_Experience_Activity_Param.keyWord = input.value;
        Search_Org_Course_Experience_Activity_Param.page = 1;
        Search_Org_Course_Experience_Activity_Param.Search(false);
    }
}
