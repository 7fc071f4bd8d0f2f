/*
 * Sets the single apply button at the bottom of an activity details page: its text, whether it can
 * be pressed, its colour and its click handler.
 */
using UnityEngine;

/// <summary>
/// 活动详情底部Bottombar。此为为营校活动详情界面服务。
/// </summary>
public class ActivityDetailsBottom : MonoBehaviour {
    /// <summary>  活动报名按钮  </summary>
    public GameObject applyBtn;
    public void SetBtnEnable(bool flag, string text, 
        UIEventListener.VoidDelegate clickDelegate = null, bool setActive = true) {
        // setActive false only hides the button and skips every other setting; true never calls
        // SetActive(true).
        if (!setActive) {
            applyBtn.SetActive(setActive);
            return;
        }
        if (applyBtn != null) {
            if (flag) {
                applyBtn.GetComponent<BoxCollider>().enabled = true;
                applyBtn.GetComponent<UISprite>().color = new Color32(81, 210, 190, 255);
                applyBtn.transform.FindChild("text").GetComponent<UILabel>().text = text;
            } else {
                applyBtn.GetComponent<BoxCollider>().enabled = false;
                applyBtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 255);
                applyBtn.transform.FindChild("text").GetComponent<UILabel>().text = text;
            }
            // A null delegate keeps whatever onClick handler was assigned before.
            if (clickDelegate != null) {
                UIEventListener.Get(applyBtn).onClick = clickDelegate;
            }
        }
    }

    /// <summary>
    /// Changes clickability only; unlike SetBtnEnable, it leaves colour and text alone.
    /// </summary>
    public void EnableBox(bool flag)
    {
        applyBtn.GetComponent<BoxCollider>().enabled = flag;
    }
}
