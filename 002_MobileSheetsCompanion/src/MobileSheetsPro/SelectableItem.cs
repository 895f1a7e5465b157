namespace MobileSheetsPro
{
    /// <summary>
    /// A value with a selected flag; items order by their value.
    /// </summary>
    public class SelectableItem<T> : IComparable<SelectableItem<T>> where T : IComparable<T>
    {
        public T Data { get; set; }
        public bool IsSelected { get; set; }

        public SelectableItem(T data, bool selected)
        {
            Data = data;
            IsSelected = selected;
        }

        public int CompareTo(SelectableItem<T>? other) => other == null ? 1 : Data.CompareTo(other.Data);

        public override string ToString() => Data?.ToString() ?? "";
    }
}
