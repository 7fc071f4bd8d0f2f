/*
 * A home-page search box with the same hint behaviour: the hint object is hidden while the input
 * is focused and shown when it is unfocused and empty. JumpToSrarch opens the result page with the
 * keyword once a city label is set; otherwise it sends the user to city selection. SetSearchClick
 * instead passes the raw text to OnSearchInput subscribers. The box is cleared each time it is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopInputSearchMenu : MonoBehaviour
{
    public delegate void SearchInputDelegate(string msg);
    public event SearchInputDelegate OnSearchInput;
    public UILabel KeyWord; //搜索输入框
    public UILabel TitleMsg;

    //以下三个变量用于显示和隐藏牌匾“请输入关键词搜索：”
    public GameObject Msg;
    private UIInput input;
    public UILabel label;

    void Awake() {
        input = KeyWord.parent.GetComponent<UIInput>();
        KeyWord.multiLine = false;
        // label is optional here; it is filled only when assigned.
        if (label != null) {
            label.text = "机构查询";
        }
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

    public void JumpToSrarch()
    {
        input.RemoveFocus();
        if (KeyWord.text == string.Empty || KeyWord.text == null)
        {
            return;
        }

        //如果没有选择地区，则选择地区
        GameObject topBtnCity = GameObject.Find("TopBtnCity(Clone)");
        // The city button is found by name at click time; a missing object or an empty label
        // counts as no city chosen.
        if (topBtnCity == null || topBtnCity.GetComponent<TopBtnCity>().lab.text == null 
            || topBtnCity.GetComponent<TopBtnCity>().lab.text == string.Empty)
        {
            // Without a city, the city page opens and a prompt is shown instead of searching.
            YXFrame.Instanse().ToPage("Home/SearchCity");
            YXFrame.Instanse().ShowMsgBox("请选择城市");    
        }
        else
        {
            Dictionary<string, object> data_dic = new Dictionary<string, object>();
            // The result page receives the keyword under the key "KeyWord".
            data_dic.Add("KeyWord", KeyWord.text);
            YXFrame.Instanse().ToPage("Home/SearchResultPage", data_dic);
            
        }


    }

    /// <summary>
    /// 设置线上报名中的默认搜索值
    /// </summary>
    public void SetMsg(string msg)
    {
        TitleMsg.text = msg;
    }

    /// <summary>
    /// 点击搜索按钮
    /// </summary>
    public void SetSearchClick()
    {
        // Unlike JumpToSrarch, this does not check for empty text, so subscribers receive whatever
        // is typed, including an empty string.
        if (OnSearchInput != null) OnSearchInput(KeyWord.text);
    }

    void OnEnable() {
        input.RemoveFocus();
        ClearValue();
    }
    
    public void ClearValue()
    {
        KeyWord.text = string.Empty;
        KeyWord.parent.GetComponent<UIInput>().value = string.Empty;
    }
}
