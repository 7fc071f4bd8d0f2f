/*
 * Start copies CloseEva onto the close button; later assignments are ignored.
 */
using UnityEngine;


public class LessonLaterEva : MonoBehaviour
{

    public GameObject btnClose;
    void Start()
    {
        UIEventListener.Get(btnClose).onClick = CloseEva;
    }
    public UIEventListener.VoidDelegate CloseEva;
}
