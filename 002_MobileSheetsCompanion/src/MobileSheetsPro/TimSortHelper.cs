namespace MobileSheetsPro;

/// <summary>
/// Stable sort behind CommonExtensions.TimSort: equal items keep their order. A null
/// comparison sorts by the items' natural order.
/// </summary>
public static class TimSortHelper<T> where T : IComparable<T>
{
    public static void SortWithComparison(List<T> list, Comparison<T>? c)
    {
        SortWithComparer(list, c == null ? Comparer<T>.Default : Comparer<T>.Create(c));
    }

    public static void SortWithComparer(List<T> list, IComparer<T>? c)
    {
        var sorted = list.OrderBy(x => x, c ?? Comparer<T>.Default).ToList();
        list.Clear();
        list.AddRange(sorted);
    }
}
