/*
 * Holds per-key data for PsdKeyBoard: the digit the key sends and whether it deletes. NGUI's
 * OnPress message colours the background with SelectColor while the key is held and with
 * UnSelectColor once it is released.
 */
using UnityEngine;

public class PsdKeyBoardInfo : MonoBehaviour 
{

    //背景精灵
    public UISprite Bg;

    //选中背景色
    public Color32 SelectColor;

    //不选中
    public Color32 UnSelectColor;

    //数字
    public string Num;

    //是否是删除按钮
    public bool IsDel;

    private void OnPress(bool flag)
    {
        if (flag)
        {
            Bg.color = SelectColor;
        }
        else {
            Bg.color = UnSelectColor;
        }
    }
    
}
