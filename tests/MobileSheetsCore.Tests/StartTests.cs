using Avalonia.Headless.XUnit;
using MobileSheetsCompanion;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// Start: PrimaryWindow builds the main view into its root panel; the size the main view saves on
// closing is the size the next PrimaryWindow starts with.
public class StartTests
{
    [AvaloniaFact]
    public async Task PrimaryWindow_RestoresTheSizeSavedOnClosing()
    {
        string file = Path.Combine(StorageConfig.AppDir, CommonStrings.APP_STATE);
        bool existed = System.IO.File.Exists(file);
        string? saved = existed ? System.IO.File.ReadAllText(file) : null;
        try
        {
            var first = new PrimaryWindow { Width = 812, Height = 555 };
            first.Show();
            Assert.Same(first, MobileSheetsCommonApp.Instance.MainWindow);
            Assert.Contains(first.mainWindow, ((Avalonia.Controls.Grid)first.Content!).Children);
            Assert.True(await first.mainWindow.OnClosing());
            first.Hide();

            var second = new PrimaryWindow();
            Assert.Equal(812, second.Width);
            Assert.Equal(555, second.Height);
        }
        finally
        {
            if (existed)
                System.IO.File.WriteAllText(file, saved!);
            else
                System.IO.File.Delete(file);
        }
    }
}
