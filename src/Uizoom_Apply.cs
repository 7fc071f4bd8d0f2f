/*
 * Highlights the child centred on Target each frame in the same way and with the same values as
 * UIZoom. The centred label is set to 35 in orange, the ones one step either side to 23 in mid
 * grey, and the ones two steps away to 23 in light grey. Neighbour lookups wrap around the child
 * array captured in Start.
 */
using UnityEngine;

public class Uizoom_Apply : MonoBehaviour
{
    public GameObject Target; //距离心的定位点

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
                // Distance times 10 below 0.5 means within 0.05 world units.
                float scalenumber = Vector3.Distance(Target.transform.position, childs[i].transform.position) * 10;

                if (scalenumber >= 0 && scalenumber < 0.5)
                {

                    lable0 = childs[i].FindChild("Label").GetComponent<UILabel>();
                    lable0.fontSize = 35;
                    lable0.color = new Color32(253, 90, 51, 255);

                    if (i + 1 >= count)
                    {
                        // Equals (i + 1) - count, so the child after the last is index 0.
                        UILabel lable1 = childs[i - count + 1].FindChild("Label").GetComponent<UILabel>();
                        lable1.fontSize = 23;
                        lable1.color = new Color32(155, 153, 153, 255);


                    }
                    else
                    {

                        UILabel lable1 = childs[i + 1].FindChild("Label").GetComponent<UILabel>();
                        lable1.fontSize = 23;
                        lable1.color = new Color32(155, 153, 153, 255);

                    }
                    if (i - 1 < 0)
                    {
                        // At i = 0 the previous child is count - 1.
                        UILabel lable2 = childs[i + count - 1].FindChild("Label").GetComponent<UILabel>();
                        lable2.fontSize = 23;
                        lable2.color = new Color32(155, 153, 153, 255);

                    }
                    else
                    {
                        UILabel lable2 = childs[i - 1].FindChild("Label").GetComponent<UILabel>();
                        lable2.fontSize = 23;
                        lable2.color = new Color32(155, 153, 153, 255);

                    }
                    if (i + 2 >= count)
                    {
                        // Two forward, wrapped. With 10 children, i = 9 gives 1.
                        UILabel lable3 = childs[i - count + 2].FindChild("Label").GetComponent<UILabel>();
                        lable3.fontSize = 23;
                        lable3.color = new Color32(216, 215, 215, 255);

                    }
                    else
                    {

                        UILabel lable3 = childs[i + 2].FindChild("Label").GetComponent<UILabel>();
                        lable3.fontSize = 23;
                        lable3.color = new Color32(216, 215, 215, 255);

                    }
                    if (i - 2 < 0)
                    {
                        // Two back, wrapped. With 10 children, i = 0 gives 8 and i = 1 gives 9.
                        UILabel lable4 = childs[i + count - 2].FindChild("Label").GetComponent<UILabel>();
                        lable4.fontSize = 23;
                        lable4.color = new Color32(216, 215, 215, 255);

                    }
                    else
                    {
                        UILabel lable4 = childs[i - 2].FindChild("Label").GetComponent<UILabel>();
                        lable4.fontSize = 23;
                        lable4.color = new Color32(216, 215, 215, 255);

                    }
                }
            }
        }
    }
}
