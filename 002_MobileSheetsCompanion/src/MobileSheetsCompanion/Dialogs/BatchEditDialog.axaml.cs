/*
 * Lets the user edit shared metadata for several songs at once and writes the result back through
 * the library data manager. When the dialog loads, GetValues reads every song, fills the group
 * inputs with the union of their groups and fills the scalar fields from the first song. Any field
 * whose value differs between songs gets a red label. Editing a field ticks its checkbox and
 * restores the theme colour. On OK, WriteToDb snapshots the ticked fields, updates each song on a
 * background task, then pushes the queued commands through the connection handler and closes with
 * true only if every update succeeded.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Reactive;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Key = Avalonia.Input.Key;
using Colors = Avalonia.Media.Colors;

namespace MobileSheetsCompanion.Dialogs;

public partial class BatchEditDialog : Window
{
    /// <summary>
    /// Set to true only by OnCollectionsChanged; nothing else in this class assigns it.
    /// </summary>
    public bool CollectionsChanged { get; private set; } = false;
    /// <summary>
    /// Set by edits to the keyword, custom, difficulty, tempo, rating and duration fields; group
    /// edits routed through UpdateChangedIndicator do not set it.
    /// </summary>
    public bool SomethingChanged { get; private set; } = false;

    // Cached keyword collection
    private List<String> _keywordVals = new List<string>();

    // Cached custom texts
    private string _cachedCustomText = null!;
    /// <summary>
    /// Both custom texts hold the first song's values; later songs are only compared against them,
    /// never merged in.
    /// </summary>
    private string _cachedCustom2Text = null!;

    // Cached difficulty, tempos, rating and duration
    private int _cachedDifficulty = 0;
    /// <summary>
    /// Starts as the first song's tempos; GetValues may append one differing tempo, and WriteToDb
    /// replaces the contents with the parsed text when the tempo box is ticked.
    /// </summary>
    private List<int> _cachedTempos = new List<int>();
    /// <summary>
    /// Duration in seconds; the picker and the text editor overwrite it, and WriteToDb writes it to
    /// every song when the duration box is ticked.
    /// </summary>
    private int _cachedDuration = 0;
    /// <summary>
    /// First song's rating, replaced by the control's value once the user picks a rating; WriteToDb
    /// writes this field, not the control.
    /// </summary>
    private int _cachedRating = 0;

    // Track which fields are changed
    private bool _ratingChanged = false;
    /// <summary>
    /// Each flag being true means the selected songs disagree on that field and its label is red;
    /// the first user edit of the field clears the flag and restores the theme colour, so the red
    /// is shown at most once.
    /// </summary>
    private bool _genresChanged = false;
    private bool _artistsChanged = false;
    private bool _albumsChanged = false;
    private bool _customGroupsChanged = false;
    private bool _composersChanged = false;
    private bool _keysChanged = false;
    private bool _signaturesChanged = false;
    private bool _sourceTypesChanged = false;
    private bool _setlistsChanged = false;
    private bool _collectionsChanged = false;
    private bool _yearsChanged = false;
    private bool _keywordsChanged = false;
    private bool _customChanged = false;
    private bool _custom2Changed = false;
    private bool _diffChanged = false;
    private bool _tempoChanged = false;
    private bool _durationChanged = false;

    /// <summary>
    /// Shared application object; its Ldm is used for reading songs, transactions, updates and
    /// setlist lookups.
    /// </summary>
    private MobileSheetsCommonApp _mscApp = MobileSheetsCommonApp.Instance;
    /// <summary>
    /// Starts empty so that a dialog built without songs closes itself in Window_Loaded.
    /// </summary>
    private List<Song> _songs = new List<Song>();
    /// <summary>
    /// Holds the accumulated group lists (Artists, Albums, and so on) that SetupList fills and
    /// WriteToDb applies to every song whose group box is ticked.
    /// </summary>
    private GroupListManager _groupListManager = null!;

    /// <summary>
    /// Its Connector sends the queued commands after a save and after a group is added.
    /// </summary>
    private ConnectionHandler _connectionHandler = null!;

    /// <summary>
    /// Key filter for the tempo box, created at the end of GetValues.
    /// </summary>
    private FilteredTextBox? _filteredTextBox;
    /// <summary>
    /// Key filter for the inline duration editor.
    /// </summary>
    private FilteredTextBox? _editDurationTextBox;

    /// <summary>
    /// Leaves the window without InitializeComponent and with an empty song list.
    /// </summary>
    public BatchEditDialog()
    {
    }

    /// <summary>Edits the songs given; changed groups are sent to the tablet through the handler.</summary>
    public BatchEditDialog(ConnectionHandler handler, List<Song> songs)
    {
        // Controls must exist before the constructor returns because Init and GetValues use them
        // in Window_Loaded.
        InitializeComponent();
        _connectionHandler = handler;
        _songs = songs;
        // The manager gets no-op callbacks, so group events raised through it trigger nothing in
        // this dialog.
        _groupListManager = new GroupListManager(_ => { }, () => { }, () => { }, this);
    }

    /// <summary>From a group's song list, sized for the screen width given.</summary>
    public BatchEditDialog(double screenWidth, List<Song> songs)
        : this(MobileSheetsCommonApp.Instance.MainWindow?.mainWindow?.ConnectionHandler!, songs)
    {
        // A non-positive width leaves the width unchanged; for example, a screen width of 1000 and
        // a window width of 1200 give min(1200, 900) = 900.
        if (screenWidth > 0)
            Width = Math.Min(Width, screenWidth * 0.9);
    }

    /// <summary>
    /// Dialog loaded. Closes when there is nothing to edit, otherwise sets up the fields.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Loaded(object? sender, RoutedEventArgs e)
    {
        // With nothing to edit, the dialog closes with false before any field is initialised.
        if (_songs.Count == 0)
        {
            Close(false);
            return;
        }

        // Init must run after load so that the input boxes, values and handlers are in place
        // before the user can interact.
        Init();

        // Focusing OK means pressing Enter right away confirms without editing.
        OkBtn.Focus();
    }

    /// <summary>
    /// OK button clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void OkBtn_Click(object? sender, RoutedEventArgs e)
    {
        // The dialog closes only inside WriteToDb, and only when every song update succeeds.
        await WriteToDb();
    }

    /// <summary>
    /// Respond to Escape.
    /// </summary>
    /// <param name="sender">
    /// Control that sent the event.
    /// </param>
    /// <param name="e">
    /// KeyEventArgs.
    /// </param>
    private void DlgBox_KeyDownHandler(object? sender, KeyEventArgs e)
    {
        // Escape cancels without saving, the same as the cancel button.
        if (e.Key == Key.Escape)
        {
            Close(false);
        }
    }

    /// <summary>
    /// Sets up the dialog once it has loaded.
    /// </summary>
    private void Init()
    {
        // The inline duration editor's OK button commits the typed text the same way the Enter key
        // and the delayed focus-loss path do.
        ButtonOk.Click += GeneralDurationTextChanged;
        ButtonClose.Click += ButtonClose_Click;

        // An empty configured custom group name falls back to the localised default label.
        if (LibraryConfig.CustomGroupName.Length > 0)
        {
            ToggleCustomGroups.Content = LibraryConfig.CustomGroupName + ":";
        }
        else
        {
            ToggleCustomGroups.Content = StringLoader.Get("STR_CUSTOM_GROUP") + ":";
        }

        // Each group panel is wrapped in a MultiInputBox owned by the manager; these must exist
        // before GetValues and SetupGroupViews use them.
        _groupListManager.InputBoxArtists = new MultiInputBox(GrpArtists, this);
        _groupListManager.InputBoxComposers = new MultiInputBox(GrpComposers, this);
        _groupListManager.InputBoxAlbums = new MultiInputBox(GrpAlbums, this);
        _groupListManager.InputBoxGenres = new MultiInputBox(GrpGenres, this);
        _groupListManager.InputBoxSourceTypes = new MultiInputBox(GrpSourceTypes, this);
        _groupListManager.InputBoxKeys = new MultiInputBox(GrpKeys, this);
        _groupListManager.InputBoxSignatures = new MultiInputBox(GrpSignatures, this);
        _groupListManager.InputBoxCustomGroups = new MultiInputBox(GrpCustomGroups, this);
        _groupListManager.InputBoxSetlists = new MultiInputBox(GrpSetlists, this);
        _groupListManager.InputBoxCollections = new MultiInputBox(GrpCollections, this);
        _groupListManager.InputBoxYears = new MultiInputBox(GrpYears, this);

        // Values are loaded before the change handlers below are attached, so filling the boxes
        // programmatically does not tick any checkbox or clear a red label.
        GetValues();

        // Group views are built from the lists that GetValues has just filled.
        _groupListManager.SetupGroupViews();

        // Hides the panels of fields that FieldConfig turns off.
        RefreshFieldVisibilities();

        // Index mapping used by UpdateChangedIndicator: 0 setlists, 1 collections, 2 artists, 3
        // albums, 4 genres, 5 keys, 6 source types, 7 custom groups, 8 composers, 9 signatures, 10
        // years; all three handler sets below use the same numbers.
        _groupListManager.InputBoxArtists.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(2));
        _groupListManager.InputBoxSourceTypes.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(6));
        _groupListManager.InputBoxKeys.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(5));
        _groupListManager.InputBoxAlbums.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(3));
        _groupListManager.InputBoxGenres.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(4));
        _groupListManager.InputBoxComposers.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(8));
        _groupListManager.InputBoxSignatures.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(9));
        _groupListManager.InputBoxSetlists.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(0));
        _groupListManager.InputBoxCustomGroups.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(7));
        _groupListManager.InputBoxYears.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(10));
        _groupListManager.InputBoxCollections.InputBox.AddTextChangedHandler((_, __) => UpdateChangedIndicator(1));

        // Selecting an item marks the group as edited, just as typing does.
        _groupListManager.InputBoxArtists.OnSelectionChanged = () => UpdateChangedIndicator(2);
        _groupListManager.InputBoxSourceTypes.OnSelectionChanged = () => UpdateChangedIndicator(6);
        _groupListManager.InputBoxKeys.OnSelectionChanged = () => UpdateChangedIndicator(5);
        _groupListManager.InputBoxAlbums.OnSelectionChanged = () => UpdateChangedIndicator(3);
        _groupListManager.InputBoxGenres.OnSelectionChanged = () => UpdateChangedIndicator(4);
        _groupListManager.InputBoxComposers.OnSelectionChanged = () => UpdateChangedIndicator(8);
        _groupListManager.InputBoxSignatures.OnSelectionChanged = () => UpdateChangedIndicator(9);
        _groupListManager.InputBoxSetlists.OnSelectionChanged = () => UpdateChangedIndicator(0);
        _groupListManager.InputBoxCustomGroups.OnSelectionChanged = () => UpdateChangedIndicator(7);
        _groupListManager.InputBoxYears.OnSelectionChanged = () => UpdateChangedIndicator(10);
        _groupListManager.InputBoxCollections.OnSelectionChanged = () => UpdateChangedIndicator(1);

        // Removing an item marks the group as edited as well, so clearing all groups of a type can
        // still be written.
        _groupListManager.InputBoxArtists.InputBox.OnItemDeleted = () => UpdateChangedIndicator(2);
        _groupListManager.InputBoxSourceTypes.InputBox.OnItemDeleted = () => UpdateChangedIndicator(6);
        _groupListManager.InputBoxKeys.InputBox.OnItemDeleted = () => UpdateChangedIndicator(5);
        _groupListManager.InputBoxAlbums.InputBox.OnItemDeleted = () => UpdateChangedIndicator(3);
        _groupListManager.InputBoxGenres.InputBox.OnItemDeleted = () => UpdateChangedIndicator(4);
        _groupListManager.InputBoxComposers.InputBox.OnItemDeleted = () => UpdateChangedIndicator(8);
        _groupListManager.InputBoxSignatures.InputBox.OnItemDeleted = () => UpdateChangedIndicator(9);
        _groupListManager.InputBoxSetlists.InputBox.OnItemDeleted = () => UpdateChangedIndicator(0);
        _groupListManager.InputBoxCustomGroups.InputBox.OnItemDeleted = () => UpdateChangedIndicator(7);
        _groupListManager.InputBoxYears.InputBox.OnItemDeleted = () => UpdateChangedIndicator(10);
        _groupListManager.InputBoxCollections.InputBox.OnItemDeleted = () => UpdateChangedIndicator(1);
    }

    /// <summary>
    /// User made a change to a group.  Reset its indicator color and mark it for update
    /// </summary>
    /// <param name="x"></param>
    private void UpdateChangedIndicator(int x)
    {
        // Each branch restores the theme colour if the field was red, then ticks the checkbox so
        // WriteToDb applies the field; an index outside 0 to 10 does nothing.
        if (x == 3)
        {
            if (_albumsChanged)
            {
                ToggleAlbums.Foreground = GetBoolFlipColor();
                _albumsChanged = false;
            }

            ToggleAlbums.IsChecked = true;
        }
        else if (x == 2)
        {
            if (_artistsChanged)
            {
                ToggleArtistsSimple.Foreground = GetBoolFlipColor();
                _artistsChanged = false;
            }

            ToggleArtistsSimple.IsChecked = true;
        }
        else if (x == 8)
        {
            if (_composersChanged)
            {
                ToggleComposers.Foreground = GetBoolFlipColor();
                _composersChanged = false;
            }

            ToggleComposers.IsChecked = true;
        }
        else if (x == 7)
        {
            if (_customGroupsChanged)
            {
                ToggleCustomGroups.Foreground = GetBoolFlipColor();
                _customGroupsChanged = false;
            }

            ToggleCustomGroups.IsChecked = true;
        }
        else if (x == 4)
        {
            if (_genresChanged)
            {
                ToggleGenresSimple.Foreground = GetBoolFlipColor();
                _genresChanged = false;
            }

            ToggleGenresSimple.IsChecked = true;
        }
        else if (x == 5)
        {
            if (_keysChanged)
            {
                ToggleKeys.Foreground = GetBoolFlipColor();
                _keysChanged = false;
            }

            ToggleKeys.IsChecked = true;
        }
        else if (x == 9)
        {
            if (_signaturesChanged)
            {
                ToggleSignatures.Foreground = GetBoolFlipColor();
                _signaturesChanged = false;
            }

            ToggleSignatures.IsChecked = true;
        }
        else if (x == 6)
        {
            if (_sourceTypesChanged)
            {
                ToggleSourceTypes.Foreground = GetBoolFlipColor();
                _sourceTypesChanged = false;
            }

            ToggleSourceTypes.IsChecked = true;
        }
        else if (x == 10)
        {
            if (_yearsChanged)
            {
                ToggleYears.Foreground = GetBoolFlipColor();
                _yearsChanged = false;
            }

            ToggleYears.IsChecked = true;
        }
        else if (x == 1)
        {
            if (_collectionsChanged)
            {
                ToggleCollections.Foreground = GetBoolFlipColor();
                _collectionsChanged = false;
            }

            ToggleCollections.IsChecked = true;
        }
        else if (x == 0)
        {
            if (_setlistsChanged)
            {
                ToggleSetlists.Foreground = GetBoolFlipColor();
                _setlistsChanged = false;
            }

            ToggleSetlists.IsChecked = true;
        }
    }

    /// <summary>
    /// Reads the values of all selected songs into the fields and marks fields whose values differ between songs.
    /// </summary>
    private void GetValues()
    {
        // One set per group type, keyed by group Id, records which groups are already in the
        // manager's list so that a group shared by several songs is added only once.
        SparseBooleanArray iniArtists = new SparseBooleanArray();
        SparseBooleanArray iniComposers = new SparseBooleanArray();
        SparseBooleanArray iniAlbums = new SparseBooleanArray();
        SparseBooleanArray iniGenres = new SparseBooleanArray();
        SparseBooleanArray iniSourceTypes = new SparseBooleanArray();
        SparseBooleanArray iniKeys = new SparseBooleanArray();
        SparseBooleanArray iniSignatures = new SparseBooleanArray();
        SparseBooleanArray iniCustomGroups = new SparseBooleanArray();
        SparseBooleanArray iniSetlists = new SparseBooleanArray();
        SparseBooleanArray iniCollections = new SparseBooleanArray();
        SparseBooleanArray iniYears = new SparseBooleanArray();

        // The first song sets the baseline; every later song is compared against it.
        bool first = true;
        // Holds the first song's keywords for constant-time membership checks.
        Dictionary<string, bool> tmpDict = new Dictionary<string, bool>(); // fast string lookup

        // All songs are initialised and read inside one transaction, which is closed after the
        // loop.
        _mscApp.Ldm.BeginTransaction();

        foreach (Song song in _songs)
        {
            // Songs whose table values have not been loaded are initialised first, because their
            // group arrays are read below.
            if (!song.TableValuesInitialized)
            {
                _mscApp.Ldm.InitializeSong(song, true);
            }

            // Each call merges the song's groups into the union list and reports whether the
            // selection disagrees so far; because the result is ORed, a field stays marked once
            // any song differs.
            _artistsChanged |= SetupList(song.Artists, _groupListManager.Artists, iniArtists, first, _artistsChanged, ToggleArtistsSimple);
            _composersChanged |= SetupList(song.Composers, _groupListManager.Composers, iniComposers, first, _composersChanged, ToggleComposers);
            _albumsChanged |= SetupList(song.Albums, _groupListManager.Albums, iniAlbums, first, _albumsChanged, ToggleAlbums);
            _genresChanged |= SetupList(song.Genres, _groupListManager.Genres, iniGenres, first, _genresChanged, ToggleGenresSimple);
            _sourceTypesChanged |= SetupList(song.SourceTypes, _groupListManager.SourceTypes, iniSourceTypes, first, _sourceTypesChanged, ToggleSourceTypes);
            _keysChanged |= SetupList(song.Keys, _groupListManager.Keys, iniKeys, first, _keysChanged, ToggleKeys);
            _signaturesChanged |= SetupList(song.Signatures, _groupListManager.Signatures, iniSignatures, first, _signaturesChanged, ToggleSignatures);
            _customGroupsChanged |= SetupList(song.CustomGroups, _groupListManager.CustomGroups, iniCustomGroups, first, _customGroupsChanged, ToggleCustomGroups);
            // Setlists are not stored on the song, so they are looked up from the data manager.
            _setlistsChanged |= SetupList(_mscApp.Ldm.GetSetlistsForSong(song).ToArray(), _groupListManager.Setlists, iniSetlists, first, _setlistsChanged, ToggleSetlists);
            _collectionsChanged |= SetupList(song.Collections, _groupListManager.Collections, iniCollections, first, _collectionsChanged, ToggleCollections);
            _yearsChanged |= SetupList(song.Years, _groupListManager.Years, iniYears, first, _yearsChanged, ToggleYears);

            // Keywords are a comma-separated string; for example "rock,,live" splits into rock and
            // live because empty entries are dropped.
            string[] keywordsList = song.Keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // The first song only seeds the cached values; no label can turn red yet.
            if (first)
            {
                // The rating is compared later; a difference only marks the field and does not
                // change the value shown.
                _cachedRating = song.Rating;

                // Force keywords to display as unique
                foreach (string keyword in keywordsList)
                {
                    // Duplicate keywords on the first song are kept in the displayed list, while
                    // the dictionary holds each keyword once.
                    _keywordVals.Add(keyword);
                    tmpDict[keyword] = true;
                }

                _cachedCustomText = song.Custom;
                _cachedCustom2Text = song.Custom2;
                _cachedDifficulty = song.Difficulty;
                _cachedTempos.AddRange(song.Tempos);
                _cachedDuration = song.Duration;
                EditDuration.Text = song.GetDurationAsString();
            }
            else
            {
                // Later songs are compared to the first song's value; once a field is marked,
                // further songs are not checked for it.
                if (!_ratingChanged && _cachedRating != song.Rating)
                {
                    ToggleRating.Foreground = new SolidColorBrush(Colors.Red);
                    _ratingChanged = true;
                }

                // Track unique keywords incrementally
                foreach (string keyword in keywordsList)
                {
                    // The first keyword that the first song lacks marks the field and is appended
                    // to the list; after that, the flag stops further checks, and keywords missing
                    // from a later song do not mark the field.
                    if (!_keywordsChanged && !tmpDict.ContainsKey(keyword))
                    {
                        ToggleKeywords.Foreground = new SolidColorBrush(Colors.Red);
                        _keywordsChanged = true;
                        _keywordVals.Add(keyword); // track it as we go
                    }
                }

                // Uses string.Equals on the song value, so the comparison is ordinal and
                // case-sensitive.
                if (!_customChanged && !song.Custom.Equals(_cachedCustomText))
                {
                    ToggleCustom.Foreground = new SolidColorBrush(Colors.Red);
                    _customChanged = true;
                }

                if (!_custom2Changed && !song.Custom2.Equals(_cachedCustom2Text))
                {
                    ToggleCustom2.Foreground = new SolidColorBrush(Colors.Red);
                    _custom2Changed = true;
                }

                if (!_diffChanged && song.Difficulty != _cachedDifficulty)
                {
                    ToggleDiff.Foreground = new SolidColorBrush(Colors.Red);
                    _diffChanged = true;
                }

                // The same pattern as keywords: the first tempo that is not in the cache marks the
                // field and is appended, for example a first song at 120 and a second at 90 and
                // 100 display 120,90.
                for (int i = 0; i < song.Tempos.Count; i++)
                {
                    if (!_tempoChanged && !_cachedTempos.Contains(song.Tempos[i]))
                    {
                        ToggleTempo.Foreground = new SolidColorBrush(Colors.Red);
                        _tempoChanged = true;
                        _cachedTempos.Add(song.Tempos[i]);
                    }
                }

                // A difference only turns the label red; the duration shown stays the first song's
                // value.
                if (!_durationChanged && song.Duration != _cachedDuration)
                {
                    ToggleDuration.Foreground = new SolidColorBrush(Colors.Red);
                    _durationChanged = true;
                }
            }

            // Cleared after the first iteration so that every later song takes the comparison
            // branch.
            first = false;
        }

        // Closes the transaction that was opened before the loop.
        _mscApp.Ldm.EndTransaction(true);

        // Keywords
        StringBuilder kwSB = new StringBuilder();

        // Joins the keywords with commas and no spaces; for example, rock and live give
        // "rock,live".
        foreach (string keyword in _keywordVals)
        {
            if (kwSB.Length > 0)
            {
                kwSB.Append(",");
            }

            kwSB.Append(keyword);
        }

        TxtKeywords.Text = kwSB.ToString();

        // Custom text
        TxtCustomField.Text = _cachedCustomText;

        // Custom2 text
        TxtCustom2Field.Text = _cachedCustom2Text;

        // Difficulty
        if (_cachedDifficulty == 15)
            _cachedDifficulty = 14;

        // The combo index is the stored difficulty itself; a stored 15 is shown at index 14.
        CmbDifficulty.SelectedIndex = _cachedDifficulty;

        // Rating
        Rating.Progress = _cachedRating == 0 ? -1 : _cachedRating;

        // Tempos
        TxtTempoField.Text = CommonUtils.ToString(_cachedTempos, ",");

        // Duration
        EditDuration.Text = TimeUtils.GetDurationAsString(_cachedDuration);

        // Event handlers for textbox change events
        TxtKeywords.TextChanged += (_, __) =>
        {
            // Each text handler restores the label colour on the first edit, ticks the field for
            // saving and raises SomethingChanged.
            if (_keywordsChanged)
            {
                ToggleKeywords.Foreground = GetBoolFlipColor();
                _keywordsChanged = false;
            }

            ToggleKeywords.IsChecked = true;
            SomethingChanged = true;
        };

        TxtCustomField.TextChanged += (_, __) =>
        {
            if (_customChanged)
            {
                ToggleCustom.Foreground = GetBoolFlipColor();
                _customChanged = false;
            }

            ToggleCustom.IsChecked = true;
            SomethingChanged = true;
        };

        TxtCustom2Field.TextChanged += (_, __) =>
        {
            if (_custom2Changed)
            {
                ToggleCustom2.Foreground = GetBoolFlipColor();
                _custom2Changed = false;
            }

            ToggleCustom2.IsChecked = true;
            SomethingChanged = true;
        };
        CmbDifficulty.SelectionChanged += (_, __) =>
        {
            if (_diffChanged)
            {
                ToggleDiff.Foreground = GetBoolFlipColor();
                _diffChanged = false;
            }

            ToggleDiff.IsChecked = true;
            SomethingChanged = true;
        };
        TxtTempoField.TextChanged += (_, __) =>
        {
            if (_tempoChanged)
            {
                ToggleTempo.Foreground = GetBoolFlipColor();
                _tempoChanged = false;
            }

            ToggleTempo.IsChecked = true;
            SomethingChanged = true;
        };
        // Rating edits are observed through the Progress property because the rating control has
        // no text event; it is subscribed only after Progress has been set above.
        Rating.GetPropertyChangedObservable(RatingControl.ProgressProperty).Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs>(x =>
        {
            // Non-integer values are ignored.
            if (x.NewValue is Int32)
            {
                RatingChanged((Int32)x.NewValue);
            }
        }));


        // The title list is for display only; ListBox_SelectionChanged clears any selection.
        List<String> titles = new List<String>();
        foreach (Song song in _songs)
        {
            titles.Add(song.Title);
        }

        // Titles appear in the same order as the songs passed in.
        SelectedTitles.ItemsSource = titles;

        // Handle duration picker
        EditDuration.AddHandler(PointerPressedEvent, HandleEditDuration, RoutingStrategies.Tunnel);
        // Tunnel routing lets these handlers see the pointer before the text box does, so a click
        // can open the picker instead of placing the caret.
        EditDuration.AddHandler(PointerReleasedEvent, HandleEditDurationUp, RoutingStrategies.Tunnel);

        // Filters
        _filteredTextBox = new FilteredTextBox(TxtTempoField);
        // The comma key is added to the tempo filter so several tempos can be entered.
        _filteredTextBox.AllowedKeys.Add(new FilteredTextBox.FilterKey(Key.OemComma, KeyModifiers.None));

        _editDurationTextBox = new FilteredTextBox(DEdit);
        // Shift with the semicolon key is added to the duration editor's filter for typing
        // duration separators.
        _editDurationTextBox.AllowedKeys.Add(new FilteredTextBox.FilterKey(Key.OemSemicolon, KeyModifiers.Shift));
    }

    /// <summary>
    /// Default foreground color for the current theme.
    /// </summary>
    /// <returns></returns>
    private IImmutableBrush GetBoolFlipColor()
    {
        // Returns the label colour for the current theme; it is used to undo the red marking.
        return ActualThemeVariant == Avalonia.Styling.ThemeVariant.Light ? Brushes.Black : Brushes.White;
    }

    /// <summary>
    /// Update the rating.
    /// </summary>
    private void RatingChanged(int newRating)
    {
        // A negative value, such as the -1 set when the first song has rating 0, and a value equal
        // to the cached rating are both ignored.
        if (newRating != _cachedRating && newRating >= 0)
        {
            if (_ratingChanged)
            {
                ToggleRating.Foreground = GetBoolFlipColor();
                _ratingChanged = false;
            }

            // The new rating is kept in the cached field because WriteToDb reads the cached value
            // rather than the control.
            _cachedRating = Rating.Progress;
            ToggleRating.IsChecked = true;
            SomethingChanged = true;
        }
    }

    /// <summary>
    /// Merges one song's groups into the accumulated list and returns the updated "differs" state
    /// for that group type. On the first song it only fills the list and set. On a later song, the
    /// field differs when the song has a group not seen before, or when its group count differs
    /// from the union's. For example, if the first song has artists A and B and the second has only
    /// A, the counts 1 and 2 mark the field red; a second song with A, B and C marks it through the
    /// new C.
    /// </summary>
    private bool SetupList<c>(IList<c>? songData, List<c> list, SparseBooleanArray iniArr, bool firstTime, bool changedState, CheckBox box) where c : SongGroup
    {
        // Tracks only differences found in this call; changedState carries what earlier songs
        // found.
        bool changed = false;
        // A song with no group array differs only if earlier songs added groups; a null array on
        // the first song adds nothing.
        if (songData == null)
        {
            if (!firstTime && list.Count > 0)
            {
                if (!changedState)
                {
                    changedState = true;
                    box.Foreground = new SolidColorBrush(Colors.Red);
                }
            }

            return changedState;
        }

        // The sparse array is keyed by group Id, so a group repeated within a song or across songs
        // is added to the list once.
        foreach (c obj in songData)
        {
            bool ret = iniArr.Get(obj.Id);
            if (!ret)
            {
                list.Add(obj);
                iniArr.Put(obj.Id, true);
                if (!firstTime)
                {
                    changed = true;
                }
            }
        }

        // The count check is skipped once the field is already marked, and always on the first
        // song, where the counts match by construction.
        if (!firstTime && !changedState)
        {
            if (songData.Count != list.Count)
            {
                changed = true;
            }
        }

        // The label is painted only on the transition to "differs" so that it is not reassigned
        // for every song.
        if (changed && !changedState)
        {
            changedState = true;
            box.Foreground = new SolidColorBrush(Colors.Red);
        }

        return changedState;
    }

    /// <summary>
    /// Copies a song's group array into a new list; a missing array gives an empty list.
    /// </summary>
    private static List<c> ToGroupList<c>(IList<c>? items) where c : SongGroup
    {
        // Returns a fresh list, so a song's group array is never aliased by the update call; a
        // null or empty array gives an empty list.
        List<c> result = new List<c>();
        if (items == null || items.Count == 0)
        {
            return result;
        }

        for (int i = 0; i < items.Count; i++)
        {
            result.Add(items[i]);
        }

        return result;
    }

    /// <summary>
    /// Applies the FieldConfig switches to the optional field panels; fields not listed here are
    /// always shown.
    /// </summary>
    public void RefreshFieldVisibilities()
    {
        ToggleFieldVisibility(FieldConfig.ShowRating, StackToggleRating);
        ToggleFieldVisibility(FieldConfig.ShowSources, StackToggleSourceTypes);
        ToggleFieldVisibility(FieldConfig.ShowCustomGroup, StackToggleCustomGroups);
        ToggleFieldVisibility(FieldConfig.ShowSignatures, StackToggleSignatures);
        ToggleFieldVisibility(FieldConfig.ShowKeywords, StackToggleKeywords);
        ToggleFieldVisibility(FieldConfig.ShowCustom, StackToggleCustom);
        ToggleFieldVisibility(FieldConfig.ShowCustom2, StackToggleCustom2);
        ToggleFieldVisibility(FieldConfig.ShowDifficulty, StackToggleDifficulty);
        ToggleFieldVisibility(FieldConfig.ShowTempos, StackToggleTempo);
        ToggleFieldVisibility(FieldConfig.ShowDuration, StackToggleDuration);
    }

    /// <summary>
    /// Sets the visibility only when it differs from the current state; a null control is ignored.
    /// </summary>
    private void ToggleFieldVisibility(bool fieldState, Control control)
    {
        // A missing panel control is skipped rather than throwing.
        if (control == null) return;

        if (control.IsVisible != fieldState)
        {
            control.IsVisible = fieldState;
        }
    }

    /// <summary>
    /// Actually write the updated songs to the database
    /// </summary>
    private async System.Threading.Tasks.Task WriteToDb()
    {
        // Take snapshot of UI state on UI thread
        bool albumsChecked = ToggleAlbums.IsChecked == true;
        // Control states are read here, on the UI thread, because the background task below must
        // not touch controls.
        bool artistsChecked = ToggleArtistsSimple.IsChecked == true;
        bool genresChecked = ToggleGenresSimple.IsChecked == true;
        bool composersChecked = ToggleComposers.IsChecked == true;
        bool customGroupChecked = ToggleCustomGroups.IsChecked == true;
        bool keysChecked = ToggleKeys.IsChecked == true;
        bool signaturesChecked = ToggleSignatures.IsChecked == true;
        bool sourceTypesChecked = ToggleSourceTypes.IsChecked == true;
        bool yearsChecked = ToggleYears.IsChecked == true;
        bool collectionsChecked = ToggleCollections.IsChecked == true;
        bool setlistsChecked = ToggleSetlists.IsChecked == true;
        bool ratingChecked = ToggleRating.IsChecked == true;
        bool keywordsChecked = ToggleKeywords.IsChecked == true;
        bool tempoChecked = ToggleTempo.IsChecked == true;
        bool durationChecked = ToggleDuration.IsChecked == true;
        bool customChecked = ToggleCustom.IsChecked == true;
        bool custom2Checked = ToggleCustom2.IsChecked == true;
        bool difficultyChecked = ToggleDiff.IsChecked == true;

        // Take snapshot of text inputs on UI thread
        string keywordsText = TxtKeywords.Text ?? "";
        // A null text becomes an empty string, so a ticked but cleared field writes an empty value
        // to every song.
        string customText = TxtCustomField.Text ?? "";
        string custom2Text = TxtCustom2Field.Text ?? "";
        int diffIndex = CmbDifficulty.SelectedIndex;

        // The tempo text is parsed only when the field is ticked; for example, "90, x,300" keeps
        // 90 and 300, drops the unparseable entry, and passes both numbers through
        // CommonUtils.Limit with bounds 10 and 280.
        if (tempoChecked)
        {
            _cachedTempos.Clear();
            // Empty entries between commas are dropped, so ",,90" yields one tempo.
            foreach (string tempoText in TxtTempoField.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(tempoText.Trim(), out int tempo))
                {
                    // A ticked tempo field with no valid numbers leaves the cache empty, and an
                    // empty tempo list is then written to every song.
                    _cachedTempos.Add(CommonUtils.Limit(tempo, 10, 280));
                }
            }
        }

        // Called on the UI thread before the lists are read in the background loop below.
        _groupListManager.GenerateItems();

        string title = StringLoader.Get("MSG_WORKING");
        string msg = StringLoader.Get("MSG_PROCESSING_SONGS");
        // The progress dialog stays open until the background work reports through tcs.
        ProgressDialog progress = new ProgressDialog(title, msg, false, null);
        progress.Show(this);

        // Do ALL database work in background thread to avoid blocking UI
        var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();

        // The result is reported through tcs rather than through the task, so the update loop can
        // stop early with false.
        var task = System.Threading.Tasks.Task.Run(() =>
        {
            foreach (Song song in _songs)
            {
                // Ticked group types give every song the same manager list, which replaces its
                // groups; unticked types pass a copy of the song's own groups so they stay as they
                // are.
                List<Album> albums = albumsChecked ? _groupListManager.Albums : ToGroupList(song.Albums);
                List<Artist> artists = artistsChecked ? _groupListManager.Artists : ToGroupList(song.Artists);
                List<Genre> genres = genresChecked ? _groupListManager.Genres : ToGroupList(song.Genres);
                List<Composer> composers = composersChecked ? _groupListManager.Composers : ToGroupList(song.Composers);
                List<CustomGroup> customGroups = customGroupChecked ? _groupListManager.CustomGroups : ToGroupList(song.CustomGroups);
                List<MobileSheetsPro.Key> keys = keysChecked ? _groupListManager.Keys : ToGroupList(song.Keys);
                List<Signature> signatures = signaturesChecked ? _groupListManager.Signatures : ToGroupList(song.Signatures);
                List<SourceType> sourceTypes = sourceTypesChecked ? _groupListManager.SourceTypes : ToGroupList(song.SourceTypes);
                List<Year> years = yearsChecked ? _groupListManager.Years : ToGroupList(song.Years);
                List<Collection> collections = collectionsChecked ? _groupListManager.Collections : ToGroupList(song.Collections);

                // Scalar fields are overwritten in place on the song objects only when ticked;
                // otherwise each keeps its own value.
                song.Difficulty = difficultyChecked ? diffIndex : song.Difficulty;
                song.Rating = ratingChecked ? _cachedRating : song.Rating;
                song.Duration = durationChecked ? _cachedDuration : song.Duration;
                // Each song gets its own copy of the tempo list so that songs do not share one
                // list instance.
                song.Tempos = tempoChecked ? new List<int>(_cachedTempos) : song.Tempos;
                song.Custom = customChecked ? customText : song.Custom;
                song.Custom2 = custom2Checked ? custom2Text : song.Custom2;
                song.Keywords = keywordsChecked ? keywordsText : song.Keywords;

                // The song is passed as both its old and new version, together with the group
                // lists chosen above.
                if (!_mscApp.Ldm.UpdateSong(song, song, albums, artists, genres, composers, customGroups, keys, signatures, sourceTypes, years, collections, false))
                {
                    // The first failed update stops the loop; songs updated earlier keep their
                    // changes and later songs are not touched.
                    tcs.SetResult(false);
                    return;
                }

                // Setlists are reconciled separately: the dialog's setlist selection is compared
                // with the song's current setlists through ResolveDelta.
                if (setlistsChecked)
                {
                    List<Setlist> setlists = _mscApp.Ldm.GetSetlistsForSong(song);
                    _mscApp.Ldm.ResolveDelta(_groupListManager.Setlists, setlists, song, song, false);
                }
            }

            // All done!
            tcs.SetResult(true);
        });

        // Wait for background work to complete
        bool success = await tcs.Task;
        // The progress dialog is closed on both success and failure.
        progress.Close();

        // Queued commands are sent even after a failed update, so changes to songs that were
        // already written still reach the connected device.
        await _connectionHandler.Connector.SendCachedCommands(null, true);

        // On failure, the dialog shows an error toast and stays open so the user can retry or
        // cancel.
        if (!success)
        {
            CommonUtils.ShowToast(this, msgTxt: StringLoader.Get("STR_ERROR"), halign: Avalonia.Layout.HorizontalAlignment.Center);
            return;
        }

        // Returns true to the caller only after all songs were updated.
        Close(true);
    }

    /// <summary>
    /// Right-clicking the duration field switches to inline text editing; any other press opens the
    /// duration picker with the current cached value.
    /// </summary>
    private async void HandleEditDuration(Object? sender, PointerPressedEventArgs e)
    {
        if (CommonUtils.IsFromControl(EditDuration, e))
        {
            // Only presses that come from the duration field itself are handled here.
            if (e.GetCurrentPoint(EditDuration).Properties.IsRightButtonPressed)
            {
                EditDurationOn();
            }
            else
            {
                // The picker reports its result through BatchEditDurationOnDone, not through the
                // return value of ShowDialog.
                DurationPickerDialog dialog = new DurationPickerDialog(_cachedDuration, BatchEditDurationOnDone);
                await dialog.ShowDialog(this);
            }

            // Marking the event handled stops the text box from processing the press after the
            // tunnel handler.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Duration picker finished.
    /// </summary>
    private void BatchEditDurationOnDone(int hours, int minutes, int seconds)
    {
        // For example, 1 h 2 min 5 s gives 3600 + 120 + 5 = 3725 seconds.
        _cachedDuration = hours * 3600 + minutes * 60 + seconds;
        EditDuration.Text = TimeUtils.GetDurationAsString(_cachedDuration);
        ToggleDuration.IsChecked = true;
        SomethingChanged = true;
    }

    /// <summary>
    /// Update duration when edit changes.
    /// </summary>
    private void EditDurationTextChanged(Object? sender, RoutedEventArgs e)
    {
        // Parses the inline editor's text, stores and ticks the duration only when it differs,
        // shows a toast on a parse error, and then always leaves edit mode.
        try
        {
            // A null editor text is parsed as an empty string.
            int newVal = TimeUtils.ConvertDurationToSeconds(DEdit.Text ?? "");
            if (newVal != _cachedDuration)
            {
                _cachedDuration = newVal;
                ToggleDuration.IsChecked = true;
                SomethingChanged = true;
            }
        }
        catch (Exception _)
        {
            CommonUtils.ShowToast(this, msgTxt: StringLoader.Get("STR_ERROR"), halign: Avalonia.Layout.HorizontalAlignment.Center);
        }

        // Leaving edit mode re-renders the display from the cached value, so a failed parse shows
        // the previous duration again.
        EditDurationOff();
    }

    /// <summary>
    /// Update duration when edit changes.
    /// </summary>
    private void GeneralDurationTextChanged(Object? sender, RoutedEventArgs e)
    {
        // Shared commit path for the inline editor's OK button, the Enter key and the delayed
        // focus-loss handler.
        try
        {
            int newVal = TimeUtils.ConvertDurationToSeconds(DEdit.Text ?? "");
            if (newVal != _cachedDuration)
            {
                // A commit that arrives after the editor has been hidden, for example when the
                // close button ran first, changes nothing.
                if (DEdit.IsVisible)
                {
                    // Updates both the cached seconds and the formatted display so they stay
                    // consistent.
                    _cachedDuration = TimeUtils.ConvertDurationToSeconds(DEdit.Text ?? "");
                    EditDuration.Text = TimeUtils.GetDurationAsString(_cachedDuration);
                    ToggleDuration.IsChecked = true;
                    SomethingChanged = true;
                }
            }
        }
        catch (Exception _)
        {
            // A parse failure shows a duration-specific message; the cached duration is left
            // unchanged.
            CommonUtils.ShowToast(this, msgTxt: StringLoader.Get("STR_DURATION_ERROR"), halign: Avalonia.Layout.HorizontalAlignment.Center);
        }

        // Edit mode is always left, whether the parse succeeded or failed.
        EditDurationOff();
    }

    /// <summary>
    /// Cancel button was clicked.
    /// </summary>
    private void CancelBtn_Click(object? sender, RoutedEventArgs e)
    {
        // done
        Close(false);
    }

    /// <summary>
    /// While the inline editor is shown, the release is swallowed so it does not reach the duration
    /// field underneath.
    /// </summary>
    private void HandleEditDurationUp(Object? sender, PointerReleasedEventArgs e)
    {
        if (DEdit.IsVisible)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Enter commits the typed duration through the same path as the OK button.
    /// </summary>
    private void TextBox_KeyDown(Object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            // The handler ignores its arguments, so null is passed for both.
            GeneralDurationTextChanged(null, null!);
        }
    }

    /// <summary>
    /// Focus loss commits only while the editor is still shown; the commit runs after a delay
    /// instead of immediately.
    /// </summary>
    private void EditDurationTextBox_LostFocus(Object? sender, RoutedEventArgs e)
    {
        if (DEdit.IsVisible)
        {
            // The new thread runs ApplyDurationDelayed, which waits and then hands the commit back
            // to the UI thread.
            Thread t = new Thread(new ThreadStart(ApplyDurationDelayed));
            t.Start();
        }
    }

    /// <summary>
    /// Applies the edited duration shortly after the edit box lost focus.
    /// </summary>
    private async void ApplyDurationDelayed()
    {
        // The 200 ms wait gives a click on the close button, which moved the focus, time to hide
        // the editor first; the commit then skips applying the value.
        await Task.Delay(200);
        // Control access must happen on the UI thread, so the commit is dispatched there.
        await Dispatcher.UIThread.InvokeAsync(() => GeneralDurationTextChanged(null, null!));
    }

    /// <summary>
    /// Closing the inline editor discards the typed text; the display reverts to the cached
    /// duration.
    /// </summary>
    private void ButtonClose_Click(Object? sender, RoutedEventArgs e)
    {
        EditDurationOff();
    }

    /// <summary>
    /// Toggle editing duration.
    /// </summary>
    private void EditDurationOn()
    {
        // Swaps the display field for the editable box and shows its OK and close buttons.
        DEdit.IsVisible = true;
        EditDuration.IsVisible = false;
        DEdit.Focus();

        ButtonClose.IsVisible = true;
        ButtonOk.IsVisible = true;
        // Seeds the editor with the formatted duration currently shown.
        DEdit.Text = EditDuration.Text ?? "";

        // These handlers are attached every time edit mode is entered and removed in
        // EditDurationOff.
        DEdit.KeyDown += TextBox_KeyDown;
        DEdit.LostFocus += EditDurationTextBox_LostFocus;

        // The caret is placed at the end and then all text is selected, so typing replaces the
        // whole value.
        DEdit.SelectionStart = DEdit.Text?.Length ?? 0;
        DEdit.SelectAll();
    }

    /// <summary>
    /// Toggle editing duration.
    /// </summary>
    private void EditDurationOff()
    {
        // The visibility of the OK button shows whether edit mode is active; the guard makes
        // repeated calls harmless and prevents removing the handlers twice.
        if (ButtonOk.IsVisible)
        {
            DEdit.KeyDown -= TextBox_KeyDown;
            DEdit.LostFocus -= EditDurationTextBox_LostFocus;
            DEdit.IsVisible = false;
            EditDuration.IsVisible = true;
            ButtonClose.IsVisible = false;
            ButtonOk.IsVisible = false;
            // Restores the display from the cached seconds, discarding any text that was not
            // committed.
            EditDuration.Text = TimeUtils.GetDurationAsString(_cachedDuration);
        }
    }

    /// <summary>
    /// Clearing the selection keeps the title list read-only in appearance.
    /// </summary>
    private void ListBox_SelectionChanged(Object? sender, SelectionChangedEventArgs e)
    {
        SelectedTitles.SelectedIndex = -1;
    }

    /// <summary>
    /// Handles the event by leaving inline edit mode.
    /// </summary>
    private void EditDurationChanged(Object? sender, RoutedEventArgs e)
    {
        EditDurationOff();
    }

    /// <summary>
    /// Entering by the Tab key opens inline edit mode; focus from a pointer is left to the pointer
    /// handlers.
    /// </summary>
    private void DEdit_GotFocus(Object? sender, GotFocusEventArgs e)
    {
        if (e.NavigationMethod == NavigationMethod.Tab)
        {
            EditDurationOn();
        }
    }

    /// <summary>
    /// A group was added; push the pending commands to the connected device.
    /// </summary>
    private async void OnGroupAdded(SongGroup group)
    {
        // Pushes the queued commands through the connector.
        await _connectionHandler.Connector.SendCachedCommands(null, true);
    }

    private void OnSomethingChanged()
    {
        // Marks that something was edited in the dialog.
        SomethingChanged = true;
    }

    private void OnCollectionsChanged()
    {
        // Marks that the collections were changed.
        CollectionsChanged = true;
    }
}
