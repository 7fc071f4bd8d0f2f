/*
 * Base bar: AddChild instantiates a prefab under this object; InitShow returns 0 unless a subclass
 * overrides it.
 */
using UnityEngine;

public class YXBar : MonoBehaviour {

	public virtual GameObject AddChild(GameObject prefab)
	{
		return NGUITools.AddChild (gameObject, prefab);
	}

	public virtual float InitShow(YXPageInfo info)
	{
		return 0;
	}



}
