using MobileSheetsCompanion;
using static MobileSheetsCompanion.ViewUtils;

namespace MobileSheetsPro
{
    /// <summary>
    /// One row of the column-order lists: the column's name, whether it sits in the available
    /// (hidden) list, and the column (column order) or tab (tab order) it stands for.
    /// </summary>
    public class TabEntry
    {
        public string Name { get; set; }
        public bool IsAvailable { get; set; }
        public ColumnData ColumnData { get; set; }
        public TabInfo TabInfo { get; set; }
    }
}
