/*
 * Hosts one page inside a frame of top bar, body and bottom bar. AddPage loads the page prefab,
 * lets the bars size themselves from its YXPageInfo, and resizes the body before adding the page.
 * MoveIn and MoveOut slide the whole root sideways by a screen width using repeated invoked steps;
 * these share the beginToMove flag and the start/end fields and disable the parent UICamera while
 * moving. When a move-out finishes, the page is hidden or destroyed according to the MovedState
 * given.
 */
using UnityEngine;
using System.Collections.Generic;

public class YXPageRoot : MonoBehaviour {

	public enum MoveType{
		Left,
		Right
	}

	public enum MovedState{
		Hide,
		destroy
	}

	//移动、显示/隐藏动画缓冲时间
	const float effectDuration = 0.25f;
	const float effectDelay = 0.1f;

	public GameObject YXBody; 
	public GameObject YXTopbar;
	public GameObject YXBottombar;
	public GameObject ScrollBar;

	//页面初始化参数
	int pageKey;

	//控制移动
	TweenPosition TP;
	//tag 当前页开始移动时为TRUE
	bool beginToMove;
	//内部方法需要用的字段
	Vector3 startIn;
	Vector3 endIn;
	Vector3 startOut;
	Vector3 endOut;
	//记录当前是显示还是非显示
	MovedState ms;

	GameObject BG;
	UICamera uiCamera;

	void Awake(){
		BG = transform.FindChild("Background").gameObject;
		TP = GetComponent<TweenPosition> ();
	}
	void Start () {
		uiCamera = this.GetComponentInParent<UICamera>();
	}

	/// <summary>
	/// YXPageRoot的部件脚本
	/// </summary>
	/// <returns>The YXT opbar script.</returns>
	public YXTopbar GetYXTopbarScript(){
		return YXTopbar.GetComponent<YXTopbar>();
	}
	public YXBody GetYXBodyScript(){
		return YXBody.GetComponent<YXBody>();
	}
	public YXBottombar GetYXBottombarScript(){
		return YXBottombar.GetComponent<YXBottombar>();
	}

	public YXPageInfo GetPageInfo(){
		return GetYXBodyScript().page.GetComponent<YXPageInfo>();
	}

	public YXPage GetPage(){
		return GetYXBodyScript().page.GetComponent<YXPage>();
	}

	/// <summary>
	/// 添加页面Page到Body
	/// </summary>
	/// <param name="path">页面关联路径</param>
	/// <param name="data">数据源</param>
	public void AddPage(int pageKey,  string path, Dictionary<string, object> data){
		try {
			GameObject page = ResourcesManager.GetPagePrefab (path);
			YXPageInfo info = page.GetComponent<YXPageInfo>();
            // The body shrinks by the height the top bar returns, so both bars must be set up
            // before the page is added.
            float temp = GetYXTopbarScript().InitShow(info);
			GetYXBottombarScript().InitShow(info);
			GetYXBodyScript().HeightResize(temp);
		
			GetYXBodyScript().AddPage(pageKey, page, path, data, this);
			
			var s = YXBody.GetComponentInChildren<UIScrollView>();

            // For these pages the scroll panel's bottom edge is anchored to the bottom bar. It
            // sits flush when the bar shows and 3 units lower when the bar is hidden.
            if ((path == "Home/Home" || path == "Chance/Chance_List" || path == "Org/OrgFirst/OrgFirst" || path == "Mime/My_main" || path == "Mine/MineCollect"))
            {
                UIPanel panel = s.gameObject.GetComponent<UIPanel>();
                panel.bottomAnchor.target = YXBottombar.transform;
                // GetPageInfo reads the page now held by the body, so this works only after the
                // AddPage call above.
                if (!GetPageInfo().hideBottombar)
                {
                    panel.bottomAnchor.Set(1, 0);
                }
                else
                {
                    panel.bottomAnchor.Set(1, -3);
                }
               
            }
         if(info.ScrollBar)
				{
					s.verticalScrollBar = ScrollBar.GetComponent<UIScrollBar>();
					ScrollBar.SetActive(true);
					ScrollBar.GetComponent<UIScrollBar>().onChange = null;
				} else 
				{
					ScrollBar.SetActive(false);
				}
			}
		    catch(System.Exception e)
		    {
		    	Debug.LogWarning(e.Source+","+e.Message);
			    YXFrame.Instanse ().ShowMsgBox ("页面数据错误，将自动返回上一页面");
			    // On any failure the body's colliders are turned off, so the broken page takes no
			    // input during the two seconds before Back is invoked on the frame.
			    BoxCollider[] boxs = YXBody.GetComponentsInChildren<BoxCollider>() as BoxCollider[];
			    foreach(BoxCollider b in boxs)
			    {
				    b.enabled = false;
			    }
			    YXFrame.Instanse().Invoke("Back",2f);
			    return ;
		    }
    }

