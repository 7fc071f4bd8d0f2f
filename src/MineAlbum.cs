/*
 * Runs the photo album page for one person, identified by personId in the open data. Photos arrive
 * in pages of 30 through a POST whose id field is a cursor: 0 for the first page, then the id of
 * the last photo received. Each reply is merged into AllDataCache, skipping photos already there,
 * and the new rows go to albumItemList, which calls UIListRefresh back when it wants more. The
 * user's own album also gets an edit button, an upload tile and single-photo deletion.
 * GetAlbumListFinished is a busy flag shared by loading and deletion.
 */
using UnityEngine;
using System.Collections.Generic;

public class MineAlbum : YXPage
{
    public GameObject PrefabContainer;

    public GameObject AlbumItemPrefab;

    public UIScrollView bodyScrollView;

    public GameObject SelectPhotoPrefab;

    GameObject selectPhotoCache;

    int page;
    int rows;
    int Total;

    /// <summary>
    /// Cleared when a list or delete request is sent and set again in the two success callbacks;
    /// while it is false, paging and deletion are ignored.
    /// </summary>
    bool GetAlbumListFinished = true;

    bool isFirstRequest = true;
    public Vector3 initLocationPos = new Vector3(0, 0, 0);
    [HideInInspector]
    public List<PersonPhoto> AllDataCache = new List<PersonPhoto>();
    private long DataId;
    private GameObject LastGameObject = null;
    private List<UIListItemDataStruct> UIDatalist;
    private UIListItemDataStruct uiListItemDataStruct;
    public AlbumItemList albumItemList;

    private List<PersonPhoto> albumListCache;

    [HideInInspector]
    public List<Texture> picList = new List<Texture>();

    public GameObject Upload;

    private int hasNext;

    private long personId;

    private string personName;

    [HideInInspector]
    public bool IsEdit;

    private GameObject EditBtn;

    int albumType;//0我的相册  1其它人的

    bool isReash;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        UIPanel panel = bodyScrollView.gameObject.GetComponent<UIPanel>();
        // Pins the scroll panel between the edges of the ViewAnchor object, 25 units above its
        // bottom and 110 below its top.
        panel.bottomAnchor.target = GameObject.Find("ViewAnchor").transform;
        panel.bottomAnchor.Set(0, 25f);
        panel.topAnchor.target = GameObject.Find("ViewAnchor").transform;
        panel.topAnchor.Set(1, -110f);

        AddTopBarChild("TopBtnBack");
        // The value must be a boxed long, because unboxing another numeric type throws.
        personId = (long)data["personId"];
        if (personId == UserAccountInformation.id)
        {
            AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的相册");
            albumType = 0;
            EditBtn = AddTopBarChild("TopEditAlbum");
            UIEventListener.Get(EditBtn.transform.GetChild(0).gameObject).onClick = delegate(GameObject go)
            {
                EditAlbum();
            };
        }
        else
        {
            if (data.ContainsKey("personName"))//从其他人主页点击进来
            {
                personName = (string)data["personName"];
            }
            // When personName is absent, the name part is null and the title is just the suffix.
            AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle(personName+ "的相册");
            albumType = 1;
        }
        EnabledScrollView(false);
        page = 1;
        rows = 30;
        Total = 0;
        DataId = 0;
        UIDatalist = new List<UIListItemDataStruct>();

        albumItemList.mineAlbumScript = this;
        albumItemList.Init(this, 215,24);
        albumItemList.SetPrefab(AlbumItemPrefab, 2, rows, true, 9);


        YXFrame.Instanse().ShowLoading("加载中");

