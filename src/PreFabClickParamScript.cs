/*
 * Attaches an arbitrary object to this game object and sets its click handler, which can read the
 * object back through GetClickParam.
 */
using UnityEngine;
public class PreFabClickParamScript : MonoBehaviour
{
	private object param;

	public void SetClickParam(object param, UIEventListener.VoidDelegate d)
	{
		this.param = param;
		UIEventListener.Get(this.gameObject).onClick = d;
	}

	public object GetClickParam()
	{
		return this.param;
	}

}
