/*
 * Handles the main window's About and What's New dialogs, the version check on load, shutdown,
 * display, opening the editor, the sort dialog and tablet connection. Each step that needs the
 * parent window reaches it through the weak ParentWindow reference and is skipped if that
 * reference no longer resolves. CloseFunction saves the window's size, position and maximized
 * state, then uses the shared closing and closed flags so the teardown runs at most once.
 * OpenEditor acts only for the view index stored in pendingSongOpen, then clears it.
 */
using System;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;
using Utility;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        private async void About_Click(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                AboutWindow aboutWindow = new AboutWindow();
                await aboutWindow.ShowDialog(parent);
            }
        }

        private async void WhatsNewButton_Click(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                WhatsNewDialog whatsNewDialog = new WhatsNewDialog();
                await whatsNewDialog.ShowDialog(parent);
            }
        }

        private async void RunOnLoad(object sender, RoutedEventArgs e)
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                // A negative result counts as a failed check and shows the generic error; zero or
                // any positive value goes to DisplayNewVersionMessage.
                int result = await CheckForNewVersion();
                if (result < 0)
                {
                    await MobileSheetsPro.CommonUtils.ShowDialog(parent, StringLoader.Get("StrErrorGenericNewVersion"));
                }
                else
                {
                    DisplayNewVersionMessage();
                }
            }
        }

        // save window settings and close the connection
        private async Task<bool> CloseFunction()
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                PreferenceDocument preferenceDocument = new PreferenceDocument(CommonStrings.APP_STATE);
                // Window geometry is written only when the preference document opens, and it is
                // persisted only by Commit.
                if (preferenceDocument.Open(true))
                {
                    preferenceDocument.PutValue(CommonStrings.PREF_WINDOW_WIDTH, parent.Bounds.Width);
                    preferenceDocument.PutValue(CommonStrings.PREF_WINDOW_HEIGHT, parent.Bounds.Height);
                    preferenceDocument.PutValue(CommonStrings.PREF_WINDOW_POS_X, parent.Position.X);
                    preferenceDocument.PutValue(CommonStrings.PREF_WINDOW_POS_Y, parent.Position.Y);
                    preferenceDocument.PutValue(CommonStrings.PREF_WINDOW_MAXIMIZED, parent.WindowState == WindowState.Maximized);
                    preferenceDocument.Commit();
                }
                preferenceDocument = null;
            }

            // closing is set on every call, but closed lets the teardown run only once, so a
            // second call skips it and returns false.
            closing = true;
            if (closed == false)
            {
                closed = true;
                //do close stuff here
                try
                {
                    DeleteTempDirectory(true);
                    if (ConnectionHandler != null)
                    {
                        bool wasConnected = ConnectionHandler.IsConnected;
                        if (wasConnected)
                        {
                            try
                            {
                                // parent is cleared and fetched again, so Hide acts only on a
                                // window that still resolves at this point. Hiding happens only
                                // while connected and before the awaited disconnect.
                                parent = null;
                                if (ParentWindow.TryGetTarget(out parent))
                                {
                                    parent.Hide();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Disconnect is awaited even when no connection was up; logging is
                        // switched off afterwards.
                        await ConnectionHandler.Disconnect();
                        ConnectionHandler.EnableLogging(false);
                        if (wasConnected)
                        {
                            // Shutdown runs on its own thread, and true is returned only when a
                            // connection existed. Any exception in the teardown is swallowed and
                            // the method returns false.
                            Thread thread = new Thread(Shutdown);
                            thread.Start();
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public async Task Display()
        {
            // Called on the UI thread, the tabs load directly; from any other thread, DoDisplay is
            // marshalled to the UI thread and its task is awaited.
            if (Dispatcher.UIThread.CheckAccess())
            {
                await LoadAllTabs();
            }
            else
            {
                await Dispatcher.UIThread.Invoke(DoDisplay);
            }
        }

        private async void OpenEditor(Song song, int viewIndex)
        {
            //stop the editor from showing if several songs are opened in a row
            if (viewIndex == pendingSongOpen)
            {
                // The single-argument overload runs synchronously on the UI thread. Resetting
                // pendingSongOpen to -1 makes later calls ignored until another index is stored.
                Dispatcher.UIThread.Invoke(() => { OpenEditor(song); });
                pendingSongOpen = -1;
                //we found the songs.  Resolve multiline file conflicts now.
                if (song.Files.Count > 1 && viewIndex < song.Files.Count - 1)
                {
                    // Runs in the background only when there is a later file. For example, with 3
                    // files, viewIndex 1 starts the check and viewIndex 2 does not.
                    Thread thread = new Thread(song.CheckForMultiFileFiles);
                    thread.Start();
                }

                // viewIndex must be a valid index into song.Files, because it picks the file whose
                // local path is passed to RunProgram.
                SongFile toRequest = song.Files[viewIndex];
                await RunProgram(toRequest.LocalPath);
                toRequest = null;
            }
        }

        private async void ShowSortDialog()
        {
            // The dialog starts from the library's current sort method and direction and reports
            // back through the two callbacks.
            SortByDialog sortByDialog = new SortByDialog(LibraryConfig.SongSortingMethod, LibraryConfig.SongSortAscending, OnSongSortSelected, OnSortDialogDone);
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                await sortByDialog.ShowDialog(parent);
            }
        }

        internal async void connect(int setup, string cdn, System.Net.IPEndPoint ip)
        {
            // With auto-connect on, setup 1 becomes true for ConnectToTablet and any failure is
            // shown with its exception text. Otherwise the tablet is passed to clientManager, and
            // nothing happens if that is null.
            if (Settings._autoConnect)
            {
                //now connect to whatever is in settings:
                try
                {
                    SetText(StringLoader.Get("StrConnectingToTablet"));
                    await ConnectToTablet(setup == 1, cdn, ip);
                }
                catch (Exception e)
                {
                    if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
                    {
                        await MobileSheetsPro.CommonUtils.ShowDialog(parent, StringLoader.Get("StrErrorConnectToTablet", e.ToString()));
                    }
                }
            }
            else if (clientManager != null)
            {
                clientManager.AddTablet(setup, cdn, ip);
            }
        }
    }
}
