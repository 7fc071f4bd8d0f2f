/*
 * Slides the object in from x = 1000 to x = 0 on enable, keeping its y. With everyTimes off, only
 * the first enable animates.
 */
using UnityEngine;

/// <summary>
/// 引导页的动画
/// </summary>
public class RightToLeft : MonoBehaviour 
{
    Transform mTransform;
    public bool everyTimes = true;
    bool once = false;
	void Awake ()
    {
        mTransform = transform;
    }




    void OnEnable()
    {
        if (everyTimes)
        {
            mTransform.localPosition = new Vector3(1000, mTransform.localPosition.y, 0);
            // Every 0.02 s, x moves 7% of the remaining gap. Starting from 1000, the gap falls to
            // 5 after about 73 steps, roughly 1.5 s, and x then snaps to 0.
            InvokeRepeating("RtoL", 0.01f, 0.02f);
        }
        else
        {
            if(!once)
            {
                mTransform.localPosition = new Vector3(1000, mTransform.localPosition.y, 0);
                InvokeRepeating("RtoL", 0.01f, 0.02f);
                once = true;
            }
        }
    }

    void RtoL()
    {
		
		mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(0, mTransform.localPosition.y, 0), 0.07f);

		if(Vector3.Distance(mTransform.localPosition, new Vector3(0, mTransform.localPosition.y, 0)) <= 5)  
		{
            mTransform.localPosition = new Vector3(0, mTransform.localPosition.y, 0);
            CancelInvoke("RtoL");
		}
		
	}

}
