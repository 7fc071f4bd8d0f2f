/*
 * Restricts which characters an NGUI UIInput on the same object accepts. Each frame, Update picks
 * one of four validators according to stringType and assigns it to the input's onValidate. Each
 * validator returns the typed character to accept it, or '\0' to reject it. UserName allows only
 * ASCII letters, digits and common CJK ideographs. ChineseCode allows only the ideographs. Title
 * adds printable ASCII, fullwidth punctuation and the listed CJK symbols. Content allows the same
 * as Title plus carriage return and line feed, so it can span several lines.
 */
using UnityEngine;

public class StringValidate : MonoBehaviour
{
    public StringValidateType stringType;
    /// <summary>
    /// CheckContent and CheckTitle search this string with IndexOf to accept CJK quotes, brackets
    /// and similar marks.
    /// </summary>
    private string punctuation = "【】“”〝〞'＂＇´。……～…·「」［］『』＜＞<>、‘’——《》";
    // Use this for initialization
    void Start()
    {

    }


    public void CheckNameValidate()
    {
        gameObject.GetComponent<UIInput>().onValidate = CheckName;
    }

    private char CheckName(string text, int pos, char ch)
    {
        if (ch >= 'a' && ch <= 'z')
            return ch;
        if (ch >= 'A' && ch <= 'Z')
            return ch;
        if (ch >= '0' && ch <= '9')
            return ch;
        // U+4E00 to U+9FA5 covers the common CJK Unified Ideographs. For example, '中' (U+4E2D) is
        // accepted, while 'é' falls through to '\0'.
        if (ch >= 0x4e00 && ch <= 0x9fa5)//Chinese
            return ch;
        return '\0';
    }

    public void ChineseValidate()
    {
        gameObject.GetComponent<UIInput>().onValidate = CheckChinese;
    }

    private char CheckChinese(string text, int pos, char ch)
    {
        if (ch >= 0x4e00 && ch <= 0x9fa5)//Chinese
            return ch;
        return '\0';
    }

    public void ContentValidate()
    {
        gameObject.GetComponent<UIInput>().onValidate = CheckContent;
    }

    private char CheckContent(string text, int pos, char ch)
    {
        if (ch >= 'a' && ch <= 'z')
            return ch;
        if (ch >= 'A' && ch <= 'Z')
            return ch;
        if (ch >= '0' && ch <= '9')
            return ch;
        if (ch == System.Convert.ToChar("\r"))
            return ch;
        if (ch == System.Convert.ToChar("\n"))
            return ch; 
        if (ch == System.Convert.ToChar(" "))
            return ch;
        if (ch >= 0x4e00 && ch <= 0x9fa5)//Chinese
            return ch;
        if (punctuation.IndexOf(ch) != -1)//punctuation
            return ch;
        // These four fullwidth ranges mirror the ASCII punctuation ranges below, shifted by
        // 0xFEE0. For example, '！' is U+FF01 and '!' is U+0021.
        if (ch >= 0XFF01 && ch <= 0XFF0F)
            return ch;
        if (ch >= 0XFF1A && ch <= 0XFF20)
            return ch;
        if (ch >= 0XFF3B && ch <= 0XFF40)
            return ch;
        if (ch >= 0XFF5B && ch <= 0XFF5E)
            return ch;
        // The ranges 0x20 to 0x2F (space through '/'), 0x3A to 0x40 (':' through '@'), 0x5B to
        // 0x60 ('[' through '`') and 0x7B to 0x7E ('{' through '~') cover, together with letters
        // and digits, all printable ASCII.
        if (ch >= 0X20 && ch <= 0X2F)
            return ch;
        if (ch >= 0X3A && ch <= 0X40)
            return ch;
        if (ch >= 0X5B && ch <= 0X60)
            return ch;
        if (ch >= 0X7B && ch <= 0X7E)
            return ch;

        return '\0';
    }

    public void TitleValidate()
    {
        gameObject.GetComponent<UIInput>().onValidate = CheckTitle;
    }

    private char CheckTitle(string text, int pos, char ch)
    {
        if (ch >= 'a' && ch <= 'z')
            return ch;
        if (ch >= 'A' && ch <= 'Z')
            return ch;
        if (ch >= '0' && ch <= '9')
            return ch;
        if (ch == System.Convert.ToChar(" "))
            return ch;
        if (ch >= 0x4e00 && ch <= 0x9fa5)//Chinese
            return ch;
        if (punctuation.IndexOf(ch) != -1)//punctuation
            return ch;
        if (ch >= 0XFF01 && ch <= 0XFF0F)
            return ch;
        if (ch >= 0XFF1A && ch <= 0XFF20)
            return ch;
        if (ch >= 0XFF3B && ch <= 0XFF40)
            return ch;
        if (ch >= 0XFF5B && ch <= 0XFF5E)
            return ch;
        if (ch >= 0X20 && ch <= 0X2F)
            return ch;
        if (ch >= 0X3A && ch <= 0X40)
            return ch;
        if (ch >= 0X5B && ch <= 0X60)
            return ch;
        if (ch >= 0X7B && ch <= 0X7E)
            return ch;
        return '\0';
    }
    /// <summary>
    /// The delegate is reassigned every frame, so a change to stringType takes effect on the next
    /// frame. A type not handled by the switch leaves the current delegate in place.
    /// </summary>
    private void Update()
    {
        if (gameObject.GetComponent<UIInput>() != null)
        {
            switch (stringType)
            {
                case StringValidateType.UserName:
                    CheckNameValidate();
                    break;
                case StringValidateType.ChineseCode:
                    ChineseValidate();
                    break;
                case StringValidateType.Content:
                    ContentValidate();
                    break;
                case StringValidateType.Title:
                    TitleValidate();
                    break;
            }
        }
    }
}
