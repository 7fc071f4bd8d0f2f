/// <summary>
/// Target of MyTopTabControl: gets the index of the tapped top tab (0 参加, 1 收藏).
/// </summary>
public interface ITopTabControlClicked
{
    void Selected(int index);
}
