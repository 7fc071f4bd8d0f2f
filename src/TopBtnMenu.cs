/*
 * On click, plays the button sound and opens the side bar.
 */
using UnityEngine;

public class TopBtnMenu : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = ShowLeftBar;
    }

    void ShowLeftBar(GameObject obj)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        YXFrame.Instanse().ShowSideBar();
    }
}
