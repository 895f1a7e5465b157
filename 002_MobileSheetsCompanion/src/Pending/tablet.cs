using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    // The MainWindow members the tablet connection calls. Their bodies are in MainWindow pieces
    // not yet in the build; when a piece comes in, delete its member here (ConnectCallback,
    // ResetViews and connect are private there: make them internal).
    public partial class MainWindow
    {
        // pending: mainA (MainWindow.axaml.cs)
        internal Task ConnectCallback() => Task.CompletedTask;

        // pending: mainA (MainWindow.axaml.cs)
        internal void ResetViews() { }

        // pending: mainA (MainWindow.2.axaml.cs)
        internal void connect(int setup, string cdn, IPEndPoint ip) { }

        // pending: mainA (MainWindow.2.cs)
        public void SetProgressText(string text) { }
    }
}

namespace MobileSheetsCompanion
{
    // pending: mainA (MainWindow.axaml.cs: the view that shows task progress)
    public partial class MainWindow : MobileSheetsPro.TaskProgress.TaskManager
    {
        public System.Threading.Tasks.Task UpdateProgress() => System.Threading.Tasks.Task.CompletedTask;
    }
}
