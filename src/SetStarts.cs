/*
 * Shows a 0–10 grade as five stars, the last one partly filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetStarts : MonoBehaviour
{

    public List<GameObject> startList;

    public void SetStartLength(float grade)
    {
        // Grade 7 gives 3.5: stars 0–2 are full and star 3 is half filled. Grade 10 fills all
        // five.
        grade = grade / 2;
        int less = (int)grade;
        for (int i = 0; i < less; i++)
        {
            startList[i].transform.FindChild("start_y").gameObject.SetActive(true);
        }

        if (less < 5)
        {
            startList[less].transform.FindChild("start_y").gameObject.SetActive(true);
            startList[less].transform.FindChild("start_y").GetComponent<UISprite>().fillAmount = grade - less;
        }
    }

}
