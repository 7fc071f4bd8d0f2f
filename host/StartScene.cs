/*
 * Builds the app's two scenes as object trees in code. Advert makes scene 0, and Build makes scene
 * 1 with the frame, its templates and the start-up services. Both first call App, which stores the
 * config URL and main page, registers the prefabs and hooks Load to level-load requests, so a
 * later scene load rebuilds scene 1 from the same two values. Each tree is put together inactive
 * by Child and the small helpers below it, and its fields are wired while it sleeps. One
 * SetActive(true) at the end then wakes every script together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity's part of the start: scene 0, the first-launch advert, and scene 1 "Index", the objects that the
/// start-up scene holds and the frame's own prefabs, each with only the children and components that their
/// scripts look up. Fields that Unity would fill from the scene are set while the tree is still inactive,
/// then the scene wakes. Application.LoadLevel (1 or "Index") ends the current scene and builds scene 1 anew.
/// </summary>
public class StartScene
{
    /// <summary>
    /// Kept by App for Load, whose event hands over only a level name; without them a rebuild would
    /// not know the URL or the main page.
    /// </summary>
    static string config, main;

    /// <summary>
    /// Handles on the built scene-1 objects, returned to Build's caller; Advert returns its
    /// LodingAdt instead.
    /// </summary>
    public GameObject uiRoot;
    public YXFrame frame;
    public DownloadText downloadText;
    public UpdateVersion updateVersion;
    public TipDialog msgBox;
    public LeftSideBarScript sideBar;

    /// <summary>What the app holds whatever the scene: its prefabs, its StreamingAssets files, and the scene loads.</summary>
    static void App(string configUrl, string mainPage)
    {
        config = configUrl;
        main = mainPage;
        // DownloadText takes its config location from this static, so it is set before any scene
        // script wakes.
        DownloadText.path = configUrl;
        Application.streamingAssetsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        AppPrefabs.Register();
        // Removing before adding keeps exactly one subscription, since App runs on every Advert
        // and Build call, including the rebuilds that Load itself makes.
        Application.levelLoadRequested -= Load;
        Application.levelLoadRequested += Load;
    }

    static void Load(string level)
    {
        // Every level name, 0 included, leads to scene 1; only Advert ever builds the advert.
        Build(config, main);
    }

    /// <summary>Scene 0: the advert that the first launch shows (blank art); a tap leaves it for scene 1.</summary>
    public static LodingAdt Advert(string configUrl, string mainPage = "Home/Home")
    {
        App(configUrl, mainPage);
        var root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
        // Unity holds back Awake and OnEnable for components added to an inactive object until it
        // activates, so the banner and click handler are in place before LodingAdt runs.
        root.SetActive(false);
        var camera = Child(root, "Camera", typeof(Camera), typeof(UICamera));
        var advert = Child(camera, "Advert", typeof(UITexture), typeof(BoxCollider), typeof(UIButton)).AddComponent<LodingAdt>();
        advert.banner = Child(advert.gameObject, "Banner", typeof(UIPanel)).GetComponent<UIPanel>();
        // NGUI resolves this delegate by method name, so renaming TurnToLogin on LodingAdt breaks
        // the tap.
        advert.GetComponent<UIButton>().onClick.Add(new EventDelegate(advert, "TurnToLogin"));
        root.SetActive(true);
        return advert;
    }

    /// <summary>Scene 1, "Index".</summary>
    public static StartScene Build(string configUrl, string mainPage = "Home/Home")
    {
        App(configUrl, mainPage);
        var s = new StartScene();
        var root = s.uiRoot = new GameObject("UI Root");
        // Stays inactive until the end of Build, so no script below sees an unset field.
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        root.AddComponent<UIPanel>();
        root.AddComponent<UIRootInit>();
        Child(root, "ViewAnchor", typeof(UIWidget));
        // the side bar is drawn by the background camera, which the frame shows while it is slid aside
        s.sideBar = SideBar(new GameObject("BackGroundEffectsCamera", typeof(Camera)));
        // Stored in no field and given no parent, so like the background camera it sits outside
        // the UI Root.
        new GameObject("FrontGroundEffectsCamera", typeof(Camera));
        var camera = Child(root, "Camera", typeof(Camera), typeof(UICamera));

        var frameGo = Child(camera, "YXFrame");
        var frame = s.frame = frameGo.AddComponent<YXFrame>();
        frame.mainPage = mainPage;
        // The quit dialog and ErWeima are live children of the camera and start hidden: one is
        // deactivated, the other has its fade tween disabled so it does not play on wake.
        frame.quit = Dialog(camera, "Quit");
        frame.quit.SetActive(false);
        frame.erWeima = Child(camera, "ErWeima", typeof(UIWidget), typeof(TweenAlpha));
        frame.erWeima.GetComponent<TweenAlpha>().enabled = false;
        // Objects made in this block get no parent, and each is held only through a frame field, a
        // Resources entry or another template's field.
        using (EngineLoop.BuildingAssets())
        {
            frame.YXPageRootPrefab = PageRootPrefab();
            frame.LoadingPrefab = LoadingPrefab();
            frame.tipDialog = Dialog(null, "TipDialog");
            frame.YXMarkPrefab = new GameObject("YXMark", typeof(UIWidget), typeof(YXMark));
            frame.YXMarkNoBgPrefab = new GameObject("YXMarkNoBg", typeof(UIWidget), typeof(YXMark));
            // Built inactive and registered by path, so a Resources lookup of
            // "CommonPrefabs/ConfirmTip" gets this object; PrintScreen lists any ConfirmTip that
            // is active.
            var confirm = new GameObject("ConfirmTip").AddComponent<ConfirmTip>();
            confirm.ConfirmBtn = Child(confirm.gameObject, "Confirm", typeof(BoxCollider), typeof(UISprite), typeof(WidgetPressColor));
            confirm.CancelBtn = Child(confirm.gameObject, "Cancel", typeof(BoxCollider), typeof(UISprite), typeof(WidgetPressColor));
            confirm.CloseBtn = Child(confirm.gameObject, "Close", typeof(BoxCollider));
            confirm.textLabel = Child(confirm.gameObject, "Text", typeof(UILabel)).GetComponent<UILabel>();
            confirm.titleLabel = Child(confirm.gameObject, "Title", typeof(UILabel)).GetComponent<UILabel>();
            confirm.gameObject.SetActive(false);
            Resources.Register("CommonPrefabs/ConfirmTip", confirm.gameObject);
            frame.MsgCenter = new GameObject("MsgCenter", typeof(UIWidget));
            var photo = new GameObject("PhotoGround", typeof(UIWidget), typeof(BoxCollider)).AddComponent<PhotoGround>();
            photo.photo = Child(photo.gameObject, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            photo.pageLabel = Label(photo.gameObject, "Page");
            // the picture saves to the phone's gallery when held: the viewer's collider takes the hold, as it takes taps and swipes
            var hold = photo.gameObject.AddComponent<SavePicItem>();
            hold.myTexture = photo.photo;
            var save = Child(null, "SavePic", typeof(UIWidget)).AddComponent<SavePic>();
            save.SaveBtn = Child(save.gameObject, "Save", typeof(BoxCollider));
            save.Mask = Child(save.gameObject, "Mask", typeof(BoxCollider));
            hold.SaveBtnPrefab = save.gameObject;
            frame.PhotoGroundPrefab = photo.gameObject;
            var comment = new GameObject("TipDialogForComment", typeof(UIWidget)).AddComponent<TipDialogForComment>();
            comment.Name = Label(comment.gameObject, "Name");
            comment.Time = Label(comment.gameObject, "Time");
            comment.CommentDetail = Label(comment.gameObject, "CommentDetail");
            frame.tipDialogForComment = comment.gameObject;
        }

        var ctrl = Child(root, "HttpLoadingCtrl").AddComponent<HttpLoadingCtrl>();
        ctrl.textLabel = Child(ctrl.gameObject, "Text", typeof(UILabel)).GetComponent<UILabel>();
        ctrl.textLabelBg = Child(ctrl.gameObject, "Bg", typeof(UISprite)).GetComponent<UISprite>();

        var update = Child(root, "UpdateVersion");
        // Hidden at start; the same object is handed to DownloadText below as its UpdateVersion
        // field.
        update.SetActive(false);
        var uv = s.updateVersion = update.AddComponent<UpdateVersion>();
        uv.Now = Button(update, "Now");
        uv.Next = Button(update, "Next");
        uv.Close = Button(update, "Close");
        uv.textLabel = Child(update, "Text", typeof(UILabel)).GetComponent<UILabel>();
        uv.titleLabel = Child(update, "Title", typeof(UILabel)).GetComponent<UILabel>();
        uv.processBar = Child(update, "Process", typeof(UILabel)).GetComponent<UILabel>();

        // One object carries the audio player, the button sounds and, below, DownloadText;
        // SelbeVexAudio is given the AudioSource on that same object.
        var audio = Child(root, "AudioSource", typeof(AudioSource), typeof(SelbeVexAudio), typeof(ButtonAudio));
        audio.GetComponent<SelbeVexAudio>().audioSource = audio.GetComponent<AudioSource>();
        var dt = s.downloadText = audio.AddComponent<DownloadText>();
        dt.yxf = frame;
        dt.UpdateVersion = update;
        // A live TipDialog under the root, separate from the unparented tipDialog template; Build
        // returns it as msgBox, and DownloadText holds it as mbox.
        s.msgBox = dt.mbox = Dialog(root, "MsgBox").GetComponent<TipDialog>();
        dt.loadOnce = Child(root, "LoadOnce");
        camera.AddComponent<Share>();
        // what the phone's layer hands a tapped push message to
        new GameObject("PushMessage", typeof(PushMessage));

        // Single wake-up: every script in the root tree gets Awake and OnEnable here, after all
        // the fields above are set.
        root.SetActive(true);
        return s;
    }

    /// <summary>The page root that YXFrame instantiates for every page.</summary>
    static GameObject PageRootPrefab()
    {
        // Template only: the position tween is disabled so that a copy does not start sliding when
        // it is created.
        var go = new GameObject("YXPageRoot", typeof(TweenPosition));
        go.GetComponent<TweenPosition>().enabled = false;
        Child(go, "Background", typeof(UISprite));
        var pageRoot = go.AddComponent<YXPageRoot>();
        pageRoot.YXTopbar = Child(go, "YXTopbar", typeof(UIWidget), typeof(YXTopbar));
        Child(pageRoot.YXTopbar, "BG", typeof(UISprite));
        pageRoot.YXBottombar = Child(go, "YXBottombar", typeof(UIWidget), typeof(YXBottombar));
        pageRoot.ScrollBar = Child(go, "ScrollBar", typeof(UIScrollBar));
        pageRoot.YXBody = Child(go, "YXBody");
        var body = pageRoot.YXBody.AddComponent<YXBody>();
        // The scroll view is soft-clipped and moves vertically only; its SpringPanel is disabled
        // so it does not start moving the panel on its own.
        body.scrollView = Child(pageRoot.YXBody, "ScrollView", typeof(UIPanel), typeof(UIScrollView), typeof(SpringPanel), typeof(YXBodyScrollView));
        body.scrollView.GetComponent<SpringPanel>().enabled = false;
        body.scrollView.GetComponent<UIPanel>().clipping = UIPanel.Clipping.SoftClip;
        body.scrollView.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // Sub-pages go into Container inside the clipped panel, while DragScrollView is a sibling
        // of ScrollView under YXBody, not inside it.
        body.subPageContainer = Child(body.scrollView, "Container");
        body.DragScrollView = Child(pageRoot.YXBody, "DragScrollView", typeof(BoxCollider), typeof(UIDragScrollView));
        return go;
    }

    /// <summary>The left side bar: five menus Item1..Item5 (news, feedback, clear cache, terms, about), each with its Bg.</summary>
    static LeftSideBarScript SideBar(GameObject parent)
    {
        var go = Child(parent, "LeftSideBar", typeof(UIWidget));
        var bar = go.AddComponent<LeftSideBarScript>();
        bar.mSidebarMenus = new List<GameObject>();
        var bgs = new List<UISprite>();
        // Menus and their Bg sprites are built in one loop, so bgSprites[k] always belongs to
        // mSidebarMenus[k]; i = 3 gives Item3 at index 2.
        for (int i = 1; i <= 5; i++)
        {
            var item = Child(go, "Item" + i, typeof(UIWidget), typeof(BoxCollider));
            bgs.Add(Child(item, "Bg", typeof(UISprite)).GetComponent<UISprite>());
            bar.mSidebarMenus.Add(item);
        }
        bar.bgSprites = bgs.ToArray();
        // Index 2 is Item3, the clear-cache menu, which is the only menu given a Size label.
        bar.cacheSizeLabel = Label(bar.mSidebarMenus[2], "Size");
        return bar;
    }

    static UILabel Label(GameObject parent, string name)
    {
        return Child(parent, name, typeof(UILabel)).GetComponent<UILabel>();
    }

    static GameObject LoadingPrefab()
    {
        var go = new GameObject("Loading", typeof(BoxCollider));
        var loading = go.AddComponent<HttpLoading>();
        loading.infoLabel = Child(go, "Info", typeof(UILabel)).GetComponent<UILabel>();
        loading.textLabel = Child(go, "Text", typeof(UILabel)).GetComponent<UILabel>();
        // Spin is kept as a GameObject rather than as its sprite component.
        loading.loading = Child(go, "Spin", typeof(UISprite));
        return go;
    }

    static GameObject Dialog(GameObject parent, string name)
    {
        // A null parent leaves the dialog at the scene root, as the tipDialog template uses it;
        // the dialog's text goes through its Label child.
        var go = Child(parent, name);
        go.AddComponent<TipDialog>().lab = Child(go, "Label", typeof(UILabel)).GetComponent<UILabel>();
        return go;
    }

    static GameObject Button(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(BoxCollider));
        // This Label is stored in no field; only the collider object is returned.
        Child(go, "Label", typeof(UILabel));
        return go;
    }

    /// <summary>
    /// Components are added in the order given; a null parent leaves the object unparented at the
    /// scene root.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }
}
