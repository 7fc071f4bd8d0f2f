/*
 * Remembers each input's initial child label text at Start and restores it when ClearValue empties
 * the inputs.
 */
using UnityEngine;

public class InputLabelMoveupScript : MonoBehaviour {
    public UIInput[] inputs;
    public GameObject box;

    public int offsetY = 150;

    private bool isMoved = false;
    string[] text;
	// Use this for initialization
	void Start () {
        text = new string[inputs.Length];
        for (int i = 0; i < inputs.Length; i++)
        {
            // Each input's first child must carry a UILabel.
            text[i] = inputs[i].gameObject.transform.GetChild(0).GetComponent<UILabel>().text;
        }
	}
    public void ClearValue()
    {
        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i].value = string.Empty;
            // Before Start has run, text is null, so only the input values are cleared.
            if(text!=null){
                inputs[i].gameObject.transform.GetChild(0).GetComponent<UILabel>().text = text[i];
            }
        }
    }
}
