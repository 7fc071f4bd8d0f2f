/// <summary>
/// 投票列表中的一名选手 (activity/vote/list.do 的 rows): playerId, 名字, 排名 order, 票数 count,
/// 是否已投 isVote (0 = 未投; 列表在为空时写入 1), 头像 img.
/// </summary>
public class VoteInfo
{
    public long? playerId;
    public string name;
    public int? order;
    public int? count;
    public int? isVote;
    public string img;
}
