using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    // pending: tablet
    public static class ConnectionHandlerPendingImport
    {
        extension(ConnectionHandler handler)
        {
            public TaskProgress.TaskManager? Owner => null;
            public bool CheckIfFileExists(string path, System.Action<bool> callback) { callback(System.IO.File.Exists(path)); return true; }
            public System.Threading.Tasks.Task SendSongUpdate(string filePath, string destinationName, System.Collections.Generic.List<Song> songs) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task SendCachedCommands(TaskProgress? progress) => System.Threading.Tasks.Task.CompletedTask;
        }
    }
}

namespace MobileSheetsCompanion.Dialogs
{
    // pending: tablet
    public class RenameFileDialog : Window
    {
        public enum RenameDialogResult { None, OK, Cancel }
        public RenameDialogResult Result { get; private set; } = RenameDialogResult.None;
        public string NewPath { get; private set; } = "";
        public RenameFileDialog(string title, string outputPath, ConnectionHandler handler) { Title = title; NewPath = outputPath; }
    }
}
