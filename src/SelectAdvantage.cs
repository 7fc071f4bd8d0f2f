using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择艺术特长: lists the professions (UserAccountInformation.listProfession) as rows under Grid;
/// a tap writes the name into AdvantageLabel, sets UserAccountInformation.advantage (the id the
/// forms send) and speciality, and closes the picker.
/// </summary>
public class SelectAdvantage : MonoBehaviour
{
    [HideInInspector]
    public UILabel AdvantageLabel;
    public GameObject Grid;
    public GameObject ItemPrefab;
    public GameObject CloseBtn;

    private List<GameObject> items = new List<GameObject>();
    private List<Profession> professions;

    void Start()
    {
        if (CloseBtn != null)
        {
            UIEventListener.Get(CloseBtn).onClick = Close;
        }
    }

    void OnEnable()
    {
        // The list arrives with profession/appQuery.do, which the page requests; rows are built
        // the first time the picker shows with the list present.
        if (professions != null || UserAccountInformation.listProfession == null)
        {
            return;
        }
        professions = UserAccountInformation.listProfession;
        for (int i = 0; i < professions.Count; i++)
        {
            GameObject item = NGUITools.AddChild(Grid, ItemPrefab);
            item.GetComponentInChildren<UILabel>().text = professions[i].name;
            UIEventListener.Get(item).onClick = Choose;
            items.Add(item);
        }
        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    void Choose(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Profession profession = professions[items.IndexOf(go)];
        if (AdvantageLabel != null)
        {
            AdvantageLabel.text = profession.name;
        }
        UserAccountInformation.advantage = profession.id;
        UserAccountInformation.speciality = profession.name;
        gameObject.SetActive(false);
    }

    void Close(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
