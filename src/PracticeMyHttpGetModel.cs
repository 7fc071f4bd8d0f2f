/// <summary>
/// Holds four parts: step, week, last and a top array of PracticeMyTop entries. top is an array,
/// not a List, so its length is fixed once created. PracticeMyStep.first is nullable, unlike
/// MyIndexModel.StudyTimeInfo.first.
/// </summary>
public class PracticeMyHttpGetModel : Model.ResultModel
{
    public PracticeMyStep step;
    public PracticeMyWeek week;
    public PracticeMyTop[] top;
    public PracticeMyLast last;
}
public class PracticeMyStep
{
    public long time;
    public long? first;//关注广告界面实践成长的判断依据
}
public class PracticeMyWeek
{
    public long duration;
}
public class PracticeMyTop
{
    public long id;
    public long personId;
    public long duration;
    public string name;
    public string img;
}
public class PracticeMyLast
{
    public long rank;
    public long rankUpdate;
    public long rate;

}
