/*
 * Dropdown built from code. AddItems creates one stacked row per text, highlights the initial
 * selection and starts hidden. Tapping the selected label toggles the list, and pressing the
 * control's own collider hides it. Pressing a row updates the label, restyles the rows, hides the
 * list after 0.2 s and reports a changed index. All of these handlers share selectIndex and
 * listItems, and mlistIemData, when given, maps the same indices to caller data.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropdownListControl : MonoBehaviour
{

    public GameObject itemPrefab;
    public GameObject listItemContainer;
    public UILabel selectedText;
    public GameObject dropdownArrow;
    int selectIndex = 0;
    private List<GameObject> listItems = new List<GameObject>();
    public delegate void SelectedCallbackDelegate(GameObject control, int index);
    private SelectedCallbackDelegate selectCallback;
    public delegate void ClickArrowCallbackDelegate(GameObject control);
    private ClickArrowCallbackDelegate clickArrorCallback;

    /// <summary>
    /// Default row colours. SetColor replaces them, and the new colours take effect the next time
    /// rows are styled.
    /// </summary>
    private Color32 mSelectbgColor = new Color32(79, 208, 188, 255);
    private Color32 mUnSelectbgColor = new Color32(231,231,231,255);
    private Color32 mSelectTextColor = new Color32(255, 255, 255,255);
    private Color32 mUnSelectedTextColor = new Color32(102, 102, 102,255);


    List<object> mlistIemData = null;


    void Start()
    {
        // The selected label acts as the toggle. Presses on this object's collider close the list,
        // and that collider is enabled only while the list is open.
        UIEventListener.Get(selectedText.gameObject).onClick = onPressArrow;
        UIEventListener.Get(gameObject).onPress = OnPressBg;

    }

    /// <summary>
    /// Each null argument keeps the current colour, so a caller can change a single colour.
    /// </summary>
    public void SetColor(Color32? selectbgColor = null, Color32? unSelectbgColor = null, Color32? selectTextColor = null, Color32? unSelectedTextColor = null)
    {
        if (selectbgColor != null)
        {
            mSelectbgColor = (Color32)selectbgColor;
        }

        if (unSelectbgColor != null)
        {
            mUnSelectbgColor = (Color32)unSelectbgColor;
        }

        if (selectTextColor != null)
        {
            mSelectTextColor = (Color32)selectTextColor;
        }

        if (unSelectedTextColor != null)
        {
            mUnSelectedTextColor = (Color32)unSelectedTextColor;
        }
    }



    /// <summary>
    /// 通过代码的方式初始化列表项
    /// </summary>
    /// <param name="selectCallback">选择之后的回调</param>
    /// <param name="arrowPos">下拉箭头的位置</param>
    /// <param name="itemTexts">item上的text是否显示文本信息</param>
    /// <param name="itemDatas">如果给了这个参数就返回对应item的data而不是index信息，否则返回的是索引
    /// 如果要传itemdata，这里必须和itemTexts保持对应的index</param>
    /// <param name="itemDistanceFromSelectText">列表栏和选择栏的距离</param>
    /// <param name="selectIndex">初始的时候选择栏应该选中的index</param>
    public void AddItems(SelectedCallbackDelegate selectCallback, Vector3 arrowPos, List<string> itemTexts, List<object> itemDatas = null, ClickArrowCallbackDelegate clickArrow = null, int itemDistanceFromSelectText = 50, int selectIndex = 0)
    {

        // A null or empty text list returns before any state changes, keeping earlier callbacks
        // and rows.
        if (itemTexts == null || itemTexts.Count == 0)
        {
            return;
        }

        mlistIemData = itemDatas;
        this.selectCallback = selectCallback;
        this.clickArrorCallback = clickArrow;
        dropdownArrow.transform.localPosition = arrowPos;

        Vector3 itemContainerPos = listItemContainer.transform.localPosition;
        itemContainerPos.y = -itemDistanceFromSelectText;
        listItemContainer.transform.localPosition = itemContainerPos;

        for (int i = 0; i < itemTexts.Count; i++)
        {
            // Rows are spaced one unit less than the prefab height, so neighbours overlap by one.
            // For example, a 41-high prefab puts row 2 at y = -80.
            int height = itemPrefab.GetComponent<UIWidget>().height - 1;
            GameObject item = NGUITools.AddChild(listItemContainer, itemPrefab);

            float posy = height * (-i);
            item.transform.localPosition = new Vector3(0, posy, 0);
            item.GetComponentInChildren<UILabel>().text = itemTexts[i];
            UIEventListener.Get(item).onPress = OnPressItem;
            // If selectIndex is outside the texts, no row is highlighted and the label is
            // unchanged, but the index is still stored.
            if (i == selectIndex)
            {
                setItemStyle(item, true);
                selectedText.text = itemTexts[i];
            }
            else
            {
                setItemStyle(item, false);
            }

            listItems.Add(item);
        }
        this.selectIndex = selectIndex;

        HiddenListitems();
    }

    public void HiddenListitems()
    {
        try
        {
            // Any exception here, such as one from a missing collider, is swallowed, so callers
            // like the delayed Invoke never fail.
            listItemContainer.SetActive(false);
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        catch
        {

        }
   
    }

    public int GetSelectIndex()
    {
        return selectIndex;
    }

    public object GetSelectItemData()
    {
        if (mlistIemData == null)
            return null;
        // Returns the caller data at the selected index. itemDatas must be at least as long as the
        // texts.
        return mlistIemData[selectIndex];
    }


    void setItemStyle(GameObject item, bool isPress)
    {
        UILabel label = item.GetComponentInChildren<UILabel>();
        // Styles the first label and the first sprite found in the row, including on the row
        // object itself.
        UISprite sprite = item.GetComponentInChildren<UISprite>();
        if (isPress)
        {
            label.color = mSelectTextColor;
            sprite.color = mSelectbgColor;
        }
        else
        {
            label.color = mUnSelectedTextColor;
            sprite.color = mUnSelectbgColor;
        }
    }

    void ShowItems()
    {
        listItemContainer.SetActive(true);
        // Styles are reapplied from selectIndex each time the list opens, so the highlight matches
        // the last confirmed choice.
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject item = listItems[i];
            setItemStyle(item, selectIndex == i);
        }
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }



    void onPressArrow(GameObject obj)
    {

        bool activeOrNot = listItemContainer.activeSelf;
        if (activeOrNot)
        {
            HiddenListitems();
        }
        else
        {
            // The arrow callback fires only when the list is opening, before the rows show.
            if (clickArrorCallback != null)
            {
                clickArrorCallback.Invoke(gameObject);
                
            }
            ShowItems();

        }

    }

    void OnPressBg(GameObject obj, bool press)
    {
        // Hides on press-down, not on release.
        if (press)
        {
            HiddenListitems();
        }
    }


    void OnPressItem(GameObject oneItem, bool press)
    {
        if (press)
        {
            for (int i = 0; i < listItems.Count; i++)
            {
                // Selection happens on press-down. The delay keeps the new highlight visible
                // briefly before the list hides.
                if (listItems[i].Equals(oneItem))
                {
                    selectedText.text = oneItem.GetComponentInChildren<UILabel>().text;
                    setItemStyle(listItems[i], true);
                    Invoke("HiddenListitems", 0.2f);
                    // Pressing the row that is already selected only hides the list. The callback
                    // fires only when the index changes, and it passes the index, not the item
                    // data.
                    if (selectIndex != i)
                    {
                        selectIndex = i;
                        if (selectCallback != null)
                        {
                            selectCallback.Invoke(gameObject, i);
                        }
                    }
                }
                else
                {
                    setItemStyle(listItems[i], false);
                }
            }
        }
    }







}
