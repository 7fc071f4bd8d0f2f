/*
 * Sets up an activity page's bottom bar. The bar shows either a left and right button pair or a
 * single center button, and each button's label is a child named "name". SetName and
 * SetSelectState act on the pair, while SetCenterBtn hides the pair and shows the center button.
 */
using UnityEngine;
/// <summary>
/// 活动界面底部按钮
/// </summary>
public class ActivityBottomBar : MonoBehaviour
{
    public GameObject LeftBtn;
    public GameObject RightBtn;
    public GameObject CenterBtn;
    /// <summary>
    /// 设置左右按钮文字
    /// </summary>
    /// <param name="leftName"></param>
    /// <param name="rightName"></param>
    public void SetName(string leftName = null,string rightName = null){
        // A null argument leaves that label's text as it is, so one button can be renamed alone.
        if(leftName != null){
            LeftBtn.transform.FindChild("name").GetComponent<UILabel>().text = leftName;
        }
        if(rightName != null){
            RightBtn.transform.FindChild("name").GetComponent<UILabel>().text = rightName;
        }
    }
    /// <summary>
    /// 设置左右按钮的可用性
    /// </summary>
    /// <param name="leftSelect"></param>
    /// <param name="rightSelect"></param>
    public void SetSelectState(bool leftSelect = true,bool rightSelect = true){
        // Only the disabled state is applied here, so passing true does not re-enable a button
        // that an earlier call disabled.
        if(!leftSelect){ //不可选状态
            LeftBtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 255);
            LeftBtn.GetComponent<BoxCollider>().enabled = false;
            LeftBtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 255);
        }
        if(!rightSelect){ //不可选状态
            RightBtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 255);
            RightBtn.GetComponent<BoxCollider>().enabled = false;
            RightBtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 255);
        }
    }
    /// <summary>
    /// 设置中间按钮
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="flag">是否能按</param>
    public void SetCenterBtn(string name, bool flag = true) 
    {
        LeftBtn.SetActive(false);
        RightBtn.SetActive(false);
        // With flag false the collider is turned off and clicks are ignored; flag true does not
        // turn it back on.
        if (!flag)
        {
            CenterBtn.GetComponent<BoxCollider>().enabled = false;
        }
        CenterBtn.SetActive(true);
        CenterBtn.transform.FindChild("name").GetComponent<UILabel>().text = name;
    }
}
