using System.Collections.Generic;

/// <summary>
/// 周排名成就: reply of practice/week.do, one entry per week the person was ranked.
/// </summary>
public class PracticeWeekHistoryHttpGetModel : ResultModel
{
    public List<PracticeWeekHistory> histories;
}
