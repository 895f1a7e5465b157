using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Layout;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>Picks the song book to export (or takes the one given) and the export options, and hands both to the callback on Export.</summary>
public class ExportSongBookDialog : Window
{
    /// <summary>Option: the book file lists its songs' titles, not only the book's own title.</summary>
    public const int OPTION_SONG_LIST = 1;

    private readonly ComboBox bookSelector = new ComboBox { MinWidth = 240 };
    private readonly CheckBox songListCheck = new CheckBox { Content = "Include the song list", IsChecked = true };
    private readonly Action<SongBook?, int> exportCallback;

    public ExportSongBookDialog(SongBookList books, Action<SongBook?, int> exportCallback) : this(exportCallback)
    {
        bookSelector.ItemsSource = books.Books.ToList();
        bookSelector.SelectedIndex = books.Books.Count > 0 ? 0 : -1;
    }

    public ExportSongBookDialog(SongBook book, Action<SongBook?, int> exportCallback) : this(exportCallback)
    {
        bookSelector.ItemsSource = new[] { book };
        bookSelector.SelectedIndex = 0;
        bookSelector.IsEnabled = false;
    }

    private ExportSongBookDialog(Action<SongBook?, int> exportCallback)
    {
        this.exportCallback = exportCallback;
        Title = "Export song book";
        SizeToContent = SizeToContent.WidthAndHeight;
        var export = new Button { Content = "Export", IsDefault = true };
        var cancel = new Button { Content = "Cancel", IsCancel = true };
        export.Click += (_, _) => Export();
        cancel.Click += (_, _) => Close();
        Content = new StackPanel
        {
            Margin = new Avalonia.Thickness(12), Spacing = 6,
            Children = { bookSelector, songListCheck, new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Right, Children = { export, cancel } } }
        };
    }

    private void Export()
    {
        if (bookSelector.SelectedItem is not SongBook selected)
            return;
        exportCallback(selected, songListCheck.IsChecked == true ? OPTION_SONG_LIST : 0);
        Close();
    }
}
