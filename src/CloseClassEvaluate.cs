/*
 * Panel actions: one destroys this panel's object, and the other shows a message.
 */
using UnityEngine;


public class CloseClassEvaluate : MonoBehaviour
{
    public void DestoryMyself()
    {
        Destroy(gameObject);
    }
    public void Teacher_Evaluate()
    {
        YXFrame.Instanse().ShowMsgBox("功能开发中");
    }
}
