using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs
{
    /// <summary>
    /// Asks for the folder an export to a chosen folder (files, or audio only) goes to, starting at the
    /// export's path; the folder picked becomes the export's path and PathSelectedCallback runs it.
    /// </summary>
    public class ExportCustomFolderChooser
    {
        private readonly MainWindow _mainWindow;
        private readonly FilesTransfer _transfer;
        private string _title = "";

        public EventHandler? PathSelectedCallback { get; set; }

        public ExportCustomFolderChooser(MainWindow mainWindow, FilesTransfer transfer, bool audio)
        {
            _mainWindow = mainWindow;
            _transfer = transfer;
        }

        /// <summary>Sets the chooser up for the menu option that opens it.</summary>
        public void CreateChooser(int option)
        {
            _title = StringLoader.Get(Strings.EXPORT);
        }

        public async void Show()
        {
            if (TopLevel.GetTopLevel(_mainWindow) is not TopLevel top)
                return;
            var options = new FolderPickerOpenOptions { Title = _title, AllowMultiple = false };
            if (_transfer.PathSelection != null)
                options.SuggestedStartLocation = await top.StorageProvider.TryGetFolderFromPathAsync(_transfer.PathSelection);
            var folders = await top.StorageProvider.OpenFolderPickerAsync(options);
            if (folders.Count == 0)
                return;
            _transfer.PathSelection = CommonUtils.LocalPath(folders[0]);
            PathSelectedCallback?.Invoke(this, EventArgs.Empty);
        }
    }
}
