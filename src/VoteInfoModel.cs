using System.Collections.Generic;

/// <summary>
/// activity/vote/list.do 的返回: 选手 rows, 以及当前用户自己的排名 order 和票数 count
/// (未投票时两者为 null); total 为选手总数.
/// </summary>
public class VoteInfoModel : ResultModel
{
    public List<VoteInfo> rows;
    public int? order;
    public int? count;
}
