using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MobileSheetsPro
{
    /// <summary>
    /// Opens a link from a message or panel in the system browser.
    /// </summary>
    public static class CustomMessageBox
    {
        public static void OpenLinkInBrowser(string uri)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = uri });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                Process.Start("xdg-open", uri);
            }
            else
            {
                Process.Start("open", uri);
            }
        }
    }
}
