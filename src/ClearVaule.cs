/*
 * Clears the bound input field and resets the label to msg whenever this component is disabled.
 */
using UnityEngine;

public class ClearVaule    : MonoBehaviour {
	//清空文本框的文字
	public UIInput input;
	public UILabel label;
	public string msg = "";

	void OnDisable () {
		input.value = string.Empty;
		label.text=msg;
	}

}
