/// <summary>
/// Holds one record of ids, an int type and two strings; it has no ResultModel base.
/// </summary>
public class Q_A
{
	public long id;
	public long organizationId;
	public int type;
	public string title;
	public string content;
}
