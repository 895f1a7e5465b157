using Avalonia.Controls;
using Avalonia.Layout;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>
/// Makes a new song book (by title, from a book file, or from the online source: Mode says which) or renames one.
/// ShowDialog gives true on OK; a new book made by title is added to the list given.
/// </summary>
public class SongBookEditorDialog : Window
{
    public const int TYPE_NEW = 0;
    public const int TYPE_EDIT = 1;
    public const int MODE_CREATE = 0;
    public const int MODE_IMPORT = 1;
    public const int MODE_ONLINE = 2;

    private readonly SongBookList? books;
    private readonly SongBook? book;
    private readonly TextBox titleBox = new TextBox { Watermark = "Title", Width = 280 };
    private readonly RadioButton createMode = new RadioButton { Content = "New song book", IsChecked = true, GroupName = "mode" };
    private readonly RadioButton importMode = new RadioButton { Content = "Import a song book file", GroupName = "mode" };
    private readonly RadioButton onlineMode = new RadioButton { Content = "Import from the online source", GroupName = "mode" };

    public int Mode { get; private set; } = MODE_CREATE;

    public SongBookEditorDialog(int type, SongBookList books) : this(type)
    {
        this.books = books;
    }

    public SongBookEditorDialog(int type, SongBook? book) : this(type)
    {
        this.book = book;
        titleBox.Text = book?.Title;
    }

    private SongBookEditorDialog(int type)
    {
        Title = "Song book";
        SizeToContent = SizeToContent.WidthAndHeight;
        var panel = new StackPanel { Margin = new Avalonia.Thickness(12), Spacing = 6 };
        if (type == TYPE_NEW)
        {
            panel.Children.Add(createMode);
            panel.Children.Add(importMode);
            panel.Children.Add(onlineMode);
        }
        panel.Children.Add(titleBox);
        var ok = new Button { Content = "OK", IsDefault = true };
        var cancel = new Button { Content = "Cancel", IsCancel = true };
        ok.Click += (_, _) => Accept();
        cancel.Click += (_, _) => Close(false);
        panel.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } });
        Content = panel;
    }

    private void Accept()
    {
        Mode = importMode.IsChecked == true ? MODE_IMPORT : onlineMode.IsChecked == true ? MODE_ONLINE : MODE_CREATE;
        string title = titleBox.Text?.Trim() ?? "";
        if (Mode == MODE_CREATE && title.Length == 0)
            return;
        if (book != null)
            book.Title = title;
        else if (Mode == MODE_CREATE)
            books?.Add(new SongBook { Title = title });
        Close(true);
    }
}
