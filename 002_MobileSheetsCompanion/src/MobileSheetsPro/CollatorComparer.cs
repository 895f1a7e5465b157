namespace MobileSheetsPro
{
    /// <summary>
    /// Orders strings by the library's language sorting rules (LibraryConfig.Compare).
    /// </summary>
    public class CollatorComparer : IComparer<string>
    {
        public int Compare(string? x, string? y)
        {
            return LibraryConfig.Compare(x ?? "", y ?? "");
        }
    }
}
