/*
 * Turns the input's submit into a line break: OnEnter appends "\n" and reselects the field so
 * typing continues.
 */
using UnityEngine;

public class UiInputNewLine : MonoBehaviour {

    public GameObject inputObj;
    
    void Start()
    {
        UIInput script = inputObj.GetComponent<UIInput>();
        script.onSubmit.Add(new EventDelegate(this, "OnEnter"));
    }

    public void OnEnter()
    {
        UIInput script = inputObj.GetComponent<UIInput>();
        script.value = script.value + "\n";
        script.isSelected = true;
    }
}
