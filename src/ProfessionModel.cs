using System.Collections.Generic;

/// <summary>
/// 专业列表 reply of profession/appQuery.do.
/// </summary>
public class ProfessionModel : Model.ResultModel
{
    public List<Profession> rows;
}
