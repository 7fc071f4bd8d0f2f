/*
 * Highlights one entry of a vertical index strip while the pointer is level with it. While
 * highlighted, it moves the shared scroll view to this entry's position and copies the entry's
 * text into Show. RightCityOnpress enables these components only while the strip is pressed.
 */
using UnityEngine;

public class RightCityLine : MonoBehaviour 
{
    public Camera camera;//相机
    public GameObject ScroolView;//滚动父物体
    public GameObject selectItem;
    public UILabel Show;
    public Vector3 item;
    public float position;
    public float boundary;
    private Vector3 mouse;
    private bool flag;

	// Use this for initialization
	void Start () 
    {
        ScroolView = transform.parent.parent.GetComponent<RightCityOnpress>().ScrollView;
        camera = GameObject.Find("Camera").GetComponent<Camera>();
        selectItem = gameObject.transform.GetChild(0).gameObject;
        // The screen position is read once at Start, so later moves of the entry are not
        // reflected.
        item = camera.WorldToScreenPoint(gameObject.transform.position);//世界坐标转屏幕坐标
	}
	
	// Update is called once per frame
	void Update () 
    {
        mouse = Input.mousePosition;
        // Only the vertical distance counts: with boundary 20 and the entry at y=300, any pointer
        // height strictly between 280 and 320 selects it.
        if (Mathf.Abs(item.y - mouse.y) < boundary)
        {
            ScroolView.transform.localPosition = new Vector3(0, position,0);
            Show.text = this.GetComponent<UILabel>().text;
            selectItem.SetActive(true);
            transform.GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            transform.GetComponent<UILabel>().color = new Color32(128, 128, 128, 255);
            selectItem.SetActive(false);
        }
	}
}
