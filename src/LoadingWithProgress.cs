/*
 * Full-screen progress overlay. Start stretches its widget to the standard width and 500 units
 * past the screen height. Show moves the slider only while the object itself is active, and Hide
 * deactivates it.
 */
using UnityEngine;

public class LoadingWithProgress : MonoBehaviour {
    public UISlider silder;
	// Use this for initialization
	void Start () {
        UIWidget wi = gameObject.GetComponent<UIWidget>();
        wi.width = (int)FrameConst.standardWidth;
        wi.height = (int)FrameConst.screenHeight+500;
	}
    public void Show(float progress)
    {
        if (gameObject.activeSelf)
        {
            silder.value = progress;
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
