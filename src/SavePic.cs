/*
 * Shows a save prompt for one texture: the save button hands the texture to
 * UIRootInit.rootInstance.SavePic and closes the prompt, while tapping the mask closes it without
 * saving.
 */
using UnityEngine;

public class SavePic : MonoBehaviour
{
    public GameObject SaveBtn;

    public GameObject Mask;

    Texture myTexture;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(SaveBtn).onClick = SaveToPhoto;
        UIEventListener.Get(Mask).onClick = DetailSaveBtn;
	}

    public void SetTexture(Texture texture)
    {
        myTexture = texture;
    }

    void SaveToPhoto(GameObject go)
    {
        UIRootInit.rootInstance.SavePic(myTexture);

        Destroy(this.gameObject);
    }

    void DetailSaveBtn(GameObject go)
    {
        Destroy(this.gameObject);
    }
}
