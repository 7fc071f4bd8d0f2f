/*
 * Tints the sprite and one mask widget light teal while pressed and turns both back to white on
 * release. The UISprite mask is checked first, so the UITexture mask is tinted only when no sprite
 * mask is assigned.
 */
using UnityEngine;

public class ChangeMaskColor : MonoBehaviour {
	public UISprite sprite;

    public UISprite maskS;
    public UITexture maskT;

    void Start()
    {
        // Uses the UISprite on this object when none was set in the Inspector.
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }
    }

    void OnPress(bool press)
    {
        if (maskS != null)
        {
            if (press)
            {
                sprite.color = new Color32(185, 237, 229, 255);
                maskS.color = new Color32(185, 237, 229, 255);
            }
            else
            {
                sprite.color = new Color32(255, 255, 255, 255);
                maskS.color = new Color32(255, 255, 255, 255);
            }
        }
        else if (maskT != null)
        {
            if (press)
            {
                sprite.color = new Color32(185, 237, 229, 255);
                maskT.color = new Color32(185, 237, 229, 255);
            }
            else
            {
                sprite.color = new Color32(255, 255, 255, 255);
                maskT.color = new Color32(255, 255, 255, 255);
            }
        }
    }
}
