using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using SongBook = MobileSheetsPro.SongBook;
using File = MobileSheetsPro.SongFile;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // The song list: the songs (songDataAdapter: the library's, and what the filter displays of them;
        // songDataList what it displays), the filter's own copy (filterSongData), the sorted songs the tree is
        // built from (songHexagonalDataList), the tree's sections, the selection by song id, and the list they
        // act on (songList: libraryList).
        private SongDataAdapter? songData;
        private SongDataAdapter songDataAdapter
        {
            get
            {
                if (songData == null)
                {
                    songData = new SongDataAdapter(() => libraryData?.Songs ?? new List<Song>());
                    filterState.Data = songData;
                }
                return songData;
            }
        }
        private List<Song> songDataList => songDataAdapter.GetDisplayedData();
        private readonly SongDataAdapter filterSongData = new SongDataAdapter(() => MobileSheetsCommonApp.Instance.Ldm?.Songs ?? new List<Song>());
        private readonly SongHexagonalDataList songHexagonalDataList = new SongHexagonalDataList();
        private readonly SongTreeDataList songTreeDataList = new SongTreeDataList();
        private readonly HashSet<int> selectedList = new HashSet<int>();
        private SongListView? songListView;
        private SongListView songList => songListView ??= new SongListView(libraryList, songTreeDataList);

        public int SelectedCount { get; private set; }
        private int currentHex;
        // the list is shown in sections, one per first letter
        private bool dividers = true;
        private int defaultScrollPosition = -1;
        private bool previousFilterState;
        private SongTree? selectedSection;
        private int selectedMenuSelectorIndex = -1;
        private bool selectingSongMenu;
        private SongBook? selectedBook;
        private bool messageBoxHasFocus;
        private bool deselectingAllByTouch;
        private int nextEdit;
        // the file to reparse and the type its selector lists
        private SongFile selectedFile;
        private int reparseFilter = FilePath.FILE_TYPE_INVALID;

        // the letter classes the toggles select (capitals, lower case, digits, symbols)
        private readonly List<char> alphabet = Enumerable.Range('A', 26).Select(c => (char)c).ToList();
        private readonly List<char> asciiLower = Enumerable.Range('a', 26).Select(c => (char)c).ToList();
        private readonly List<char> asciiDigits = new List<char> { '0' };
        private readonly List<char> asciiSymbols = " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~".ToList();

        /// <summary>Hands the selection and the songs the list displays to a selection step; the count follows.</summary>
        private void SelectDisplayedContent(Action<ICollection<int>, List<Song>> select)
        {
            select(selectedList, songDataAdapter.GetDisplayedData());
            SelectedCount = selectedList.Count;
        }

        /// <summary>Every check follows the selection: the tree's songs and sections, and the library list's rows.</summary>
        private void UpdateSongSelectionChecks()
        {
            foreach (SongTree section in songTreeDataList.ChildrenList)
            {
                foreach (SongItem item in section.Children)
                    item.IsSelected = selectedList.Contains(item.Song.Id);
                section.IsSelected = section.Children.Count > 0 && section.Children.TrueForAll(item => item.IsSelected);
            }
            SelectedCount = selectedList.Count;
            libraryList.SelectedItems.Clear();
            foreach (ListItemObject row in libraryRows)
            {
                if (row.Data is Song song && selectedList.Contains(song.Id))
                    libraryList.SelectedItems.Add(row);
            }
        }

        /// <summary>The selection follows the letter toggles: the songs of the checked classes are selected, no others.</summary>
        private void UpdateSortSelectionCheck()
        {
            SelectAll(false);
            SelectBySort(true);
            UpdateSongSelectionChecks();
        }

        /// <summary>A section's properties: its songs in the batch editor.</summary>
        private async void OpenSectionProperties(SongTree section)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;
            var dialog = new BatchEditDialog(ConnectionHandler, section.Children.ConvertAll(item => item.Song));
            if (await dialog.ShowDialog<bool>(owner) && (dialog.SomethingChanged || dialog.CollectionsChanged))
                RefreshEditors();
        }

        /// <summary>
        /// Called when song data has been retrieved from the library database.
        /// </summary>
        public void OnSongDataLoaded(List<Song> songData, bool databaseModified)
        {
            viewPlaylistLabel.IsVisible = true;
            // The label's first content is its format, kept in Tag, so each call shows the current count.
            viewPlaylistLabel.Tag ??= viewPlaylistLabel.Content;
            viewPlaylistLabel.Content = string.Format(viewPlaylistLabel.Tag!.ToString()!, filterState.DisplaySongsCount);
        }

        public async void OnSongProcessingCompleted()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
            {
                return;
            }

            if (songHexagonalDataList != null)
            {
                songHexagonalDataList.Clear();
            }

            // Remove all song selection states
            songList.Clear();
            songList.ProgressMax = songDataList.Count;
            selectedList.Clear();
            SelectedCount = 0;
            currentHex = 0;
            alphabetList.Clear();
            songTreeDataList.ChildrenList.Clear();

            try
            {
                // An empty library opens the data dialog instead of building the list.
                if (filterState.DisplaySongsCount == 0)
                {
                    var result = await filterState.GetDataDialog().ShowDialog<bool>(owner);

                    if (result)
                    {
                        filterState.Update(filterManager);
                        RefreshFilteredLists();
                    }
                }
                else
                {
                    if (dividers)
                    {
                        using (var gen = songDataAdapter.ReverseSortedIterator())
                        {
                            songHexagonalDataList.LoadSortedSongsWithSections(gen);
                        }
                        
                        songTreeDataList.Initialize(songHexagonalDataList.GetChildrenList());
                        
                        // The alphabet jump bar is built only when there are fewer than 100
                        // sections.
                        if (songTreeDataList.Children.Count < 100)
                        {
                            alphabetList.Populate(this, songHexagonalDataList);
                        }
                        else
                        {
                            alphabetList.Clear();
                        }
                    }
                    else
                    {
                        using (var gen = songDataAdapter.ReverseSortedData())
                        {
                            songHexagonalDataList.LoadSortedSongs(gen);
                        }
                        
                        songTreeDataList.Initialize(songHexagonalDataList.GetChildrenFromSongDataGenerator(songDataAdapter.GetSortedIterator(), songDataAdapter.Count));
                        alphabetList.Clear();
                    }
                }
            }
            catch (UnsupportedOperationException) { }
        }

        /// <summary>
        /// Called to scroll the song list if a filter update has changed the scroll position.
        /// </summary>
        public void OnScrollSongListToTopRequested()
        {
            // A stored jump position wins over scrolling to the top, and is used only once.
            if (defaultScrollPosition > -1)
            {
                songList.JumpToPosition(defaultScrollPosition);
            }
            else
            {
                previousFilterState = false;
                songList.ScrollToTop();
            }

            defaultScrollPosition = -1;
        }

        /// <summary>
        /// Attempts to open the hidden selected song's section properties
        /// </summary>
        private void OpenBookSectionProperties()
        {
            if (selectedSection != null)
            {
                OpenSectionProperties(selectedSection);
                selectedSection = null;
            }
            else if (selectedList.Count == 0)
            {
                // Index 99 marks the book-details selector.
                if (selectedMenuSelectorIndex == 99)
                {
                    selectingSongMenu = false;
                }
            }
        }

        public void OpenSongEditor(object clickedItem)
        {
            // Look for list item
            SongItem? item = null;
            if (clickedItem is SongItem listItem)
                item = listItem;

            // Look for opened song fragment
            Song? data = clickedItem as Song;
            
            // Hidden selection, double tap will open editor
            if (selectedList.Count == 0)
            {
                // In the book-details selector a double tap opens the book's details, online or
                // local, instead of the song editor.
                if (selectedMenuSelectorIndex == 99 && ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                {
                    owner.MainMenuSelected(selectedBook.IsCrowdsourced ? PrimaryWindow.MENU_ONLINE_BOOK_DETAILS : PrimaryWindow.MENU_BOOK_DETAILS);
                    selectedBook = null;
                    selectedSection = null;
                    return;
                }
                
                // Try to open editor with existing song
                if (songDataList.Count <= 300)
                {
                    Song? song;
                    if (item == null)
                    {
                        song = songDataAdapter.FindFirst(s =>
                           s.Id == data!.Id);
                    }
                    else
                    {
                        song = songDataAdapter.FindFirst(s =>
                            s.Id == item.Song.Id);
                    }
                    _ = OpenEditor(song);
                        
                    return;
                }

                _ = Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                        return;

                    // A second request while a box is open waits 400 ms, then gives up if the box
                    // is still there.
                    if (messageBoxHasFocus)
                    {
                        await Task.Delay(400);

                        if (messageBoxHasFocus)
                            return;
                    }

                    messageBoxHasFocus = true;
                        
                    var builder = MessageBoxEx.Create(StringLoader.Get(Strings.ATTENTION), StringLoader.Get(Strings.S_EDIT_MODE_PRECONDITION));
                    builder.SetPositiveButton(StringLoader.Get(Strings.OPEN), () =>
                    {
                        messageBoxHasFocus = false;
                        Song? song;
                        if (item == null)
                        {
                            song = songDataAdapter.FindFirst(s =>
                                s.Id == data!.Id);
                        }
                        else
                        {
                            song = songDataAdapter.FindFirst(s =>
                                s.Id == item.Song.Id);
                        }
                        _ = OpenEditor(song);
                        return Task.CompletedTask;
                    });
                    builder.SetNegativeButton(StringLoader.Get(Strings.CANCEL), () =>
                    {
                        messageBoxHasFocus = false;
                        return Task.CompletedTask;
                    });
                    await builder.ShowDialog(owner);
                });
            }
            else
            {
                // Deselect all selected songs
                deselectingAllByTouch = true;

                SelectAll(false);
            }
        }

        /// <summary>
        /// Loads selected songs from selector section, opens an editor,
        /// and clicks selection to unselect.
        /// </summary>
        private void LoadSelectionPropertiesEditor()
        {
            // See below OpenEditor for song property editor
            Song? nextEditedSong = null;

            // Check from all selected songs
            bool properSelection = false;
            int selectedSongIndex = -1;
            // One selection is edited directly. With several, nextEdit cycles through them on each
            // call, wrapping to 0 after the last.
            if (selectedList.Count == 1)
            {
                properSelection = true;

                // Opens the song in the song list that has the selected song index as a value
                selectedSongIndex = selectedList.ElementAt(0);
            }
            else
            {
                int selected = nextEdit;
                if (selected >= 0 && selected < selectedList.Count)
                {
                    properSelection = true;
                    nextEdit = selected;

                    // Get selection according to the number of clicks. If exceeds size, return to beginning.
                    selectedSongIndex = selectedList.ElementAt(selected);
                    if (++selected >= selectedList.Count)
                        selected = 0;

                    nextEdit = selected;
                }
            }

            if (properSelection)
            {
                // Null when the song has no database entry.
                nextEditedSong = songDataAdapter.FindFirst(s => s.Id == selectedSongIndex);
            }

            // Open editor. If song has not been saved to the database, this will return null.
            if (nextEditedSong != null)
            {
                _ = OpenEditor(nextEditedSong);
            }
            // Song properties with no DB entry or an aggregated selection have no active editor
            else if (songEditorDialog == null && ParentWindow.TryGetTarget(out PrimaryWindow? owner))
            {
                var builder = MessageBoxEx.Create(StringLoader.Get(Strings.YES_EDIT_SONG_PROPERTIES), StringLoader.Get(Strings.NO_SELECTION_EDIT));
                builder.SetPositiveButton(StringLoader.Get(Strings.OPEN), () => { OpenSongEditor(songOverview.Song); return Task.CompletedTask; });
                builder.SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);

                _ = Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await builder.ShowDialog(owner);
                });
            }
            // Song editor active with no valid selection, close the editor
            else if (songEditorDialog != null)
            {
                songEditorDialog.Close();
            }
            else
            {
                // With nothing to open or close, the selection is left alone.
                return;
            }
            
            // Deselect all
            SelectAll(false);
        }

        /// <summary>
        /// Reparses the selected files to create a new song object to replace the old DB song.
        /// </summary>
        public void ReparseFile()
        {
            // Find the songs that contain the first instance of the file.
            Song? selectedSong = selectedFile.Parent;

            ReparseFileAsync(selectedSong, selectedFile);
        }

        private async void ReparseFileAsync(Song selectedSong, File selectedFile)
        {

            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // Shown if no duplicate files were found, allowing the user to search all file types
            reparseEditFileSelect.ShowAllFileTypes = true;

            int selectedFileIndex = 0;
            // The file's position within its parent song is counted. When no file matches it
            // equals the file count.
            if (selectedSong != null)
            {
                // Find file from all duplicate files in the found song
                for (int i = 0; i < selectedSong.Files.Count; i++)
                {
                    File file = selectedSong.Files[i];
                    if (file == selectedFile)
                        break;

                    selectedFileIndex++;
                }
            }
            else
            {
                // Match file with full path
                selectedSong = libraryData.FindSongUsingFilePath(selectedFile);

                // Without a matching song, control goes to the file editor with type filtering on.
                if (selectedSong == null)
                {
                    reparseEditFileSelect.ShowAllFileTypes = false;
                    owner.MainMenuSelected(owner.MENU_EDIT_FILES);
                    
                    return;
                }

                // File selection not needed with only one file, default to 0
            }
            
            // Pass the selected song and file in the dialog, defaulting
            // to true if only one song was found.
            reparseEditFileSelect.HasProperSelection = await reparseEditFileSelect.Populate(reparseFilter, selectedSong, selectedFileIndex, connection, owner);
            owner.MainMenuSelected(owner.FILE_SELECTOR_REPARSE_ID);
        }
    }
}
