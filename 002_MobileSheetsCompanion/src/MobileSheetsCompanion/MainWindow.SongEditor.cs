using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;
using MobileSheetsCompanion.Editor;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        private SongEditorDialog? songEditorDialog;

        /// <summary>The library whose songs the list shows, and the holder of the song shown in detail.</summary>
        private LibraryDataManager? libraryData => libraryManager.Ldm;
        private readonly SongOverview songOverview = new SongOverview();

        /// <summary>A song the editor made joins the library's songs (the list is built from them).</summary>
        private void AddSong(Song song)
        {
            if (libraryData != null && !libraryData.Songs.Contains(song))
                libraryData.Songs.Add(song);
        }

        /// <summary>The lists show the filtered songs again.</summary>
        private void RefreshFilteredLists() => RefreshEditors();

        /// <summary>
        /// Event handler for when new song created from Song Editor
        /// </summary>
        public void OnNewSong(Song song)
        {
            AddSong(song);

            // The filter is refreshed before the list, so the new song appears under the current
            // filter.
            filterManager.Update(filterState);
            RefreshFilteredLists();
            RefreshList();
        }

        /// <summary>
        /// Event handler for when song saved and edited from Song Editor
        /// </summary>
        public void OnEditSong(Song song)
        {
            // The overview holder is pointed at the saved instance, so the displayed details match
            // the edit.
            songOverview.Song = song;
            RefreshList();
        }

        /// <summary>
        /// Opens the song in the song editor.
        /// </summary>
        /// <param name="song">Song to edit</param>
        public async Task OpenEditor(Song? song)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            songEditorDialog = new SongEditorDialog(SongEditorDialog.TYPE_EDIT, song, ConnectionHandler, this, OnEditSong);
            songEditorDialog.Closed += SongCloseHandler;
            await songEditorDialog.ShowDialog(owner);
        }

        public async Task OpenEditor(Song song, SongBook userBook, bool editFromBook)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Check if editing from the main song list (not a book context)
            // In this case, we should just edit the song directly rather than showing the popup
            if (!editFromBook && userBook == null)
            {
                // Try to get the full song from the database
                Song? fullSong = libraryData.Get(song.ID);
                if (fullSong != null)
                {
                    await OpenEditor(fullSong);
                    return;
                }
            }

            // For book songs or when song not found in database, create temp version
            long tempSongId = userBook != null ? (0 - (userBook.ID + song.ID)) : (0 - (song.ID + 1));
            // An existing temporary copy is reopened instead of starting another.
            if (libraryData.Get(tempSongId) != null)
            {
                await OpenEditor(libraryData.Get(tempSongId));
                return;
            }

            songEditorDialog = new SongEditorDialog(SongEditorDialog.TYPE_EDIT, song, userBook, ConnectionHandler, this, editFromBook, OnEditSong);
            songEditorDialog.Closed += SongCloseHandler;
            await songEditorDialog.ShowDialog(owner);
        }

        public async Task OpenEditor(string songSource)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            songEditorDialog = new SongEditorDialog(SongEditorDialog.TYPE_NEW, songSource, ConnectionHandler, this, OnNewSong);
            songEditorDialog.Closed += SongCloseHandler;
            await songEditorDialog.ShowDialog(owner);
        }
    
        /// <summary>
        /// Handler invoked when editor is closed to clean up event listeners and state.
        /// </summary>
        private void SongCloseHandler(object? sender, EventArgs e)
        {
            ((Window)sender)!.Closed -= SongCloseHandler;
            // Cleared so that other code sees no editor open.
            songEditorDialog = null;
        }
    }
}
