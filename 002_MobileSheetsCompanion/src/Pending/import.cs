using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs
{
    // pending: tablet
    public class RenameFileDialog : Window
    {
        public enum RenameDialogResult { None, OK, Cancel, Replace }
        public RenameDialogResult Result { get; private set; } = RenameDialogResult.None;
        public string NewPath { get; private set; } = "";
        public RenameFileDialog(string title, string outputPath, ConnectionHandler handler) { Title = title; NewPath = outputPath; }
    }
}

namespace MobileSheetsCompanion
{

    // pending: tablet
    public static class ConnectionHandlerPendingEditor
    {
        extension(ConnectionHandler handler)
        {
            public void CheckIfFilesExists(System.Collections.Generic.List<string> paths, System.Func<System.Collections.Generic.List<bool>, System.Threading.Tasks.Task> callback) => _ = callback(paths.ConvertAll(System.IO.File.Exists));
            public System.Threading.Tasks.Task<int> GetSongFileCount(string path) => System.Threading.Tasks.Task.FromResult(0);
        }
    }
}
