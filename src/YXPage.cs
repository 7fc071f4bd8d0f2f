/*
 * Base class for pages hosted in a YXPageRoot. ExecuteOpen is a coroutine that runs PreOpen, waits
 * for DownloadText.IpIsOK, calls OnOpen and routes every collider's drags to the root's body
 * scroll view. YXFrame closes a page by taking its BeforeClose list for the page below and calling
 * ExecuteClose, which runs OnClose only if PreClose agrees. Subclasses override the virtual hooks;
 * the base versions accept, open, close and pass nothing back. MovePage and MoveInPage slide the
 * object three parents above the page 720 units sideways.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//页面基类
public class YXPage : MonoBehaviour
{
    public enum SideBarType
    {
        None,
        Left,
        Right,
        Both,
    };

    public enum ScrollDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public string pageName;
    public bool canDragDown;

    //该变量是左右侧边栏类型
    //SideBarType.None = 无侧边栏
    //SideBarType.Left = 有左侧边栏
    //SideBarType.Right = 右侧边栏的支持应该不会有
    //SideBarType.Both = 有左侧边栏有右侧边栏
    public SideBarType sideBarType;

    // openData 用以接受由YXFrame.ToPage("ResoucesPath", data) 两个参数构成的函数提供的数据
    // data.Add(key ,Value);用以传递数据 
    public Dictionary<string, object> openData;

    //填补上页面关闭时的一段空隙 关闭时设置该变量 为 true ，以免POST回页面的事情发生在YXPage上。
    [HideInInspector]
    public bool willBeClose;

    //页面第几个被打开的标记，用以页面回调页面时需要
    public int pageKey;

    /****************************************变量区****************************************/

    //从YXPageRoot中获取
    protected YXPageRoot pageRoot;

    //滚动视图
    protected UIScrollView m_ScrollView;

    //初始位置
    private Vector3 init_Pos;

    //本类Cache Transform变量
    private Transform m_Transform;

    // 页面主体滚动事件
    public delegate void DelToggleChangerd(ScrollDirection sd);
    /// <summary>
    /// Raised only by FrameBodyScroll, and only for three page names.
    /// </summary>
    public static event DelToggleChangerd OnFrameBodyScroll;

    //滚动视图中的对象
    private GameObject pageBody;

    // 判断是否正在移动 
    [HideInInspector]
    public bool PageIsMoveing = true;

    /// <summary>
    /// Defaults to true; changed only by EnabledScrollView and read through BodyScrollviewState.
    /// </summary>
    private bool needBodyScrollview = true;
    public bool BodyScrollviewState
    {
        get { return needBodyScrollview; }
    }

    //执行页面打开协程的总开关
    public IEnumerator ExecuteOpen(int pageKey,string pageNameValue, Dictionary<string, object> data, YXPageRoot pageRoot)
    {
        
        // Normal pages are marked as not moving at once; other types stay moving until their
        // slide, or YXFrame.ToPage's no-animation branch, clears the flag.
        if (pageRoot.GetPageInfo().pageType == YXPageType.Normal)
        {
            PageIsMoveing = false;
        }

        P.LogGreen("Execute Open YXPage(" + pageNameValue + ")");
        pageName = pageNameValue;
        this.pageRoot                = pageRoot;
        // pageRoot and m_ScrollView are set before PreOpen and OnOpen, so overrides can use them
        // there.
        m_ScrollView                 = pageRoot.GetYXBodyScript().scrollView.GetComponent<UIScrollView>();

        // If PreOpen returns false, OnOpen never runs and no drag components are added, but the
        // final steps below still run.
        if (PreOpen(data))
        {
            // Polls once per frame, so OnOpen never runs before DownloadText.IpIsOK is true.
            while(!DownloadText.IpIsOK){
                yield return null;
            }
            // 让该YXPage的子物体的滚动条失效 使YXPageRoot中的滚动条生效
            OnOpen(data);
            UIScrollView scrollView = pageRoot.GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
            BoxCollider[] bcs = gameObject.GetComponentsInChildren<BoxCollider>(true);
            // Includes inactive colliders. One without a UIDragScrollView gets one bound to the
            // body scroll view, and each gets a new YXBodyScrollViewDrag here, even if it already
            // has one.
            foreach (BoxCollider bc in bcs)
            {
                UIDragScrollView selfDrag = bc.gameObject.GetComponent<UIDragScrollView>();
                
                if(selfDrag == null){
                    UIDragScrollView drag = bc.gameObject.AddComponent<UIDragScrollView>();
                    drag.scrollView = pageRoot.GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
                }
                
                YXBodyScrollViewDrag yxBodyDrag = bc.gameObject.AddComponent<YXBodyScrollViewDrag>();
                yxBodyDrag.scrollView = pageRoot.GetYXBodyScript().scrollView;
                
            }
        }
        m_Transform = this.transform;
        // Records the scroll view's position after OnOpen has run.
        init_Pos    = m_ScrollView.transform.localPosition;

        // Toggling the object runs OnDisable and OnEnable again, now with the drag components in
        // place; OnDisable also unloads unused assets.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    // 设置是否需要滚动区
    virtual protected void EnabledScrollView(bool enabled)
    {
        // Needs m_ScrollView, so call it from OnOpen or later.
        needBodyScrollview = enabled;
       m_ScrollView.enabled = enabled;
    }

    // 列表下拉刷新回调
    public virtual void OnDragUpForRefresh() { }

    // 列表上拉刷新回调
    public virtual void OnDragDownForRefresh() { }

    /// <summary>
    /// Always adds a new UIDragScrollView; the YXBodyScrollViewDrag is added only once, and if an
    /// older UIDragScrollView existed it is given both through setMultiScrollParam(true, old, new).
    /// </summary>
    protected void AddYXBodyScrollViewDrag(BoxCollider bc)
    {
        UIDragScrollView selfDrag = bc.gameObject.GetComponent<UIDragScrollView>();

        UIDragScrollView drag = bc.gameObject.AddComponent<UIDragScrollView>();
        drag.scrollView = pageRoot.GetYXBodyScript().scrollView.GetComponent<UIScrollView>();

        if (bc.gameObject.GetComponent<YXBodyScrollViewDrag>() == null)
        {
            YXBodyScrollViewDrag yxBodyDrag = bc.gameObject.AddComponent<YXBodyScrollViewDrag>();
            yxBodyDrag.scrollView = pageRoot.GetYXBodyScript().scrollView;
            if (selfDrag == null)
                yxBodyDrag.setMultiScrollParam(false, null, null);
            else
                yxBodyDrag.setMultiScrollParam(true, selfDrag, drag);           
        }
    }

    /// <summary>
    /// Runs the single-collider steps for each element.
    /// </summary>
    protected void AddYXBodyScrollViewDrag(BoxCollider[] bcs)
    {
        foreach (BoxCollider bc in bcs)
        {
            UIDragScrollView selfDrag = bc.gameObject.GetComponent<UIDragScrollView>();
            
            UIDragScrollView drag = bc.gameObject.AddComponent<UIDragScrollView>();
            drag.scrollView = pageRoot.GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
            
            if (bc.gameObject.GetComponent<YXBodyScrollViewDrag>() == null)
            {
                YXBodyScrollViewDrag yxBodyDrag = bc.gameObject.AddComponent<YXBodyScrollViewDrag>();
                yxBodyDrag.scrollView = pageRoot.GetYXBodyScript().scrollView;
                if (selfDrag == null)
                    yxBodyDrag.setMultiScrollParam(false, null, null);
                else
                    yxBodyDrag.setMultiScrollParam(true, selfDrag, drag);   
            }
        }
    }
    //执行关闭协程的总开关
    public void ExecuteClose()
    {
        // An override of PreClose that returns false keeps OnClose from running.
        if (PreClose())
        {
            OnClose();
        }
    }

    //预开页面 返回false 则被认为数据不正确或者其他原因该页面不会打开
    public virtual bool PreOpen(Dictionary<string, object> data = null)
    {
        return true;
    }

    //预关闭页面 返回false 则不关闭
    public virtual bool PreClose()
    {
        // Marks the page as closing, disables this component, which also triggers OnDisable, and
        // hides the frame's loading overlay before allowing the close.
        willBeClose = true;
        this.enabled = false;
        YXFrame.Instanse().HideLoading();
        return true;
    }

    //实际打开页面 该方法应当复写 子页面在这里应该会读取一大片数据
    public virtual void OnOpen(Dictionary<string, object> data = null)
    {

    }

    //实际关闭该页面 该方法应当复写  子页面在这里应该会摧毁很多东西
    public virtual void OnClose()
    {

    }

    //在TopBar上面存放一个对象 path为Resoucrs中的路径
    protected GameObject AddTopBarChild(string path)
    {
        GameObject child = ResourcesManager.GetTopPrefab(path);
        return pageRoot.GetYXTopbarScript().AddChild(child);
    }

    //在BottomnBar上面存放一个对象 path为Resoucrs中的路径
    protected GameObject AddBottomBarChild(string path)
    {
        GameObject child = ResourcesManager.GetBottomPrefab(path);
        return pageRoot.GetYXBottombarScript().AddChild(child);
    }

    /// <summary>
    /// height参数 当设置了该参数后 ，Banner会自动调整高度
    /// </summary>
    protected GameObject AddBanner(float height = 0, BannerSelectState.ClickDelegate clickEventCallback = null)
    {
        // Returns null when the banner prefab is missing; height 0 means 240, and the banner moves
        // down by half its height minus 2, e.g. 240 gives -118.
        GameObject go = (GameObject)Resources.Load("CommonPrefabs/Banner/Banner 1");
        if (go != null)
        {
            if (height == 0)
            {
                height = 240;
            }

            GameObject instence = NGUITools.AddChild(gameObject, go);
            BannerSelectState bSS = instence.GetComponent<BannerSelectState>();
            bSS.SetParam(height, clickEventCallback);
            instence.transform.localPosition += new Vector3(0, -height / 2 + 2, 0);
            return instence;
        }
        return null;
    }

    //页面滚动引发的正负上侧TopBar和下侧BottomBar
    public virtual void FrameBodyScroll(ScrollDirection sd)
    {
        //限定仅在以下页面中生效
        if (pageName == "Chance/Chance_Main" || pageName == "Org/OrgFirst/OrgFirst" || pageName == "Home/MianfeiShiting")
        {
            OnFrameBodyScroll(sd);
        }
    }

    // 滑动扫除
    // direction : 页面滚动方向
    protected void MovePage(ScrollDirection sd)
    {
        //遮盖的图片
        pageBody = m_Transform.parent.parent.parent.gameObject;
         EventDelegate eventDelegate = new EventDelegate(this, "CallBack");
        
        // The tween moves pageBody, three parents up, 720 units from this page's world position,
        // and NGUI calls CallBack by name when it ends; Up and Down start nothing.
        if (sd == ScrollDirection.Left)
        {
            PageEffect.Instance().Execute_Pos(pageBody, m_Transform.position, new Vector3(m_Transform.position.x - 720 , m_Transform.position.y, m_Transform.position.z), 0.2f, eventDelegate);
            m_ScrollView.enabled = false;
        }else if (sd == ScrollDirection.Right)
        {
             PageEffect.Instance().Execute_Pos(pageBody, m_Transform.position, new Vector3(m_Transform.position.x + 720, m_Transform.position.y, m_Transform.position.z), 0.2f, eventDelegate);
            m_ScrollView.enabled = false;
        }
    }

    // 页面前进效果
    protected void MoveInPage(ScrollDirection sd , GameObject renderGo)
    {
        pageBody = m_Transform.parent.parent.parent.gameObject;
        // Reverse slide: pageBody tweens from 720 units beside this page back to its world
        // position in 0.3 seconds, with no finish method, and renderGo is activated as it starts.
        EventDelegate eventDelegate = new EventDelegate(this, null);    
        if(sd == ScrollDirection.Left)
        {

            PageEffect.Instance().Execute_Pos(pageBody, 
                        new Vector3(m_Transform.position.x - 720, m_Transform.position.y, m_Transform.position.z),                      
                            m_Transform.position ,0.3f, eventDelegate);
            renderGo.SetActive(true);
        }else if (sd == ScrollDirection.Right)
        {
             PageEffect.Instance().Execute_Pos(pageBody, 
                        new Vector3(m_Transform.position.x + 720 , m_Transform.position.y, m_Transform.position.z),
                        m_Transform.position, 0.3f, eventDelegate);
             renderGo.SetActive(true);
        }
    }
	
    // 页面滑出完成后的回调
	protected virtual void CallBack()
	{
	}
    //输出错误信息
    protected void ErrCallback(string message)
    {
        // A non-null message hides the loading overlay, is logged and is shown in the frame's
        // message box; null is only logged as an error.
        if (message != null)
        {
            YXFrame.Instanse().HideLoading();
            Debug.LogWarning(message);
            if (gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
        else
        {
            Debug.LogError("message is null");
        }
    }
	/// <summary>
	/// Same as ErrCallback, except that a null message is ignored.
	/// </summary>
	protected void FailCallback(string message)
	{
		if (message != null)
		{
			YXFrame.Instanse().HideLoading();
			Debug.LogWarning(message);
			if (gameObject != null)
			{
				YXFrame.Instanse().ShowMsgBox(message);
			}
		}
	}
    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDestroy()
    {
        // Both destroying and disabling a page ask Unity to unload unused assets.
        Resources.UnloadUnusedAssets();
    }
    protected virtual void OnDisable()
    {
        Resources.UnloadUnusedAssets();       
    }
    
    /// <summary>
    /// 预览下拉加载是否结束
    /// </summary>
    /// <returns></returns>
    public virtual bool isEnd()
    {
        // Base pages report pull-down loading as finished.
        return true;
    }

    /// <summary>
    /// 列表刷新，（链表是最好的，它可以根据下表重载或者增加）
    /// </summary>
    public virtual void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        
    }

    /// <summary>
    /// 使UIlist滚动到最底部。（当上次最底部的位置坐标传入，滚动到该位置。）
    /// </summary>
    public virtual void UIListCurrmentLowPosition(Vector3 p) { 
        
    }

    // 更新界面
    public virtual void UpdateInterface(List<string> list)
    {
    }
    // 页面跳出前进行的操作
    public virtual List<string> BeforeClose()
    {
        // Null means nothing is passed back; YXFrame calls UpdateInterface on the revealed page
        // only for a non-null list.
        return null;
    }
    // 更新相机头像
    public virtual void UpdatePlayerFaceTexture(Texture t) { }
}
