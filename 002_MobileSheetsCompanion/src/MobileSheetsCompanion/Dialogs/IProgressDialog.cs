using Avalonia.Controls;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>What a progress window offers to the work it shows.</summary>
public interface IProgressDialog
{
    Window Dialog { get; }
    string Message { get; set; }
    void SetMaximum(int maximum);
    void SetProgress(int progress);
    void Close();
}
