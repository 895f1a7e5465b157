using System;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>Imports a song book file (as ExportSongBookDialog's export writes it) into the main window's song books.</summary>
public class ImportSongBookDialog : Window
{
    private readonly TextBox pathBox = new TextBox { Watermark = "Song book file", Width = 320 };
    private readonly TextBlock statusText = new TextBlock();

    public ImportSongBookDialog()
    {
        Title = "Import song book";
        SizeToContent = SizeToContent.WidthAndHeight;
        var browse = new Button { Content = "Browse..." };
        var import = new Button { Content = "Import", IsDefault = true };
        var cancel = new Button { Content = "Cancel", IsCancel = true };
        browse.Click += async (_, _) =>
        {
            var files = await StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions { AllowMultiple = false });
            if (files.Count > 0)
                pathBox.Text = files[0].TryGetLocalPath();
        };
        import.Click += (_, _) => Import();
        cancel.Click += (_, _) => Close();
        Content = new StackPanel
        {
            Margin = new Avalonia.Thickness(12), Spacing = 6,
            Children = { new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, Children = { pathBox, browse } }, statusText,
                new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Right, Children = { import, cancel } } }
        };
    }

    private void Import()
    {
        try
        {
            SongBook book = SongBook.Read(System.IO.File.ReadAllText(pathBox.Text ?? ""));
            PrimaryWindow.GetInstance()?.mainWindow.songBooks.Add(book);
            PrimaryWindow.GetInstance()?.mainWindow.RefreshSongBooks();
            Close();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException or System.Text.Json.JsonException)
        {
            statusText.Text = exception.Message;
        }
    }
}
