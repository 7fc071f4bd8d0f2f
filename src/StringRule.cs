/*
 * Checks text against a comma-separated list of banned entries read from RuleText.txt in streaming
 * assets. CheckRule must run as a coroutine. It uses the UI Root's MonoBehaviour to run
 * GetRuleText, which reloads the shared ruleText. It then splits that list through SplitRuleText
 * and sets the static result before invoking the callback. Callers read result inside the
 * callback. Because result and ruleText are static, overlapping checks overwrite each other's
 * state.
 */
using UnityEngine;
using System.Collections;
using System;


public abstract class StringRule
{
    private static string ruleText = null;//违禁字库
    
    /// <summary>
    /// A static class cannot start coroutines itself, so the UI Root's component hosts the file
    /// load.
    /// </summary>
    private static MonoBehaviour uiRoot;

    /// <summary>
    /// 检查的结果
    /// </summary>
    public static bool? result = null;
    /// <summary>
    /// 分割违禁字符串
    /// </summary>
    /// <returns></returns>
    private static string[] SplitRuleText()
    {
        byte[] data = System.Text.Encoding.Default.GetBytes(ruleText);
        ruleText = System.Text.Encoding.UTF8.GetString(data);
        if (ruleText != null)
        {
            // Line breaks and NUL characters are stripped before splitting, so an entry written
            // across lines still matches as one piece.
            ruleText = ruleText.Replace("\r", string.Empty);
            ruleText = ruleText.Replace("\n", string.Empty);
            ruleText = ruleText.Replace("\0", string.Empty);
            string[] s = ruleText.Split(',');

            return s;
        }
        return null;
    }
    /// <summary>
    /// 获取文字，对比违禁字的关键方法
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CheckRule(string input,System.Action CallBack)
    {
        byte[] byteArray = System.Text.Encoding.Default.GetBytes(input);
        input = System.Text.Encoding.UTF8.GetString(byteArray);
        result = null;
        uiRoot = GameObject.Find("UI Root").GetComponent<MonoBehaviour>();
        yield return uiRoot.StartCoroutine(GetRuleText());
        if (input != null )
        {
            string[] rules = SplitRuleText();
            for (int i = 0; i < rules.Length; i++)
            {
                // Empty entries come from input such as "a,,b" or a trailing comma, and they are
                // skipped because input.Contains("") would be true for every input.
                if (rules[i] == null || rules[i] == string.Empty) continue;
                if (input.Contains(rules[i].Trim()))
                {
                    // The first matching entry ends the scan with result true; when nothing
                    // matches, result becomes false.
                    result = true;
                    CallBack();
                    yield break;
                }
            }
            result = false;
            CallBack();
        }
        else
        {
            result = null;
            CallBack();
        }
    }
    /// <summary>
    /// 读取录文档
    /// </summary>
    /// <returns></returns>
   public static IEnumerator GetRuleText()
    {
        string sPath = Application.streamingAssetsPath.Contains("://")
            ? Application.streamingAssetsPath + "/RuleText.txt"
            : "file://" + Application.streamingAssetsPath + "//RuleText.txt";
        WWW www = new WWW(sPath);
        while (!www.isDone)
        {
            yield return null;
        }
        yield return www;
        ruleText = www.text;
    }
}
