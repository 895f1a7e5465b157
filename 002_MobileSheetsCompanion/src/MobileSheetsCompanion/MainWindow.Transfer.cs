using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // the export the menu set up (its songs, destination and kind)
        private FilesTransfer dialogFiles;

        /// <summary>A path for display: longer than maxLength, its start (its end for right-to-left text) gives way to "..".</summary>
        private static string PathDotDot(string path, int maxLength, bool rtl)
        {
            if (path.Length <= maxLength)
                return path;
            return rtl ? path.Substring(0, maxLength) + ".." : ".." + path.Substring(path.Length - maxLength);
        }

        /// <summary>Exports the library database into the folder given, as a database file task.</summary>
        private void ExportDatabase(string path)
        {
            ExecuteTask(new FilesTransfer(FilesTransfer.ACTION_EXPORT_DB, path));
        }

        /// <summary>Asks for the folder the export set up goes to, then runs it.</summary>
        private void OpenDestinationForDialogWithFile(int action)
        {
            var chooser = new ExportCustomFolderChooser(this, dialogFiles, false);
            chooser.PathSelectedCallback = ExportCustomFolderChosen;
            chooser.CreateChooser(action);
            chooser.Show();
        }

        /// <summary>Publishes the selected song book to the cloud service (stubs/SongBookCloud).</summary>
        private async void PublishSongBookTask(CancellationToken cancelToken)
        {
            var book = songBookList.SelectedItem as SongBook;
            await SongBookCloud.PublishService.Publish(book?.Title ?? "", book?.Songs ?? new List<string>(), cancelToken);
            OnPublishSongBookFinished();
        }

        /// <summary>
        /// Export selected files using export dialog.
        /// </summary>
        public void ExportSelected()
        {
            // Started and not awaited; the export reports through its progress dialog.
            ExportTaskAsync();
        }

        private async Task ExportTaskAsync()
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow? owner))
            {
                // The cancel token from the progress dialog is passed to the export. The export
                // covers the songs selected in the list, or all displayed songs when none is.
                List<Song> selected = libraryList.SelectedItems.OfType<ListItemObject>().Select(row => row.Data).OfType<Song>().ToList();
                dialogProgress = new ProgressDialog(StringLoader.Get(Strings.EXPORTING), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), true, cancelToken => dialogFiles.TransferFilesExport(cancelToken, selected.Count > 0 ? selected : songDataAdapter.GetDisplayedData()));
                await dialogProgress.ShowDialog(owner);
            }
        }

        public async void OnExportTaskFinished(bool success)
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow? owner))
            {
                // Results are shown only for a successful export that recorded entries.
                if (success && dialogStatus.StatusBuffer.Length > 0)
                {
                    var resultsDialog = new ImportResultsDialog(dialogStatus.StatusBuffer.ToString());
                    resultsDialog.SetTitle(StringLoader.Get(Strings.EXPORT));
                    await resultsDialog.ShowDialog(owner);
                    resultsDialog = null;
                }
            }
        }

        public async void OnZipTaskFinished(bool success)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            if (success)
            {
                if (dialogStatus.StatusBuffer.Length > 0)
                {
                    var resultsDialog = new ImportResultsDialog(dialogStatus.StatusBuffer.ToString());
                    resultsDialog.SetTitle(StringLoader.Get(Strings.EXPORT));
                    await resultsDialog.ShowDialog(owner);
                    resultsDialog = null;
                }
            }
        }

        /// <summary>
        /// Adds a progress status message to be displayed when done exporting.
        /// </summary>
        /// <param name="sourceDisplayPath">Displayed source path</param>
        /// <param name="destPath">Destination path of exported file</param>
        public void OnExportStatusUpdate(string sourceDisplayPath, string destPath)
        {
            // The destination path is shortened for display, honoring right-to-left languages.
            dialogStatus.AddEntry(StringLoader.Get(Strings.S_EXPORT_SUMMARY, sourceDisplayPath, PathDotDot(destPath, destPath.Length, StringLoader.supportsRtl)));
        }

        public void OnZipStatusUpdate(string sourceDisplayPath, string destPath)
        {
            dialogStatus.AddEntry(StringLoader.Get(Strings.S_ZIP_SUMMARY, PathDotDot(sourceDisplayPath, sourceDisplayPath.Length, StringLoader.supportsRtl), PathDotDot(destPath, destPath.Length, StringLoader.supportsRtl)));
        }
    }
}
