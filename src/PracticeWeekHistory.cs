/// <summary>
/// One ranked week: the rank, the practice time of that week in milliseconds and the week number
/// (countPeriodId). Entries without a personId are not the person's own.
/// </summary>
public class PracticeWeekHistory
{
    public long? personId;
    public long rank;
    public long duration;
    public long countPeriodId;
}
