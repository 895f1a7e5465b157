// The smallest forms of the members other owners write that GroupControl calls; each goes when its
// real one is on main.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    // pending: mainA
    public partial class MainWindow
    {
        public FilterManager filterManager;
        public void RefreshEditors(Window? owner, int index, bool refreshAll) { }
    }
}

namespace MobileSheetsCompanion.Editor
{
    // pending: import
    public class SongEditorDialog : Window
    {
        public bool SomethingChanged { get; set; }
        public bool CollectionsChanged { get; set; }
        public SongEditorDialog(int type, Song song, bool newSong, ConnectionHandler handler, MainWindow owner, Action<SongEditorDialog>? listener) { }
    }
}

namespace MobileSheetsCompanion.Dialogs
{
    // pending: import
    public class BatchEditDialog : Window
    {
        public BatchEditDialog(ConnectionHandler handler, List<Song> songs) { }
    }
}
