/*
 * Shows one photo tile in the album grid. SetInfo, called by AlbumItemList as it fills the tile,
 * must supply the photo and the owning page before clicks can work. Tapping the tile opens a
 * viewer over the page's cached photos at this tile's index, and the delete button hands the
 * tile's GameObject to the page.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumItem : MonoBehaviour
{
    [HideInInspector]
    public PersonPhoto personPhoto;

    public GameObject DeleteBtn;

    public UITexture PhotoTexture;

    private MineAlbum pageScript;

    List<string> smalllist = new List<string>();

    int index;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(DeleteBtn).onClick = delegate(GameObject go)
        {
            DeletePhoto();
        };

        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
                    {
                        // The viewer gets the full-size img of every photo in the page's
                        // AllDataCache, in cache order.
                        YXFrame.Instanse().ShowPhotoGround(GetTextureList(), index);
                    };
    }

    void ShowPhotoGround()
    {

    }

    List<string> GetTextureList()
    {
        List<string> list = new List<string>();
        foreach (PersonPhoto p in pageScript.AllDataCache)
        {
            list.Add(p.img);
        }
        return list;
    }

    public void SetInfo(PersonPhoto data,MineAlbum scrpit, int _index, List<string> _list)
    {
        personPhoto = data;
        pageScript = scrpit;
        index = _index;
        smalllist = _list;
    }

    void DeletePhoto()
    {
        if(pageScript == null)
        {
            return;
        }
        pageScript.DeleteOnePersonPhoto(this.gameObject);
    }
}
