/*
 * On start, keeps only the assigned UIDragScrollView on this object, binds it to scrollView, and
 * removes any YXBodyScrollViewDrag.
 */
using UnityEngine;

public class FixedScrollView : MonoBehaviour
{
	public UIDragScrollView dragScrollView;
		public UIScrollView scrollView;
	void Start () {

			if (GetComponent<YXBodyScrollViewDrag> () != null) {
				Destroy (GetComponent<YXBodyScrollViewDrag> ());
			}
			dragScrollView.scrollView = scrollView;//注意！
		dragScrollView.enabled = true;
		var all = GetComponents<UIDragScrollView>();
			foreach (var item in all) {
				if (item != dragScrollView) {
					Destroy (item);
				}
			}

	}
}
