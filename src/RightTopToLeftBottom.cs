/*
 * On enable, grows the object from 1% scale at (360, 640) to full size at the origin. With
 * everyTimes off, only the first enable animates.
 */
using UnityEngine;

/// <summary>
/// 右上角进入左下角退出的动画
/// </summary>
public class RightTopToLeftBottom : MonoBehaviour
{
    Transform mTransform;
    public bool everyTimes = true;
    bool once = false;
    void Awake()
    {
        mTransform = transform;
    }




    void OnEnable()
    {
        if (everyTimes)
        {
            mTransform.localScale = new Vector3(0.01f, 0.01f, 1);
            mTransform.localPosition = new Vector3(360f, 640, 0);
            InvokeRepeating("RTopToLBottom", 0.01f, 0.02f);
        }
        else
        {
            if (!once)
            {
                mTransform.localScale = new Vector3(0.01f, 0.01f, 1);
                mTransform.localPosition = new Vector3(360f, 640f, 0);
                InvokeRepeating("RTopToLBottom", 0.01f, 0.02f);
                once = true;
            }
        }
    }

    void RTopToLBottom()
    {
        // Position and scale each close 5% of their gap per 0.02 s tick. The starting distance of
        // about 734 drops to 5 after about 98 ticks, which is nearly 2 s.
        mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, Vector3.zero, 0.05f);
        mTransform.localScale = Vector3.Lerp(mTransform.localScale, new Vector3(1, 1, 1), 0.05f);
        // Only the position gap is checked. The scale, by then about 0.99, snaps to 1 at the same
        // time.
        if (Vector3.Distance(mTransform.localPosition, Vector3.zero) <= 5)
        {
            mTransform.localPosition = new Vector3(0, 0, 0);
            mTransform.localScale = new Vector3(1, 1, 1);
            CancelInvoke("RTopToLBottom");
        }

    }
}
