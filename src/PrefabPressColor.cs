/*
 * Tints a sprite or texture, plus an optional mask, while it is held down. Pressing schedules the
 * tint after 0.3 seconds. Releasing, or a vertical drag larger than 0.5, cancels any pending tint
 * and restores white. Start must run first, because the handlers use the widget it looks up.
 */
using UnityEngine;

//
//按键按下时变色
//
//可供页面直接挂载的UnityEngine组件
//在Prefab中的直接使用

public class PrefabPressColor : MonoBehaviour
{
	/// <summary>
	/// Chooses which widget component Start looks up.
	/// </summary>
	public enum ObjType
	{
		Sprite,
		Texture
	}

	#region 参数
	UIWidget sprite;

	/// <summary>
	/// Optional second texture tinted and reset together with the main widget.
	/// </summary>
	public UITexture maskT;

	public ObjType type;
	#endregion

	#region Unity回调函数
	void Start () 
	{
        if (this.type == ObjType.Sprite)
        {
            // The widget is read through UIWidget, so both types share one color path.
            this.sprite = this.GetComponent<UISprite>();
        }
        else
        {
            this.sprite = this.GetComponent<UITexture>();
        }

        // Drag events go to OnKey so that a scroll gesture cancels the tint.
        UIEventListener.Get(this.gameObject).onDrag = OnKey;
    }

    //每次一响应，就会触发一次
    //1，刚按下去时
    //2，移动的时候
    //3，手机弹起的时候
    void OnPress(bool press)
    {
        if(press)
        {
            // The tint waits 0.3 seconds, so a quick tap never changes color.
            Invoke("InvokingChangeColor",0.3f);
        }
        else
        {
            CancelInvoke("InvokingChangeColor");
            // Any release restores full white, whether or not the tint had already been applied.
            this.sprite.color = new Color32(255, 255, 255, 255);
            if (this.maskT != null)
            {
                this.maskT.color = new Color32(255, 255, 255, 255);
            }
        }
    }
    
    void InvokingChangeColor()
    {
        this.sprite.color = new Color32(185, 237, 229, 255);
        if (this.maskT != null)
        {
            this.maskT.color = new Color32(185, 237, 229, 255);
        }
    }

    void OnKey(GameObject obj, Vector2 v2)
    {
        // Only vertical movement over 0.5 cancels; horizontal drags keep the tint.
        if (Mathf.Abs(v2.y) > 0.5f)
        {
            CancelInvoke("InvokingChangeColor");
            this.sprite.color = new Color32(255, 255, 255, 255);
            if (this.maskT != null)
            {
                this.maskT.color = new Color32(255, 255, 255, 255);
            }
        }
    }
    #endregion
}
