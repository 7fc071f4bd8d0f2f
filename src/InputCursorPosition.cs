using UnityEngine;


/// <summary>
/// 保证编辑时光标始终在文本框末尾
/// </summary>
public class InputCursorPosition : MonoBehaviour {
	
	private UIInput input;
	
	// Use this for initialization
	void Start () {
		input = GetComponent<UIInput>();
	}
	
	// Update is called once per frame
	void Update () {
		if (input != null && input.isSelected) {
			// The cursor is reset every frame while the input is selected, so taps or arrow keys
			// cannot keep it away from the end.
			input.cursorPosition = input.label.text.Length;
		}
	}
}
