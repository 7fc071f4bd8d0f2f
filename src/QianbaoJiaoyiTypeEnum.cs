/// <summary>
/// 钱包交易类型, equal to the bill type the server sends and takes (purse/billlist.do "type"): the cases of
/// ObletroTool.GetStringJiaoyiType, 0 钱包支付, 1 钱包退款, 2 充值, 3 提现 (the only type with an application state),
/// 4 支付平台支付, 5 支付平台退款. The bill filter lists QianbaoPay to RegretToPay, so RegretToPay names the last type.
/// </summary>
public enum QianbaoJiaoyiTypeEnum
{
    QianbaoPay = 0,
    QianbaoTuikuan = 1,
    Chongzhi = 2,
    Tixian = 3,
    ZhifuPintaiZhifu = 4,
    ZhifuPintaiTuikuan = 5,
    RegretToPay = ZhifuPintaiTuikuan,
}
