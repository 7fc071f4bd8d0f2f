/// <summary>
/// 粉丝/关注 列表 of MineFans. A follower row shows the same Fan fields (photo, name, 艺龄, level,
/// speciality, weekly rank) with the same row script as the rank list, so it is that list.
/// </summary>
public class FansItemList : RankUIList
{
}
