/*
 * On submit, navigates to the classified search page only when the input's value is neither null
 * nor empty; the value itself is only logged.
 */
using UnityEngine;

public class TopSearchInput : MonoBehaviour
{
    public void OnSubmit()
    {
        if (!string.IsNullOrEmpty(gameObject.GetComponent<UIInput>().value))
        {
            P.Log("---------------search key === " + gameObject.GetComponent<UIInput>().value);
            PageJump.ToPage("Home/SearchByClassify", null, false, true);
        }
    }
}
