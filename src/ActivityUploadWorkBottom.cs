/*
 * Switches an upload bar between a lone upload button and a pay-and-upload group, fills in the
 * payment label, and can grey out and lock the buttons. ShowSignUp and ShowPayAndSignup each show
 * one group and hide the other. SetSelectState recolours the buttons and turns off their colliders
 * so they stop taking clicks.
 */
using UnityEngine;

public class ActivityUploadWorkBottom : MonoBehaviour {


    public GameObject onlyUplaodBtn;
    public GameObject payAndUpload;
    public UILabel amount;
    public GameObject uploadbtn;
    public GameObject paybtn;

    public void ShowSignUp() {


        // Each group is toggled only if it is assigned.
        if (onlyUplaodBtn != null) {
            onlyUplaodBtn.SetActive(true);
        }

        if (payAndUpload != null) {
            payAndUpload.SetActive(false);
        }
    }

    public void ShowPayAndSignup(float? num) {
        onlyUplaodBtn.SetActive(false);
        payAndUpload.SetActive(true);
        // The amount fills the {0} slot of a fixed template, so 12.5 is written into the label as
        // 12.5; a null num leaves that slot empty.
        amount.text = string.Format("支付{0}元",num);
    }

    public void SetSelectState(bool select = true) {
        // Only false has an effect. It gives each of the three buttons the same fixed sprite and
        // label colours and disables its BoxCollider, so NGUI clicks no longer reach it. Each
        // button needs a child named "name" holding a UILabel.
        if (!select) {
            onlyUplaodBtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 0xff);
            onlyUplaodBtn.GetComponent<BoxCollider>().enabled = false;
            onlyUplaodBtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 0xff);

            uploadbtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 0xff);
            uploadbtn.GetComponent<BoxCollider>().enabled = false;
            uploadbtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 0xff);

            paybtn.GetComponent<UISprite>().color = new Color32(65, 163, 148, 0xff);
            paybtn.GetComponent<BoxCollider>().enabled = false;
            paybtn.transform.FindChild("name").GetComponent<UILabel>().color = new Color32(81, 210, 190, 0xff);
            return;
        }
    }

    public void SetGameObjectUnabel(GameObject go) {

    }
}
