/*
 * When this object is clicked, it plays the button sound, deletes the stored newMessageCount key
 * and opens the message centre page.
 */
using UnityEngine;

public class ShowMsgCenter : MonoBehaviour
{
    GameObject  go;
    YXFrame yxframe;
    // Use this for initialization
    void Start()
    {
        go = this.gameObject;
        yxframe = YXFrame.Instanse();

        UIEventListener.Get(go).onClick = OpenMsgCenter;
    }

    void OpenMsgCenter(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);

        NativeStorage.DeleteKey("newMessageCount");

        YXFrame.Instanse().ToPage("MessageCenter/messageCenter", null, false, false);
    }
}
