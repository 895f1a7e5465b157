using System.Collections;
using System.ComponentModel;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// Sort comparer for a library grid column (the column whose header is property): rows order
    /// by their sortable value, as the section letters do, reversed for a descending sort. The
    /// direction is applied here because DataGridColumn.Sort() always sorts its comparer ascending.
    /// </summary>
    public class ListSorter : IComparer
    {
        private readonly ListSortDirection direction;

        // property only names the column the caller sets this comparer on.
        public ListSorter(string property, ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object? x, object? y)
        {
            int result = ((ListItemObject)x).CompareTo((ListItemObject)y);
            return direction == ListSortDirection.Descending ? -result : result;
        }
    }
}
