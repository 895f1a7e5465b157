/*
 * Manages the song-book list: creating, editing, copying and exporting books from its buttons. An
 * open editor dialog is kept in songBookEditorDialog until SongBookCloseHandler clears it on
 * close. Exports hand their task to NetCallbackTask, whose setter starts it. RefreshSongBooks
 * rebuilds the list from songBooks after changes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using SongBook = MobileSheetsPro.SongBook;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        internal readonly SongBookList songBooks = new SongBookList();
        private SongBookEditorDialog? songBookEditorDialog;
        private ExportSongBookDialog? exportSongBookDialog;
        /// <summary>
        /// Chooses how online books are downloaded and how the publish progress is shown. With it
        /// set, the download call takes no owner window.
        /// </summary>
        private bool dialogShowing;

        /// <summary>Shows the song books in the song-book list.</summary>
        internal void RefreshSongBooks()
        {
            // A fresh list each time, so the control shows the current contents of songBooks.
            songBookList.ItemsSource = songBooks.Books.ToList();
        }

        private async void OnNewSongBookClick(object? sender, RoutedEventArgs e)
        {
            await CreateNewSongBookTask();
            RefreshSongBooks();
        }

        private async void OnEditSongBookClick(object? sender, RoutedEventArgs e)
        {
            // Needs a selected book; otherwise nothing happens and the list is not refreshed.
            if (songBookList.SelectedItem is not SongBook book)
                return;
            await EditSongBookTask(book);
            RefreshSongBooks();
        }

        private async void OnCopySongBookClick(object? sender, RoutedEventArgs e)
        {
            if (songBookList.SelectedItem is SongBook book)
                await CreateCopyToBook(book);
        }

        private async void OnExportSongBookClick(object? sender, RoutedEventArgs e)
        {
            await StartSongBookExport(songBookList.SelectedItem as SongBook);
        }

        public void CreateNewSongBook()
        {
            // Not awaited: the task runs on and this returns at once. EditSongBook does the same.
            CreateNewSongBookTask();
        }

        private async Task CreateNewSongBookTask()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            songBookEditorDialog = new SongBookEditorDialog(SongBookEditorDialog.TYPE_NEW, songBooks);
            songBookEditorDialog.Closed += SongBookCloseHandler;
            // A local reference is kept because SongBookCloseHandler may null the field when the
            // dialog closes, before Mode is read below.
            var editorDialog = songBookEditorDialog;

            var modeSelected = await editorDialog.ShowDialog<bool>(owner);
            // Only a confirmed dialog leads on. Mode then picks importing a file or downloading
            // from the online source.
            if (modeSelected)
            {
                if (editorDialog.Mode == SongBookEditorDialog.MODE_IMPORT)
                {
                    var importDialog = new ImportSongBookDialog();
                    await importDialog.ShowDialog(owner);
                }
                else if (editorDialog.Mode == SongBookEditorDialog.MODE_ONLINE)
                {
                    var onlineSourceManager = new OnlineSourceManager(PrimaryWindow.GetInstance());
                    if (dialogShowing)
                        onlineSourceManager.DownloadAndImportSongBook(this);
                    else
                        onlineSourceManager.DownloadAndImportSongBook(PrimaryWindow.GetInstance(), this);
                }
            }
        }

        public void EditSongBook(SongBook? songBook)
        {
            EditSongBookTask(songBook);
        }

        private async Task EditSongBookTask(SongBook? songBook)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            songBookEditorDialog = new SongBookEditorDialog(SongBookEditorDialog.TYPE_EDIT, songBook);
            songBookEditorDialog.Closed += SongBookCloseHandler;

            await songBookEditorDialog.ShowDialog(owner);
        }

        /// <summary>
        /// Handler invoked when editor is closed to clean up event listeners and state.
        /// </summary>
        private void SongBookCloseHandler(object? sender, EventArgs e)
        {
            ((Window)sender)!.Closed -= SongBookCloseHandler;
            // Clearing the field lets the next editor be created fresh. The handler has already
            // removed itself from this dialog, so a second Closed event is not handled.
            songBookEditorDialog = null;
        }

        /// <summary>
        /// Starts the export task using songbook list or specified selected book.
        /// </summary>
        public async Task StartSongBookExport(SongBook? forSelectedBook)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            if (forSelectedBook == null)
            {
                // Without a chosen book the dialog lists every book in songBooks.
                exportSongBookDialog = new ExportSongBookDialog(songBooks, StartSongBookExportInternal);
            }
            else
            {
                exportSongBookDialog = new ExportSongBookDialog(forSelectedBook, StartSongBookExportInternal);
            }

            await exportSongBookDialog.ShowDialog(owner);
        }

        /// <summary>
        /// Actually performs the export operation after parent songbook has been selected.
        /// </summary>
        /// <param name="selectedBook">Parent selected book</param>
        /// <param name="options">Gathered export options from user</param>
        private void StartSongBookExportInternal(SongBook? selectedBook, int options)
        {
            // The export dialog calls this with the chosen book and options. Setting
            // NetCallbackTask starts the task if it was created unstarted.
            dialogTask = ConnectionHandler.ExportSongsInBook(selectedBook, options, this);

            NetCallbackTask = dialogTask;
        }

        public void OnPublishSongBookFinished()
        {
            RefreshList();
        }
    }
}
