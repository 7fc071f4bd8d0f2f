/// <summary>
/// Holds one flat record; actId is a non-nullable long that reads 0 when unset.
/// </summary>
public class SponsorDetailModel : Model.ResultModel
{
    public string name;
    public string contact;
    public long actId;
    public string addr;
    public string brief;
}
