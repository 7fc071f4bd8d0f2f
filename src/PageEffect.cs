/*
 * Lazily created singleton that moves objects with a reused TweenPosition, adding one when missing
 * and replaying it once from startPos to endPos.
 */
using UnityEngine;
using System.Collections.Generic;
public class PageEffect {

	private static PageEffect pageEffect;
	private float delay;
	private TweenPosition tp;
	private bool state;

	public static PageEffect Instance()
	{
		if (pageEffect != null)
		{
			return pageEffect;
		}
		pageEffect = new PageEffect ();
		return pageEffect;
	}

	public void Execute_Pos(GameObject go, Vector3 startPos, Vector3 endPos, float duration = 0.2f, EventDelegate OnFinishCallback = null)
	{
		tp = go.GetComponent<TweenPosition> ();

        if(tp == null)
        {
            tp = go.AddComponent<TweenPosition>();
        }

        tp.delay = delay;
		tp.style = UITweener.Style.Once;

		tp.from = startPos;
		tp.to = endPos;
		tp.duration = duration;
		// Clearing first means a call without a callback also drops callbacks left by earlier
		// calls on the same object.
		tp.onFinished.Clear();
		if (OnFinishCallback != null) {
			List<EventDelegate> eventDel = new List<EventDelegate>();
			eventDel.Add(OnFinishCallback);
			tp.onFinished = eventDel;

		}
		tp.ResetToBeginning();
		tp.PlayForward();
	}

}
