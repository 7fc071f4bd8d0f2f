using System;
using UnityEngine;

/// <summary>
/// Unity's part of the start: the objects that the start-up scene holds and the frame's own prefabs,
/// each with only the children and components that their scripts look up. Fields that Unity would
/// fill from the scene are set while the tree is still inactive, then the scene wakes.
/// </summary>
public class StartScene
{
    public GameObject uiRoot;
    public YXFrame frame;
    public DownloadText downloadText;
    public UpdateVersion updateVersion;
    public TipDialog msgBox;

    public static StartScene Build(string configUrl, string mainPage = "Home/Home")
    {
        DownloadText.path = configUrl;
        var s = new StartScene();
        var root = s.uiRoot = new GameObject("UI Root");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        root.AddComponent<UIPanel>();
        root.AddComponent<UIRootInit>();
        Child(root, "ViewAnchor", typeof(UIWidget));
        new GameObject("BackGroundEffectsCamera", typeof(Camera));
        new GameObject("FrontGroundEffectsCamera", typeof(Camera));
        var camera = Child(root, "Camera", typeof(Camera), typeof(UICamera));

        var frameGo = Child(camera, "YXFrame");
        var frame = s.frame = frameGo.AddComponent<YXFrame>();
        frame.mainPage = mainPage;
        frame.quit = Dialog(camera, "Quit");
        frame.quit.SetActive(false);
        frame.erWeima = Child(camera, "ErWeima", typeof(UIWidget), typeof(TweenAlpha));
        frame.erWeima.GetComponent<TweenAlpha>().enabled = false;
        using (EngineLoop.BuildingAssets())
        {
            frame.YXPageRootPrefab = PageRootPrefab();
            frame.LoadingPrefab = LoadingPrefab();
            frame.tipDialog = Dialog(null, "TipDialog");
            frame.YXMarkPrefab = new GameObject("YXMark", typeof(UIWidget), typeof(YXMark));
            frame.YXMarkNoBgPrefab = new GameObject("YXMarkNoBg", typeof(UIWidget), typeof(YXMark));
            var confirm = new GameObject("ConfirmTip").AddComponent<ConfirmTip>();
            confirm.ConfirmBtn = Child(confirm.gameObject, "Confirm", typeof(BoxCollider));
            confirm.CancelBtn = Child(confirm.gameObject, "Cancel", typeof(BoxCollider));
            confirm.CloseBtn = Child(confirm.gameObject, "Close", typeof(BoxCollider));
            confirm.textLabel = Child(confirm.gameObject, "Text", typeof(UILabel)).GetComponent<UILabel>();
            confirm.titleLabel = Child(confirm.gameObject, "Title", typeof(UILabel)).GetComponent<UILabel>();
            Resources.Register("CommonPrefabs/ConfirmTip", confirm.gameObject);
            // missing art: a blank placeholder for the picture Share saves for sharing
            Resources.Register("3", new Texture2D(8, 8));
        }

        var ctrl = Child(root, "HttpLoadingCtrl").AddComponent<HttpLoadingCtrl>();
        ctrl.textLabel = Child(ctrl.gameObject, "Text", typeof(UILabel)).GetComponent<UILabel>();
        ctrl.textLabelBg = Child(ctrl.gameObject, "Bg", typeof(UISprite)).GetComponent<UISprite>();

        var update = Child(root, "UpdateVersion");
        update.SetActive(false);
        var uv = s.updateVersion = update.AddComponent<UpdateVersion>();
        uv.Now = Button(update, "Now");
        uv.Next = Button(update, "Next");
        uv.Close = Button(update, "Close");
        uv.textLabel = Child(update, "Text", typeof(UILabel)).GetComponent<UILabel>();
        uv.titleLabel = Child(update, "Title", typeof(UILabel)).GetComponent<UILabel>();
        uv.processBar = Child(update, "Process", typeof(UILabel)).GetComponent<UILabel>();

        var audio = Child(root, "AudioSource", typeof(AudioSource), typeof(SelbeVexAudio), typeof(ButtonAudio));
        audio.GetComponent<SelbeVexAudio>().audioSource = audio.GetComponent<AudioSource>();
        var dt = s.downloadText = audio.AddComponent<DownloadText>();
        dt.yxf = frame;
        dt.UpdateVersion = update;
        s.msgBox = dt.mbox = Dialog(root, "MsgBox").GetComponent<TipDialog>();
        dt.loadOnce = Child(root, "LoadOnce");
        Child(root, "Share").AddComponent<Share>();

        root.SetActive(true);
        return s;
    }

    /// <summary>The page root that YXFrame instantiates for every page.</summary>
    static GameObject PageRootPrefab()
    {
        var go = new GameObject("YXPageRoot", typeof(TweenPosition));
        go.GetComponent<TweenPosition>().enabled = false;
        Child(go, "Background", typeof(UIWidget));
        var pageRoot = go.AddComponent<YXPageRoot>();
        pageRoot.YXTopbar = Child(go, "YXTopbar", typeof(UIWidget), typeof(YXTopbar));
        Child(pageRoot.YXTopbar, "BG", typeof(UISprite));
        Child(pageRoot.YXTopbar, "TopBtnBack", typeof(BoxCollider), typeof(TopBtnBack));
        pageRoot.YXBottombar = Child(go, "YXBottombar", typeof(UIWidget), typeof(YXBottombar));
        pageRoot.ScrollBar = Child(go, "ScrollBar", typeof(UIScrollBar));
        pageRoot.YXBody = Child(go, "YXBody");
        var body = pageRoot.YXBody.AddComponent<YXBody>();
        body.scrollView = Child(pageRoot.YXBody, "ScrollView", typeof(UIPanel), typeof(UIScrollView), typeof(SpringPanel), typeof(YXBodyScrollView));
        body.scrollView.GetComponent<SpringPanel>().enabled = false;
        body.scrollView.GetComponent<UIPanel>().clipping = UIPanel.Clipping.SoftClip;
        body.subPageContainer = Child(body.scrollView, "Container");
        body.DragScrollView = Child(pageRoot.YXBody, "DragScrollView", typeof(BoxCollider), typeof(UIDragScrollView));
        return go;
    }

    static GameObject LoadingPrefab()
    {
        var go = new GameObject("Loading", typeof(BoxCollider));
        var loading = go.AddComponent<HttpLoading>();
        loading.infoLabel = Child(go, "Info", typeof(UILabel)).GetComponent<UILabel>();
        loading.textLabel = Child(go, "Text", typeof(UILabel)).GetComponent<UILabel>();
        loading.loading = Child(go, "Spin", typeof(UISprite));
        return go;
    }

    static GameObject Dialog(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<TipDialog>().lab = Child(go, "Label", typeof(UILabel)).GetComponent<UILabel>();
        return go;
    }

    static GameObject Button(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(BoxCollider));
        Child(go, "Label", typeof(UILabel));
        return go;
    }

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
