/// <summary>
/// Holds one flat record of numbers and strings; the numeric fields are non-nullable and read 0
/// when unset.
/// </summary>
public class OrderModel : Model.ResultModel
{
    public float amount;
    public string regName;
    public long birth;
    public int sex;
    public string speciality;
    public string name;
    public string yiAge;
    public string contact;
    public string aname;
}
