/*
 * Shows a block of import results text in a window with a cloud-download icon; both constructors
 * hook Loaded so the OK button takes focus once the window loads, and the button handler closes
 * the dialog with true.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Icons;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

public partial class ImportResultsDialog : Window
{
    public ImportResultsDialog()
    {
        InitializeComponent();

        Icon = CommonUtils.GetIcon(MaterialIconKind.CloudDownloadOutline);

        Loaded += OnWindowOpened;
    }

    private void OnWindowOpened(object? sender, RoutedEventArgs e)
    {
        // Unhooking keeps the focus step to the first load only.
        Loaded -= OnWindowOpened;

        OK.Focus();
    }

    public ImportResultsDialog(string results)
    {
        InitializeComponent();
        txtResults.Text = results;
        Icon = CommonUtils.GetIcon(MaterialIconKind.CloudDownloadOutline);

        Loaded += OnWindowOpened;
    }

    public void SetTitle(string title)
    {
        Title = title;
    }

    private void OnButtonClick(object? sender, RoutedEventArgs e)
    {
        Close(true);
    }
}
