using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using GroupBox.Avalonia.Controls;
using Material.Icons.Avalonia;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FileConverter;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;
using MobileSheetsCompanion.Controls;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using SongBook = MobileSheetsPro.SongBook;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        /// <summary>
        /// Launches export folder chooser.
        /// </summary>
        public void ExportCustomFolderChosen(object? sender, EventArgs args)
        {
            ExportSelected();
        }

        // the song book shown in the song-book list, and the one its view shows
        private SongBook? selectedBookOverview => songBookList.SelectedItem as SongBook;
        public SongBook? SelectedBookOverview { get; private set; }

        /// <summary>The selected songs are added to the song book selected in the song-book list.</summary>
        private void AddSelectedSongsToBook()
        {
            if (songBookList.SelectedItem is not SongBook book)
                return;
            foreach (var item in libraryList.SelectedItems)
            {
                if (item is ListItemObject listItem && listItem.Data is Song song && !book.Songs.Contains(song.Title))
                    book.Songs.Add(song.Title);
            }
            RefreshSongBooks();
        }

        /// <summary>The song book selected in the song-book list is removed.</summary>
        private void ExecuteActionRemoveBooks()
        {
            if (songBookList.SelectedItem is SongBook book)
                bjf.Books.Remove(book);
            RefreshSongBooks();
        }

        private void OnSelectedBookOverviewUpdate(object? sender, EventArgs e)
        {
            // A null overview is ignored, so the bound property keeps its previous value.
            if (selectedBookOverview == null)
                return;

            SelectedBookOverview = selectedBookOverview;
        }

        // the library whose songs carry the Selected flag (bjb), once it is loaded
        private LibraryDataManager? bjs => bjb;

        /// <summary>
        /// Updates indexes in the actual list when a selection state of an item changes.
        /// </summary>
        private void OnTreeDataSelectionChanged(SongDataModel item)
        {
            if (item != null)
            {
                if (item is SongItem)
                {
                    var songDataItem = (SongItem)item;
                    bool selected = songDataItem.IsSelected;

                    // selectedList stores song indexes, not list positions.
                    if (selected)
                        selectedList.Add(songDataItem.Song.Id);
                    else
                        selectedList.Remove(songDataItem.Song.Id);

                    SelectedCount = selectedList.Count;

                    // The song model's Selected flag is updated only when bjs is set.
                    if (bjs != null)
                    {
                        Song? song = bjk.Get(songDataItem.Song.Id);

                        if (song != null)
                            song.Selected = selected;
                    }
                }
                else
                {
                    // Any non-song row, such as a section header, recomputes every check instead.
                    UpdateSongSelectionChecks();
                }
            }
        }

        /// <summary>
        /// Selects or deselects all songs in the song data adapter
        /// and updates the tree data.
        /// </summary>
        /// <param name="selected">Whether to mark all as selected or not</param>
        public void SelectAll(bool selected)
        {
            try
            {
                // Lists that cannot be selected throw UnsupportedOperationException, which is
                // ignored so the menu action does nothing.
                SelectDisplayedContent((l, b) => bjk.SelectAll(l, b, selected));
            }
            catch (UnsupportedOperationException) { }
        }

        /// <summary>
        /// Select or deselect ranges of songs beginning with a particular letter.
        /// The list will jump to the first song starting with that letter.
        /// </summary>
        /// <param name="index">The ASCII letter to sort by</param>
        /// <param name="selected">Whether to select or deselect the songs</param>
        public void SelectRange(int index, bool selected)
        {
            int i = 0;
            var trees = songTreeDataList.ChildrenList;
            for (int t = 0; t < trees.Count; t++)
            {
                char c = trees[t].Key;
                // index is compared as a character code, for example 65 for 'A'.
                if (c == index)
                {
                    if (selected)
                        songList.JumpToPosition(t + i);
                    else
                        songList.JumpToPosition(0);
                    break;
                }
                
                // defaultScrollPosition is also incremented for every section passed before the
                // match.
                defaultScrollPosition++;
                i += trees[t].Children.Count;
            }
        }

        /// <summary>
        /// Select or deselect all checked groups of songs.
        /// </summary>
        /// <param name="selected">Whether to select or deselect the songs</param>
        private void SelectBySort(bool selected)
        {
            // Buttons and sort lists are matched by position, so both arrays must keep the same
            // order.
            GroupBoxToggleButton[] toggleButtons = {toggleCapital, toggleLowercase, toggleDigits, toggleSymbols};
            List<char>[] toggleSortOrders = {alphabet, asciiLower, asciiDigits, asciiSymbols};

            for (int i = 0; i < toggleButtons.Length; i++)
            {
                var toggleButton = toggleButtons[i];
                if (toggleButton.IsChecked == true)
                {
                    List<char> sortType = toggleSortOrders[i];
                    // Lists starting with '0' or '9' cover a span of 10 codes from each character;
                    // the other lists cover one code each.
                    if (sortType[0] == '0' || sortType[0] == '9')
                    {
                        foreach (var c in sortType)
                        {
                            if (selected)
                            {
                                // Ranges use the byte value of the character, so codes above 255
                                // wrap.
                                bjk.AddRange(((byte) c), ((byte) c) + 10, selectedList);
                            }
                            else
                            {
                                bjk.RemoveRange(((byte) c), ((byte) c) + 10, selectedList);
                            }
                        }
                    }
                    else
                    {
                        foreach (var c in sortType)
                        {
                            if (selected)
                            {
                                bjk.AddRange(((byte) c), ((byte) c) + 1, selectedList);
                            }
                            else
                            {
                                bjk.RemoveRange(((byte) c), ((byte) c) + 1, selectedList);
                            }
                        }
                    }
                }
            }
        }

        // the main menu's items: each hands its option (its Tag) to MainMenuOptionSelected
        private void OnMainMenuOptionClick(object? sender, RoutedEventArgs e) => MainMenuOptionSelected((int)((MenuItem)sender!).Tag!);

        /// <summary>
        /// Callback for when an option in the menu is clicked.
        /// </summary>
        /// <param name="optionId">ID of the option menu item clicked</param>
        public void MainMenuOptionSelected(int optionId)
        {
            // Reset scroll position field
            defaultScrollPosition = -1;
            
            // Non-playlist song operations
            switch (optionId)
            {
                case PrimaryWindow.OPTION_EXPORT_FILES_SD:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportStoragePath1, false, false, true, false, this);
                    ExportCustomFolderChooser filesChooser = new ExportCustomFolderChooser(this, dialogFiles, false);
                    filesChooser.PathSelectedCallback = ExportCustomFolderChosen;
                    filesChooser.CreateChooser(PrimaryWindow.OPTION_EXPORT_FILES_SD);
                    filesChooser.Show();
                    return;
                case PrimaryWindow.OPTION_EXPORT_AUDIO_SD:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_AUDIO, CoreConfig.ExportStoragePath2, false, false, true, false, this);
                    ExportCustomFolderChooser audioChooser = new ExportCustomFolderChooser(this, dialogFiles, true);
                    audioChooser.PathSelectedCallback = ExportCustomFolderChosen;
                    audioChooser.CreateChooser(PrimaryWindow.OPTION_EXPORT_AUDIO_SD);
                    audioChooser.Show();
                    return;
                case PrimaryWindow.OPTION_EXPORT_FILES_DEVICE:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportPath, false, false, false, false, this);
                    ExportTaskAsync();
                    return;
                case PrimaryWindow.OPTION_EXPORT_AUDIO_DEVICE:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_AUDIO, CoreConfig.ExportPath, false, false, false, false, this);
                    ExportTaskAsync();
                    return;
                case PrimaryWindow.OPTION_EXPORT_ZIP:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_GENERAL_EXPORT, FilesTransfer.CAT_BOTH, CoreConfig.ExportZipPath, false, true, false, false, this);
                    ExportTaskAsync();
                    return;
                case PrimaryWindow.OPTION_EXPORT_DATABASE:
                    ExportDatabase(CoreConfig.ExportZipPath);
                    return;
                case PrimaryWindow.OPTION_EXPORT_BOOK_MSCLOUD:
                    var exportProgress = new ProgressDialog(StringLoader.Get(Strings.PUBLISH_SONG_BOOK), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), false, cancelToken =>
                    {
                        PublishSongBookTask(cancelToken);
                        return Task.CompletedTask;
                    });
                    // With a dialog already open the progress runs unowned. Otherwise it is owned
                    // by the main window.
                    if (dialogShowing)
                        exportProgress.Show();
                    else if (ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                        exportProgress.ShowDialog(owner);
                    return;
                case PrimaryWindow.OPTION_FAVORITES_ADD:
                    ExecuteActionToggleFavorites();
                    return; 
                case PrimaryWindow.OPTION_IMPORT_ONLINE_BOOK:
                    var onlineSourceManager = new OnlineSourceManager(PrimaryWindow.GetInstance());
                    if (dialogShowing)
                        onlineSourceManager.DownloadAndImportSongBook(this);
                    else
                        onlineSourceManager.DownloadAndImportSongBook(PrimaryWindow.GetInstance(), this);
                    return;
            }

            // Check if list is populated
            if (songTreeDataList == null || songTreeDataList.ChildrenList.Count == 0)
            {
                return;
            }
            
            // Playlist song operations
            switch (optionId)
            {
                case PrimaryWindow.OPTION_EXPORT_FILES_SELECTED:
                    dialogFiles = new FilesTransfer(FilesTransfer.ACTION_TO_FOLDER, FilesTransfer.CAT_BOTH, "", false, false, false, false, this);
                    dialogFiles.Songs = bjk.GetDisplayedData();
                    dialogFiles.ExportSongs = true;
                    OpenDestinationForDialogWithFile(FilesTransfer.ACTION_TO_FOLDER);
                    return;
                case PrimaryWindow.OPTION_DELETE_SONG_SELECTION:
                    onDeleteSongs(this, new RoutedEventArgs());
                    return;
                case PrimaryWindow.OPTION_MODIFY_DATA_SELECTION:
                    onBatchEdit(this, new RoutedEventArgs());
                    return;
                case PrimaryWindow.OPTION_SONG_BOOK_ADD_SELECTED:
                    AddSelectedSongsToBook();
                    return;
                case PrimaryWindow.OPTION_REMOVE_BOOK_SELECTION:
                    ExecuteActionRemoveBooks();
                    return;
                case PrimaryWindow.OPTION_SELECT_ALL:
                    SelectAll(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SELECT_NONE:
                    SelectAll(false);
                    UpdateSongSelectionChecks();
                    return;
                // All four sort options run the same selection, which is driven by whichever
                // toggles are checked.
                case PrimaryWindow.OPTION_SORT_BY_CAPITALS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_LOWERCASE:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_DIGITS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_SORT_BY_SYMBOLS:
                    SelectBySort(true);
                    UpdateSongSelectionChecks();
                    return;
                case PrimaryWindow.OPTION_CHECK_ALL:
                    toggleCapital.Check();
                    toggleDigits.Check();
                    toggleSymbols.Check();
                    toggleLowercase.Check();
                    UpdateSortSelectionCheck();
                    return;
                case PrimaryWindow.OPTION_CHECK_NONE:
                    toggleCapital.Uncheck();
                    toggleDigits.Uncheck();
                    toggleSymbols.Uncheck();
                    toggleLowercase.Uncheck();
                    UpdateSortSelectionCheck();
                    return;
            }
        }

        
    }
}
