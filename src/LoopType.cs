/// <summary>
/// 首页轮播图类型 (LoopPic.type): 资讯, 机构, 课程, 体验课, 活动.
/// </summary>
public enum LoopType
{
    Zixun = 0,
    Org = 1,
    Kechen = 2,
    Tiyan = 3,
    Huodong = 4,
}
