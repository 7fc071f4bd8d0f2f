using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 星级: lights the first N of the stars (each star's child "start_y" is its lit overlay, as in
/// SetStarts). With canSelect, tapping a star sets the rating to that star; currIndex is the
/// rating.
/// </summary>
public class SelectStar : MonoBehaviour
{
    public List<GameObject> stars;
    public bool canSelect;
    public int currIndex;

    void Start()
    {
        if (!canSelect)
        {
            return;
        }
        for (int i = 0; i < stars.Count; i++)
        {
            UIEventListener.Get(stars[i]).onClick = StarClick;
        }
    }

    void StarClick(GameObject go)
    {
        SetStarCount(stars.IndexOf(go) + 1);
    }

    public void SetStarCount(int count)
    {
        currIndex = Mathf.Clamp(count, 0, stars.Count);
        for (int i = 0; i < stars.Count; i++)
        {
            Transform light = stars[i].transform.Find("start_y");
            if (light != null)
            {
                light.gameObject.SetActive(i < currIndex);
            }
        }
    }
}
