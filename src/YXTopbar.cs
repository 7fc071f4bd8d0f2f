/*
 * Sizes the top bar for each page by anchoring its widget to ViewAnchor. It returns the resulting
 * height, which the page root uses to resize the body.
 */
using UnityEngine;

public class YXTopbar : YXBar {
	GameObject BG;
	
	void Start(){
		BG = transform.FindChild ("BG").gameObject;
	}


    /// <summary>
    /// tag: 初始化显示效果，更新大小和背景
    /// </summary>
    /// <returns>The height.</returns>
    /// <param name="info">Info.</param>
    public override float InitShow(YXPageInfo info){
		
		// The height is the default, 0 when the page hides the bar (its BG child is then
		// destroyed), or the page's own value when custom height is set. For example, a custom 100
		// places the bottom edge 100 units below ViewAnchor's top.
		float resultValue = FrameConst.topbarDefaultHeight;

		if (info.hideTopbar) {
			resultValue = 0;
			YXTopbar.Destroy(transform.FindChild("BG").gameObject);
		} else {
			if (info.topbarCustomHeight){
				resultValue = info.topbarHeight;	
			}
		}

        GameObject VA = GameObject.Find("ViewAnchor");
        UIWidget widget = this.gameObject.GetComponent<UIWidget>();
        widget.topAnchor.target = VA.transform;
        widget.topAnchor.absolute = 0;
        widget.topAnchor.relative = 1;
        widget.bottomAnchor.target = VA.transform;
        widget.bottomAnchor.absolute = -(int)resultValue;
        widget.bottomAnchor.relative = 1;
        
        return resultValue;
	}

    public void resize(int height)
    {
        UIWidget widget = this.gameObject.GetComponent<UIWidget>();
        widget.bottomAnchor.absolute = height * -1;
    }

    void OnEnable(){
		if (BG!=null){
			BG.SetActive(false);
			BG.SetActive(true);
		}
        
    }
}
