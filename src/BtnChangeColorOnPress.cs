/*
 * Swaps a widget's colour between PressedColor and UnPressedColor as the object is pressed and
 * released.
 */
using UnityEngine;

public class BtnChangeColorOnPress : MonoBehaviour
{
  
    public Color32 PressedColor;
    public Color32 UnPressedColor;
    public UIWidget uiSprite;
 
	void Start () 
    {

	}

    void OnPress(bool pressed)
    {
        // Uses this object's own widget when none was assigned.
        if (uiSprite == null)
        {
            uiSprite = GetComponent<UIWidget>();
        }
        
        if (pressed)
        {
            uiSprite.color = PressedColor;
        }
        else
        {
            uiSprite.color = UnPressedColor;            
        }
    }
}
