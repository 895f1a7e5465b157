/*
 * An Avalonia window with USB help text, whose OK button closes it with a true result and whose
 * driver button opens a fixed download address through each platform's default opener.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Icons;
using MobileSheetsPro;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MobileSheetsCompanion.Dialogs;

public partial class UsbHelpDialog : Window
{
    public UsbHelpDialog()
    {
        InitializeComponent();
        
        Icon = CommonUtils.GetIcon(MaterialIconKind.UsbFlashDrive);

        Loaded += OnLoaded;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribing makes the focus step run only on the first load.
        Loaded -= OnLoaded;
        btnOK.Focus();
    }
    
    public void btnOK_Click(object sender, RoutedEventArgs e)
    {
        Close(true);
    }

    private void btnDriver_Click(object? sender, RoutedEventArgs e)
    {
        string url = "https://dl.google.com/android/repository/usb_driver_r13-windows.zip";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // UseShellExecute lets Windows hand the address to its default handler instead of
            // treating it as an executable path.
            var psi = new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = url
            };
            using var p = new Process
            {
                StartInfo = psi
            };
            p.Start();
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            Process.Start("xdg-open", url);
        }
        else // macOS
        {
            Process.Start("open", url);
        }
    }
}
