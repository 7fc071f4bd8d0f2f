using UnityEngine;

/// <summary>
/// 搜索结果上方的筛选 / 排序条: 当前选中的价格 PriceValue、授课形式 FormValue 和排序 ShortValue,
/// 搜索 (search/q.do) 时一并发送; null 表示不筛选.
/// </summary>
public class SearchBarShort : MonoBehaviour
{
    public int? PriceValue;
    public int? FormValue;
    public string ShortValue;
}
