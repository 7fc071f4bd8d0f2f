/// <summary>
/// 订单页面类型, equal to the server's goods type of an order (gt): 0 活动, 1 特惠课程, 2 钱包充值.
/// Activity and ActivityPay are one value under two names.
/// </summary>
public enum OrderInfoPageType
{
    Activity = 0,
    ActivityPay = 0,
    TehuikechenPay = 1,
    Recharge = 2,
}
