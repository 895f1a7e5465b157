/*
 * Builds a plain-text list of songs for display and copying, drawn from the whole library, one
 * setlist or one collection, with each song rendered as one line. The constructor restores every
 * option from a preference document, and each option handler writes its value straight back,
 * refreshes a preview of the chosen format on a sample song, and regenerates the list.
 * DisplayOutput picks the source list and orders it, either through the group's own sort methods
 * or through GetSortedSongList and CompareSongs. It then joins one SongInfoTxt line per song. The
 * shared flag _internalChange is raised while controls are changed in code, so DisplayOutput,
 * SongInfoTxt and the selection handlers return early instead of rebuilding from a half-set state.
 * The separator, sort field and sort direction live in fields that the handlers update and that
 * the formatting and sort code read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Threading;
using Material.Icons;
using MobileSheetsPro;
using Utility;

namespace MobileSheetsCompanion.Dialogs;

public partial class GenerateSongListDialog : Window
{
    /// <summary>
    /// Sort and template fields. CbSortOrder_OnSelectionChanged casts the cbSortBy index straight
    /// to this enum, so each numeric value is read as the position of an entry in that combo box,
    /// with Title at 0.
    /// </summary>
    private enum ComboBoxIndex
    {
        Title = 0,
        Artists = 1,
        Genres = 2,
        Albums = 3,
        Difficulty = 4,
        Keys = 5,
        Composers = 6,
        SourceTypes = 7,
        CustomGroups = 8,
        Signatures = 9,
        Years = 10,
        Custom = 11,
        Custom2 = 12,
        Rating = 13,
        Tempos = 14,
        Filename = 15,
        Collections = 16,
        DateCreated = 17,
        LastModified = 18,
        MidiCommands = 19,
        SongId = 20,
        Duration = 21,
    }

    /// <summary>
    /// Source of songs, setlists and collections. It is set only by the constructor that takes a
    /// LibraryDataManager, so the designer-only constructor leaves it null.
    /// </summary>
    private LibraryDataManager _ldm = null;
    /// <summary>
    /// Sample song filled in by the constructor. InitializeData formats it to preview the current
    /// format, and SongInfoTxt compares against it by reference to choose how file names are shown.
    /// </summary>
    private Song _mockSong = new(); // Mock song for formatting demos
    /// <summary>
    /// While it is true, SongInfoTxt returns an empty string. It is also raised around code-driven
    /// cbSortBy changes in CbGroups_OnSelectionChanged.
    /// </summary>
    private bool _internalChange = true;  // Flag used during setting defaults to avoid re-calculation of song list
    /// <summary>
    /// True unless Descending is checked. It is set only in CbDescending_OnCheckedChanged and is
    /// read by CompareSongs and GetSortedSongList.
    /// </summary>
    private bool _ascending = true;
    /// <summary>
    /// Position at which an extra, group-specific entry is appended to cbSortBy. The constructor
    /// overwrites the 19 with the item count cbSortBy starts with.
    /// </summary>
    private int _customGroupsIndex = 19;
    /// <summary>
    /// Turns each MIDI command into text for MidiCommandsTxt.
    /// </summary>
    private MidiFormatter _midiFormatter;
    /// <summary>
    /// Text placed between fields of a line and between joined items such as file names. It starts
    /// empty and follows fSeparatorInput through FSeparatorInput_OnTextChanged.
    /// </summary>
    private string _listSeparator = "";
    /// <summary>
    /// Field that CompareSongs sorts on. It is updated only by CbSortOrder_OnSelectionChanged.
    /// </summary>
    private ComboBoxIndex  _sortByIndex = ComboBoxIndex.Title;

    /// <summary>
    /// Maps a label written inside brackets in the format template to the field SongInfoTxt
    /// inserts. Title is a fixed literal, the other labels come from StringLoader, and two labels
    /// map to Albums. The collection initializer calls Add, so two labels with equal text would
    /// throw when the dialog is created.
    /// </summary>
    private Dictionary<string, ComboBoxIndex> _comboBoxIndex = new()
    {
        {"Title", ComboBoxIndex.Title },
        {StringLoader.Get(0x80023), ComboBoxIndex.Artists },
        {StringLoader.Get(0x80019), ComboBoxIndex.Genres },
        {StringLoader.Get(0x80012), ComboBoxIndex.Albums },
        {StringLoader.Get(0x8000E), ComboBoxIndex.Albums },
        {StringLoader.Get(0x8014F), ComboBoxIndex.Difficulty },
        {StringLoader.Get(0x8013E), ComboBoxIndex.Keys },
        {StringLoader.Get(0x8000D), ComboBoxIndex.Composers },
        {StringLoader.Get(0x80187), ComboBoxIndex.SourceTypes },
        {StringLoader.Get(0x8017B), ComboBoxIndex.CustomGroups },
        {StringLoader.Get(0x80169), ComboBoxIndex.Signatures },
        {StringLoader.Get(0x80092), ComboBoxIndex.Years},
        {StringLoader.Get(0x8009E), ComboBoxIndex.Custom},
        {StringLoader.Get(0x800AF), ComboBoxIndex.Custom2},
        {StringLoader.Get(0x800A7), ComboBoxIndex.Rating},
        {StringLoader.Get(0x80083), ComboBoxIndex.Tempos},
        {StringLoader.Get(0x800C0), ComboBoxIndex.Filename},
        {StringLoader.Get(0x800B0), ComboBoxIndex.Collections},
        {StringLoader.Get(0x800AB), ComboBoxIndex.DateCreated},
        {StringLoader.Get(0x8009F), ComboBoxIndex.LastModified},
        {StringLoader.Get(0x800A6), ComboBoxIndex.MidiCommands},
        {StringLoader.Get(0x8013F), ComboBoxIndex.SongId},
        {StringLoader.Get(0x80049), ComboBoxIndex.Duration},
    };

    // ReSharper disable once UnusedMember.Global  XML designer only
    public GenerateSongListDialog()
    {
        // Builds the controls only. It leaves _ldm null and _internalChange at its initial true,
        // so DisplayOutput and SongInfoTxt return early.
        InitializeComponent();
    }

    /// <summary>
    /// Wires the dialog to a library in order: builds the controls, fills the sample song, restores
    /// saved options, builds the first list and preview, then hooks the load and closing events.
    /// </summary>
    public GenerateSongListDialog(LibraryDataManager ldm)
    {
        _internalChange = true;
        InitializeComponent();
        _ldm = ldm;
        _midiFormatter = new MidiFormatter(false);
        // Registered for the tunnelling phase, so this handler runs before bubbling handlers of
        // the text box see the key. OnClosed removes it again.
        fTitleInput.AddHandler(KeyUpEvent, FDataGridKeyUpHandler, Avalonia.Interactivity.RoutingStrategies.Tunnel);
        Icon = CommonUtils.GetIcon(MaterialIconKind.Music);
        // The item count at this point is the number of built-in sort entries, so an appended
        // group entry lands at exactly this index. Example: with 22 built-in entries the appended
        // one has index 22.
        _customGroupsIndex = cbSortBy.Items.Count;
        tbCustomGroupName.Text = LibraryConfig.CustomGroupName;
        // Hidden until a setlist or collection is chosen. CbGroups_OnSelectionChanged and
        // CbLists_OnSelectionChanged show it again.
        cbPlaylistType.IsVisible = false;
        fSongListOutput.LineHeight = 22;

        // Sample values used only for the format preview in tbSongInfo. Difficulty 0 prints as 1
        // because SongInfoTxt adds one.
        _mockSong.Title = StringLoader.Get(0x80070);
        _mockSong.Artists = [new Artist(-1, StringLoader.Get(0x80026))];
        _mockSong.Genres = [new Genre(-1, StringLoader.Get(0x8001A))];
        _mockSong.Albums = [new Album(-1, StringLoader.Get(0x80070))];
        _mockSong.Difficulty = 0;
        _mockSong.Keys = [new MobileSheetsPro.Key(-1, StringLoader.Get(0x8001B))];
        _mockSong.Composers = [new Composer(-1, StringLoader.Get(0x8001E))];
        _mockSong.SourceTypes = [new SourceType(-1, StringLoader.Get(0x800A5))];
        _mockSong.CustomGroups = [new CustomGroup(-1, StringLoader.Get(0x800D8))];
        _mockSong.Signatures = [new Signature(-1, StringLoader.Get(0x80017))];
        _mockSong.Years = [new Year(-1, StringLoader.Get(0x8010D))];
        _mockSong.Custom = StringLoader.Get(0x80042);
        _mockSong.Custom2 = StringLoader.Get(0x80079);
        _mockSong.Rating = 3;
        _mockSong.Tempos = [139];
        // One file is added so that a file-name field has something to show in the preview.
        _mockSong.Files.Add(new SongFile("Sunshine", 1, 1, "/storage/emulated/0/Android/data/com.example.mobilesheetspro/files/MobileSheets/Files/Sunshine", 5, 0, -1, -1));
        _mockSong.Collections = [ new Collection("Camping"), new Collection("Christmas")];
        // Both timestamps come from the current time in milliseconds, so the two date fields of
        // the preview match.
        _mockSong.DateCreated = TimeUtils.GetCurrentTimeAsMillis();
        _mockSong.LastModified = _mockSong.DateCreated;
        _mockSong.MidiCommands.Add(new MidiCommand("", -1, 0, 0, 0, 64, 0, 3, 0, true, false, true, true,
            true, "", ""));
        _mockSong.SongId = 5;
        _mockSong.Duration = 220;

        // Cleared before the saved values are applied. Any change handler that fires while they
        // are applied therefore runs fully, including its own save and rebuild.
        _internalChange = false;
        _midiFormatter = new MidiFormatter(false);
        // When Open returns false, every control keeps its designer value. Each checkbox otherwise
        // defaults to unchecked, and text and combo values default to what the control already
        // holds.
        PreferenceDocument doc = new PreferenceDocument(DocInfo.GenerateSongListSettings);
        if (doc.Open(false))
        {
            cbArtist.IsChecked = doc.GetBoolean("cbArtist", false);
            cbGenres.IsChecked = doc.GetBoolean("cbGenres", false);
            cbAlbum.IsChecked = doc.GetBoolean("cbAlbum", false);
            cbYear.IsChecked = doc.GetBoolean("cbYear", false);
            cbMidiCommands.IsChecked = doc.GetBoolean("cbMidiCommands", false);
            cbSongID.IsChecked = doc.GetBoolean("cbSongID", false);
            cbDuration.IsChecked = doc.GetBoolean("cbDuration", false);
            cbComposer.IsChecked = doc.GetBoolean("cbComposer", false);
            cbDifficulty.IsChecked = doc.GetBoolean("cbDifficulty", false);
            cbTitle.IsChecked = doc.GetBoolean("cbTitle", false);
            cbKey.IsChecked = doc.GetBoolean("cbKey", false);
            cbCollections.IsChecked = doc.GetBoolean("cbCollections", false);
            cbCustom.IsChecked = doc.GetBoolean("cbCustom", false);
            cbCustom2.IsChecked = doc.GetBoolean("cbCustom2", false);
            cbRating.IsChecked = doc.GetBoolean("cbRating", false);
            cbSourceTypes.IsChecked = doc.GetBoolean("cbSourceTypes", false);
            cbCustomGroups.IsChecked = doc.GetBoolean("cbCustomGroups", false);
            cbSignatures.IsChecked = doc.GetBoolean("cbSignatures", false);
            cbTempos.IsChecked = doc.GetBoolean("cbTempos", false);
            cbFilename.IsChecked = doc.GetBoolean("cbFilename", false);
            cbDateCreated.IsChecked = doc.GetBoolean("cbDateCreated", false);
            cbLastModified.IsChecked = doc.GetBoolean("cbLastModified", false);
            cbDefaultText.IsChecked = doc.GetBoolean("cbDefaultText", false);
            fSeparatorInput.Text = doc.GetString("fSeparatorInput",fSeparatorInput.Text);
            fTitleInput.Text = doc.GetString("fTitleInput", fTitleInput.Text);
            // A saved sort index is applied straight to the combo box. _sortByIndex follows only
            // if CbSortOrder_OnSelectionChanged runs for this change.
            cbSortBy.SelectedIndex = doc.GetInt("cbSortBy",cbSortBy.SelectedIndex);
            // The stored direction falls back to the box's current state. _ascending follows only
            // through CbDescending_OnCheckedChanged.
            cbDescending.IsChecked = doc.GetBoolean("cbDescending", cbDescending.IsChecked ?? false);
        }
        // First list and preview, built after all saved options are in place and _internalChange
        // is already false.
        DisplayOutput();
        InitializeData();

        // Both handlers unsubscribe themselves when they run, so each runs at most once.
        Closing += OnClosed;
        Loaded += WindowLoaded;
    }

    /// <summary>
    /// Writes one option at once: it opens the settings document with true, stores the value and
    /// commits. If Open fails, the value is dropped without notice. A new document is opened for
    /// every single change.
    /// </summary>
    void SaveDefaultSettings(string prefName, bool value)
    {
        PreferenceDocument doc = new PreferenceDocument(DocInfo.GenerateSongListSettings);
        if (doc.Open(true))
        {
            doc.PutValue(prefName, value);
            doc.Commit();
        }
    }

    /// <summary>
    /// Integer form of the same write, used for the sort index.
    /// </summary>
    void SaveDefaultSettings(string prefName, int value)
    {
        PreferenceDocument doc = new PreferenceDocument(DocInfo.GenerateSongListSettings);
        if (doc.Open(true))
        {
            doc.PutValue(prefName, value);
            doc.Commit();
        }
    }

    /// <summary>
    /// String form of the same write, used for the separator and the format template.
    /// </summary>
    void SaveDefaultSettings(string prefName, string value)
    {
        PreferenceDocument doc = new PreferenceDocument(DocInfo.GenerateSongListSettings);
        if (doc.Open(true))
        {
            doc.PutValue(prefName, value);
            doc.Commit();
        }
    }

    /// <summary>
    /// Runs once on first load and puts keyboard focus on the generate button.
    /// </summary>
    private void WindowLoaded(object? sender, Avalonia.Interactivity.RoutedEventArgs routedEventArgs)
    {
        Loaded -= WindowLoaded;
        btnGenerateSongList.Focus();
    }
    /// <summary>
    /// Detaches itself and the Enter key handler added in the constructor when the window starts
    /// closing.
    /// </summary>
    private void OnClosed(object? sender, WindowClosingEventArgs e)
    {
        Closing -= OnClosed;
        fTitleInput.RemoveHandler(KeyUpEvent, FDataGridKeyUpHandler);
    }

    /// <summary>
    /// Comparison for List.Sort on the field in _sortByIndex. Most text fields use ordinal
    /// comparison, so upper-case ASCII letters sort before lower-case ones ('Z' before 'a'). Keys
    /// and MidiCommands use string.CompareTo, which is culture-sensitive. Title and any index with
    /// no case return 0.
    /// </summary>
    public int CompareSongs(Song song1, Song song2)
    {
        switch (_sortByIndex)
        {
            case ComboBoxIndex.Artists:
                // Every case multiplies by -1 when descending.
                return string.Compare(song1.ArtistsStr, song2.ArtistsStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Genres:
                return string.Compare(song1.GenresStr, song2.GenresStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Albums:
                return string.Compare(song1.AlbumsStr, song2.AlbumsStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            // Difficulty, Rating, the dates, SongId and Duration compare as numbers, so 9 sorts
            // before 10. Tempos compares its joined text instead, so if that text holds digits,
            // "100" sorts before "99".
            case ComboBoxIndex.Difficulty:
                return song1.Difficulty.CompareTo(song2.Difficulty) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Keys:
                return song1.KeysStr.CompareTo(song2.KeysStr) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Composers:
                return string.Compare(song1.ComposersStr, song2.ComposersStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.SourceTypes:
                return string.Compare(song1.SourceTypesStr, song2.SourceTypesStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.CustomGroups:
                return string.Compare(song1.CustomGroupsStr, song2.CustomGroupsStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Signatures:
                return string.Compare(song1.SignaturesStr, song2.SignaturesStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Years:
                return string.Compare(song1.YearsStr, song2.YearsStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Custom:
                return string.Compare(song1.Custom, song2.Custom, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Custom2:
                return string.Compare(song1.Custom2, song2.Custom2, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Rating:
                return song1.Rating.CompareTo(song2.Rating) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Tempos:
                return string.Compare(song1.TemposStr, song2.TemposStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Filename:
                // File names are joined with the current separator before comparing, so changing
                // the separator can change the order of songs that have several files.
                return string.Compare(GetFileText(song1), GetFileText(song2), StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Collections:
                return string.Compare(song1.CollectionsStr, song2.CollectionsStr, StringComparison.Ordinal) * (_ascending ? 1 : -1);
            case ComboBoxIndex.DateCreated:
                return song1.DateCreated.CompareTo(song2.DateCreated) * (_ascending ? 1 : -1);
            case ComboBoxIndex.LastModified:
                return song1.LastModified.CompareTo(song2.LastModified) * (_ascending ? 1 : -1);
            case ComboBoxIndex.MidiCommands:
                // Formats every MIDI command of both songs on each comparison, which makes this
                // key costlier than the others on large lists.
                return MidiCommandsTxt(song1).CompareTo(MidiCommandsTxt(song2)) * (_ascending ? 1 : -1);
            case ComboBoxIndex.SongId:
                return song1.SongId.CompareTo(song2.SongId) * (_ascending ? 1 : -1);
            case ComboBoxIndex.Duration:
                return song1.Duration.CompareTo(song2.Duration) * (_ascending ? 1 : -1);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Joins the formatted text of each MIDI command of the song with the current separator. A song
    /// with no commands gives an empty string. The separator goes in only when text is already
    /// present, so a first command that formats to an empty string adds no separator after it.
    /// </summary>
    string MidiCommandsTxt(Song song)
    {
        StringBuilder sb = new(128);
        foreach (var mc in song.MidiCommands)
        {
            if (sb.Length > 0)
            {
                sb.Append(_listSeparator);
            }
            sb.Append(_midiFormatter.FormatTypeAndValue(mc));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns the input list itself for ascending title order and a new list otherwise, so the
    /// library's or group's own list is never reordered here. A caller must not change the result
    /// when it is the input.
    /// </summary>
    List<Song>? GetSortedSongList(List<Song> inputSongList)
    {
        // The input is taken to be in title order already. Title has no case in CompareSongs, so a
        // descending title sort reverses a copy of the input.
        if (_sortByIndex == ComboBoxIndex.Title && _ascending)
        {
            return inputSongList; // No need to sort
        }
        // Convert to List and sort
        List<Song> sortedList = new(inputSongList);
        if (_sortByIndex == ComboBoxIndex.Title)
        {
            sortedList.Reverse();
            return sortedList;
        }
        // List.Sort is not stable, so songs whose keys compare equal may swap places between runs.
        sortedList.Sort(CompareSongs);
        return sortedList;
    }

    /// <summary>
    /// Regenerates the list only while cbDefaultText is checked; otherwise it does nothing.
    /// </summary>
    private void CbSortBySplitDetailsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (cbDefaultText.IsChecked == true)
        {
            DisplayOutput();
        }
    }

    /// <summary>
    /// Rebuilds the whole output text. It picks the source list from cbGroups (0 the library, 1 a
    /// setlist, any other index a collection, both indexed by cbLists) and orders it. It then loads
    /// database values for the songs when MIDI commands are shown and writes one SongInfoTxt line
    /// per song into fSongListOutput.
    /// </summary>
    private void DisplayOutput()
    {
        // Returns early while controls are being set in code, so partial state never reaches the
        // output.
        if (_internalChange)
        {
            return;
        }

        // Any exception in these steps is caught below and reported in a dialog that is not
        // awaited. Because the output text is assigned last, the previous list stays visible on
        // failure.
        try
        {
            // 1) Initialize songList
            List<Song>? songList = null;
            SongGroup? setlist = null;

            if (cbGroups.SelectedIndex == 0)
            {
                songList = _ldm.Songs;
            }
            else if (cbGroups.SelectedIndex == 1)
            {
                setlist = _ldm.Setlists[cbLists.SelectedIndex];
                songList = setlist.Songs;
            }
            else
            {
                setlist = _ldm.Collections[cbLists.SelectedIndex];
                songList = setlist.Songs;
            }

            // The group's own ordering is used when cbSortBy is at index 16, or when a setlist or
            // collection is shown and the last cbSortBy entry, the appended group entry, is
            // selected. cbPlaylistType then chooses the order: 0 keeps the group's stored song
            // order, and 1 to 3 sort through the group and read its SortedList.
            if (setlist != null && (cbSortBy.SelectedIndex == 16 || cbGroups.SelectedIndex > 0 && cbSortBy.SelectedIndex == cbSortBy.Items.Count - 1))
            {
                // Set Sorted List based on combobox
                if (cbPlaylistType.SelectedIndex == 0)
                {
                    // Keep the group's own order
                }
                else if (cbPlaylistType.SelectedIndex == 1)
                {
                    setlist.SortAlpha(MobileSheetsCommonApp.Instance.TitleFormatter);
                    songList = setlist.SortedList;
                }
                else if (cbPlaylistType.SelectedIndex == 2)
                {
                    setlist.SortDateCreated(MobileSheetsCommonApp.Instance.TitleFormatter);
                    songList = setlist.SortedList;
                }
                else if (cbPlaylistType.SelectedIndex == 3)
                {
                    setlist.SortLastModified(MobileSheetsCommonApp.Instance.TitleFormatter);
                    songList = setlist.SortedList;
                }
            }
            else if (setlist != null && cbSortBy.SelectedIndex == 0)
            {
                // Title order for a group uses the group's own alphabetic sort, with the direction
                // taken from cbDescending. The group's stored Ascending is put back afterwards, so
                // building this list does not change it.
                var ascending = setlist.Ascending;
                setlist.Ascending = cbDescending.IsChecked != true;
                setlist.SortAlpha(MobileSheetsCommonApp.Instance.TitleFormatter);
                setlist.Ascending = ascending;
                songList = setlist.SortedList;
            }
            else
            {
                // Every other case, including the whole library, sorts through CompareSongs.
                songList = GetSortedSongList(songList);
            }

            // 3) Initialize songs if in songList
            if (cbMidiCommands.IsChecked == true)
            {
                // Songs are loaded only when MIDI commands are shown. One transaction is opened
                // lazily for the first song not yet loaded, so none is opened when every song is
                // ready. This step uses the app-wide data manager rather than _ldm.
                bool inTransaction = false;
                LibraryDataManager ldm = MobileSheetsCommonApp.Instance.Ldm;
                foreach (var song in songList!)
                {
                    if (!song.TableValuesInitialized)
                    {
                        if (!inTransaction)
                        {
                            inTransaction = true;
                            ldm.BeginTransaction();
                        }
                        ldm.InitializeSong(song, true);
                    }
                }
                if (inTransaction)
                {
                    // Closes the transaction, passing true, only when one was begun.
                    ldm.EndTransaction(true);
                }
            }

            // 4) Title/Artist/etc
            StringBuilder summary = new(songList!.Count * 10);
            // Display Titles
            foreach (var song in songList)
            {
                // AppendLine adds the platform newline after every song, including the last one.
                summary.AppendLine(SongInfoTxt(song));
            }

            fSongListOutput.Text = summary.ToString();
        }
        catch (Exception)
        {
            // Show error
            var msgBoxTask = CommonUtils.ShowDialog(this, StringLoader.Get(0x8014A), StringLoader.Get(0x800FA));
        }
    }

    /// <summary>
    /// When a setlist or collection is picked, this copies the group's stored SortBy into
    /// cbPlaylistType and regenerates the list. Visibility is set from the playlist type index as
    /// it stood before that update.
    /// </summary>
    private void CbLists_OnSelectionChanged(object? sender, Avalonia.Controls.SelectionChangedEventArgs e)
    {
        if (_internalChange)
        {
            return;
        }
        cbPlaylistType.IsVisible = cbPlaylistType.SelectedIndex >= 0;

        if (cbLists.SelectedIndex >= 0)
        {
            // cbGroups index 1 reads from setlists, and any other index reads from collections,
            // the same split DisplayOutput uses.
            if (cbGroups.SelectedIndex == 1)
            {
                // Update the order combobox based on the setlist's sort by
                cbPlaylistType.SelectedIndex =
                    _ldm.Setlists[cbLists.SelectedIndex]
                        .SortBy; // Sets the default sort by based on setlist pref in ldm
            }
            else
            {
                cbPlaylistType.SelectedIndex =
                    _ldm.Collections[cbLists.SelectedIndex]
                        .SortBy; // Sets the default sort by based on collection pref in ldm
            }

            DisplayOutput();
        }
    }

    /// <summary>
    /// Switches the source between the library, setlists and collections. For a group it replaces
    /// the appended cbSortBy entry with a group-specific one, selects it, and fills cbLists with
    /// the group names. For the library it removes that entry. The list is rebuilt only when the
    /// library is chosen or a list is selected.
    /// </summary>
    private void CbGroups_OnSelectionChanged(object? sender, Avalonia.Controls.SelectionChangedEventArgs e)
    {
        if (_internalChange)
        {
            return;
        }
        // Theme resource for the appended sort entry, looked up for the main window's current
        // theme variant. When the resource is missing the out value is null, and the cast below
        // then gives a null theme.
        Avalonia.Application.Current!.TryGetResource("bgGroupBox", MobileSheetsCommonApp.Instance.MainWindow.ActualThemeVariant, out var bgGroupBox);

        fSongListOutput.Clear();
        // The list picker and the group options are usable only for setlists (1) and collections
        // (2 and up).
        cbLists.IsEnabled = cbGroups.SelectedIndex >= 1;
        customOptions.IsVisible = cbGroups.SelectedIndex >= 1;

        if (cbGroups.SelectedIndex == 1)
        {
            // A count above _customGroupsIndex means a group entry from an earlier switch is still
            // there. It is removed first, so at most one group entry is present.
            if (cbSortBy.Items.Count > _customGroupsIndex)
            {
                cbSortBy.Items.RemoveAt(cbSortBy.Items.Count - 1);
            }

            cbSortBy.Items.Add(new TextBlock { Text = StringLoader.Get(0x7713), Theme = bgGroupBox as Avalonia.Styling.ControlTheme, FontSize = 14 });
            // Raised so that selecting the new entry in code neither saves it as the default sort
            // nor rebuilds the list. _sortByIndex keeps its previous value.
            _internalChange = true;
            cbSortBy.SelectedIndex = _customGroupsIndex;
            _internalChange = false;

            List<string> names = new();
            foreach (var item in _ldm.Setlists)
            {
                names.Add(item.Name);
            }

            // Names follow the order of _ldm.Setlists, so the picked index indexes that list
            // directly in DisplayOutput.
            cbLists.ItemsSource = CommonUtils.GetTextBlockList(names);
            if (cbLists.Items.Count > 0)
            {
                // Selects the first setlist when there is one. With none, cbLists stays unselected
                // and the list is not rebuilt below.
                cbLists.SelectedIndex = 0;
            }
        }
        else if (cbGroups.SelectedIndex > 1)
        {
            if (cbSortBy.Items.Count > _customGroupsIndex)
            {
                cbSortBy.Items.RemoveAt(cbSortBy.Items.Count - 1);
            }

            // Same steps as for setlists, with a different label and the collection list.
            cbSortBy.Items.Add(new TextBlock { Text = StringLoader.Get(0x7763), Theme = bgGroupBox as Avalonia.Styling.ControlTheme, FontSize = 14 });
            _internalChange = true;
            cbSortBy.SelectedIndex = _customGroupsIndex;
            _internalChange = false;

            List<string> names = new();
            foreach (var item in _ldm.Collections)
            {
                names.Add(item.Name);
            }
            cbLists.ItemsSource = CommonUtils.GetTextBlockList(names);
            if (cbLists.Items.Count > 0)
            {
                cbLists.SelectedIndex = 0;
            }
        }
        else // All Songs
        {
            if (cbSortBy.SelectedIndex > _customGroupsIndex)
            {
                _internalChange = true;
                cbSortBy.SelectedIndex = 0;
                _internalChange = false;
            }

            // Removes the group entry so the library view offers only the built-in sort fields.
            if (cbSortBy.Items.Count > _customGroupsIndex)
            {
                cbSortBy.Items.RemoveAt(cbSortBy.Items.Count - 1);
            }
            // Clearing the source empties the list picker.
            cbLists.ItemsSource = null;
        }

        // The playlist type choice is shown only for a group with a selected list.
        if (cbPlaylistType is not null)
            cbPlaylistType.IsVisible = cbGroups.SelectedIndex >= 1 && cbLists.SelectedIndex >= 0;

        if (cbGroups.SelectedIndex == 0 || cbLists.SelectedIndex >= 0)
        {
            DisplayOutput();
        }
    }

    /// <summary>
    /// Renders one song as one line. In template mode the fTitleInput text is split on both bracket
    /// characters, and each piece, trimmed, is looked up in _comboBoxIndex. A match inserts that
    /// field, and anything else is copied as typed. Otherwise each checked field is appended in a
    /// fixed order. An empty result falls back to the title, and any exception replaces the line
    /// with an error text.
    /// </summary>
    string SongInfoTxt(Song song)
    {
        // Returns an empty line while controls are being set in code.
        if (_internalChange)
        {
            return "";
        }

        StringBuilder sb = new(100);
        try
        {
            // Use the format text instead of the checkboxes when enabled
            if (cbDefaultText.IsChecked == true)
            {
                // Splitting does not tell text inside brackets from text outside, so any whole
                // piece that trims to a label is replaced. Example: "[Title]|Title" splits into
                // "Title" and "|Title", and only the first matches. "[Title] Title" splits into
                // "Title" and " Title", which trims to a match and prints the title twice.
                string custom = fTitleInput.Text;
                // Split on brackets []
                string[] items = custom.Split(new[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var item in items)
                {
                    if (_comboBoxIndex.TryGetValue(item.Trim(), out ComboBoxIndex itemName))
                    {
                        switch (itemName)
                        {
                            case ComboBoxIndex.Title:
                                sb.Append(song.Title);
                                break;
                            case ComboBoxIndex.Artists:
                                sb.Append(song.ArtistsStr);
                                break;
                            case ComboBoxIndex.Genres:
                                sb.Append(song.GenresStr);
                                break;
                            case ComboBoxIndex.Albums:
                                sb.Append(song.AlbumsStr);
                                break;
                            case ComboBoxIndex.Difficulty:
                                // Difficulty is stored from 0 and printed from 1, the same as in
                                // checkbox mode below.
                                sb.Append(song.Difficulty + 1);
                                break;
                            case ComboBoxIndex.Keys:
                                sb.Append(song.KeysStr);
                                break;
                            case ComboBoxIndex.Composers:
                                sb.Append(song.ComposersStr);
                                break;
                            case ComboBoxIndex.SourceTypes:
                                sb.Append(song.SourceTypesStr);
                                break;
                            case ComboBoxIndex.CustomGroups:
                                sb.Append(song.CustomGroupsStr);
                                break;
                            case ComboBoxIndex.Signatures:
                                sb.Append(song.SignaturesStr);
                                break;
                            case ComboBoxIndex.Years:
                                sb.Append(song.YearsStr);
                                break;
                            case ComboBoxIndex.Custom:
                                sb.Append(song.Custom);
                                break;
                            case ComboBoxIndex.Custom2:
                                sb.Append(song.Custom2);
                                break;
                            case ComboBoxIndex.Rating:
                                sb.Append(song.Rating);
                                break;
                            case ComboBoxIndex.Tempos:
                                sb.Append(song.TemposStr);
                                break;
                            case ComboBoxIndex.Filename:
                                sb.Append(song.FileString);
                                break;
                            case ComboBoxIndex.Collections:
                                sb.Append(song.CollectionsStr);
                                break;
                            case ComboBoxIndex.DateCreated:
                                sb.Append(song.DateCreatedStr);
                                break;
                            case ComboBoxIndex.LastModified:
                                sb.Append(song.LastModifiedStr);
                                break;
                            case ComboBoxIndex.MidiCommands:
                                sb.Append(MidiCommandsTxt(song));
                                break;
                            case ComboBoxIndex.SongId:
                                sb.Append(song.SongId);
                                break;
                            case ComboBoxIndex.Duration:
                                sb.Append(song.DurationStr);
                                break;
                        }
                    }
                    else
                    {
                        // Unmatched pieces keep their spaces, because only the lookup key was
                        // trimmed. Brackets around an unknown word are lost, so "[Foo]" prints
                        // Foo.
                        sb.Append(item);
                    }
                }
            }
            else
            {
                // Checkbox mode puts the separator before a field whenever text is already
                // present, even when that field is empty. Example: with separator " - ", title A
                // and artists B give "A - B", while an empty artist list gives "A - ".
                if (cbTitle.IsChecked == true)
                {
                    sb.Append(song.Title);
                }

                if (cbArtist.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.ArtistsStr);
                }

                if (cbGenres.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.GenresStr);
                }

                if (cbAlbum.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.AlbumsStr);
                }

                if (cbDifficulty.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.Difficulty + 1);
                }

                if (cbKey.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.KeysStr);
                }

                if (cbComposer.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.ComposersStr);
                }

                if (cbSourceTypes.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.SourceTypesStr);
                }

                if (cbCustomGroups.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.CustomGroupsStr);
                }

                if (cbSignatures.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.SignaturesStr);
                }

                if (cbYear.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.YearsStr);
                }

                // The two custom fields are skipped when empty, so they add no separator.
                if (cbCustom.IsChecked == true && song.Custom.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.Custom);
                }

                if (cbCustom2.IsChecked == true && song.Custom2.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.Custom2);
                }

                if (cbRating.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.Rating);
                }

                if (cbTempos.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.TemposStr);
                }

                if (cbFilename.IsChecked == true)
                {
                    // The sample song shows FileString, while library songs show their file names
                    // joined by GetFileText. An empty result is skipped and adds no separator.
                    var files = song == _mockSong ? song.FileString : GetFileText(song);
                    if (files.Length > 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(_listSeparator);
                        }
                        sb.Append(files);                        
                    }
                }

                if (cbCollections.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.CollectionsStr);
                }

                if (cbDateCreated.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.DateCreatedStr);
                }

                if (cbLastModified.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.LastModifiedStr);
                }

                if (cbMidiCommands.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(MidiCommandsTxt(song));
                }

                if (cbSongID.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.SongId);
                }

                if (cbDuration.IsChecked == true)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(_listSeparator);
                    }

                    sb.Append(song.DurationStr);
                }
            }

            // An empty result, from every box unchecked or a template that produced nothing, shows
            // the title instead.
            if (sb.Length == 0)
            {
                sb.Append(song.Title);
            }
        }
        catch (Exception)
        {
            // Drops any partial text so the line holds only the error string.
            sb.Clear();
            sb.Append(StringLoader.Get(0x800F8));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Joins the Name of each file with the current separator; a song with no files gives an empty
    /// string. Example: files A and B with separator ", " give "A, B".
    /// </summary>
    string GetFileText(Song song)
    {
        StringBuilder sb = new(song.Files.Count * 50);
        bool first = true;
        foreach (var file in song.Files)
        {
            if (!first)
            {
                sb.Append(_listSeparator);
            }
            else
            {
                first = false;
            }
            sb.Append(file.Name);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Refreshes the format preview by rendering the sample song. It does nothing while tbSongInfo
    /// is null.
    /// </summary>
    void InitializeData()
    {
        if (tbSongInfo is not null)
            tbSongInfo.Text = SongInfoTxt(_mockSong);
    }
    
    /// <summary>
    /// Every field checkbox handler follows the same three steps: store the new state as the
    /// default, refresh the preview, rebuild the list. An indeterminate state is stored as false.
    /// </summary>
    private void CbCustom_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbCustom", cbCustom.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbCustom2_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbCustom2", cbCustom2.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbArtist_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbArtist", cbArtist.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbGenres_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbGenres", cbGenres.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbAlbum_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbAlbum", cbAlbum.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbDifficulty_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbDifficulty", cbDifficulty.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbSourceTypes_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbSourceTypes", cbSourceTypes.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbCustomGroups_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbCustomGroups", cbCustomGroups.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbTitle_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbTitle", cbTitle.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    /// <summary>
    /// Switches between template mode and checkbox mode. The field checkboxes are enabled only when
    /// this box is explicitly unchecked, so an indeterminate state also disables them, even though
    /// it is stored as false.
    /// </summary>
    private void CbDefaultText_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbDefaultText", cbDefaultText.IsChecked ?? false);
        bool enabled = cbDefaultText.IsChecked == false;
        // Disable checkbox controls
        cbTitle.IsEnabled = enabled;
        cbArtist.IsEnabled = enabled;
        cbGenres.IsEnabled = enabled;
        cbAlbum.IsEnabled = enabled;
        cbDifficulty.IsEnabled = enabled;
        cbKey.IsEnabled = enabled;
        cbComposer.IsEnabled = enabled;
        cbSourceTypes.IsEnabled = enabled;
        cbCustomGroups.IsEnabled = enabled;
        cbSignatures.IsEnabled = enabled;
        cbYear.IsEnabled = enabled;
        cbCustom.IsEnabled = enabled;
        cbCustom2.IsEnabled = enabled;
        cbRating.IsEnabled = enabled;
        cbTempos.IsEnabled = enabled;
        cbFilename.IsEnabled = enabled;
        cbCollections.IsEnabled = enabled;
        cbDateCreated.IsEnabled = enabled;
        cbLastModified.IsEnabled = enabled;
        cbMidiCommands.IsEnabled = enabled;
        cbSongID.IsEnabled = enabled;
        cbDuration.IsEnabled = enabled;
        
        InitializeData();
        DisplayOutput();
    }


    private void CbYear_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbYear", cbYear.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbComposer_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbComposer", cbComposer.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbKey_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbKey", cbKey.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbSignatures_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbSignatures", cbSignatures.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbRating_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbRating", cbRating.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbTempos_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbTempos", cbTempos.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    /// <summary>
    /// Rebuilds the list without saving the index or updating _sortByIndex, so the order comes from
    /// whatever _sortByIndex already holds.
    /// </summary>
    private void CbSortBy_OnSelectionChanged(object? sender, Avalonia.Controls.SelectionChangedEventArgs e)
    {
        DisplayOutput();
    }

    private void CbDescending_OnCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Saved before the field changes. An indeterminate state is stored as false and treated as
        // ascending.
        SaveDefaultSettings("cbDescending", cbDescending.IsChecked ?? false);
        // The field is true when Descending is not checked. CompareSongs multiplies by 1 in that
        // case, so the flag's meaning must not change here alone.
        _ascending = cbDescending.IsChecked != true;
        DisplayOutput();
    }

    private void CbFilename_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbFilename", cbFilename.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbCollections_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbCollections", cbCollections.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbDateCreated_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbDateCreated", cbDateCreated.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbLastModified_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbLastModified", cbLastModified.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbMidiCommands_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbMidiCommands", cbMidiCommands.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbSongID_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbSongID", cbSongID.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    private void CbDuration_OnIsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        SaveDefaultSettings("cbDuration", cbDuration.IsChecked ?? false);
        InitializeData();
        DisplayOutput();
    }

    /// <summary>
    /// Closing the window raises Closing, which runs OnClosed.
    /// </summary>
    private void BtnCloseOnClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Shows a message dialog with a loaded string and waits for it to close.
    /// </summary>
    private async void BtnGenerateSongListOnClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        await CommonUtils.ShowDialog(this, MobileSheetsPro.StringLoader.Get(0x8D6E));
    }

    /// <summary>
    /// Copies the whole output to the clipboard by selecting everything, copying, and then clearing
    /// the selection again.
    /// </summary>
    private void BtnCopyListOnClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        fSongListOutput.SelectAll();
        fSongListOutput.Copy();
        fSongListOutput.ClearSelection();
    }

    /// <summary>
    /// The only place that updates _sortByIndex: it saves the picked index as the default and casts
    /// it to ComboBoxIndex. An index with no named value, such as the appended group entry picked
    /// by hand, falls to the default case of CompareSongs, which returns 0. DisplayOutput sends
    /// that group entry to the group's own ordering.
    /// </summary>
    private void CbSortOrder_OnSelectionChanged(object? sender, Avalonia.Controls.SelectionChangedEventArgs e)
    {
        if (_internalChange)
        {
            return;
        }

        // SelectedIndex is -1 when nothing is selected, and that case is skipped.
        if (cbSortBy.SelectedIndex >= 0)
        {
            SaveDefaultSettings("cbSortBy", cbSortBy.SelectedIndex);
            _sortByIndex = (ComboBoxIndex)cbSortBy.SelectedIndex;
            DisplayOutput();
        }
    }

    /// <summary>
    /// Saves the separator and refreshes the preview only. The list keeps the old separator until
    /// something else rebuilds it, such as Enter in fTitleInput.
    /// </summary>
    private void FSeparatorInput_OnTextChanged(object? sender, Avalonia.Controls.TextChangedEventArgs e)
    {
        SaveDefaultSettings("fSeparatorInput", fSeparatorInput.Text!);
        _listSeparator = fSeparatorInput.Text!;
        InitializeData();
    }

    /// <summary>
    /// Saves the template and refreshes the preview on every text change. The list itself is
    /// rebuilt only on Enter.
    /// </summary>
    private void FTitleInput_OnTextChanged(object? sender, Avalonia.Controls.TextChangedEventArgs e)
    {
        SaveDefaultSettings("fTitleInput",fTitleInput.Text!);
        InitializeData();
    }

    /// <summary>
    /// Handles key up in fTitleInput. Enter refreshes both the preview and the list, and other keys
    /// are ignored.
    /// </summary>
    private void FDataGridKeyUpHandler(object? sender, KeyEventArgs keyEventArgs)
    {
        // Enter key
        if (keyEventArgs.Key == Avalonia.Input.Key.Enter)
        {
            InitializeData();
            DisplayOutput();
        }
    }
}
