using static MobileSheetsCompanion.ViewUtils;

namespace MobileSheetsPro
{
    /// <summary>
    /// One row of the column-order lists: the column's name, whether it sits in the available
    /// (hidden) list, and the column it stands for.
    /// </summary>
    public class TabEntry
    {
        public string Name { get; set; }
        public bool IsAvailable { get; set; }
        public ColumnData ColumnData { get; set; }
    }
}