    /// <summary>
    /// 销毁页面
    /// </summary>
    public void DestroyPage(){
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 设置显示隐藏
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetPageVisible(bool value){
		gameObject.SetActive (value);
	}

    /// <summary>
    /// MovetOut：移动前的位置 -->到达指定位置
    /// </summary>
    /// <param name="type">移动类型</param>
    public void MoveOut(MoveType type, MovedState state){
        if(uiCamera == null)
        {
            uiCamera = this.GetComponentInParent<UICamera>();
        }
        uiCamera.enabled = false;

		//移动前：
		Vector3 pointA = new Vector3 (0, 0, 0);
		//移动后：
		Vector3 pointB ;

        ms = state;
		if (type == MoveType.Left) {
			pointB = new Vector3(-FrameConst.standardWidth, 0, 0);
		}else{
			pointB = new Vector3(FrameConst.standardWidth, 0, 0);
		}

		startOut = pointA;
		endOut = pointB;
		beginToMove = true;
		// Steps start after effectDelay and repeat at twice the frame time measured at this call,
		// not once per actual frame.
		InvokeRepeating ("_MoveOut", effectDelay, Time.deltaTime * 2);
	}

	/// <summary>
	/// MoveIn：移动前的非指定位置 -->到达当前位置
	/// </summary>
	/// <param name="type">移动类型</param>
	public void MoveIn(MoveType type){
        if (uiCamera == null)
        {
            uiCamera = this.GetComponentInParent<UICamera>();
        }
        uiCamera.enabled = false;

		Vector3 pointB = new Vector3 (0,0,0);

        TweenPosition tp = TP;
        if (type == MoveType.Left) {
			startIn =  new Vector3(-FrameConst.standardWidth, 0, 0);
		}else{
			startIn = new Vector3(FrameConst.standardWidth, 0, 0);
		}
		endIn = pointB;
		beginToMove = true;

		InvokeRepeating ("_MoveIn", effectDelay , Time.deltaTime*2);
	}

	/// <summary>
	/// 更新视图
	/// </summary>
	void UpdateView(){
		// Turning the object off and on again makes its OnDisable and OnEnable handlers run.
		SetPageVisible (false);
		SetPageVisible (true);
	}
	void _MoveIn(){
		// beginToMove makes the first tick jump to the start point, a full standard width to one
		// side.
		if (beginToMove) {
			transform.localPosition = startIn;
			beginToMove = false;
		}
		// Each tick closes 60% of the remaining gap, and the move ends once within 10 units. From
		// a 720-unit offset the gap shrinks to 288, 115, 46, 18 and 7, so it snaps on the fifth
		// tick.
		transform.localPosition = Vector3.Lerp(transform.localPosition, endIn, 0.6f);
		if((Vector3.Distance(transform.localPosition, endIn)<=10)){
			
			transform.localPosition = endIn;
			CancelInvoke("_MoveIn");

            // Clears PageIsMoveing and refreshes the scroll view's panel at the final position.
            GetPage().PageIsMoveing = false;
            GetYXBodyScript().scrollView.GetComponent<UIPanel>().Refresh();

		}
	}
	void _MoveOut(){
		if (beginToMove) {
			transform.localPosition = startOut;
			beginToMove = false;
		}
		transform.localPosition = Vector3.Lerp(transform.localPosition, endOut, 0.6f);	
		if((Vector3.Distance(transform.localPosition, endOut)<=10)){
			
			transform.localPosition = endOut;
			CancelInvoke("_MoveOut");
            uiCamera.enabled = true;
			
			// Hide only deactivates the page; destroy removes its GameObject.
			if (ms == MovedState.Hide)
			{
				SetPageVisible(false);
			}
			else
			{
				this.DestroyPage();
			}

			// Runs after the page has left, so assets of a destroyed page can be unloaded too.
			Resources.UnloadUnusedAssets();
		}
	}
}
