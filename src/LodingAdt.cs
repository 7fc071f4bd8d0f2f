/*
 * Stretches the first-launch banner across UI Root and moves on to scene 1. It moves on at once
 * when a stored IsShowAdt flag is true, and otherwise when TurnToLogin is called.
 */
using UnityEngine;


/// <summary>
/// 开启应用第一次进入的广告页面
/// </summary>
public class LodingAdt : MonoBehaviour
{
	private bool IsShowAdt;
    public UIPanel banner;

	public void Awake()
	{
		Transform parent = GameObject.Find("UI Root").transform;
		banner.leftAnchor.target = parent;
		banner.leftAnchor.Set(0,0);     
		banner.rightAnchor.target=parent;
		banner.rightAnchor.Set(1.0f, 0);     
        // With no IsShowAdt key yet, true is stored and the banner stays. Later launches read the
        // stored flag.
        if (!PlayerPrefs.HasKey("IsShowAdt"))
        {
            Debug.Log("Write");
            NativeStorage.PutObject("IsShowAdt", true);
        }
        else
        {
            Debug.Log("Read");
            IsShowAdt = NativeStorage.GetObject<bool>("IsShowAdt");
            if (IsShowAdt)
            {
                Application.LoadLevel(1);
            }
        }
	}
	
	public void TurnToLogin()
	{
		Debug.Log("Login");
		Application.LoadLevel(1);
	}
}
