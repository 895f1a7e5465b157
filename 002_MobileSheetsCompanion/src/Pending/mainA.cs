// The smallest forms of types and members that other owners write and that the family-A MainWindow pieces,
// TabManager and TabInfo call; each goes when its real one is on main.
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    // pending: mainB
    public partial class MainWindow
    {
        private Task Import(List<string> files) => Task.CompletedTask;
        public Task LoadBatchImportDialog(string path) => Task.CompletedTask;
        private void ShowImportResults() { }
        // the drag-and-drop import's handlers
        private System.EventHandler<Avalonia.Input.DragEventArgs> l = (_, _) => { };
        private System.EventHandler<Avalonia.Input.DragEventArgs> m = (_, _) => { };
    }

    // pending: tablet
    public partial class MainWindow
    {
        private Task RequestFile(string path) => Task.CompletedTask;
        private Task ScanDatabase() => Task.CompletedTask;
    }

}

namespace MobileSheetsPro
{
    // pending: import
    public partial class Song
    {
        public void CheckForMultiFileFiles() { }
    }
}
