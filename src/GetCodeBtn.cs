/*
 * Runs the countdown on the button that requests a verification code. The state lives in the
 * static UserAccountInformation.CodeCountdown and CodeTime fields, so a new button created while a
 * countdown is running picks it up in Start. SetCodeBtn starts a 60 second countdown, greys out
 * the button and disables its collider. CodeTimer then works out the remaining time from real
 * elapsed time once a second, and at zero it turns the button green again and re-enables it.
 */
using UnityEngine;

public class GetCodeBtn : MonoBehaviour
{
    public UISprite Bg;
    public UILabel Text;

    private float time;
    private int AllTime;

    void Start()
    {
        if (UserAccountInformation.CodeCountdown == null || UserAccountInformation.CodeCountdown == 0)
        {
            Bg.color = new Color32(81, 210, 190, 255);
            Bg.GetComponent<BoxCollider>().enabled = true;
            Text.text = "获取验证码";
        }
        else
        {
            AllTime = (int)UserAccountInformation.CodeCountdown;
            Bg.color = new Color32(171, 171, 171, 255);
            Bg.GetComponent<BoxCollider>().enabled = false;
            // The first tick runs at once (delay 0), so the label shows the remaining seconds
            // straight away.
            InvokeRepeating("CodeTimer", 0, 1);
        }
    }

    public void SetCodeBtn()
    {
        UserAccountInformation.CodeCountdown = 60;
        UserAccountInformation.CodeTime = Time.realtimeSinceStartup;
        Bg.color = new Color32(171, 171, 171, 255);
        Bg.GetComponent<BoxCollider>().enabled = false;
        InvokeRepeating("CodeTimer", 0, 1);
    }

    private void CodeTimer()
    {
        // The remaining time is worked out from realtimeSinceStartup rather than counted down, so
        // missed ticks cannot make it drift. For example, a start at 100.0 and a current time of
        // 112.6 rounds to 13 elapsed seconds, which leaves 47.
        UserAccountInformation.CodeCountdown = 60 - (int)System.Math.Round(Time.realtimeSinceStartup - (float)UserAccountInformation.CodeTime);
        if (Text != null)
        {
            Text.text = UserAccountInformation.CodeCountdown.ToString();
        }
        if (UserAccountInformation.CodeCountdown <= 0)
        {
            UserAccountInformation.CodeCountdown = 0;
            Bg.color = new Color32(81, 210, 190, 255);
            Bg.GetComponent<BoxCollider>().enabled = true;
            if (Text != null)
            {
                Text.text = "获取验证码";
            }
            CancelInvoke("CodeTimer");
        }
    }
}
