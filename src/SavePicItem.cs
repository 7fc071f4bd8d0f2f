/*
 * Turns a long press on a photo into a save prompt: holding for one second spawns SaveBtnPrefab as
 * a child carrying the photo's current texture. Releasing resets the timer, and no timing runs
 * while the prompt exists.
 */
using UnityEngine;

public class SavePicItem : MonoBehaviour
{
    public UITexture myTexture;

    private bool isPress;

    private float pressTime;

    public GameObject SaveBtnPrefab;

    private GameObject SaveBtn;

    void Update()
    {
        if (SaveBtn == null)
        {
            if (isPress)
            {
                pressTime += Time.deltaTime;
                if (pressTime >= 1)
                {
                    SaveBtn = NGUITools.AddChild(this.gameObject, SaveBtnPrefab);
                    SaveBtn.GetComponent<SavePic>().SetTexture(myTexture.mainTexture);
                }
            }
            else
            {
                pressTime = 0;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            isPress = true;
        }
        else
        {
            isPress = false;
        }
    }
}
