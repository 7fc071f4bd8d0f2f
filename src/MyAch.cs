/*
 * Weekly-ranking achievements page. OnOpen sets up the top bar, then posts the user id and waits
 * for the history list. The success callback keeps the entries that have a personId and shows a
 * message when none remain. Otherwise it adds one AchItem per entry to Grid, showing the rank, a
 * rank badge, the practice hours and the week number. It stops building once the page becomes
 * inactive, and it swallows MissingReferenceException, which Unity raises when objects are
 * destroyed before the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MyAch : YXPage
{
    public GameObject AchItem;
    public GameObject[] Grids;
    public GameObject[] Modules;

    public int index;
    public bool[] isShow;

    public GameObject Grid;

    public List<PracticeWeekHistory> pwlist;


    public override void OnOpen(Dictionary<string, object> data)
    {
        init();
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", UserAccountInformation.id);
        Http.Post<PracticeWeekHistoryHttpGetModel>(string.Empty, "practice/week.do", param, AchSuccCallback, FailCallback, ErrCallback, false);
    }

    public void init()
    {
        gameObject.transform.localPosition = new Vector3(0, 75, 0);
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("周排名成就");
        AddTopBarChild("TopBtnBack");
        // pwlist is recreated on each open, so entries from an earlier reply are dropped.
        pwlist = new List<PracticeWeekHistory>();
    }

    public void AchSuccCallback(PracticeWeekHistoryHttpGetModel list)
    {
        try
        {
            for (int i = 0; i < list.histories.Count; i++)
            {
                // While the page is inactive every entry is skipped, which leaves pwlist empty and
                // leads to the no-achievements message.
                if (this.gameObject.activeInHierarchy == false)
                {
                    continue;
                }
                if (list.histories[i].personId != null)
                {
                    pwlist.Add(list.histories[i]);
                }
            }
            Debug.Log(pwlist.Count);
            if (pwlist.Count == 0)
            {
                YXFrame.Instanse().ShowMsgBox("抱歉，您还没有成就。");
                return;
            }
            for (int i = 0; i < pwlist.Count; i++)
            {
                if (this.gameObject.activeInHierarchy == false)
                {
                    return;
                }
                GameObject ob = NGUITools.AddChild(Grid, AchItem);
                ob.transform.FindChild("Level").GetComponent<UILabel>().text = "第" + pwlist[i].rank + "名";
                // Each rank turns on one badge under the item's first child, chosen by child
                // index. Ranks 1, 2 and 3 use indexes 0 to 2, 4 to 10 use 3, 11 to 25 use 4, 26 to
                // 50 use 5, 51 to 100 use 6, 101 to 1000 use 7, and anything above 1000 uses 8.
                if (pwlist[i].rank == 1)
                {
                    ob.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank == 2)
                {
                    ob.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank == 3)
                {
                    ob.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank <= 10)
                {
                    ob.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank <= 25)
                {
                    ob.transform.GetChild(0).GetChild(4).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank <= 50)
                {
                    ob.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank <= 100)
                {
                    ob.transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
                }
                else if (pwlist[i].rank <= 1000)
                {
                    ob.transform.GetChild(0).GetChild(7).gameObject.SetActive(true);
                }
                else
                {
                    ob.transform.GetChild(0).GetChild(8).gameObject.SetActive(true);
                }
                // Divides duration by 3,600,000, treating it as milliseconds; if duration is an
                // integer type the remainder is dropped, so 5,400,000 gives 1 hour.
                ob.transform.FindChild("PracticeTime").GetComponent<UILabel>().text = "一周累计练习" + pwlist[i].duration / 3600000 + "小时";
                ob.transform.FindChild("Weeks").GetComponent<UILabel>().text = "第" + pwlist[i].countPeriodId + "周";
            }
            Grid.GetComponent<UIGrid>().repositionNow = true;
            // Runs after the items exist, so their BoxColliders are included in the body scroll
            // drag.
            AddYXBodyScrollViewDrag(this.GetComponentsInChildren<BoxCollider>());
        }
        catch (MissingReferenceException)
        {

        }
    }
}
