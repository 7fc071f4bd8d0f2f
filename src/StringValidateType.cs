/// <summary>
/// StringValidate 给 UIInput 选用的字符过滤: 用户名, 中文, 内容, 标题.
/// </summary>
public enum StringValidateType
{
    UserName,
    ChineseCode,
    Content,
    Title,
}