        // The first request runs 0.2 seconds later through Invoke, which finds the method by name,
        // so renaming GetAlbumList stops loading.
        Invoke("GetAlbumList", 0.2f);
    }

    public void refreshData()
    {
        // Restarting from cursor 0 with an empty cache lets every photo of the first page pass the
        // duplicate check and reach the list as a first load.
        DataId = 0;
        isFirstRequest = true;
        AllDataCache.Clear();
        GetAlbumList();
    }
    public void GetAlbumList()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", DataId);
        param.Add("personId", personId);
        param.Add("size", rows);

        Http.Post<MineAlbumModel>(string.Empty, "personPhoto/listApp.do", param, GetAlbumListCallBack, FailCallback, ErrCallback);
        GetAlbumListFinished = false;
    }

    void GetAlbumListCallBack(MineAlbumModel result)
    {
        GetAlbumListFinished = true;

        ObletroTool.UIListPageHideLoading(this.gameObject);

        if (isFirstRequest)
        {
            // The total is read only from the first page's reply, and only when the server sends
            // one.
            if (result.total != null)
            {
                this.Total = result.total.Value;
            }
        }

        hasNext = result.hasNext;
        this.albumListCache = result.rows;

        // UIDatalist is reused, so clearing it leaves only this reply's new photos to hand to the
        // list.
        UIDatalist.Clear();

        List<System.Action> ls = new List<System.Action>();

        int index = 0;
        for (int i = 0; i < this.albumListCache.Count; i++)
        {
            index = i;
            // Contains uses PersonPhoto's equality, so a photo already cached from an earlier page
            // is skipped.
            if (!AllDataCache.Contains(this.albumListCache[i]))
            {
                uiListItemDataStruct = new UIListItemDataStruct();
                // The list shows the scaled image, while AllDataCache keeps the record whose full
                // img the viewer uses.
                uiListItemDataStruct.img = this.albumListCache[i].scaleimg;
                uiListItemDataStruct.data = this.albumListCache[i];
                UIDatalist.Add(uiListItemDataStruct);
                AllDataCache.Add(this.albumListCache[i]);
                ls.Add(delegate { DownLoadPic.GetImg(albumListCache[index].img, null); });
            }
        }

        if (albumType == 0)
        {
            // On the user's own album, the Upload object goes in as a first-line special child
            // ahead of the photos.
            List<GameObject> GoList = new List<GameObject>();
            GoList.Add(Upload);
            albumItemList.AddData(UIDatalist, GoList, isFirstRequest);
        }
        else
        {
            albumItemList.AddData(UIDatalist, isFirstRequest);
        }

        LastGameObject = null;
        isFirstRequest = false;
    }




    public override bool isEnd()
    {
        if (hasNext != 0)
        {
            return false;
        }
        return true;
    }

    public override void UIListRefresh(LoadingStateEnum loadingState = LoadingStateEnum.None)
    {
        if (loadingState == LoadingStateEnum.None)
        {
            if (isEnd())
            {
                return;
            }

            if (GetAlbumListFinished)
            {
                // The cursor is the id of the last photo in the latest reply, not in the whole
                // cache.
                DataId = albumListCache[albumListCache.Count-1].id;
                ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.Loading,20);
                GetAlbumList();
            }
        }                
        else
            ObletroTool.UIListPageShowLoading(this.gameObject, LoadingStateEnum.LoadAll,20);
    }

    void EditAlbum()
    {
        // Edit mode cannot be entered on an empty album.
        if (AllDataCache.Count == 0)
        {
            return;
        }
        if (!IsEdit)
        {
            IsEdit = true;
            albumItemList.AllPrefabItemsExtralUI(0);
            EditBtn.GetComponentInChildren<UILabel>().text = "取消编辑";
        }
        else
        {
            IsEdit = false;
            albumItemList.AllPrefabItemsExtralUI(1);
            EditBtn.GetComponentInChildren<UILabel>().text = "编辑";
        }
        albumItemList.SetAlbumState();
    }

    /// <summary>
    /// 删除一张图片
    /// </summary>
    public void DeleteOnePersonPhoto(GameObject go)
    {
        if (!GetAlbumListFinished)
        {
            return;
        }
        // Remembered for the callback, which finds the tile's list index and photo through it.
        LastGameObject = go;

        PersonPhoto p = go.GetComponent<AlbumItem>().personPhoto;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", p.id);

        Http.Post<ResultModel>(string.Empty, "personPhoto/PerPhoDelApp.do", param, DeleteOnePersonPhotoCallBack, FailCallback, ErrCallback);
        GetAlbumListFinished = false;
        YXFrame.Instanse().ShowLoading("正在处理");
    }

    void DeleteOnePersonPhotoCallBack(ResultModel result)
    {
        GetAlbumListFinished = true;
        YXFrame.Instanse().HideLoading();
        // Removing from AllDataCache at the list index relies on the list keeping the cache's
        // order. When the last photo goes, edit mode is switched off and the button label and
        // upload tile are reset.
        int index = albumItemList.GetDataIndexFromGameObject(LastGameObject);
        P.LogGreen("delete Index = " + index);
        albumItemList.DeleteData(index);
        PersonPhoto p = LastGameObject.GetComponent<AlbumItem>().personPhoto;
        if (AllDataCache.Contains(p))
        {
            AllDataCache.RemoveAt(index);
            if (AllDataCache.Count == 0)
            {
                IsEdit = false;
                albumItemList.AllPrefabItemsExtralUI(1);
                EditBtn.GetComponentInChildren<UILabel>().text = "编辑";
                albumItemList.SetAlbumState();
            }
        }
    }

    public override List<string> BeforeClose()
    {
        return new List<string>(){
                "my/otherSpace.do"//他人主页
            };
    }
}
