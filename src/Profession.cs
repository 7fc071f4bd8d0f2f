/// <summary>
/// 专业 (艺术特长): id is what sign-up forms send as speciality, name what they show.
/// </summary>
public class Profession
{
    public int id;
    public string name;
}
