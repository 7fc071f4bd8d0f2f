/// <summary>
/// 推送消息类型, the first number of a push string "type,relationId,messageId": 活动, 课程, 订单,
/// 充值退款, 提现退款.
/// </summary>
public enum MessageSubType
{
    activity = 0,
    course = 1,
    order = 2,
    recharge = 3,
    Withdraw = 4,
}
