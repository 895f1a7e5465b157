using System.Text;

namespace MobileSheetsPro;

/// <summary>
/// The report an import or export builds for its results dialog: a line per entry, with the counts of
/// entries, errors and skipped files; cleared for the next run.
/// </summary>
public class DialogStatus
{
    public StringBuilder StatusBuffer { get; } = new StringBuilder();
    public int StatusEntryCount { get; private set; }
    public int ErrorCount { get; set; }
    public int SkipCount { get; set; }

    public void AddEntry(string entry)
    {
        if (StatusBuffer.Length > 0)
            StatusBuffer.Append('\n');
        StatusBuffer.Append(entry);
        StatusEntryCount++;
    }

    /// <summary>Clears the report and its counts.</summary>
    public void ClearRenderer()
    {
        StatusBuffer.Clear();
        StatusEntryCount = 0;
        ErrorCount = 0;
        SkipCount = 0;
    }
}
