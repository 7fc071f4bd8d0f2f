/// <summary>
/// 首页广告位 (HomeGuanggaoItem.position): 0-3 the four ad buttons, 4-6 the three activity
/// entries. Positions 7 (成长图) and 8 (开屏广告) are compared as numbers.
/// </summary>
public enum GuanggaoType
{
    Shipin = 0,
    Jihui = 1,
    Quxue = 2,
    Zixun = 3,
    Activity1 = 4,
    Activity2 = 5,
    Activity3 = 6,
}
