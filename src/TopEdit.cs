/*
 * Plays the pop-up sound and passes MineApply to the frame's edit display.
 */
using UnityEngine;
public class TopEdit : MonoBehaviour {

    public GameObject MineApply;    //个人申请表

    public void OpenApply()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.PopUp);
        YXFrame.Instanse().ShowMineEdit(MineApply);
    }
}
