/// <summary>
/// 练琴记录: reply of practice/start.do and practice/end.do. id is the session the end request
/// closes; startTime and endTime are Java milliseconds.
/// </summary>
public class PracticeDetailGetModel : ResultModel
{
    public long id;
    public long startTime;
    public long endTime;
}
