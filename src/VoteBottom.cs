/*
 * Shows or hides Item, and writes the vote count with the 票 suffix and the rank with the 名 suffix
 * to their labels.
 */
using UnityEngine;

public class VoteBottom : MonoBehaviour
{
    public GameObject Item;
    public UILabel Label_num;
    public UILabel Label_rank;

    public void ShowOrHideText(bool show)
    {
        Item.SetActive(show);
    }

    public void SetMyNumber(int votes,int ranks)
    {
        Label_num.text = votes.ToString() + "票";
        Label_rank.text = ranks.ToString() + "名";
    }
}
