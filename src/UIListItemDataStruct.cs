/// <summary>
/// One row of a UIList: the row's data and its image path. A value type, so a caller can fill one
/// instance, add it, and reuse it for the next row.
/// </summary>
public struct UIListItemDataStruct
{
    public object data;
    public string img;
}
