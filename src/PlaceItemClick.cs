/*
 * Row behaviour for an interview place. A tap stores the row's ItemInfo id and name as the chosen
 * place and goes back. Pressing recolours the row, and tapping the address asks the native side to
 * open a map. While pressed, colours switch to the ItemInfo select colour and white. On release
 * they return to fixed unselected colours.
 */
using UnityEngine;

public class PlaceItemClick : MonoBehaviour {

    public UISprite ItemBG;
    public UITexture Mask;
    public UILabel Name;
    public UISprite Map;
    public UILabel Address;
    public UILabel Distance;
    public UISprite Line;
    private ItemInfo info;
    private Color32 whith;
    public string openMapParam;
    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = Click;
        UIEventListener.Get(Address.gameObject).onClick = ShowMap;
        // ItemInfo is read from this same object, where PlaceUIList writes the id and name.
        info = GetComponent<ItemInfo>();
        whith = new Color32(255,255,255,255);
    }
    private void Click(GameObject go)
    {
        // The choice is stored and the page closed 0.5 s after the tap.
        Invoke("InvokingBack", 0.5f);
    }

    private void InvokingBack()
    {
        UserAccountInformation.regPlace = info.ItemId;
        UserAccountInformation.placeName = info.value;
        YXFrame.Instanse().Back();
    }

    /// <summary>
    /// NGUI calls OnPress with true when pressed and false when released.
    /// </summary>
    void OnPress(bool flag)
    {
        if (flag)
        {
            ItemBG.color = info.selectColor;
            Mask.color = info.selectColor;
            Name.color = whith;
            Map.color = whith;
            Address.color = whith;
            Distance.color = whith;
            Line.color = whith;
        }
        else
        {
            ItemBG.color = info.unSelectColor;
            Mask.color = info.unSelectColor;
            Name.color = new Color32(77,77,77,255);
            Map.color = new Color32(79, 208, 188, 255);
            Address.color = new Color32(149, 149, 149, 255);
            Distance.color = new Color32(79, 208, 188, 255);
            Line.color = new Color32(228 ,228, 228, 255);
        }
    }

    private void ShowMap(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Invoke("MapInvoking", 0.2F);
    }
    private void MapInvoking()
    {
        // Nothing happens until PlaceUIList has set openMapParam, given as
        // "latitude,longitude,name", and only when the root instance exists.
        if (openMapParam != null && UIRootInit.rootInstance != null)
            UIRootInit.rootInstance.CallAndroidFunction("openMap", openMapParam);
    }
}
