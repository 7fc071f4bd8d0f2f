using System.Collections.Generic;

/// <summary>
/// 一天的练琴记录: reply of practice/dur.do. st is the start of the day asked for, rows its sessions;
/// all times are Java milliseconds.
/// </summary>
public class PracticeDetailHttpGetModel : ResultModel
{
    public long st;
    public List<PracticeDetail> rows;

    public class PracticeDetail
    {
        public long startTime;
        public long endTime;
    }
}
