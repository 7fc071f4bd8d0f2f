/*
 * Handles clicks on a mask: a LeftSideBar mask closes the frame's side bar and other types ignore
 * clicks; two setters change its sprite and panel depth.
 */
using UnityEngine;

//遮罩，点击时按遮罩类型处理
public class YXMark : MonoBehaviour{
    public YXMarkType markType;
    void Start(){
        var widget = gameObject.GetComponent<UIWidget>();

        UIEventListener.Get( gameObject ).onClick =  Click;
 
    }

    void Click(GameObject go){
        if (markType == YXMarkType.LeftSideBar)
        {
            YXFrame.Instanse().HideSideBar();
        }
    }

    public void setSpriteName(string spriteName){
        gameObject.GetComponent<UISprite>().spriteName = spriteName;
    }

    public void setDepth(int depth){
        gameObject.GetComponent<UIPanel>().depth = depth;
    }
}
