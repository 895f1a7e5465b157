using MobileSheetsPro.Models;

namespace MobileSheetsPro;

public partial class Song
{
    /// <summary>The set list a row of a set-list mapping CSV puts the song in (CsvReaderService).</summary>
    public CustomType? ListType { get; set; }
}
