/*
 * Serves as the singleton root that owns every page, overlay and pop-up of the UI. Open pages live
 * in pageMap under increasing integer keys, with pageKeyIndex and currentPageKey working like a
 * stack pointer. ToPage pushes a new YXPageRoot under the next key and, depending on the page
 * type, either destroys the previous pages or slides the old one out and the new one in. Back and
 * the BackToPage variants move the key down, hand the closing page's BeforeClose list to the
 * revealed page's UpdateInterface, then close and destroy the current page. Update drives the
 * cache purge, the session countdown and the click and hold timers that canJump and
 * AndroidButtonBack read. Awake must run before any page opens, because it sets the instance and
 * creates pageMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//整个应用框架的启动入口
public class YXFrame : MonoBehaviour
{
	/// <summary>
	/// Starts the key counter at 1, so the first ToPage stores its page under key 2.
	/// </summary>
	private YXFrame()
	{
		pageKeyIndex                   = 1;
	}

	/// <summary>
	/// Minimum seconds between two accepted canJump calls; because currentClickTime starts at 2.0,
	/// the first jump passes.
	/// </summary>
	private const float clickTimeSpace = 0.4f;
    //页面根Prefab ,实例化后会做为YXFrame的子物体，用以装页面（YXPage）
    public GameObject YXPageRootPrefab;

    //遮罩Prefab ,遮罩打开和关闭时不会覆盖 TopBar 和 BottomBar
    public GameObject YXMarkPrefab;

    //加载中Prefab
    public GameObject LoadingPrefab;

    //加载中状态的 变量 （保证中间加载中状态的唯一性）
    private HttpLoading httpLoading;

    //半透明的遮罩
    public GameObject YXMarkNoBgPrefab;
    /// <summary>
    /// The single no-background mask; AddMarkNoBg creates it only while this is null, and
    /// HideSideBar destroys it after 0.2 seconds.
    /// </summary>
    [HideInInspector]
    public GameObject maskInstence;

    //页面堆栈 ，堆栈变量从 1 开始增加
    public Dictionary<int,GameObject> pageMap;

    //LeftSideBar的Prefab.
    public GameObject leftSideBarPrefab;

    //接收消息中心对象，预加载
    public GameObject MsgCenter;

    /// <summary>
    /// Instance of MsgCenter, created on the first ShowMsgCenter and afterwards only deactivated
    /// and reactivated.
    /// </summary>
    [HideInInspector]
    public GameObject msgCenter;
    //消息中心状态（消息中心已打开时该变量为true,关闭完成或者没有打开时为false）
    public bool messageCenterOpened;

    //主页面的路径 ，在unity中编辑，防止误操作
    public string mainPage;

    //大图查看器
    public GameObject PhotoGroundPrefab;
    /// <summary>
    /// Open photo viewer; non-null keeps ShowPhotoGround from opening a second one and makes Escape
    /// close it before the page.
    /// </summary>
    private GameObject photoGround;

    //我的预约编辑
    private GameObject mineApply;

    //堆栈当前变量计算值 默认从 1 开始  ，处于关闭状态的页面，该值只能小不能变，因为单线程下YXPage能保证关闭时会是最后一步执行。
    private int pageKeyIndex;

    //堆栈当前变量
    private int currentPageKey;

    //左边的菜单栏 ，该值只有存在表示一定已经被显示
    //轻量级 被弹出的侧边栏会完全展现出打开状态也可通过该变量判定
    private GameObject leftSideBar;

    //页面自行管理的遮罩
    private GameObject YXmark;

    //页面自行管理的无背景遮罩
    private GameObject YXMarkNoBg;

    //二维码
    public GameObject erWeima;
	//当前页面路径
	private string currmentPagePath;
    /// <summary>
    /// Prefab instantiated once into tipD by ShowMsgBox.
    /// </summary>
    public GameObject tipDialog;
    public GameObject tipDialogForComment;
    /// <summary>
    /// Comment dialog shared by both ShowCommentDetail overloads; Escape destroys it and sets this
    /// back to null.
    /// </summary>
    private GameObject commentDialog;
	
	/// <summary>
	/// Exit prompt object; its active state marks that Escape was already pressed once on a Normal
	/// page.
	/// </summary>
	public GameObject quit;
    private GameObject tipD;

    // UI相机
    [HideInInspector]
    public new Camera camera;

    // 背景特效专用相机
    private GameObject backGroundEffectsCamera;

    // 前景特效专用相机
    [HideInInspector]
    public GameObject frontGroundEffectsCamera;

    // 页面转场 ，点击间距值 ， 当currentClickTime大于clickTimeSpace时才会执行页面转场
    
    private float currentClickTime = 2.0f;
    //当前页面层级计数
    [HideInInspector]
    public int pageCount;

    //当前登录页面入栈的下标集合
    [HideInInspector]
    public int loginPageCount;
    //页面向左侧的 对应的X偏移
    public int pageMoveToLeftX = -448;

    //页面向右侧的 对应的X偏移
    public int pageMoveToRightX = 328;

    //是否打开第一个页面 用以阻断YXFrame和YXPage的 开关页面发出的关闭命令 
    private bool firstOpen = true;

    //防止误触页面切换的缓冲
    private float holdTime = 0.5f;
	
    //暂存上一个页面的图片的对象
    private GameObject _selectPhotoCache;

	//用户返回选择图片时用来暂存上一页面 
	public GameObject selectPhotoCache
	{
		get{return _selectPhotoCache;}
		set{_selectPhotoCache = value;}
	}
	//获取当前页面路径
	public string GetCurrmentPagePath()
	{
		return currmentPagePath;
	}
    // 单例
    static YXFrame instanse = null;
    private Transform m_transform;
    /// <summary>
    /// Returns the object stored by Awake; it is null until a YXFrame has woken, and a later Awake
    /// replaces it.
    /// </summary>
    public static YXFrame Instanse()
    {
        return instanse;
    }

    void Awake()
    {
		ObletroTool.UMenStart ();
		// Each key is read only if stored, so on a first run UserAccountInformation keeps its
		// defaults.
		if (NativeStorage.HasKey ("cityName")) {
			UserAccountInformation.currentCityName = NativeStorage.GetObject<string> ("cityName");
		}
		if (NativeStorage.HasKey ("cityId")) {
			UserAccountInformation.cityId = NativeStorage.GetObject<System.Nullable<long>> ("cityId");
		}
        m_transform = transform;
        // GetComponentInParent also checks this object itself, so the UI camera may sit here or on
        // any ancestor.
        camera = GetComponentInParent<Camera>();
        // GameObject.Find only returns active objects, so both effect cameras must be active at
        // Awake; LateUpdate later toggles the background one.
        backGroundEffectsCamera = GameObject.Find("BackGroundEffectsCamera");
        frontGroundEffectsCamera = GameObject.Find("FrontGroundEffectsCamera");
        instanse = this;
        pageMap = new Dictionary<int,GameObject>();
        // 每个请求结束后隐藏加载提示
        Http.SetOnOneLoadFinishedFunc(HideLoading);
        // Also registers a before-finish hook that hides the loading control owned by
        // Http.Instance().
        Http.SetOnOneLoadFinishedBeforeFunc(() => Http.Instance().loadingCtrl.HideLoading());
    }
	public static float sessionTime;
	public static void RanSessionTime()
	{
		// Update then lowers this each frame and sets it to 0 on the frame after it runs out.
		sessionTime = 15;
	}
    
    // 显示提示框
    public void ShowMsgBox(string msg)
    {
        // The dialog is built on first use and reactivated later, so one message box exists and
        // each call replaces its text.
        if (tipD == null)
        {
            tipD = NGUITools.AddChild(gameObject, tipDialog);
        }
        else
        {
            tipD.SetActive(true);
        }
        tipD.GetComponent<TipDialog>().lab.text = msg;
    }
    void Start()
    {
        PageJump.ToPage(mainPage);
        // Set after the jump, so the recorded path is mainPage whatever the jump itself stored.
        currmentPagePath = mainPage;
    }
    void Update()
    {
        Settings.timeForCacheRefresh -= Time.deltaTime;
        // When the timer reaches 0 all cached entries are deleted and it restarts at 600 seconds,
        // i.e. ten minutes.
        if (Settings.timeForCacheRefresh <= 0f)
        {
            Cache.Instanse().DeleteAll();
            Settings.timeForCacheRefresh = 10 * 60;
        }
		if (sessionTime > 0)
		{
			sessionTime -= Time.deltaTime;
		}else {
			sessionTime = 0;
		}
        // currentClickTime only grows until canJump resets it; holdTime may go negative, and
        // AndroidButtonBack only checks whether it is at most 0.
        currentClickTime += Time.deltaTime;
        AndroidButtonBack();
        holdTime -= Time.deltaTime;
    }
    // 保护背景特效相机
    void LateUpdate()
    {
        // The background effects camera is active only while the frame is moved from its origin,
        // as ShowSideBar and ShowMsgCenter do.
        if (m_transform.transform.localPosition == Vector3.zero)
        {
            backGroundEffectsCamera.SetActive(false);
        }
        else
        {
            backGroundEffectsCamera.SetActive(true);
        }
    }
    /// <summary>
    /// 可以指定页面加入堆栈的位置，逻辑与ToPage(即只有零位一种可能)
    /// </summary>
    /// <param name="path">写入页面的完整Unity资源路径</param>
    /// <param name="data">页面上下文作用域，传送字典数据用</param>
    /// <param name="subPageNoEffect">如果是子页面，是否有页面切换动画</param>
    /// <param name="AddPageOnZero">Add page on zero 是，主界面进入子界面  否，子界面关闭显示主界面</param>
    public void ToPage(string path, Dictionary<string, object> data = null, bool subPageNoEffect = false, bool AddPageOnZero = false)
    {
        
        // The side bar is closed and requests are stopped before the throttle check, so even a
        // rejected jump has these effects.
        HideSideBar();
        Http.StopAllLoad();
        if (!canJump())
        {
            return;
        }
        // Restarts the half-second Escape lockout, so a back press right after a jump is ignored.
        holdTime = 0.5f;
        // 清空资源
        Resources.UnloadUnusedAssets();
        // 播放跳转音效
		SelbeVexAudio.Instanse ().Play (SelbeVexAudio.MusicType.Button);
        currmentPagePath = path;
        // Trace: with both counters at 2, the new root goes under key 3 and currentPageKey becomes
        // 3 at the end; a stale entry under 3 is removed first so Add does not throw on a
        // duplicate key.
        pageKeyIndex++;
        pageCount++;
        //UIBody为根节点身体
        GameObject newPageRoot = NGUITools.AddChild(gameObject, YXPageRootPrefab);
        if (pageMap.ContainsKey(pageKeyIndex))
        {
            pageMap.Remove(pageKeyIndex);
        }
        pageMap.Add(pageKeyIndex, newPageRoot);
        //页面就位，等待加载完毕后运行页面动画
        //这里不等加载完执行动画是因为网速慢的情况欠佳
        YXPageRoot newRoot = newPageRoot.GetComponent<YXPageRoot>();
        // AddPage gets the new key and the caller's data; the page info read next picks the
        // transition branch.
        newRoot.AddPage(pageKeyIndex, path, data);
        //1.1新增该行代码
        var yxpageInfo = newRoot.GetPageInfo();
        // Normal pages replace the stack: the previous page and the one below it are destroyed,
        // except while firstOpen is true, when only the flag is cleared.
        if(yxpageInfo.pageType == YXPageType.Normal)
        {
            if (firstOpen == false)
            {
                pageMap[currentPageKey].GetComponent<YXPageRoot>().DestroyPage();
                // ContainsKey guards keys that were never used, such as the one under the first
                // page.
                if (pageMap.ContainsKey(currentPageKey - 1) && pageMap[currentPageKey - 1] != null)
                {
                    pageMap[currentPageKey - 1].GetComponent<YXPageRoot>().DestroyPage();
                }
                
            }
            else
            {
                firstOpen = false;
            }
            // 垃圾回收

            //清除内存
            System.GC.Collect();
        }
        else
        {
            // Sub-pages start one standard screen width to the right unless AddPageOnZero keeps
            // them at the origin.
            if (!AddPageOnZero)
            {
                newPageRoot.transform.localPosition = new Vector3(FrameConst.standardWidth, 0, 0);
            }
            // With animation the old page slides left and hides while the new one slides in from
            // the right; without it the new page is marked as not moving and the old one is only
            // made invisible, staying in pageMap for Back.
            if (!subPageNoEffect)
            {
                pageMap[currentPageKey].GetComponent<YXPageRoot>().MoveOut(YXPageRoot.MoveType.Left, YXPageRoot.MovedState.Hide);
                pageMap[pageKeyIndex].GetComponent<YXPageRoot>().MoveIn(YXPageRoot.MoveType.Right);
            }
            else
            {
                // 垃圾回收
                System.GC.Collect();
                pageMap[pageKeyIndex].GetComponent<YXPageRoot>().GetPage().PageIsMoveing = false;
                pageMap[currentPageKey].GetComponent<YXPageRoot>().SetPageVisible(false);
            }
        }
        // From here both counters are equal again, which every back method expects on entry.
        currentPageKey = pageKeyIndex;
    }

    // 从一个页面返回到上级页面
    public void Back()
    {
        try
        {
            //清空静态资源
            Resources.UnloadUnusedAssets();
            // After this decrement pageKeyIndex names the page to reveal while currentPageKey
            // still names the one being closed.
            pageKeyIndex--;
            Http.StopAllLoad();

            pageCount++;
            // The revealed page is placed one screen width to the left before it slides in.
            pageMap[pageKeyIndex].transform.localPosition = new Vector3(-FrameConst.standardWidth, 0, 0);
            pageMap[pageKeyIndex].SetActive(true);

            pageMap[pageKeyIndex].GetComponent<YXPageRoot>().MoveIn(YXPageRoot.MoveType.Left);

            // After call back page ,the current page will be destory ,the action will 
            // fail to update 

            List<string> tmp = pageMap[currentPageKey].GetComponentInChildren<YXPage>().BeforeClose();
            // BeforeClose returns null by default; only a non-null list reaches the revealed page,
            // and it is passed before the closing page is destroyed.
            if (tmp != null)
            {
                YXPage tmpPage = pageMap[pageKeyIndex].GetComponentInChildren<YXPage>();
                System.Type type = tmpPage.GetType();
                Convert.ChangeType(tmpPage, type);
                tmpPage.UpdateInterface(tmp);
            }
            pageMap[currentPageKey].GetComponent<YXPageRoot>().GetPage().ExecuteClose();

            // 隐藏当前页面的等待提示
            HideLoading();

            // MoveOut with destroy removes the closed page object when the slide ends.
            pageMap[currentPageKey].GetComponent<YXPageRoot>().MoveOut(YXPageRoot.MoveType.Right, YXPageRoot.MovedState.destroy);
            currentPageKey = pageKeyIndex;
            currmentPagePath = pageMap[pageKeyIndex].GetComponentInChildren<YXPage>().pageName;
        }
        catch (KeyNotFoundException e)
        {
            UnityEngine.Debug.LogWarning(e.Message);
            // Restores the index and makes it current again; e.g. on the first page, key 2, key 1
            // is absent, so Back only logs a warning.
            currentPageKey = ++pageKeyIndex;
        }
        catch (MissingReferenceException e)
        {
            UnityEngine.Debug.LogWarning(e.Message);
            currentPageKey = ++pageKeyIndex;
        }
    }
    /// <summary>
    /// 回到第几个页面
    /// </summary>
    /// <param name="fromThisPage"></param>
    public void BackToPage(int fromThisPage)
    {
        // Example: with current key 5 and fromThisPage 2, key 3 is revealed, page 5 is closed and
        // slid out, and the loop below destroys page 4.
        for (int i = 0; i < fromThisPage; i++)
        {
            pageKeyIndex--;
        }

        Resources.UnloadUnusedAssets();
        // Unlike Back, no exception is caught here, so a missing key throws to the caller.
        Http.StopAllLoad();

        pageCount++;
        pageMap[pageKeyIndex].SetActive(true);

        pageMap[pageKeyIndex].GetComponent<YXPageRoot>().MoveIn(YXPageRoot.MoveType.Left);

        // After call back page ,the current page will be destory ,the action will 
        // fail to update 

        List<string> tmp = pageMap[currentPageKey].GetComponentInChildren<YXPage>().BeforeClose();
        if (tmp != null)
        {
            YXPage tmpPage = pageMap[pageKeyIndex].GetComponentInChildren<YXPage>();
            System.Type type = tmpPage.GetType();
            Convert.ChangeType(tmpPage, type);
            tmpPage.UpdateInterface(tmp);
        }
        pageMap[currentPageKey].GetComponent<YXPageRoot>().GetPage().ExecuteClose();

        // 隐藏当前页面的等待提示
        HideLoading();

        pageMap[currentPageKey].GetComponent<YXPageRoot>().MoveOut(YXPageRoot.MoveType.Right, YXPageRoot.MovedState.destroy);
        //child node from tail to head
        for (int i = currentPageKey - 1; i > pageKeyIndex; i--)
        {
            // Only pages strictly between the revealed and the closed key are destroyed here; the
            // closed one is left to MoveOut.
            DestroyObject(pageMap[i].gameObject);
        }
        currentPageKey = pageKeyIndex;
        currmentPagePath = pageMap[pageKeyIndex].GetComponentInChildren<YXPage>().pageName;
    }
	/// <summary>
	/// 回到第几个页面且没页面动画
	/// </summary>
	/// <param name="fromThisPage">From this page.</param>
	public void BackToPageWithOutPageMove(int fromThisPage)
	{
		// Same pop as BackToPage, but the revealed page is placed straight at the origin and the
		// current page is destroyed at once, with no slide and no ExecuteClose.
		for (int i = 0; i < fromThisPage; i++)
			pageKeyIndex--;
		
		Resources.UnloadUnusedAssets();
		Http.StopAllLoad();
		pageCount++;
		pageMap[pageKeyIndex].SetActive(true);
		pageMap[pageKeyIndex].transform.localPosition = Vector3.zero;
		
		// After call back page ,the current page will be destory ,the action will 
		// fail to update 
		List<string> tmp = pageMap[currentPageKey].GetComponentInChildren<YXPage>().BeforeClose();
		if (tmp != null)
		{
			YXPage tmpPage = pageMap[pageKeyIndex].GetComponentInChildren<YXPage>();
			System.Type type = tmpPage.GetType();
			Convert.ChangeType(tmpPage, type);
			tmpPage.UpdateInterface(tmp);
		}
		// 隐藏当前页面的等待提示
		HideLoading();
		DestroyObject(pageMap[currentPageKey]);
		
		for (int i = currentPageKey - 1; i > pageKeyIndex; i--)
		{
			DestroyObject(pageMap[i].gameObject);
		}
		
		currentPageKey = pageKeyIndex;

	}
    /// <summary>
    ///  产生遮罩 ,不含背景不接受TopBar和BottomBar的消息
    /// </summary>
    /// <returns></returns>
    public GameObject AddMark()
    {
        // Each call makes a new mask that the frame keeps no reference to, so removing it is up to
        // the caller.
        return NGUITools.AddChild(gameObject, YXMarkPrefab);
    }

    /// <summary>
    /// 产生无背景遮罩
    /// </summary>
    public void AddMarkNoBg(YXMarkType markType)
    {
        // Does nothing while a mask exists, so the first caller's type wins; the drag target is
        // the first UIScrollView under this frame, which must exist.
        if (maskInstence == null)
        {
            maskInstence = NGUITools.AddChild(gameObject, YXMarkNoBgPrefab);
            maskInstence.GetComponent<YXMark>().markType = markType;
            maskInstence.AddComponent<YXBodyScrollViewDrag>().scrollView = GetComponentInChildren<UIScrollView>().gameObject;
        }
    }

    //产生Http加载动画，适用于拿东西拿不到要等一下, txt可选
    public void ShowLoading(string txt = null , Transform target = null , Vector3? offset = null , bool blockInput = true )
    {
        // One HttpLoading is created lazily and reused; later calls only change its text, position
        // and input blocking.
        if (httpLoading == null)
        {
            GameObject instence = NGUITools.AddChild(gameObject, LoadingPrefab);
            httpLoading = instence.GetComponent<HttpLoading>();
        }

        // Null or empty text falls back to the default label.
        if(txt != null && txt != string.Empty)
        {
            httpLoading.show(txt);    
        }else{
            httpLoading.show("加载中");
        }

        if(target != null)
        {
            // With an offset the overlay takes the target's world position and then shifts
            // locally; without one the target's world position is used as a local position.
            if(offset != null)
            {
                httpLoading.transform.position = target.position;
                httpLoading.transform.localPosition += offset.Value;
            }else{
                httpLoading.transform.localPosition = target.position;
            }




        }else{
            httpLoading.transform.localPosition = Vector3.zero;
        }

        // blockInput controls whether the loading overlay blocks touches on the page
        // underneath.
        httpLoading.gameObject.GetComponent<BoxCollider>().enabled = blockInput;
    }
    //结束加载动画
    public void HideLoading()
    {
        // Does nothing before the overlay exists, which lets Awake register it as the per-request
        // hook.
        if (httpLoading != null)
        {
            httpLoading.hide();
        }
    }

    // 显示左侧边栏
    public void ShowSideBar()
    {
        // Slides the frame to pageMoveToRightX, 328 by default, over 0.2 seconds, shrinks the
        // viewport to x 0.1, y 0.1, height 0.8, and adds a LeftSideBar mask whose click calls
        // HideSideBar.
        PageEffect.Instance().Execute_Pos(gameObject, gameObject.transform.localPosition, new Vector3(pageMoveToRightX, 0, 0), 0.2f);
        camera.rect = new Rect(0.1f, 0.1f, 1, 0.8f);
        AddMarkNoBg(YXMarkType.LeftSideBar);
    }

    // 隐藏左侧边栏
    public void HideSideBar()
    {
        // Tweens back to the origin and restores the full viewport even when nothing is open, so
        // ToPage's call still restarts this tween.
        PageEffect.Instance().Execute_Pos(gameObject, gameObject.transform.localPosition, new Vector3(0, 0, 0), 0.2f);
        camera.rect = new Rect(0, 0, 1, 1);
        if (maskInstence != null)
        {
            Destroy(maskInstence.GetComponent<YXBodyScrollViewDrag>());
            // The drag component goes at once, but the mask object only after 0.2 seconds, the
            // length of the slide.
            Destroy(maskInstence, 0.2f);
        }
    }

    //展示图片的ground , textures 图片列表 , index当前显示的下标
    public void ShowPhotoGround(List<string> textures, int index,PhotoGround.ShowPhotoCallBack _showPhotoCallBack = null )
    {
        // A null or empty list only logs its count, 0, and returns.
        if (textures == null || textures.Count==0)
        {
            Debug.Log(textures == null ? 0 : textures.Count);
            return;
        }
        // While a viewer is open further calls are ignored; the list is stored in the static
        // UIPhoto.PhotoList before the callback and start index are set.
        if (photoGround == null)
        {
            photoGround = NGUITools.AddChild(gameObject, PhotoGroundPrefab);
            UIPhoto.PhotoList = textures;
            var photoGrond = photoGround.GetComponent<PhotoGround>();
            photoGrond._ShowPhotoCallBack = _showPhotoCallBack;
            photoGrond.index = index;
        };
    }
	
    public void ShowMineEdit(GameObject MineApply)
    {
        if (mineApply == null)
        {
            // The parent is found by the object name YXFrame and the editor is placed 96 units up;
            // one instance exists until Escape destroys it.
            mineApply = NGUITools.AddChild(GameObject.Find("YXFrame"), MineApply);
            mineApply.transform.localPosition = new Vector3(0, 96, 0);
        }
    }

    public void HidePhotoGround()
    {
        Destroy(photoGround);
    }

    // 显示消息中心
    public void ShowMsgCenter (EventDelegate OnFinishCallback = null)
    {
        // The flag is set before the slide and cleared only in HideMsgCenterDone, so repeat calls
        // during either slide are ignored.
        if (messageCenterOpened)
        {
            return;
        }
        messageCenterOpened =true;
        if (msgCenter == null)
        {
            msgCenter = (GameObject)Instantiate(MsgCenter, new Vector3 (1000 ,0 ,0), Quaternion.identity);
            msgCenter.transform.parent = this.transform;
            msgCenter.transform.localPosition = new Vector3(610 ,0 ,0);
            msgCenter.transform.localScale = new Vector3(1 ,1 ,1);

         }
        
        // The tween always starts from the origin and moves the frame to x -500 in 0.15 seconds.
        PageEffect.Instance().Execute_Pos(this.gameObject ,  new Vector3(0,0,0) , new Vector3(-500*1,0,0) , 0.15f , OnFinishCallback);
        msgCenter.SetActive(true);
 
    }

    public void HideMsgCenter()
    {
        HideLoading();
        Vector3 CurrentPos = this.transform.localPosition;
        // NGUI invokes HideMsgCenterDone by name when the tween ends, so renaming that method
        // stops the hide from finishing.
        PageEffect.Instance().Execute_Pos(this.gameObject, CurrentPos, new Vector3(0, 0, 0), 0.2f, new EventDelegate(this, "HideMsgCenterDone"));

    }

    private void HideMsgCenterDone()
    {
        msgCenter.SetActive(false);
        messageCenterOpened = false;
    }

    // 用于基础页面调用的当前页面， 通常用于跳转和向原跳转页传值用
    public GameObject GetCurrentYXPageRoot()
    {
        // currentPageKey starts at 0 and no page uses that key, so this throws
        // KeyNotFoundException before the first page opens.
        return pageMap[currentPageKey];
    }

    public bool canJump()
    {
        // Each accepted call resets the timer, so calls pass at most once per 0.4 seconds; a
        // rejected call leaves it running.
        if (currentClickTime < clickTimeSpace)
        {
            return false;
        }
        currentClickTime = 0;
        return true;
    }

    /// <summary>
    /// Android系统返回键的触发位置
    /// </summary>
    public void AndroidButtonBack()
    {
		// Escape is handled only once holdTime has run out, and each press closes one thing in
		// order: photo picker, photo viewer, confirm tip, reservation editor, comment dialog, then
		// the page.
		if ( Input.GetKeyDown( KeyCode.Escape ) && holdTime <= 0 ) {
            
			if(selectPhotoCache != null && selectPhotoCache.activeSelf)
			{
				selectPhotoCache.GetComponent<SelectPhoto>().Close(selectPhotoCache);
			}
			else if(photoGround != null)
			{
                Destroy(photoGround);
			}
			else if(ConfirmTip.Instanse().gameObject.activeSelf)
			{
                ConfirmTip.Instanse().gameObject.SetActive(false);
			}
			else if(mineApply != null)
			{
				Destroy(mineApply);
			}else if(commentDialog != null){
                Destroy(commentDialog.gameObject);
                commentDialog = null;
            }
            else// 不可和其余的功能并列
            {
                // Only this branch restarts the half-second lockout.
                holdTime = 0.5f;
                //页面是YXPage   
                if(pageMap[pageKeyIndex].GetComponentInChildren<YXPageInfo>() != null && pageMap[pageKeyIndex].GetComponentInChildren<YXPageInfo>().pageType != YXPageType.Normal )
                {
                    //有返回委托的单元
                    if(pageMap[pageKeyIndex].GetComponent<YXPageRoot>().YXTopbar.GetComponentInChildren<TopBtnBack>().OnBtnClik !=null){
                        // A back handler set on the top bar's back button replaces the plain Back
                        // call.
                        pageMap[pageKeyIndex].GetComponent<YXPageRoot>().YXTopbar.GetComponentInChildren<TopBtnBack>().OnBtnClik(null);
                    }else{
                        Back();    
                    }
                }
                else if (quit.activeInHierarchy)
                {
                    // Reached on a Normal page, or one without page info, when the quit prompt
                    // already shows, i.e. on the second press.
                    Application.Quit();
                }
                else
                {
                    quit.GetComponent<TipDialog>().lab.text = "再次点击将退出应用";
                    quit.SetActive(true);
                    // Zero lets the very next Escape press through to the quit check.
                    holdTime = 0.0f;
                }
            }
        }
    }
    /// <summary>
    /// 帖子评论弹出显示
    /// </summary>
    /// <param name="comm">评论</param>
	public void ShowCommentDetail(OrgCommet comm)
	{
		 // A missing dialog is built from the prefab; one that exists is reactivated and refilled.
		 if(commentDialog == null)
         {
              commentDialog = NGUITools.AddChild(gameObject, tipDialogForComment);
         }
         else
         {
              commentDialog.SetActive(true);
         }

         commentDialog.GetComponent<TipDialogForComment>().ShowCommentDetail(comm);
    }

    public void ShowCommentDetail(string name, string time, string content)
    {
        if (commentDialog == null)
        {
            commentDialog = NGUITools.AddChild(gameObject, tipDialogForComment);
        }
        else
        {
            commentDialog.SetActive(true);
        }

        commentDialog.GetComponent<TipDialogForComment>().ShowCommentDetail(name, time, content);
    }
    public void HideMsgBox()
    {
        if (tipD != null)
        {
            tipD.SetActive(false);
        }
    }
    void OnApplicationFocus()
    {
        // When logged in, sends a keepSession.do GET without callbacks.
        ObletroTool.UMenStart ();
        if(UserAccountInformation.isLogin)
            Http.Get<ResultModel>(string.Empty, "keepSession.do", null,null);
    }
    void OnApplicationPause()
    {
        ObletroTool.TalkingdataStop();
    }
    void OnApplicationQuit()
    {
        ObletroTool.TalkingdataStop();
    }
}
