/*
 * Switches a sign-up bottom bar between a plain sign-up button and a pay-then-sign-up panel that
 * shows an amount. ShowSignUp and ShowPayAndSignup each activate one of signBtn and PayAndSignup
 * and hide the other, and the buttons can also be renamed or disabled.
 */
using UnityEngine;

public class ActivitySignUpBottom : MonoBehaviour
{
    public GameObject signBtn;
    public GameObject PayAndSignup;
    public UILabel amount;

    public GameObject btn;

    public void ShowSignUp(){
        signBtn.SetActive(true);
        PayAndSignup.SetActive(false);
    }
    /// <summary>
    /// 显示支付-报名 面板
    /// </summary>
    public void ShowPayAndSignup(float? num){
        signBtn.SetActive(false);
        PayAndSignup.SetActive(true);
        // A null amount shows as zero; otherwise the float uses its default formatting, so 12.5
        // shows as 支付12.5元.
        if(num == null){
            amount.text = "支付0元";
        }else{
            amount.text = string.Format("支付{0}元",num);
        }
    }

    /// <summary>
    /// 设置按钮文字
    /// </summary>
    /// <param name="name"></param>
    public void SetName(string name)
    {
        if (name != null)
        {
            signBtn.transform.FindChild("name").GetComponent<UILabel>().text = name;
        }
    }

    /// <summary>
    /// 设置按钮的可用性
    /// </summary>
    /// <param name="select"></param>
    public void SetSelectState(bool select = true)
    {
        // Disabling greys out and deactivates signBtn and btn together, while true leaves both
        // unchanged.
        if (!select)
        { //不可选状态
            signBtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 255);
            signBtn.GetComponent<BoxCollider>().enabled = false;
            signBtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 255);
            btn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 255);
            btn.GetComponent<BoxCollider>().enabled = false;
            btn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 255);
        }
    }
}
