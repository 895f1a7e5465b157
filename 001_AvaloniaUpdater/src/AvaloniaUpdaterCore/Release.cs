/*
 * Holds one release's title, its expanded and selected states, and an observable list of notes
 * that starts empty.
 */
using System.Collections.ObjectModel;

namespace AvaloniaUpdaterCore;

public class Release
{
    public string Title { get; set; } = "";

    public bool IsExpanded { get; set; }
    public bool IsSelected { get; set; }

    public ObservableCollection<string> Notes { get; set; }

    public Release()
    {
        Notes = new ObservableCollection<string>();
    }
}
