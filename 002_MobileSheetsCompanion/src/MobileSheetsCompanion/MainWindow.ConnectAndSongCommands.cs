/*
 * Handles the main window's connection and library menu commands: restarting or switching the
 * tablet connection between USB and Wifi, disconnecting, adding, deleting and batch-editing songs,
 * and opening a backup file. These handlers share Settings._syncMode, ConnectionHandler, the
 * selection in libraryList and the tabs held by TabListManager. The song and import handlers act
 * only when ParentWindow yields a window to own their dialogs. Deletion changes the library
 * database first, then asks the tablet to delete files, sends cached commands, and refreshes the
 * list and tabs.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsCompanion.Editor;
using Avalonia.Platform.Storage;
using Avalonia.Media;
using MobileSheetsCompanion.Dialogs;
using SkiaSharp;
using Avalonia.Platform;
using Utility;
using System.Text.Json;
using Avalonia.Threading;
using MobileSheetsPro;
using static MobileSheetsCompanion.Settings;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, MobileSheetsPro.TaskProgress.TaskManager, MobileSheetsPro.DatabaseManager.ProgressListener, MobileSheetsPro.FilterManager.FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        /// <summary>
        /// Restarts the tablet search in the current mode. It disconnects first, and closes the
        /// Wifi broadcast only when the mode is Wifi.
        /// </summary>
        async void AndroidConnect()
        {
            await ConnectionHandler.Disconnect();
            if (Settings._syncMode == Settings.ConnectionType.Wifi)
                ConnectionHandler.Connector.CloseBroadcast();
            await StartTabletSearch();
        }

        /// <summary>
        /// Toggles between the two connection types. Clicks are ignored until viewReady is set. The
        /// checkbox state is flipped and announced first, and the new mode below is derived from
        /// it.
        /// </summary>
        async void onAndroidConnect(object _, RoutedEventArgs ___)
        {
            if (!viewReady)
                return;

            PrimarySettings.ConnectUsbChecked = !PrimarySettings.ConnectUsbChecked;
            PrimarySettings.onPropertyChanged(j.a(80424));

            // Any exception from disconnecting is swallowed, so the mode switch still goes ahead
            // when tearing down the old link fails.
            try
            {
                await ConnectionHandler.Disconnect();
            }
            catch (Exception) { }
            // This checks the old mode, so it must run before _syncMode is overwritten on the next
            // line, or a Wifi broadcast would be left open.
            if (Settings._syncMode == Settings.ConnectionType.Wifi)
                ConnectionHandler.Connector.CloseBroadcast();
            // The cast maps checked to 1 and unchecked to 0, so it depends on the enum's numeric
            // values matching the checkbox sense.
            Settings._syncMode = (Settings.ConnectionType)(PrimarySettings.ConnectUsbChecked ? 1 : 0);
            await StartTabletSearch();
            // The mode is stored as an int only if the preference document opens. Otherwise the
            // choice lasts only for this session.
            PreferenceDocument prefs = new PreferenceDocument(j.a(80598));
            if (prefs.Open(true))
            {
                prefs.PutValue<int>(j.a(80578), (int)Settings._syncMode);
                prefs.Commit();
            }

            // The two menu items enabled here depend on the mode, so exactly one of them is
            // enabled at a time.
            ConnectUsbItem.IsEnabled = Settings._syncMode == Settings.ConnectionType.USB;
            EnterTabletIpItem.IsEnabled = Settings._syncMode == Settings.ConnectionType.Wifi;
        }

        async void onAddSong(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out var window))
            {
                // The song limit is checked before the selection, so no editor opens once the
                // limit has been reached.
                if (await IsAtSongLimit(window))
                    return;

                if (libraryList.SelectedItem is ListItemObject listItem && listItem.Data is Song item)
                {
                    SongEditorDialog ed = new SongEditorDialog(0, item, true, ConnectionHandler, this, OnNewSong);
                    // The handler removes itself before forwarding to onEditorClosed, so it runs
                    // at most once for each dialog.
                    void onClosed(object? s, EventArgs a)
                    {
                        ed.Closed -= onClosed;
                        onEditorClosed(ed);
                    }
                    // The handler is subscribed before ShowDialog, so the close event is not
                    // missed.
                    ed.Closed += onClosed;

                    await ed.ShowDialog(window);
                }
            }
        }
        async void onDeleteSongs(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out var window))
            {
                List<Song> songs = new List<Song>();
                foreach (var item in libraryList.SelectedItems)
                {
                    if (item is ListItemObject listItem && listItem.Data is Song s)
                        songs.Add(s);
                }

                // As with the other song commands, nothing happens when no song is selected.
                if (songs.Count == 0)
                    return;

                ConfirmDeleteDialog dialog;
                // With several songs the prompt shows a count and lists each title indented; with
                // one it shows that title alone.
                if (songs.Count > 1)
                {
                    dialog = new ConfirmDeleteDialog(songs, true, StringLoader.Get(j.a(80633), songs.Count + j.a(80608) + StringLoader.Get(j.a(80542))), libraryManager.Ldm, songs => "\t" + ((Song)songs).Title);
                }
                else
                    dialog = new ConfirmDeleteDialog(songs[0], true, StringLoader.Get(j.a(80633), songs[0].Title), libraryManager.Ldm, songs => ((Song)songs).Title);

                // Nothing is changed unless the dialog returns true.
                bool result = await dialog.ShowDialog<bool>(window);
                if (result)
                {
                    // The file choice is read once here, while the audio choice is read from the
                    // dialog on each pass of the loop.
                    bool deleteFiles = dialog.DeleteFiles; 
                    List<string> filesToDelete = new List<string>();
                    // All removals share one transaction, which is ended with true after the loop
                    // even if some songs failed.
                    libraryManager.Ldm.BeginTransaction();
                    foreach (var song in songs)
                    {
                        // These copies are taken before RemoveSong, so the loop reads the file
                        // lists as they stood before the removal.
                        List<SongFile> files = new List<SongFile>(song.Files);
                        List<AudioFile> audiofiles = new List<AudioFile>(song.AudioFiles);
                        try
                        {
                            libraryManager.Ldm.RemoveSong(song, dialog.DeleteFiles, dialog.DeleteAudioFiles, true);
                        }
                        catch (Exception x)
                        {
                            // A failed removal shows a message and skips that song's files. The
                            // remaining songs are still processed.
                            await CommonUtils.ShowDialog(window, MobileSheetsPro.StringLoader.Get(j.a(80536)));
                            continue;
                        }
                        if (deleteFiles)
                        {
                            foreach (var f in files)
                            {
                                // Only files whose FlaggedForDeletion is set are collected, by
                                // AndroidPath, into one list for a single delete request.
                                if (f.FlaggedForDeletion)
                                    filesToDelete.Add(f.AndroidPath);
                            }
                        }
                        if (dialog.DeleteAudioFiles)
                        {
                            foreach (var f in audiofiles)
                            {
                                if (f.FlaggedForDeletion)
                                    filesToDelete.Add(f.AndroidPath);
                            }
                        }
                    }
                    libraryManager.Ldm.EndTransaction(true);

                    if (filesToDelete.Count > 0)
                        await ConnectionHandler.DeleteFiles(filesToDelete);

                    // The progress object is created with a total of 1 and is used for the whole
                    // cached-command send.
                    TaskProgress progress = new TaskProgress(MobileSheetsPro.StringLoader.Get(j.a(80519)), 1, this, true);

                    await ConnectionHandler.SendCachedCommands(progress);

                    RefreshList(true);

                    // Tabs with no selected group are skipped. The visible tab reloads at once,
                    // and the other tabs are marked to reload later.
                    TabInfo[] tabs = TabListManager.Tabs;
                    for(int i = 0; i < tabs.Length; ++i)
                    {
                        TabInfo tab = tabs[i];
                        if(tab.Tab != null && tab.Tab.SelectedGroup != null)
                        {
                            if (tabControl.SelectedContent == tab.Tab)
                                tab.Tab.RefreshList(true);
                            else
                                tab.Tab.NeedsRefresh = true;
                        }
                    }
                }
            }
        }

        

        async void onDisconnect(object sender, RoutedEventArgs e)
        {
            // After disconnecting, the library rows are cleared and the library commands are
            // disabled. Only the tablet IP entry stays enabled, and only in Wifi mode.
            await ConnectionHandler.Disconnect();

            libraryRows.Clear();

            tabControl.IsEnabled = false;

            EnterTabletIpItem.IsEnabled = Settings._syncMode == Settings.ConnectionType.Wifi;
            ImportFilesItem.IsEnabled = false;
            ImportMasterSetlistItem.IsEnabled = false;
            BatchImportItem.IsEnabled = false;
            BackupItem.IsEnabled = false;
            AddSongItem.IsEnabled = false;
            DeleteSongsItem.IsEnabled = false;
            BatchEditItem.IsEnabled = false;
            checkShowBatchResults.IsEnabled = false;

            connectionStatus.IsVisible = true;

            progressBar.Value = 0;
            // Runs ResetViews on the UI thread and waits for it before the tabs are told about the
            // disconnect.
            await Dispatcher.UIThread.InvokeAsync(ResetViews);
            // Both the manager and its Tabs array may be null here, so each is checked before the
            // tabs are told of the disconnect.
            if(TabListManager != null && TabListManager.Tabs != null)
            {
                TabInfo[] tabs = TabListManager.Tabs;
                for (int i = 0; i < tabs.Length; ++i)
                {
                    TabInfo tab = tabs[i];
                    if (tab != null && tab.Tab != null)
                        tab.Tab.OnDisconnect();
                }
            }
        }

        async void onBatchEdit(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out var window))
            {
                // Every selected song is passed to the dialog, even when the list is empty.
                var sel = new List<Song>();
                var selected = libraryList.SelectedItems;
                foreach (var item in selected)
                {
                    if (item is ListItemObject listItem && listItem.Data is Song s)
                        sel.Add(s);
                }

                BatchEditDialog dialog = new BatchEditDialog(ConnectionHandler, sel);
                var result = await dialog.ShowDialog<bool>(window);
                // Editors are refreshed only when the dialog is confirmed and it reports a change
                // to songs or collections.
                if (result && (dialog.SomethingChanged || dialog.CollectionsChanged))
                    RefreshEditors();
            }
        }

        async void onImport(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out var window))
            {
                IStorageProvider storage = window.StorageProvider;

                // The picker allows one file and offers the MSB type and All files. When it is
                // cancelled it returns an empty list, so nothing else happens.
                var files = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
                {
                    AllowMultiple = false,
                    FileTypeFilter = new FilePickerFileType[] { FileUtils.MsbType, FilePickerFileTypes.All },
                    Title = StringLoader.Get(j.a(80847))
                });

                if (files.Count > 0)
                {
                    var path = CommonUtils.LocalPath(files[0]);

                    var dialog = new BackupExtractor(path);
                    await dialog.ShowDialog(window);
                }
            }
        }
    }
}
