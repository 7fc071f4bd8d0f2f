/*
 * A back button that plays the click sound and goes back one page, unless a custom handler is
 * supplied through OnBtnClik.
 */
using UnityEngine;

public class TopBtnBack : MonoBehaviour {

    public UIEventListener.VoidDelegate OnBtnClik;
    private bool setEvent = false;

	// Use this for initialization
	void Awake () {
        UIEventListener.Get(this.gameObject).onClick = Click;
	}

    private void Click(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        YXFrame.Instanse().Back();
    }

	void Update () {
        // The first frame OnBtnClik is non-null, it replaces the default handler. setEvent then
        // blocks further swaps, so later changes to OnBtnClik have no effect.
        if (OnBtnClik != null && !setEvent)
        {
            UIEventListener.Get(this.gameObject).onClick = OnBtnClik;
            setEvent = true;
        }
	}
}
