/*
 * Sex picker popup: clicking either option copies that option's own UILabel text into the sex
 * label, plays a button sound and hides the popup.
 */
using UnityEngine;

public class MineInfo_choosesex : MonoBehaviour
{
    public GameObject ItemA;
    public GameObject ItemB;

    public UILabel sex;
    // Use this for initialization
    public void Start()
    {
        UIEventListener.Get(ItemA).onClick = Choose;
        UIEventListener.Get(ItemB).onClick = Choose;
    }
    public void Choose(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        sex.text = go.GetComponent<UILabel>().text;
        gameObject.SetActive(false);
    }
}
