/// <summary>
/// 优惠类型, equal to the server's discountType: 0 减价 (discount is the amount off), 1 现价 (discount is
/// the new price), 2 打折 (discount is the rate).
/// </summary>
public enum YouHuiEnum
{
    JianJia = 0,
    XianJia = 1,
    DaZhe = 2,
}
