/*
 * One row of the ranking list. Init fills name, years, level, speciality and rank from a Fan,
 * shows one of four rank badges and makes the photo open that person's space. JumpToSpace needs a
 * logged-in user; otherwise it shows a message, plays the button sound and opens the login page
 * 0.2 s later. GetLv turns whole hours into a level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankListItemClick : MonoBehaviour
{
    public UITexture Photo;//师傅头像
    public UILabel Name;//师傅名称
    public UILabel YiAge;//一龄
    public UILabel Lv;
    public UILabel Rank;
    public UILabel Advantage;
    public List<GameObject> TopRankFlag;// 0: top1, 1: top2, 2: top3, 3: normal, 


    private long id;

    public void Init(Fan info)
    {
        id = info.Id;
        Name.text = info.name;//师傅名称
        YiAge.text = info.yiAge + "年";//一龄
        // duration is in milliseconds; integer division gives whole hours. For example, 7,200,000
        // ms gives 2 hours and level 1.
        Lv.text = "Lv" + GetLv((int)(info.duration.Value / 1000 / 3600));
        Advantage.text = info.speciality;

        // Without a rank, no badge is set and the photo gets no click handler.
        if (info.rank.HasValue)
        {
            Rank.text = "趣学本周排名" + info.rank;

            // Rank 1 is red; ranks 2, 3 and beyond are orange. Ranks above 3 also write their
            // number into the first child label of the generic badge.
            switch(info.rank){
                case 1:
                    SetFlag(0);
                     Rank.color = new Color32(255, 0, 0, 255);
                    break;

                case 2:
                    SetFlag(1);
                     Rank.color = new Color32(255, 150, 0, 255);
                    break;

                case 3:
                    SetFlag(2);
                     Rank.color = new Color32(255, 150, 0, 255);
                    break;

                default:
                    SetFlag(3);
                    Rank.color = new Color32(255, 150, 0, 255);
                    TopRankFlag[3].transform.GetChild(0).GetComponent<UILabel>().text = info.rank.ToString();
                    break;
            }
            UIEventListener.Get(Photo.gameObject).onClick = JumpToSpace;
        }

    }

    void SetFlag(int index)
    {
        // Activates only the badge at index and hides any other that is showing.
        for (int i = 0; i < TopRankFlag.Count; i++)
        {
            if (i == index)
            {
                TopRankFlag[i].SetActive(true);
            }
            else
            {
                if (TopRankFlag[i].activeInHierarchy)
                {
                    TopRankFlag[i].SetActive(false);
                }
            }
        }
    }

    void JumpToSpace(GameObject go)
    {
        if (UserAccountInformation.isLogin)
        {
            Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
            dic.Add("id", id);
            PageJump.ToPage("Mine/MySpace", dic, false, true, false);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }
    }

    private void LevelInvoking()
    {
        ObletroTool.ShowLoginpage();
    }

    /// <summary>
    /// Returns the largest n with 1 + 2 + ... + n no greater than Hours, by subtracting 1, 2, 3 ...
    /// until the rest goes negative or hits zero. Hours 7: 7, 6, 4, 1, -3 gives 3. Hours 6 reaches
    /// 0 at i = 3, giving 3. Hours 0 gives 0.
    /// </summary>
    string GetLv(int Hours)
    {
        int _lv = 0;
        int _temp = Hours;
        for (int i = 0; i <= Hours; i++)
        {
            _temp -= i;
            if (_temp < 0)
            {
                _lv = i - 1;
                break;
            }
            if (_temp == 0)
            {
                _lv = i;
                break;
            }
        }
        return _lv.ToString();
    }
}
