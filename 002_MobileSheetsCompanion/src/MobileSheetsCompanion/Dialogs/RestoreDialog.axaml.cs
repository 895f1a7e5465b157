using Avalonia.Controls;
using Avalonia.Interactivity;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>
/// Restore from the cloud, opened only for the paid edition. No cloud backup service or manager
/// exists in this program, so the dialog says that no cloud library was found.
/// </summary>
public partial class RestoreDialog : Window
{
    private readonly object? cloudBackupManager;

    public RestoreDialog()
    {
        InitializeComponent();
    }

    public RestoreDialog(object? cloudBackupManager)
    {
        InitializeComponent();
        this.cloudBackupManager = cloudBackupManager;
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
