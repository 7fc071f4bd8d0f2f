/// <summary>
/// "我的" 页面的菜单项, numbered as the indices of My_Main_Page.mainClickItem. MyOrg, MyKechen and
/// MyTehuiKechen are 5, 6 and 7: My_Main_Page subtracts 5 to get My_Org_Tiyan_Kechen_Page_PageTypeEnum.
/// </summary>
public enum My_Main_Page_MainItemEnum
{
    Myinfo = 0,
    Myphoto = 1,
    ChengzhangJilu = 2,
    MyHuodong = 3,
    MyDingdan = 4,
    MyOrg = 5,
    MyKechen = 6,
    MyTehuiKechen = 7,
    MyPinlun = 8,
    MimaXiugai = 9,
    MyQianbao = 10,
}
