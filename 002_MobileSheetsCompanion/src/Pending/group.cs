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
    public partial class MainWindow : TaskProgress.TaskManager
    {
        public DialogHostAvalonia.DialogHost PopupHost { get; } = new DialogHostAvalonia.DialogHost();
        public FilterManager filterManager;
        public Task UpdateProgress() => Task.CompletedTask;
        public void RefreshEditors(Window? owner, int index, bool refreshAll) { }
    }

    // pending: tablet
    public static class ConnectionHandlerPendingGroup
    {
        extension(ConnectionHandler handler)
        {
            public Task SendCachedCommands(TaskProgress? progress) => Task.CompletedTask;
        }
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
