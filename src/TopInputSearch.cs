/*
 * A search box on the results side. Update hides the hint object while the input is focused and
 * shows it when the input is unfocused and empty. Srarch sends the typed keyword with filters from
 * the search top bar and an optional sort bar. SetSearchCallback must supply a result target and
 * callback first, or Srarch stops after clearing focus. The box is emptied each time it is
 * enabled.
 */
using UnityEngine;

public class TopInputSearch : MonoBehaviour
{

    public UILabel KeyWord; //搜索输入框
    private SearchResult target;
    private Http.HttpRequestSuccCallback<SearchRequestModel> searchCallback;
    public SearchBarShort BarShort;
    
    //以下三个变量用于显示和隐藏牌匾“请输入关键词搜索：”
    public GameObject Msg;
    private UIInput input;
    public UILabel label;

    void Awake()
    {
        // The UIInput sits on KeyWord's parent; Update, Srarch and OnEnable all use it.
        input = KeyWord.parent.GetComponent<UIInput>();
        KeyWord.multiLine = false;
        label.text = "机构/课程/特惠课程";
    }

    void Update()
    {
        if (input.isSelected)
        {
            Msg.SetActive(false);
        }

        else if (!input.isSelected)
        {
            //搜索关键字为空，显示“请输入关键字搜索”，
            //不为空，不过它输入框时，隐藏效果
            if (KeyWord.text == null || KeyWord.text == string.Empty)
            {
                Msg.SetActive(true);
            }
        }

    }

    public void SetEnable()
    {
    }

    public void SetSearchCallback(SearchResult target, Http.HttpRequestSuccCallback<SearchRequestModel> d)
    {
        this.target = target;
        this.searchCallback = d;
    }

    public void Srarch()
    {
        input.RemoveFocus();
        // An empty or null keyword stops the search.
        if (KeyWord.text == string.Empty || KeyWord.text == null)
        {
            return;
        }
        // 机会搜索页没有结果页可搜 (no SetSearchCallback there)
        if (target == null)
        {
            return;
        }
        // The search type and advantage id come from the object named "SearchTopBar2.0(Clone)",
        // found at click time.
        SearchTopBar2 st = GameObject.Find("SearchTopBar2.0(Clone)").GetComponent<SearchTopBar2>();
        // Without a sort bar, the price, form and sort arguments are null. With one, its current
        // values go to both the result target's state and the request.
        if (BarShort == null)
        {

            target.ReSetCurrmentSearchType(st.searchTypeEnum,null, st.AdvantageId, KeyWord.text, null, null, null, null);
            ObletroTool.Search(searchCallback,null, null, null, st.SearchType, st.AdvantageId, null, KeyWord.text, null, null, null);

        }
        else
        {
            target.ReSetCurrmentSearchType(st.searchTypeEnum, null, st.AdvantageId, KeyWord.text, BarShort.PriceValue, BarShort.FormValue, BarShort.ShortValue, null);
            ObletroTool.Search(searchCallback,null, null, null, st.SearchType, st.AdvantageId, null, KeyWord.text, BarShort.PriceValue, BarShort.FormValue, BarShort.ShortValue);
        }


    }

    void OnEnable()
    {
        // OnEnable runs after Awake, so input is already set here.
        input.RemoveFocus();
        ClearValue();
    }

    public void ClearValue()
    {
        KeyWord.text = string.Empty;
        KeyWord.parent.GetComponent<UIInput>().value = string.Empty;
    }
    
}
