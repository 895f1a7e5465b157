using Avalonia.Controls;
using Avalonia.Layout;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion.Controls;

/// <summary>
/// The main window's database menu: the library database files found beside the library, and rename,
/// clone and merge of the selected one into the name typed below the list.
/// </summary>
public class DatabaseMenu : Expander
{
    private readonly ListBox _list = new ListBox { MaxHeight = 160 };
    private readonly TextBox _destination = new TextBox { Watermark = "Destination name", MinWidth = 200 };

    /// <summary>An action picked for the selected file: (action, selected file name, destination name).</summary>
    public event EventHandler<(int Action, string Source, string Destination)>? FileActionRequested;

    protected override Type StyleKeyOverride => typeof(Expander);

    public DatabaseMenu()
    {
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 };
        foreach (var (text, action) in new[] { ("Rename", CaptchaImageDialog.ACTION_RENAME), ("Clone", CaptchaImageDialog.ACTION_CLONE), ("Merge", CaptchaImageDialog.ACTION_MERGE) })
        {
            var button = new Button { Content = text, Name = "db" + text };
            button.Click += (_, _) =>
            {
                if (_list.SelectedItem is string source && !string.IsNullOrWhiteSpace(_destination.Text))
                    FileActionRequested?.Invoke(this, (action, source, _destination.Text.Trim()));
            };
            buttons.Children.Add(button);
        }
        Content = new StackPanel { Spacing = 4, Children = { _list, _destination, buttons } };
    }

    public string? SelectedItem => _list.SelectedItem as string;

    public string DestinationText
    {
        get => _destination.Text ?? "";
        set => _destination.Text = value;
    }

    public void SetItems(IEnumerable<string> fileNames)
    {
        _list.ItemsSource = fileNames.ToList();
    }

    public void SelectItem(string fileName)
    {
        _list.SelectedItem = (_list.ItemsSource as List<string>)?.FirstOrDefault(name => name == fileName);
    }
}
