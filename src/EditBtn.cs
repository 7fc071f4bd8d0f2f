/*
 * Switches the mine-information subpage to editing: it hides Mask and shows SpriteSave, both found
 * by a fixed path two levels up.
 */
using UnityEngine;

public class EditBtn : MonoBehaviour
{
    public void Edit()
    {
        ButtonAudio.Instanse().Play();
        GameObject subbtn = transform.parent.parent.Find("YXBody/ScrollView/SubPageContainer/MineInformation(Clone)/SpriteSave").gameObject;
        GameObject maskbtn = transform.parent.parent.Find("YXBody/ScrollView/SubPageContainer/MineInformation(Clone)/Mask").gameObject;
        maskbtn.SetActive(false);
        subbtn.SetActive(true);
    }
}
