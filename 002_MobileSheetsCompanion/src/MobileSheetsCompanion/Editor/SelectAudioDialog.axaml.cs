/*
 * Lets the user choose audio tracks for a song from four sources: a searchable music library grid,
 * a file picker, drag and drop, and paths passed to the constructor. Each local file's tag
 * metadata is previewed in a set of labels. Two lists are kept side by side: selectedFileItems,
 * which the on-screen list shows, and audios, which holds the AudioFile records. Every add and
 * remove touches both lists, so an item's index in one matches its track's index in the other. OK
 * writes audios back to the song and reports the storage location, which is only chosen on Android
 * tablet configurations.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Material.Icons;
using TagLib;
using Utility;
using File = TagLib.File;

namespace MobileSheetsCompanion.Editor;

public partial class SelectAudioDialog : Window {
    /// <summary>
    /// Set by OkBtn_Click to the combo box index on Android tablet configurations and to 0
    /// otherwise, and read by the caller after the dialog closes.
    /// </summary>
    public int StorageLocation { get; private set; }
        
    private Song song;
    private List<MusicLibraryEntry> pcSongs = [];

    /// <summary>
    /// Bound to audioFilesList; entry i describes the track at audios[i].
    /// </summary>
    private System.Collections.ObjectModel.ObservableCollection<SelectedAudioItem> selectedFileItems = [];

    /// <summary>
    /// Starts as a new list holding the song's current tracks, so edits reach the song only when OK
    /// assigns it back.
    /// </summary>
    private List<AudioFile> audios = [];
    
    public SelectAudioDialog() {
        InitializeComponent();
    }

    /// <summary>
    /// initialFiles may be null; when given, the dialog opens on the second tab, and any path that
    /// isn't classified as audio is dropped silently by AddFileToList.
    /// </summary>
    public SelectAudioDialog(Song song, string[] initialFiles) {
        InitializeComponent();

        Icon = CommonUtils.GetIcon(MaterialIconKind.FilePlus);

        // The three source labels get a language-dependent preposition appended: one for a
        // Ukrainian locale, " to" for every other locale.
        var locationStr = CommonExtensions.EqualsIgnoreCase(CoreConfig.Locale.TwoLetterISOLanguageName, "uk") ? " до" : " to";
        selectedFromLibraryLbl.Text += locationStr;
        selectedFromFilesLbl.Text += locationStr;
        selectedFromURLLbl.Text += locationStr;

        this.song = song;
        audios.AddRange(song.AudioFiles);

        // Every existing track gets a list row, but only non-tablet tracks are previewed; each
        // preview overwrites the labels, so the last local track is the one left showing.
        if (audios.Count > 0) {
            for (int i = 0; i < audios.Count; i++) {
                AudioFile audio = audios[i];
                var file = audio.Path;

                if (!audio.IsFromTablet) {
                    audioFilePathLbl.Text = audio.Path;
                    audioFileTitleLbl.Text = audio.Title;

                    PreviewAudio(file, CommonUtils.GetExtension(file));
                }
                
                SelectedAudioItem item = new SelectedAudioItem();
                item.File = file;
                item.Title = audio.Title;
                item.Local = !audio.IsFromTablet;
                item.Source = audio.IsFromTablet ? @"Tablet" : @"Local";
                selectedFileItems.Add(item);
            }
        }
        
        audioFilesList.ItemsSource = selectedFileItems;

        // This preference is read only for the saved storage index; index 0 or an out-of-range
        // value leaves the combo box selection unchanged.
        PreferenceDocument p = new PreferenceDocument(Preferences.selectAudio);
        p.Open();

        if (TabletConfig.IsAndroidTablet) {
            int index = p.GetInt(Preferences.selectedStorageLocationIndex);
            if (index > 0 && index < storageLocationComboBox.Items.Count) {
                storageLocationComboBox.SelectedIndex = index;
            }
        }
        else {
            storageLocationComboBox.IsVisible = false;
            storageLocationLbl.IsVisible = false;
        }

        if (initialFiles is not null) {
            tabControl.SelectedIndex = 1;
            foreach (string filePath in initialFiles)
                AddFileToList(filePath, CommonUtils.GetExtension(filePath));
        }

        // The Loaded handler unsubscribes itself on its first run, so library binding and focus
        // happen once.
        Loaded += Dialog_Loaded;

        // drag n drop
        DragDrop.SetAllowDrop(this, true);
        AddHandler(DragDrop.DragEnterEvent, Dialog_DragEnter);
        AddHandler(DragDrop.DropEvent, Dialog_Drop);

        Closing += Dialog_Closing;
    }
    
    private void Dialog_Loaded(object sender, RoutedEventArgs e) {
        Loaded -= Dialog_Loaded;
        okButton.Focus();

        MainWindow mainWindow = MobileSheetsCommonApp.Instance.MainWindow.mainWindow;

        // If the library isn't loaded yet, loading is started and a background thread waits for
        // it; otherwise the grid binds at once. The title changes only once entries are available.
        if (mainWindow.MusicEntries is null) {
            mainWindow.InitializeMusicLibrary();
            Thread task = new Thread(GetPCMusicLibrary);
            task.Start();
        }
        else {
            Title = StringLoader.Get("L_SELECT_TRACK");
            libraryDataGrid.ItemsSource = mainWindow.MusicEntries;
        }
    }
    
    private void Dialog_Closing(object sender, WindowClosingEventArgs e) {
        Closing -= Dialog_Closing;

        RemoveHandler(DragDrop.DragEnterEvent, Dialog_DragEnter);
        RemoveHandler(DragDrop.DropEvent, Dialog_Drop);
    }
    
    private void Dialog_DragEnter(object sender, DragEventArgs e) {
        // Link is offered if at least one dragged item has a local path classified as audio;
        // otherwise the drop is refused with None.
        if (e.Data.Contains(DataFormats.Files) && e.Data.GetFiles() is { } files) {
            bool isAudioFile = false;
            foreach (IStorageItem item in files) {
                string localPath = CommonUtils.LocalPath(item);
                if (localPath is not null) {
                    if (FilePath.DetermineFileType(localPath) == FilePath.FILE_TYPE_AUDIO) {
                        isAudioFile = true;
                        break;
                    }
                }
            }
            e.DragEffects = isAudioFile ? DragDropEffects.Link : DragDropEffects.None;
        }
        else {
            e.DragEffects = DragDropEffects.None;
        }
    }

    private void Dialog_Drop(object sender, DragEventArgs e) {
        if (e.Data.GetFiles() is { } files) {
            // Ends at the index of the last file that was actually added; that row is then
            // selected and the view switches to the file list tab.
            int addedIndex = -1;

            foreach (IStorageItem item in files) {
                string localPath = CommonUtils.LocalPath(item);

                if (localPath is not null) {
                    if (AddFileToList(localPath, CommonUtils.GetExtension(localPath))) {
                        addedIndex = selectedFileItems.Count - 1;
                    }
                }
            }

            if (addedIndex >= 0) {
                audioFilesList.SelectedIndex = addedIndex;
                if (tabControl.SelectedIndex == 0) {
                    tabControl.SelectedIndex = 1;
                }
            }
        }
    }

    private void storageLocationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        if (storageLocationComboBox is not null) {
            // The combo box's index is written and committed only when Open(true) succeeds.
            PreferenceDocument p = new PreferenceDocument(Preferences.openAudioTablet);
            
            if (p.Open(true)) {
                p.PutValue(Preferences.selectedStorageLocationIndex, storageLocationComboBox.SelectedIndex);
                p.Commit();
            }
        }
    }

    private void GetPCMusicLibrary() {
        MainWindow mainWindow = MobileSheetsCommonApp.Instance.MainWindow.mainWindow;
        
        // Polls every 250 ms on the background thread until the library is loaded, then marshals
        // the grid update to the UI thread, because controls can't be touched from this thread.
        while (mainWindow.MusicEntries is null) {
            Thread.Sleep(250);
        }
        
        Dispatcher.UIThread.InvokeAsync(() => {
            Title = StringLoader.Get("L_SELECT_TRACK");
            libraryDataGrid.ItemsSource = mainWindow.MusicEntries;
        });
    }

    private void StorageLocationComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
        // Does nothing on non-tablet configurations; otherwise it previews the first newly
        // selected item, and any failure, including a null cast result, is swallowed.
        if (!TabletConfig.IsAndroidTablet)
            return;

        try {
            if (e.AddedItems.Count > 0) {
                SelectedAudioItem item = e.AddedItems[0] as SelectedAudioItem;
                PreviewAudio(item.File, CommonUtils.GetExtension(item.File));
            }
        }
        catch (Exception) {
            // ignored
        }
    }

    private void TextBox_SearchChanged(object sender, TextChangedEventArgs e) {
        MainWindow mainWindow = MobileSheetsCommonApp.Instance.MainWindow.mainWindow;

        // An empty query restores the full library. Otherwise entries match on a case-insensitive
        // substring of title, album or artist, so "bea" matches the artist "The Beatles", and
        // entries whose check throws are skipped.
        if (searchTextBox.Text.Length == 0) {
            pcSongs = mainWindow?.MusicEntries;
        }
        else {
            pcSongs = [];

            /* get a list of results based on pc music entries */
            if (mainWindow is not null && mainWindow.MusicEntries is not null) {
                foreach (var entry in mainWindow.MusicEntries) {
                    try {
                        if ((entry.Title is not null && entry.Title.IndexOf(searchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                            (entry.Album is not null && entry.Album.IndexOf(searchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                            (entry.Artist is not null && entry.Artist.IndexOf(searchTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0)) {
                            pcSongs.Add(entry);
                        }
                    }
                    catch (Exception) {
                        // ignored
                    }
                }
            }
        }

        libraryDataGrid.ItemsSource = pcSongs;
    }
    
    private void LibraryDataGrid_OnDoubleTapped(object sender, TappedEventArgs e) {
        if (libraryDataGrid.SelectedItem is MusicLibraryEntry fileEntry) {
            SelectedAudioItem item = new SelectedAudioItem();
            item.File = fileEntry.FilePath;
            item.Title = fileEntry.Title;
            item.Local = false;
            item.Source = @"Library";
            selectedFileItems.Add(item);

            // A library track is flagged IsFromTablet while its row is marked non-local; adding
            // both together keeps the two lists' indices aligned.
            AudioFile file = new AudioFile(-1, item.Title, item.File, 1, 0, 0, 0, 0, 0, 0.75, fileEntry.Artist, 0, 1.0, 0);
            file.IsFromTablet = true;
            
            audios.Add(file);
        }
    }

    private void HandleClick_OnTapped(object sender, TappedEventArgs e) {
        // Only a tap whose source is a Border named "handle" inside a DataGrid removes a row.
        if (e.Source is not Border handle || sender is not DataGrid dataGrid) 
            return;

        if (handle.Name == "handle") {
            if (handle.DataContext is SelectedAudioItem item) {
                // The track is removed by the item's index before the item leaves
                // selectedFileItems, because removing the item first would make IndexOf return -1.
                audios.RemoveAt(selectedFileItems.IndexOf(item));
                selectedFileItems.Remove(item);
            }
        }
    }
    
    private async void AddBtn_OnClick(object sender, RoutedEventArgs e) {
        IReadOnlyList<IStorageFile> files = await StorageProvider.OpenFilePickerAsync(
            new FilePickerOpenOptions {
                Title = StringLoader.Get("L_SELECT_TRACK"),
                AllowMultiple = true,
                FileTypeFilter = [FileUtils.AllSupportedAudioTypes, FilePickerFileTypes.All]
            });

        // The count is zero when the user cancels the picker.
        if (files.Count < 1) 
            return;

        int index = -1;
        foreach (IStorageFile file in files) {
            string localFile = file.TryGetLocalPath();
            // The extension is the last three characters of the name in lower case, so "Song.MP3"
            // gives "mp3"; PreviewAudio uses it only as the fallback file-type label.
            if (localFile is not null && AddFileToList(localFile, file.Name.Substring(file.Name.Length - 3, 3).ToLower())) {
                index = selectedFileItems.Count - 1;
            }
        }

        if (index >= 0) {
            audioFilesList.SelectedIndex = index;
            if (tabControl.SelectedIndex == 0) {
                tabControl.SelectedIndex = 1;
            }
        }
    }
    
    /// <summary>
    /// Returns true only for a file classified as audio that is added without an exception. The
    /// title and artist are read from the labels, so PreviewAudio must fill them first.
    /// </summary>
    private bool AddFileToList(string file, string extension) {
        try {
            if (FilePath.DetermineFileType(file) != FilePath.FILE_TYPE_AUDIO) {
                return false;
            }

            var item = new SelectedAudioItem();
            item.File = file;
            PreviewAudio(file, extension);

            item.Title = audioFileTitleLbl.Text;
            item.Local = true;
            item.Source = @"Local";

            // The file's hash is stored on the new track together with its local path.
            var hash = FileUtils.Hash(file);
            AudioFile audio = new AudioFile(-1, item.Title, item.File, 1, 0, 0, 0, 0, 0, 0.75, artistsLbl.Text ?? "", 0, 1, hash);
            audio.IsFromTablet = false;
            audio.LocalPath = item.File;
            
            // The item is listed only with its track, so list and tracks keep the same indices.
            selectedFileItems.Add(item);
            audios.Add(audio);
            
            return true;
        }
        catch (Exception) {
            // ignored
        }

        return false;
    }

    /// <summary>
    /// Reads the file's tags with TagLib and fills the preview labels. The title is album artist
    /// plus title when an album artist is set; otherwise it is artist plus title when both are set,
    /// and the file name in any other case. For example, artist "Queen" and title "Bohemian
    /// Rhapsody" with no album artist give "Queen - Bohemian Rhapsody". A file that can't be read
    /// falls back to its name without extension, with the extension shown as its type.
    /// </summary>
    private void PreviewAudio(string file, string extension) {
        try {
            TagLib.File audioFile = File.Create(file);
            audioFilePathLbl.Text = file;

            if (audioFile is not null) {
                if (audioFile.Tag.FirstAlbumArtist is not null) {
                    audioFileTitleLbl.Text = audioFile.Tag.FirstAlbumArtist + " - " + audioFile.Tag.Title;
                    artistsLbl.Text = audioFile.Tag.FirstAlbumArtist;
                }
                else {
                    if (audioFile.Tag.FirstArtist is not null && audioFile.Tag.Title is not null) {
                        audioFileTitleLbl.Text = audioFile.Tag.FirstArtist + " - " + audioFile.Tag.Title;
                    }
                    else {
                        audioFileTitleLbl.Text = CommonUtils.GetFileName(audioFile.Name);
                    }

                    artistsLbl.Text = audioFile.Tag.FirstArtist ?? "";
                }

                fileTypeLbl.Text = audioFile.MimeType;
                // Strips the "taglib/" prefix, so "taglib/mp3" is shown as "mp3".
                fileTypeLbl.Text = fileTypeLbl.Text.Replace("taglib/", "");
                bitRateLbl.Text = audioFile.Properties.AudioBitrate.ToString();
                titleLbl.Text = audioFile.Tag.Title ?? CommonUtils.GetFileName(audioFile.Name);
                albumLbl.Text = audioFile.Tag.Album ?? "";
                // Formats the duration as hours, minutes and seconds, so 3 minutes 5 seconds is
                // shown as "00:03:05".
                durationLbl.Text = audioFile.Properties.Duration.ToString(@"hh\:mm\:ss");
            }
            else {
                audioFileTitleLbl.Text = CommonUtils.GetFileNameWithoutExtension(file);
                fileTypeLbl.Text = @"Audio file";
                bitRateLbl.Text = "";
                titleLbl.Text = "";
                artistsLbl.Text = "";
                albumLbl.Text = "";
                durationLbl.Text = "";
            }
        }
        catch (Exception) {
            audioFileTitleLbl.Text = CommonUtils.GetFileNameWithoutExtension(file);
            artistsLbl.Text = "";
            fileTypeLbl.Text = extension;
            bitRateLbl.Text = "";
            titleLbl.Text = "";
            albumLbl.Text = "";
            durationLbl.Text = "";
        }
    }

    private void OkBtn_Click(object sender, RoutedEventArgs e) {
        if (TabletConfig.IsAndroidTablet) {
            StorageLocation = storageLocationComboBox.SelectedIndex;
        }
        else {
            StorageLocation = 0;
        }

        // need to pass the audiofiles back
        song.AudioFiles = audios;
        
        // The boolean result tells the caller whether OK or Cancel closed the dialog.
        Close(true);
    }

    private void CancelBtn_OnClick(object sender, RoutedEventArgs e) {
        Close(false);
    }
}
