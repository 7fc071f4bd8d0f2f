/*
 * On Start, looks up the scene object named Mine_content(Clone) and registers BtnOnclick as the
 * NGUI click handler of this component's own object.
 */
using UnityEngine;

public class ChangeBool : MonoBehaviour
{
    public GameObject Mine_content;


    // Use this for initialization
    public void Start()
    {
        Mine_content = GameObject.Find("Mine_content(Clone)");
        UIEventListener.Get(gameObject).onClick = BtnOnclick;

    }

    public void BtnOnclick(GameObject go)
    {
    }
}
