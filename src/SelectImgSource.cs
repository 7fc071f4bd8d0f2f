/*
 * Places and dismisses an image-source picker: Awake raises the buttons by half the height
 * difference from a 1280 layout (1136 gives 72), and tapping the mask or cancel hides the panel.
 */
using UnityEngine;

public class SelectImgSource : MonoBehaviour {

 	public GameObject cancelBtn;
	public GameObject openAlbum;
	public GameObject openFileManage;
	
	public UIWidget Mask;
	public GameObject Btns;
	
	void Awake()
    {
		Vector3 btnPoistion = Btns.transform.localPosition;
		btnPoistion.y += (1280 - FrameConst.screenHeight)/2;
		Btns.transform.localPosition = btnPoistion;
    }
    // Use this for initialization
	void Start () {
		UIEventListener.Get(Mask.gameObject).onClick=Close;
		UIEventListener.Get(cancelBtn).onClick=Close;
	}
	
	public void Close(GameObject obj)
	{
		gameObject.SetActive(false);
	}
}
