using System.Collections.Generic;

/// <summary>
/// 大图查看器 (PhotoGround) 正在显示的图片地址列表, 由 YXFrame.ShowPhotoGround 写入.
/// </summary>
public static class UIPhoto
{
    public static List<string> PhotoList;
}
