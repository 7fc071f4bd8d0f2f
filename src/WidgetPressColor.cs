/*
 * Tints the sibling UIWidget with one color while pressed and another on release, through NGUI's
 * OnPress message; SetColor replaces both colors.
 */
using UnityEngine;

public class WidgetPressColor : MonoBehaviour
{

    public Color32 pressedColor = new Color32(81, 219, 179, 255);
    public Color32 unPressedColor = new Color32(255, 255, 255, 255);

    public void SetColor(Color normalColor, Color pressColor)
    {
        unPressedColor = normalColor;
        pressedColor = pressColor;
    }

    void OnPress(bool pressed)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (pressed)
        {
            widget.color = pressedColor;
        }
        else
        {
            widget.color = unPressedColor;
        }
    }
}
