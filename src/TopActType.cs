using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动类型筛选 in the top bar of "我的活动": one button per activity type, each named by its type id
/// ("0" = 全部). Tapping a button selects it (its first child is the selected marker) and reports the
/// tapped button; GetID gives the selected type id.
/// </summary>
public class TopActType : MonoBehaviour
{
    public delegate void ChangeSelectDelegate(GameObject go);

    public ChangeSelectDelegate OnChangeSelect;

    public List<GameObject> typeButtons;

    private string selectId = "0";

    void Start()
    {
        if (typeButtons == null)
            return;

        for (int i = 0; i < typeButtons.Count; i++)
        {
            UIEventListener.Get(typeButtons[i]).onClick = Click;
        }
    }

    void Click(GameObject go)
    {
        selectId = go.name;
        for (int i = 0; i < typeButtons.Count; i++)
        {
            if (typeButtons[i].transform.childCount > 0)
            {
                typeButtons[i].transform.GetChild(0).gameObject.SetActive(typeButtons[i] == go);
            }
        }

        if (OnChangeSelect != null)
        {
            OnChangeSelect(go);
        }
    }

    public string GetID()
    {
        return selectId;
    }
}
