/*
 * Shows the badge object only when GetUnReadMessNum(0) returns more than zero; the badge updates
 * only when ResetMsgState is called.
 */
using UnityEngine;

public class TopBtnMessage : MonoBehaviour {

    public GameObject spriteState;

    void OnEnable()
    {
    }

    /// <summary>
    /// 改变消息状态
    /// </summary>
    public void ResetMsgState()
    {
        int num = MessageController.Instance().GetUnReadMessNum(0);
        Debug.Log("notReadCount-------------" + num);
        spriteState.SetActive(num > 0);
    }
}
