/*
 * Builds a vertical list of numbered or named items and, every frame, highlights the item sitting
 * on the Target point while dimming its neighbours. CrateItem reuses Item as the first entry,
 * labelled MaxNum, and clones ItemCount - 1 more below it at ItemHight spacing. Update then
 * measures each active item's distance to Target and plays a sound when the centred label changes.
 * isFirst, set again on each enable, keeps that sound from playing for the first item found.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class SlideSelect : MonoBehaviour
{
    public GameObject Item;
    public GameObject Grid;
    public string[] ItemName;
    public GameObject Target;
    public int MinNum;
    public int MaxNum;
    public float ItemHight;
    public int ItemCount;

    public UILabel CenterLabel;
    private UILabel tempLabel;

    //成员
    private List<Transform> childs;

    public Color32 SelectColor;
    public Color32 UnSelectColor;
    public int SelectSize;
    public int UnSelectSize;
    public UIScrollView scrollVeiw;

    private bool isFirst = true;

    void Start()
    {
        if (scrollVeiw != null)
        {
            scrollVeiw.beyondInitPos = true;
        }
        CrateItem();
    }

    public void CrateItem()
    {
        childs = new List<Transform>();
        childs.Add(this.Item.transform);

        childs[0].transform.FindChild("Label").GetComponent<UILabel>().text = MaxNum.ToString();

        for (int i = 0; i < ItemCount - 1; i++)
        {
            GameObject go = NGUITools.AddChild(this.Grid, this.Item);
            Vector3 newPos = go.transform.localPosition;
            // Clone i sits at y = -(i + 1) * ItemHight, so a height of 40 gives -40, -80 and so
            // on; labels come from MinNum + i, or from ItemName[i] when names are set.
            newPos.y = (i + 1) * -ItemHight;
            go.transform.localPosition = newPos;

            if (ItemName == null || ItemName.Length == 0)
            {
               
                go.transform.FindChild("Label").GetComponent<UILabel>().text = (MinNum + i).ToString();
            }
            else
            {
                go.transform.FindChild("Label").GetComponent<UILabel>().text = ItemName[i];
            }
            childs.Add(go.transform);
        }
        Grid.SetActive(true);
    }

    public void DeleteItem()
    {
        // Destroys every clone but stops before index 0, leaving the original Item in place as the
        // template.
        for (int i = childs.Count - 1; i > 0; i--)
        {
            GameObject.Destroy(childs[i].gameObject);
        }
        childs.Clear();
    }

    void Update()
    {

        int length = childs.Count;
        for (int i = 0; i < length; i++)
        {
            if (childs[i].gameObject.activeInHierarchy)
            {
                // Distance is scaled by ten, so an item counts as centred when under 0.05 world
                // units from Target.
                float dis = Vector3.Distance(Target.transform.position, childs[i].transform.position) * 10;
                if (dis >= 0 && dis < 0.5)
                {
                    CenterLabel = childs[i].FindChild("Label").GetComponent<UILabel>();

                    CenterLabel.fontSize = SelectSize;
                    CenterLabel.color = SelectColor;

                    if (isFirst)
                    {
                        tempLabel = CenterLabel;
                        isFirst = false;
                    }

                    UILabel leftLabel;
                    // Neighbours wrap around the list: past the end index 0 is used, and before
                    // the start the last index.
                    if (i + 1 >= length)
                    {
                        leftLabel = childs[i - length + 1].FindChild("Label").GetComponent<UILabel>();
                    }
                    else
                    {
                        leftLabel = childs[i + 1].FindChild("Label").GetComponent<UILabel>();
                    }
                    leftLabel.fontSize = UnSelectSize;
                    leftLabel.color = UnSelectColor;

                    UILabel rightLabel;
                    if (i - 1 < 0)
                    {
                        rightLabel = childs[i + length - 1].FindChild("Label").GetComponent<UILabel>();
                    }
                    else
                    {
                        rightLabel = childs[i - 1].FindChild("Label").GetComponent<UILabel>();
                    }
                    rightLabel.fontSize = UnSelectSize;
                    rightLabel.color = UnSelectColor;

                    if (tempLabel != CenterLabel)
                    {

                        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.DragList2);
                        tempLabel = CenterLabel;
                    }
                }
            }
            else
            {
                // Inactive items only lose their highlight colour; their font size is left
                // unchanged.
                childs[i].FindChild("Label").GetComponent<UILabel>().color = UnSelectColor;
            }
        }
    }
    void OnEnable()
    {
        isFirst = true;
    }
}
