/*
 * A single shared confirm dialog, created on first use from a resource prefab under the parent of
 * YXFrame's object. Each ShowConfirmTip call replaces the static confirm and cancel handlers, sets
 * the texts and button colors, and shows the dialog. A button click runs the stored handler and
 * then hides the dialog rather than destroying it, so the same instance is reused.
 */
using UnityEngine;

public class ConfirmTip : MonoBehaviour
{
    public static GameObject ConfirmTipPrefab;

    public GameObject ConfirmBtn;
    public GameObject CancelBtn;
    public GameObject CloseBtn;
    public UILabel textLabel;
    public UILabel titleLabel;
    private static ConfirmTip instanse;
    public delegate void ConfirmClickEvent();

    public static event ConfirmClickEvent confirmClickEvent;

    public delegate void CancelClickEvent();

    public static event CancelClickEvent cancelClickEvent;
    public static ConfirmTip Instanse()
    {
        // Unity's overloaded equality also treats a destroyed instance as null, so a new dialog is
        // built after OnDestory has destroyed the old one.
        if (instanse == null)
        {
            GameObject go = NGUITools.AddChild(YXFrame.Instanse().gameObject.transform.parent.gameObject, ResourcesManager.LoadResource<GameObject>("CommonPrefabs/ConfirmTip"));
            instanse = go.GetComponent<ConfirmTip>();
        }
        return instanse;
    }
    public void OnDestory()
    {
        Destroy(gameObject);
    }
   
	// Use this for initialization
	void Start () {
        transform.localPosition = new Vector3(0,-2,0);
        UIEventListener.Get(ConfirmBtn).onClick = ConfrimClick;
        UIEventListener.Get(CancelBtn).onClick = CancelClick;
        UIEventListener.Get(CloseBtn).onClick = CloseClick;
    }
	// Update is called once per frame
	void Update () {
	
	}
    void ConfrimClick(GameObject go)
    {
        // The dialog hides whether or not a confirm handler is set.
        if(confirmClickEvent!=null){
            confirmClickEvent();
            gameObject.SetActive(false);
        }else{
            gameObject.SetActive(false);
        }
    }
    void CancelClick(GameObject go)
    {
        if(cancelClickEvent!=null){
            cancelClickEvent();
        }
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Closing behaves exactly like cancelling, including running the cancel handler.
    /// </summary>
    void CloseClick(GameObject go)
    {
        CancelClick(null);
    }
    public void ShowConfirmTip(string content, ConfirmClickEvent confirmClick, bool btnStyle = false, string title = null, CancelClickEvent cancelClick = null)
    {
        gameObject.SetActive(true);
        // A null or empty title falls back to the default title text.
        if (title != null && !title.Equals(string.Empty))
        {
            titleLabel.text = title;
        }
        else
        {
            titleLabel.text = "提示";
        }
        textLabel.text = content;
        // Handlers are assigned, not added, so only the latest caller's callbacks run. A null
        // cancelClick clears the previous cancel handler.
        confirmClickEvent = confirmClick;
        cancelClickEvent = cancelClick;
        // With btnStyle true, the confirm button gets the 81,210,190 color and the cancel button
        // gray; false swaps them. Pressed colors use alpha 180, against 255 when unpressed.
        if (btnStyle)
        {
            ConfirmBtn.GetComponent<UISprite>().color = new Color32(81, 210, 190, 255);
            CancelBtn.GetComponent<UISprite>().color = new Color32(160, 160, 160, 255);
            ConfirmBtn.GetComponent<WidgetPressColor>().pressedColor = new Color32(81, 210, 190, 180);
            ConfirmBtn.GetComponent<WidgetPressColor>().unPressedColor = new Color32(81, 210, 190, 255);
            CancelBtn.GetComponent<WidgetPressColor>().pressedColor = new Color32(160, 160, 160, 180);
            CancelBtn.GetComponent<WidgetPressColor>().unPressedColor = new Color32(160, 160, 160, 255);
        }
        else
        {
            ConfirmBtn.GetComponent<UISprite>().color = new Color32(160, 160, 160, 255);
            CancelBtn.GetComponent<UISprite>().color = new Color32(81, 210, 190, 255);
            CancelBtn.GetComponent<WidgetPressColor>().pressedColor = new Color32(81, 210, 190, 180);
            CancelBtn.GetComponent<WidgetPressColor>().unPressedColor = new Color32(81, 210, 190, 255);
            ConfirmBtn.GetComponent<WidgetPressColor>().pressedColor = new Color32(160, 160, 160, 180);
            ConfirmBtn.GetComponent<WidgetPressColor>().unPressedColor = new Color32(160, 160, 160, 255);
        }
    }
}
