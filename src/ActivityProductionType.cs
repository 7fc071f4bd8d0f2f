/// <summary>
/// 活动作品类型, the server's work `type`: 0 图片, 1 视频, 3 文字 (2 is audio, which the client
/// does not list). Image is the same value as Picture.
/// </summary>
public enum ActivityProductionType
{
    Picture = 0,
    Image = 0,
    Video = 1,
    Text = 3,
}
