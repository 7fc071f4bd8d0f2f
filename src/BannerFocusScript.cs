/*
 * Builds a row of toggle markers for a banner and turns on the one matching a given index. The
 * markers share NGUI toggle group 1, so turning one on turns the others off.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerFocusScript : MonoBehaviour
{
    public GameObject focusPrefab;
    public GameObject focusContainer;
    List<GameObject> focusList = new List<GameObject>();

    float marginX = 30;
    public void SeFocus(int num)
    {
        for (int i = 0; i < num; i++)
        {
           GameObject go = NGUITools.AddChild(focusContainer,focusPrefab);
           if (i == 0)
           {
               go.GetComponent<UIToggle>().startsActive = true;
           }
           else
           {
               go.GetComponent<UIToggle>().startsActive = false;
           }
           go.GetComponent<UIToggle>().group=1;
           go.transform.localPosition = new Vector3(i*marginX, 0, 0);
           focusList.Add(go);
        }
        // Markers sit 30 units apart, and the container shifts left by half the span to center the
        // row. With num 3, markers land at 0, 30 and 60, and the container sits at -30, so they
        // appear at -30, 0 and 30.
        focusContainer.transform.localPosition = new Vector3(-marginX * (num - 1)/2, 0, 0);
    }
    public void ChangeStatus(int index)
    {
        // Indexes at or past the marker count are ignored.
        if (index < focusList.Count)
        {
            focusList[index].GetComponent<UIToggle>().value = true;
        }
    }

}
