/*
 * Runs a pressable index strip beside a scroll view. While the strip is pressed, each
 * RightCityLine child is enabled and follows the pointer itself. After release, those children are
 * disabled, and this component highlights whichever entry's range holds the scroll view's y, on
 * frames where the view moved. ShowBox shows on press and hides 0.5 seconds after release, and
 * tracking waits 0.2 seconds after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RightCityOnpress : MonoBehaviour 
{
    public GameObject ScrollView;
    public GameObject ShowBox;
    public List<RightCityLine> _RightCityLine;
    public UIGrid Gird;
    public bool needChange = true;
    public float screenH;
    public float screenW;
    public float H_W;
    bool IsUpdate;
    float lastY;
	// Use this for initialization
	void Start () 
    {
        screenH = Screen.height;
        screenW = Screen.width;
        // H_W compares the screen's height-to-width ratio with 16:9. A 1920x1080 portrait screen
        // gives 1, so cells stay 41 high; 2160x1080 gives 2/(16/9) = 1.125, so cells become 46.125
        // high.
        H_W = Screen.height / 1f / Screen.width / (16f / 9);
        Gird.cellHeight = 41 * H_W;
        ScrollView = transform.parent.parent.transform.FindChild("YXBody").FindChild("ScrollView").gameObject;
        // Fills the list with the RightCityLine components under this object, in hierarchy order,
        // which the range checks below index by.
        transform.GetComponentsInChildren<RightCityLine>(_RightCityLine);
        // The line components start disabled so they cannot move the scroll view before a press.
        Setbool(false);
        Invoke("invokechangebool", 0.2f);
    }
	
	// Update is called once per frame
	public void Update () 
    {
        // needChange is true when the scroll view stood still since last frame, or when the
        // previous y was exactly 0, as on the first frame. Highlighting therefore runs only while
        // the view is moving.
        if ((lastY == 0) || ScrollView.transform.localPosition.y == lastY)
        {
            needChange = true;
        }
        else if (ScrollView.transform.localPosition.y != lastY)
        {
            needChange = false;
        }
        if (IsUpdate && !needChange)
        {
            for (int i = 0; i < _RightCityLine.Count; i++)
            {
                // The first entry covers y below the second entry's position, the last covers y
                // above its own, and each middle entry covers the open range up to the next
                // entry's position. A y exactly on a boundary highlights none.
                if (i == 0)
                {
                    if (ScrollView.transform.localPosition.y < _RightCityLine[i+1].position)
                    {
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(128, 128, 128, 255);
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                        
                }
                else if(i == _RightCityLine.Count-1)
                {
                    if (ScrollView.transform.localPosition.y > _RightCityLine[i].position)
                    {
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(128, 128, 128, 255);
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (ScrollView.transform.localPosition.y > _RightCityLine[i].position && ScrollView.transform.localPosition.y < _RightCityLine[i+1].position)
                    {
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        _RightCityLine[i].transform.GetComponent<UILabel>().color = new Color32(128, 128, 128, 255);
                        _RightCityLine[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
        // Stored after the checks so the next frame compares against this frame's y.
        lastY = ScrollView.transform.localPosition.y;
	}

    public void invokechangebool()
    {
        IsUpdate = true;
    }

    /// <summary>
    /// A press hands control to the lines: tracking stops, the lines are enabled and the box is
    /// shown. Release reverses this and hides the box 0.5 seconds later.
    /// </summary>
    public void OnPress(bool ispress)
    {
        if (ispress)
        {
            IsUpdate = false;
            Setbool(true);
            ShowBox.SetActive(true);
        }
        else
        {
            IsUpdate = true;
            Setbool(false);
            Invoke("DelayShowBox", 0.5f);
        }
    }

    public void Setbool(bool setbool)
    {
        for (int i = 0; i < _RightCityLine.Count; i++)
        {
            _RightCityLine[i].enabled = setbool;
        }
    }

    public void DelayShowBox()
    {
        ShowBox.SetActive(false);
    }
}
