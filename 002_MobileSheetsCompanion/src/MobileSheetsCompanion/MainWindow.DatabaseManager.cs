using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        private Task<bool>? dialogTask;
        private Task<bool>? _netCallbackTask;
        private int off;

        /// <summary>The file task a database action made; tasks are made unstarted and setting one runs it.</summary>
        private Task<bool>? NetCallbackTask
        {
            get => _netCallbackTask;
            set
            {
                _netCallbackTask = value;
                if (value?.Status == TaskStatus.Created)
                    value.Start();
            }
        }

        /// <summary>Lists the library database files beside the library database in the database menu.</summary>
        private void UpdateDatabaseList()
        {
            string? folder = Path.GetDirectoryName(MobileSheetsPro.DatabaseManager.GetDatabasePath());
            dbMenu.SetItems(folder != null && Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.db").Select(Path.GetFileName).OrderBy(name => name).ToList()!
                : new List<string>());
        }

        /// <summary>The database menu's rename, clone or merge of its selected file into the typed name.</summary>
        private void OnDatabaseFileAction(object? sender, (int Action, string Source, string Destination) request)
        {
            string folder = Path.GetDirectoryName(MobileSheetsPro.DatabaseManager.GetDatabasePath())!;
            string destTitle = Path.HasExtension(request.Destination) ? request.Destination : request.Destination + ".db";
            string source = Path.Combine(folder, request.Source);
            string dest = Path.Combine(folder, destTitle);
            if (request.Action == CaptchaImageDialog.ACTION_RENAME)
                RenameFile(request.Source, destTitle, source, dest, 1, true);
            else if (request.Action == CaptchaImageDialog.ACTION_CLONE)
                CopyFile(request.Source, destTitle, source, dest, 1, true);
            else
                MergeFile(request.Source, destTitle, source, dest, 1, true);
        }

        /// <summary>Shows a file task's progress in the window's progress bar.</summary>
        private void UpdateTaskProgressBar(int progress, int max)
        {
            Dispatcher.UIThread.Post(() =>
            {
                progressBar.Maximum = max;
                progressBar.Value = progress;
            });
        }

        internal void StartToast(string message)
        {
            Dispatcher.UIThread.Post(() => CommonUtils.ShowToast(ParentWindow.TryGetTarget(out PrimaryWindow? owner) ? owner : null, message));
        }

        private void OnStatusMessageCallback(string message)
        {
            Dispatcher.UIThread.Post(() => loadingStatus.Text = message);
        }

        /// <summary>
        /// Renames a database file or folder.
        /// </summary>
        private async void RenameFile(string sourceTitle, string destTitle, string source, string dest, int fileCount, bool isFile)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var dialog = MessageBoxEx.Create(StringLoader.Get(Strings.RENAME), StringLoader.Get(Strings.S_LIBRARY_RENAME_CONFIRM, sourceTitle, destTitle))
                .SetPositiveButton(StringLoader.Get(Strings.EXPORT_STATUS_RENAMED), () => RenameResult(source, dest, fileCount, isFile, CaptchaImageDialog.ACTION_RENAME))
                .SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);
            await dialog.ShowDialog(owner);
        }

        /// <summary>
        /// Clones a database file or folder.
        /// </summary>
        private async void CopyFile(string sourceTitle, string destTitle, string source, string dest, int fileCount, bool isFile)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var dialog = MessageBoxEx.Create(StringLoader.Get(Strings.SAVE_AS), StringLoader.Get(Strings.S_LIBRARY_CLONE_CONFIRM, sourceTitle, destTitle))
                .SetPositiveButton(StringLoader.Get(Strings.CLONE), () => RenameResult(source, dest, fileCount, isFile, CaptchaImageDialog.ACTION_CLONE))
                .SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);
            await dialog.ShowDialog(owner);
        }

        /// <summary>
        /// Merges a database file or folder contents into a destination.
        /// </summary>
        private async void MergeFile(string sourceTitle, string destTitle, string source, string dest, int fileCount, bool isFile)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var dialog = MessageBoxEx.Create(StringLoader.Get(Strings.MERGE), StringLoader.Get(Strings.S_LIBRARY_MERGE_CONFIRM, sourceTitle, destTitle))
                .SetPositiveButton(StringLoader.Get(Strings.MERGE), () => RenameResult(source, dest, fileCount, isFile, CaptchaImageDialog.ACTION_MERGE))
                .SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);
            await dialog.ShowDialog(owner);
        }

        /// <summary>
        /// Runs a rename, clone or merge of a database file or folder.
        /// </summary>
        /// <param name="source">Source file name</param>
        /// <param name="dest">Destination file name</param>
        /// <param name="fileCount">1 if source is a file, number of files if it is a folder</param>
        /// <param name="isFile">Source is a file</param>
        /// <param name="action">Clone, merge or rename</param>
        private Task RenameResult(string source, string dest, int fileCount, bool isFile, int action)
        {
            // Prevent infinite loop
            if (source.Equals(dest))
                return Task.CompletedTask;
            
            switch (action)
            {
                case CaptchaImageDialog.ACTION_CLONE:
                    dialogTask = FilesTransfer.CopyFile(source, dest, fileCount, isFile);
                    break;
                case CaptchaImageDialog.ACTION_MERGE:
                    // Merge progress counts one step for a file, or one step per file for a
                    // folder.
                    int progressMax = isFile ? 1 : fileCount;
                    // The task is created but not started here; whoever takes NetCallbackTask
                    // starts it.
                    dialogTask = new Task<bool>(() => FilesTransfer.MergeFileTask(source, dest, 0, 0, progressMax));
                    UpdateTaskProgressBar(0, 1);
                    break;
                case CaptchaImageDialog.ACTION_RENAME:
                // An unknown action code is treated as a rename.
                default:
                    dialogTask = FilesTransfer.RenameFile(source, dest, fileCount, isFile);
                    break;
            }

            NetCallbackTask = dialogTask;

            // The list is refreshed once the task has run.
            return dialogTask.ContinueWith(_ => OnDBTaskFinished(action, dest), TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Executes a database, playlist, or setlist operation in a new thread
        /// </summary>
        /// <param name="task">The file transfer task to execute</param>
        public void ExecuteTask(FilesTransfer task)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Reset before each task.
            off = 0;
            
            task.Context = owner;
            task.ShowToastCallback = StartToast;
            task.UiUpdatesCallback = UpdateTaskProgressBar;
            task.StatusMessageCallback = OnStatusMessageCallback;
            task.FinishListener = (action, path) => Dispatcher.UIThread.Post(() => OnDBTaskFinished(action, path));

            // Created unstarted. The listener fires from the worker after the result is published,
            // then is cleared so it fires only once; it posts the list's update to the UI thread.
            dialogTask = new Task<bool>(() =>
            {
                bool result = task.Process();
                task.PublishResult(result);
                task.FinishListener?.Invoke(task.Action, task.PathSelection);
                task.FinishListener = null;
                return result;
            });
            
            NetCallbackTask = dialogTask;
        }

        /// <summary>
        /// Called when task and UI updates are complete for file transfers.
        /// </summary>
        /// <param name="action">Action code that was performed</param>
        /// <param name="pathSelection">Where the action affected the environment, either a source or result path</param>
        private void OnDBTaskFinished(int action, string? pathSelection)
        {
            switch (action)
            {
                case FilesTransfer.ACTION_DELETE_DB:
                case FilesTransfer.ACTION_RENAME_FILE:
                case FilesTransfer.ACTION_CLONE_FILE:
                case FilesTransfer.ACTION_MERGE_FILE:
                case FilesTransfer.ACTION_SWAP_FILE:
                    // Update list to account for deleted or new DBs
                    UpdateDatabaseList();
                    // Reselects the affected database by file name after the list rebuilds.
                    if (pathSelection != null)
                        dbMenu.SelectItem(Path.GetFileName(pathSelection));
                    break;
                case FilesTransfer.ACTION_EXPORT_DB:
                    // Update list if result is unzipped folder
                    UpdateDatabaseList();
                    break;
            }
        }
    }
}
