/*
 * Handles the sync-server connection lifecycle, database loading, file and batch import, opening
 * external programs, and returning the window to its disconnected state. ConnectCallback restores
 * the connected UI. If no database is loaded, it creates the progress dialog and TaskProgress and
 * calls LoadDatabase; UpdateProgress then finishes that progress and runs FinishInit on the UI
 * thread. If a database is already loaded, it calls FinishInit directly. DisconnectGracefully and
 * ResetViews undo this: they finish pending progress, close the dialog, close the database, delete
 * temporary files and notify tabs. The methods share taskProgress, progressDialog,
 * libraryManager.Ldm and the import flags, and each null-checks progressDialog before closing it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
    {

        /// <summary>
        /// Marks unfinished progress as finished and notifies its owner, then closes and clears the
        /// dialog. It awaits the disconnecting message before awaiting
        /// ConnectionHandler.Disconnect. If the parent window is no longer reachable, the message
        /// is skipped and the disconnect still runs.
        /// </summary>
        private async Task DisconnectGracefully()
        {
            if (taskProgress != null && !taskProgress.IsFinished)
            {
                taskProgress.IsFinished = true;
                taskProgress.UpdateOwner();
            }
            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog = null;
            }

            if (ParentWindow.TryGetTarget(out PrimaryWindow parentWin))
            {
                await CommonUtils.ShowDialog(parentWin, StringLoader.Get("DISCONNECTING_FROM_SYNC_SERVER"));
            }

            await ConnectionHandler.Disconnect();
            return;
        }



        /// <summary>
        /// Runs once a connection is up. EnableDisconnect is invoked synchronously on the UI thread
        /// before the other controls change. Any exception ends in an error dialog showing the full
        /// exception text and is not rethrown.
        /// </summary>
        internal async Task ConnectCallback()
        {
            try
            {
                Dispatcher.UIThread.Invoke(EnableDisconnect);
                ResetProgress();

                sortCombo.IsVisible = true;
                sortPanel.IsVisible = true;
                btnSort.IsEnabled = true;
                // The stored sorting method is used directly as the combo box index.
                sortCombo.SelectedIndex = LibraryConfig.SongSortingMethod;
                connectionStatus.IsVisible = false;

                if (libraryManager.Ldm == null)
                {
                    // The dialog and progress are created before LoadDatabase so UpdateProgress
                    // has taskProgress to update when loading completes.
                    progressDialog = new ProgressDialog("", StringLoader.Get("LOADING_DATABASE"));
                    taskProgress = new TaskProgress(StringLoader.Get("LOADING_DATABASE"), 5, this, true);
                    await libraryManager.LoadDatabase(this);

                    // If the parent window is gone, LoadDatabase has still run but no dialog is
                    // shown or awaited.
                    if (ParentWindow.TryGetTarget(out PrimaryWindow parentWin))
                    {
                        // show the dialog, wait for it to exit
                        await progressDialog.ShowDialog(parentWin);
                    }
                }
                else
                {
                    // This path shows no loading dialog. Clearing the field stops later
                    // null-checked Close calls from acting on an old dialog.
                    progressDialog = null;
                    await FinishInit();

                    if (ConnectionHandler.IsConnected)
                        btnConnect.Content = StringLoader.Get("DISCONNECT_BUTTON");
                    else
                        btnConnect.Content = StringLoader.Get("CONNECT_BUTTON");
                }
            }
            catch (Exception ex)
            {
                if (ParentWindow.TryGetTarget(out PrimaryWindow parentWin))
                {
                    await CommonUtils.ShowDialog(parentWin, StringLoader.Get("ERROR_SYNCING_DATA", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Returns true and shows a message only when the app is unpaid and the app-wide library
        /// holds at least 8 songs. For example, 7 songs returns false and 8 returns true; a paid
        /// app always returns false.
        /// </summary>
        private static async Task<bool> CheckForLargeLibraryIfDemoMode(Window parentWindow)
        {
            if (!CoreConfig.IsPaid && MobileSheetsCommonApp.Instance.Ldm.Songs.Count >= 8)
            {
                await CommonUtils.ShowDialog(parentWindow, 
                    StringLoader.Get("DEMO_MODE_MAX_SONGS"), 
                    StringLoader.Get("DEMO_NOT_ALLOWED_ON_SYSTEM"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null path opens the dialog without a preset folder. If the parent window is
        /// unreachable, nothing is shown.
        /// </summary>
        private async Task ShowBatchImport(string path)
        {
            if(ParentWindow.TryGetTarget(out PrimaryWindow parentWin))
            {
                BatchImportDialog form;
                if (path == null)
                    form = new BatchImportDialog(ConnectionHandler);
                else
                    form = new BatchImportDialog(ConnectionHandler, path);
                await form.ShowDialog(parentWin);
                // ResetViews disables tabControl, so editors are not refreshed if a disconnect happened
                // while the dialog was open.
                if (tabControl.IsEnabled)
                    RefreshEditors(null, -1, true);
            }
            
            return;
        }

        /// <summary>
        /// Shell execution with the "open" verb lets the operating system pick the handler for the
        /// path. Any failure, including a missing file, is reported in a dialog rather than thrown.
        /// </summary>
        private async Task RunProgram(string path)
        {
            try
            {
                Process pProcess = new Process();
                string strCommand = path;
                ProcessStartInfo pInfo = new ProcessStartInfo(strCommand);
                pInfo.UseShellExecute = true;
                pInfo.Verb = "open";
                pProcess.StartInfo = pInfo;
                pProcess.Start();
            }
            catch (Exception ex)
            {
                if (ParentWindow.TryGetTarget(out PrimaryWindow parentWin))
                {
                    await CommonUtils.ShowDialog(parentWin, ex.ToString());
                }
            }
            return;
        }

        /// <summary>
        /// Expects taskProgress to have been set, as ConnectCallback does before LoadDatabase.
        /// </summary>
        public async Task UpdateProgress() // taskmanager
        {
            // Clears the text, advances progress by one and marks it finished before notifying the
            // owner. FinishInit is then marshalled to the UI thread and awaited.
            taskProgress.DisplayedText = "";
            taskProgress.Progress++;
            taskProgress.IsFinished = true;
            taskProgress.UpdateOwner();
            await Dispatcher.UIThread.InvokeAsync(FinishInit);
        }


        /// <summary>
        /// Takes an object so it can be handed a list; any other type fails the cast. As an async
        /// void method, its exceptions cannot be awaited by the caller. Paths are processed in list
        /// order.
        /// </summary>
        private async void StartImport(object importList)
        {
            var toImport = (List<string>)importList;
            fileImporter.Initialize();
            fileImporter.StartImport();
            var holder = new FileImporter.ImportDataHolder();
            foreach (var curPath in toImport)
            {
                // Cancellation is checked only between files, so a file already being imported
                // runs to completion.
                if (importCanceled)
                    break;
                var extension = CommonUtils.GetExtension(curPath);
                // Extensions are compared case-insensitively. Anything that matches neither
                // special extension goes to ImportFile, sharing one holder.
                if (extension.Equals(CoreConfig.MobileSheetsExtension, StringComparison.OrdinalIgnoreCase))
                {
                    await fileImporter.ImportMobileSheetsFile(curPath, archiveImportOption);
                }
                else if (extension.Equals(CoreConfig.MssExtension, StringComparison.OrdinalIgnoreCase))
                {
                    await fileImporter.ImportMssFile(curPath);
                }
                else
                {
                    await fileImporter.ImportFile(new MobileSheetsPro.File(curPath), holder, null);
                }

                // Counts a path only after its importer call returns without throwing.
                importedFileCount++;
            }

            // The shared holder collected from the ImportFile calls is finished here, even after a
            // cancel.
            await fileImporter.EndOfDirectory(holder);

            // Finish importing
            // Close dialog
            if (progressDialog != null)
            {
                try
                {
                    // Errors from closing are ignored, and progressDialog is cleared either way.
                    await Dispatcher.UIThread.InvokeAsync(() => progressDialog.Close());
                }
                catch (Exception)
                {
                }

                progressDialog = null;
            }

            // End import
            if (!importCanceled)
                await fileImporter.EndImport();

            // Show import results
            await Dispatcher.UIThread.InvokeAsync(ShowImportResults);
        }

        ////////////////////////////////////////
        // Reset views
        internal async void ResetViews()
        {
            try
            {
                libraryTab.Header = libraryTabHeader;
                libraryRows.Clear();
                libraryList.ItemsSource = null;

                // General changes
                tabControl.IsEnabled = false;
                // Entering a tablet IP stays available only in Wifi mode.
                EnterTabletIpItem.IsEnabled = Settings._syncMode == Settings.ConnectionType.Wifi;
                ImportFilesItem.IsEnabled = false;
                ImportMasterSetlistItem.IsEnabled = false;
                BatchImportItem.IsEnabled = false;
                BackupItem.IsEnabled = false;
                AddSongItem.IsEnabled = false;
                DeleteSongsItem.IsEnabled = false;
                BatchEditItem.IsEnabled = false;
                checkShowBatchResults.IsEnabled = false;
                btnSort.IsEnabled = false;
                sortCombo.IsVisible = false;
                sortPanel.IsVisible = false;
                connectionStatus.IsVisible = true;
                progressBar.Value = 0;
                btnConnect.Content = StringLoader.Get("CONNECT_BUTTON");

                ViewUtils.Reset();

                // Removes every tab except the first and selects that first tab.
                while (tabControl.Items.Count > 1)
                    tabControl.Items.RemoveAt(1);
                tabControl.SelectedIndex = 0;

                if (clientManager != null)
                    clientManager.IgnoreRequests = false;

                // Removing these handlers means dropped files are ignored until a connection
                // re-adds them.
                RemoveHandler(DragDrop.DragEnterEvent, OnImportDragEnter);
                RemoveHandler(DragDrop.DropEvent, OnImportDrop);

                // Reset songs/artists/lists
                libraryManager.Ldm?.CloseDB();

                // This runs again after the tabs are notified, so the temporary directory is still
                // deleted if this block threw before reaching it.
                DeleteTempDirectory(true);

                libraryManager.Ldm = null;
            }
            catch (Exception)
            {
            }

            // Refresh tabs
            try
            {
                if (TabListManager != null)
                {
                    var tabs = TabListManager.Tabs;
                    // Slots with no Tab are skipped; every other tab receives OnDisconnect.
                    for (int i = 0; i < tabs.Length; i++)
                    {
                        var curTab = tabs[i];
                        if (curTab.Tab != null)
                            curTab.Tab.OnDisconnect();
                    }
                }
                DeleteTempDirectory(true);
            }
            catch (Exception)
            {
            }

            // A USB disconnect unchecks the USB setting, switches the mode back to Wifi and
            // restarts the tablet search. The caller has already returned by the time this await
            // completes.
            if (Settings._syncMode == Settings.ConnectionType.USB)
            {
                // viewReady stays false while ConnectUsbChecked is raised and is restored afterwards.
                viewReady = false;
                PrimarySettings.ConnectUsbChecked = false;
                PrimarySettings.onPropertyChanged("ConnectUsbChecked");
                viewReady = true;
                Settings._syncMode = Settings.ConnectionType.Wifi;
                await StartTabletSearch();
            }
        }
    }
}
