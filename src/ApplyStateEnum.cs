/// <summary>
/// 报名需要的步骤: Both = 上传作品并支付, Work = 只上传作品, Pay = 只支付, Neither = 都不需要.
/// Neither is the default (0): UploadWork opened from the sign-up form gets no applyState and only uploads.
/// </summary>
public enum ApplyStateEnum
{
    Neither,
    Work,
    Pay,
    Both,
}
