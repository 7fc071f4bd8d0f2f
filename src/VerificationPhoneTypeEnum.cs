/// <summary>
/// 支付密码 / 验证手机 页面类型 (data "PageType"): 0 设置支付密码, 1 修改支付密码, 2 忘记支付密码, 3 输入支付密码.
/// My_Main_Page passes these as plain ints (0 to verify the phone before setting, 3 to enter the PIN).
/// </summary>
public enum VerificationPhoneTypeEnum
{
    SetPayPwd = 0,
    ChangePayPwd = 1,
    ForgetPayPwd = 2,
    InputPayPwd = 3,
}
