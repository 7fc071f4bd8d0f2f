/// <summary>
/// 作品上传状态: 选择文件, 压缩, 上传中, 完成, 出错.
/// </summary>
public enum uploadWorkState
{
    select,
    compress,
    upload,
    finish,
    error,
}
