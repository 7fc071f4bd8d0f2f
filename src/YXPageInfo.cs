/*
 * Holds per-page Inspector settings that the page frame reads to size or hide the top and bottom
 * bars and to show the scroll bar.
 */
using UnityEngine;
public class YXPageInfo : MonoBehaviour {

	//页面类型
	public YXPageType pageType;

	//隐藏顶尖   
	public bool hideTopbar;
	public bool topbarCustomHeight;
	public float topbarHeight = FrameConst.topbarDefaultHeight;
	
	//隐藏底尖
	public bool hideBottombar;
	public bool bottombarCustomHeight;
	public float bottombarHeight = FrameConst.bottombarDefaultHeight;

	public bool ScrollBar;
}
