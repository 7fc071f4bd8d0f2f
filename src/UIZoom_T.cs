/*
 * Same centred-label highlight as UIZoom, but only the neighbour on each side is styled, both in
 * one grey. Labels of inactive children are reset to light grey every frame. Labels further away
 * keep whatever style they last had.
 */
using UnityEngine;

public class UIZoom_T : MonoBehaviour
{
    public GameObject Target;//距离中心的定位点

    Transform[] childs;

    public UILabel lable0;
    // Use this for initialization

    void Start()
    {
        childs = new Transform[this.transform.childCount];
        for (int i = 0; i < this.transform.childCount; i++)
        {

            childs[i] = this.transform.GetChild(i);

        }
    }

    // Update is called once per frame
    void Update()
    {
        int count = childs.Length;

        for (int i = 0; i < count; i++)
        {
            if (childs[i].gameObject.activeInHierarchy)
            {
                // Distance times 10 below 0.5 means within 0.05 world units of Target.
                float scalenumber = Vector3.Distance(Target.transform.position, childs[i].transform.position) * 10;

                if (scalenumber >= 0 && scalenumber < 0.5)
                {

                    lable0 = childs[i].FindChild("Label").GetComponent<UILabel>();
                    lable0.fontSize = 35;
                    lable0.color = new Color32(253, 90, 51, 255);

                    if (i + 1 >= count)
                    {
                        // For the last child, the next neighbour wraps to index 0.
                        UILabel lable1 = childs[i - count + 1].FindChild("Label").GetComponent<UILabel>();
                        lable1.fontSize = 23;
                        lable1.color = new Color32(190, 190, 190, 255);

                    }
                    else
                    {

                        UILabel lable1 = childs[i + 1].FindChild("Label").GetComponent<UILabel>();
                        lable1.fontSize = 23;
                        lable1.color = new Color32(190, 190, 190, 255);

                    }
                    if (i - 1 < 0)
                    {
                        // For the first child, the previous neighbour wraps to the last index.
                        UILabel lable2 = childs[i + count - 1].FindChild("Label").GetComponent<UILabel>();
                        lable2.fontSize = 23;
                        lable2.color = new Color32(190, 190, 190, 255);

                    }
                    else
                    {
                        UILabel lable2 = childs[i - 1].FindChild("Label").GetComponent<UILabel>();
                        lable2.fontSize = 23;
                        lable2.color = new Color32(190, 190, 190, 255);

                    }
                }
            }
            else
            {
				// Only the colour is reset here; the font size of inactive labels is left as it
				// was.
				childs[i].FindChild("Label").GetComponent<UILabel>().color = new Color32(216, 215, 215, 255);
            }
        }
    }
}
