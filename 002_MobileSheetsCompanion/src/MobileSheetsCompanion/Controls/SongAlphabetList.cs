using Avalonia.Controls;

namespace MobileSheetsCompanion.Controls;

/// <summary>
/// The letter bar beside the main view's song list (alphabetList): one entry per section of the list; picking a
/// letter jumps the list to its first song (MainWindow.SelectRange).
/// </summary>
public class SongAlphabetList : ListBox
{
    private MainWindow? window;

    protected override Type StyleKeyOverride => typeof(ListBox);

    public SongAlphabetList()
    {
        SelectionChanged += (_, _) =>
        {
            if (SelectedItem is char letter && window != null)
            {
                window.SelectRange(letter, true);
                // cleared, so the same letter can be picked again
                SelectedIndex = -1;
            }
        };
    }

    public void Clear()
    {
        ItemsSource = null;
    }

    public void Populate(MainWindow window, SongHexagonalDataList data)
    {
        this.window = window;
        ItemsSource = data.GetChildrenList().ConvertAll(section => section.Key);
    }
}
