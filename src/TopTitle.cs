/*
 * Sets the title label, cutting text over 12 characters to the first 12 plus an ellipsis, and
 * places the title at local position (0, -47.5).
 */
using UnityEngine;

public class TopTitle : MonoBehaviour {

    int stringLengthLimit;

    public void SetTitle(string title)
    {
        stringLengthLimit = 12;
        int _textLength = title.Length;
        if (_textLength > stringLengthLimit)
        {
            title = title.Substring(0, stringLengthLimit) + "...";
        }
        gameObject.GetComponent<UILabel>().text = string.Empty + title;
        gameObject.transform.localPosition =new Vector3(0,-47.5f,0);
    }

}
