/*
 * A numeric keypad that slides in and out with a TweenPosition. Start wires every key so that it
 * raises PsdKeyBoardClickEvent with that key's Num and IsDel values, and a tap on Mask hides the
 * keypad. isShow flips only when a tween finishes, so a Show or Hide call made mid-animation is
 * judged by the state before it. SetKeyBoardType(true) turns on the keypad's own input row and its
 * own handler. That handler collects up to six digits, posts the check endpoint at six, and raises
 * InputPwdClickEvent on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class PsdKeyBoard : MonoBehaviour
{
    public GameObject PwdInput;

    public UILabel PwdLable;

    public GameObject Mask;

    public List<PsdKeyBoardInfo> NumBoardList;

    //是否显示
    private bool isShow;

    //输入的密码
    private string password;

    TweenPosition tweenPosition;

    public event PsdKeyBoardClickDelegate PsdKeyBoardClickEvent;

    public event InputPwdClickDelegate InputPwdClickEvent;

    void Start()
    {
        // Every entry must carry a PsdKeyBoardInfo, because the click handler reads that component
        // from the pressed key.
        for (int i = 0; i < NumBoardList.Count; i++)
        {
            UIEventListener.Get(NumBoardList[i].gameObject).onClick = PsdKeyBoardClick;
        }

        if (Mask != null)
        {
            UIEventListener.Get(Mask).onClick = MaskOnClick;
        }

        isShow = false;
        tweenPosition = GetComponent<TweenPosition>();
        EventDelegate.Add(tweenPosition.onFinished, TweenFinished);

    }

    private void PsdKeyBoardClick(GameObject go)
    {
        var num = go.GetComponent<PsdKeyBoardInfo>();
        // Raising the event with no subscriber throws NullReferenceException, so a handler must be
        // attached before the first key press.
        PsdKeyBoardClickEvent(num.Num, num.IsDel);
    }

    /// <summary>
    /// 设置是不是输入支付密码
    /// </summary>
    public void SetKeyBoardType(bool needInput = false) 
    {
        if (!needInput)
        {
            PwdInput.SetActive(false);
        }
        else
        {
            PwdInput.SetActive(true);
            // Each call with true adds another subscription, so calling it twice would handle
            // every keystroke twice.
            PsdKeyBoardClickEvent += PwdKeyBoard_PsdKeyBoardClickEvent;
        }

    }

    private void PwdKeyBoard_PsdKeyBoardClickEvent(string num, bool isDel)
    {
        if (!isDel)
        {
            if (PwdLable.text.Length < 6)
            {
                PwdLable.text = PwdLable.text + "●";
                password = password + num;
            }
        }
        else
        {
            if (PwdLable.text.Length > 0)
            {
                PwdLable.text = PwdLable.text.Substring(0, PwdLable.text.Length - 1);
                password = password.Substring(0, password.Length - 1);
            }
        }
        //当点击键盘的时候，如果是输入支付密码界面，输入支付密码后立刻验证
        if (PwdLable.text.Length == 6)
        {
            PwdLableOnChange();
        }
    }

    /// <summary>
    /// ------输入界面的密码改变-----验证密码
    /// </summary>
    private void PwdLableOnChange()
    {
        YXFrame.Instanse().ShowLoading();
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pin", password);

        Http.Post<ResultModel>(string.Empty, "purse/pin/check.do", data, InputPayPwdSucessCallBack, FailCallback_, FailCallback_);
    }

    private void FailCallback_(string message)
    {
        if (message != null)
        {
            YXFrame.Instanse().HideLoading();
            PwdLable.text = string.Empty;
            password = string.Empty;
            if (gameObject != null)
            {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }

    /// <summary>
    /// 输入界面验证密码------成功回调
    /// </summary>
    private void InputPayPwdSucessCallBack(ResultModel result)
    {
        YXFrame.Instanse().HideLoading();

        // The same applies here: InputPwdClickEvent needs a subscriber, or this call throws.
        InputPwdClickEvent();
    }

    private void MaskOnClick(GameObject go)
    {
        HideKeyBoard();
    }

    public void HideKeyBoard() 
    {
        if (isShow)
        {
            tweenPosition.from = new Vector3(0f, 360f, 0f);
            tweenPosition.to = new Vector3(0f, -145f, 0);
            tweenPosition.PlayForward();
            tweenPosition.duration = .5f;
            Mask.SetActive(false);
        }
    }

    public void ShowKeyBoard() 
    {
        if (!isShow)
        {
            tweenPosition.from = new Vector3(0f, 0f, 0f);
            tweenPosition.to = new Vector3(0f, 360f, 0);
            tweenPosition.duration = .5f;
            tweenPosition.PlayForward();
            Mask.SetActive(true);
        }
    }

    /// <summary>
    /// 动画播放结束
    /// </summary>
    private void TweenFinished() 
    {
        // The flag changes only when an animation ends, not when one starts.
        isShow = !isShow;
    }

    /// <summary>
    /// The second argument carries the key's IsDel value, which is true for the delete key.
    /// </summary>
    public delegate void PsdKeyBoardClickDelegate(string num, bool isNum);

    public delegate void InputPwdClickDelegate();

}
