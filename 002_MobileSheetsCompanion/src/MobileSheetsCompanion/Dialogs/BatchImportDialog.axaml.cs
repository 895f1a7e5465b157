/*
 * Runs a batch import of every file under one or more chosen folders into the song library, and
 * keeps its options in the batch preference document. Folders come from the picker or a drop.
 * Start reads the filter and form metadata, opens a progress dialog, and StartImport builds a
 * FileImporter whose callbacks point back into this window. A thread-pool task walks each folder
 * through ImportDirectory, ends the import, then sends each song's audio tracks and waits on an
 * AutoResetEvent that OnTrackPaths sets. _foundSomething is the shared stop flag, and _currentPath
 * and _scanLevel carry the folder position that AddSongToDatabase turns into metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Material.Icons;
using MobileSheetsPro;
using Utility;
using Key = MobileSheetsPro.Key;

namespace MobileSheetsCompanion.Dialogs;

public partial class BatchImportDialog : Window, TrackSendListener
{
    /// <summary>
    /// Keys under which each option is stored in the batch preference document. SetupPreferences
    /// reads them, and the change handlers write them back.
    /// </summary>
    private const string ScanSubDirsKey = "scan_subdirs";
    private const string TitleTypeKey = "title_type";
    private const string FileFilterKey = "file_filter";
    private const string AutoCropKey = "auto_crop";
    private const string AvoidDuplicatesKey = "avoid_duplicates";
    private const string UpdateOnMatchKey = "update_on_match";
    private const string PopulateMetaDirKey = "populate_meta_dir";
    private const string MetaFormatStrKey = "meta_format_str";
    private const string ApplyFormatToEndKey = "apply_format_to_end";
    private const string ExtractPdfTitleKey = "extract_pdf_title";

    /// <summary>
    /// Keywords and the two custom text values are taken from the form in BeginImport, and
    /// AddSongToDatabase appends them to each imported song.
    /// </summary>
    private string? _keywords;
    private string? _custom;
    private string? _custom2;
    /// <summary>
    /// Song whose audio tracks are being sent; OnTrackPaths writes the tablet paths into its audio
    /// files.
    /// </summary>
    private Song? _song;
    /// <summary>
    /// Folder position of the file being imported. When metadata population is on, it holds the
    /// path relative to the chosen root, which PopulateMetadata splits into group names.
    /// </summary>
    private string? _currentPath;
    /// <summary>
    /// Format strings for progress messages, loaded in OnLoad; each is formatted with a running
    /// count and a file name.
    /// </summary>
    private string? _fileImportText;
    private string? _cropFileText;
    private string? _filterString;
    private bool _populateMetadata;
    /// <summary>
    /// Created afresh by StartImport for each run; its counters and status buffer feed the results
    /// dialog.
    /// </summary>
    private FileImporter _fileImporter = null!;

    /// <summary>
    /// Raised by the group list manager callbacks and exposed so the caller can tell whether
    /// library data or collections changed.
    /// </summary>
    private bool _collectionsChanged = false;
    private bool _somethingChanged = false;
    private bool _applyFormatToEnd = true;
    private bool _extractPdfMetadata = false;
    /// <summary>
    /// Depth of the folder holding the current file: 0 for a chosen root, plus one per subfolder
    /// level. PopulateMetadata uses no more format fields than this.
    /// </summary>
    private int _scanLevel = 0;
    private bool _haveFileFilter = false;
    private Regex? _fileFilterRegexp = null;
    /// <summary>
    /// Stop flag for the whole run. Cancel, End and the track wait loop set or read it, and
    /// ImportDirectory checks it before each file and subfolder.
    /// </summary>
    private bool _foundSomething = false;
    private int _selectedIndex = 0;
    private bool _autoCrop = false;
    private MobileSheetsCommonApp? _mobileSheetsCommonApp = MobileSheetsCommonApp.Instance;
    private List<string> _recentFolders = new List<string>();
    /// <summary>
    /// Starts unsignalled. RunStartImport blocks on it after sending a song's tracks, and
    /// OnTrackPaths releases it.
    /// </summary>
    private AutoResetEvent _are = new AutoResetEvent(false);
    private bool _scanSubDirs = true;
    private bool _avoidDuplicates = true;
    private bool _updateOnMatch = true;
    private string _metadataFormatStr = CommonExtensions.DEFAULT_METADATA_FORMAT_STR;
    /// <summary>
    /// Ordered metadata fields parsed from _metadataFormatStr; the Nth field names the group that
    /// the Nth folder name in the chosen span fills.
    /// </summary>
    private List<MetadataFormatField> _metadataFormatFields = new List<MetadataFormatField>();
    private ProgressDialog? _progressDialog = null;
    private GroupListManager? _groupListManager = null;
    /// <summary>
    /// Groups entered in the form's input boxes. StartImport fills it, and it is merged into each
    /// song's group list.
    /// </summary>
    private GroupAddList _metadataAddList = new GroupAddList();
    private ConnectionHandler? _handler = null;

    public BatchImportDialog()
    { }
    
    public BatchImportDialog(ConnectionHandler handler)
    {
        _collectionsChanged = false;
        _somethingChanged = false;
        _applyFormatToEnd = true;
        _extractPdfMetadata = false;
        _scanLevel = 0;
        _haveFileFilter = false;
        _fileFilterRegexp = null;
        _foundSomething = false;
        _selectedIndex = 0;
        _autoCrop = false;
        _mobileSheetsCommonApp = MobileSheetsCommonApp.Instance;
        _recentFolders = new List<string>();
        _are = new AutoResetEvent(false);
        _scanSubDirs = true;
        _avoidDuplicates = true;
        _updateOnMatch = true;
        _metadataFormatStr = CommonExtensions.DEFAULT_METADATA_FORMAT_STR;
        _metadataFormatFields = new List<MetadataFormatField>();
        _progressDialog = null;
        _groupListManager = null;
        _metadataAddList = new GroupAddList();
        _handler = null;
        
        InitializeComponent();
        _handler = handler;
        Icon = CommonUtils.GetIcon(MaterialIconKind.FolderDownload);
        Title = StringLoader.Get("TITLE_BATCH_IMPORT");
        Loaded += OnLoad;
    }
    
    /// <summary>
    /// Prefills the path box only when the folder exists; otherwise the dialog opens as the base
    /// constructor leaves it.
    /// </summary>
    public BatchImportDialog(ConnectionHandler handler, string initialPath) : this(handler)
    {
        // Set initial text value
        if (Directory.Exists(initialPath))
        {
            _currentPath = initialPath;
            txtPaths.Text = _currentPath;
            btnStart.IsEnabled = true;
        }
    }
    
    public bool SomethingChanged => _somethingChanged;
    public bool CollectionsChanged => _collectionsChanged;

    private void OnLoad(object? o, RoutedEventArgs routedEventArgs)
    {
        // Detaches itself so the setup below runs only on the first load.
        Loaded -= OnLoad;
        
        btnCancel.Focus();
        _filterString = "";
        // Created before SetupPreferences because that method assigns the input boxes to this
        // manager and sets up its views.
        _groupListManager = new GroupListManager(GroupEditListener, DataChanged, CollectionsDataChanged, this);
        
        SetupPreferences();

        if (_mobileSheetsCommonApp == null)
            return;
        
        _fileImportText = StringLoader.Get("TEXT_IMPORTING_FILE");
        _cropFileText  = StringLoader.Get("TEXT_CREATING_DIRECTORY");
        // Drag-and-drop is enabled only when the shared app instance exists.
        DragDrop.SetAllowDrop(this, true);
        
        AddHandler(DragDrop.DragEnterEvent, OnDragOver);
        AddHandler(DragDrop.DropEvent, OnDrop);
    }

    /// <summary>
    /// Detaches the handlers wired in OnLoad and SetupPreferences and releases the group list
    /// manager.
    /// </summary>
    public void Cleanup()
    {
        RemoveHandler(DragDrop.DragEnterEvent, OnDragOver);
        RemoveHandler(DragDrop.DropEvent, OnDrop);
        
        txtMetadataFormatStr.Tapped -= txtMetadataFormatStr_Tapped;
        
        // Cleanup event handlers before clearing objects
        btnOpenFolder.Click -= btnOpenFolder_Click;
        chkScanSubDirs.IsCheckedChanged    -= CheckBoxChanged;
        chkAvoidDuplicates.IsCheckedChanged   -= CheckBoxChanged;
        chkUpdateExisting.IsCheckedChanged -= CheckBoxChanged;
        chkAutoCrop.IsCheckedChanged       -= CheckBoxChanged;
        chkPopulateMetadata.IsCheckedChanged  -= CheckBoxChanged;
        chkExtractPdfTitle.IsCheckedChanged -= CheckBoxChanged;
        
        cbTitles.SelectionChanged -= cbTitles_SelectionChanged;
        txtMetadataFormatStr.Tapped -= txtMetadataFormatStr_Tapped;
        
        _groupListManager?.Cleanup(true);
        _groupListManager = null;
        _progressDialog = null;
        _mobileSheetsCommonApp = null; // don't dispose
    }

    private async void txtMetadataFormatStr_Tapped(object? sender, TappedEventArgs e)
    {
        try
        {
            await OpenMetadataDialog();
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    
    /// <summary>
    /// Start doubles as a folder chooser: with no folders selected yet, it opens the picker instead
    /// of importing.
    /// </summary>
    public async void btnStart_Click(object? sender, RoutedEventArgs args)
    {
        if (HasPaths())
            await BeginImport();
        else
            await SelectFolders();
    }

    /// <summary>
    /// Both the folder list, filled by the picker or a drop, and the path text must be non-empty.
    /// </summary>
    private bool HasPaths()
    {
        return _recentFolders.Count > 0 && txtPaths.Text.Length > 0;
    }
    
    private async Task BeginImport()
    {
        // Stops before any state changes if the library is already at its song limit.
        if (await MainWindow.IsAtSongLimit(this))
            return;

        _scanLevel = 0;
        _currentPath = "";
        _selectedIndex = cbTitles.SelectedIndex;
        // Saved as typed, before escaping, so the filter box shows the user's own text next time.
        _filterString = txtFilter.Text ?? CommonUtils.EMPTY_STR;
        Utility.PreferenceDocument.CommitString(Utility.PreferenceKeys.BatchDocument, FileFilterKey, _filterString);
    
        if (_filterString.Equals(CommonUtils.EMPTY_STR))
        {
            _haveFileFilter = false;
        }
        else
        {
            // Escaping first makes every character literal; only the escaped wildcard is then
            // turned back into a pattern. The regex is unanchored and ignores case, so a filter
            // matches anywhere in the file name. If construction throws, filtering is turned off
            // and every file is imported.
            _haveFileFilter = true;
            _filterString = Regex.Escape(_filterString);
            // Wildcard behavior
            _filterString = _filterString.Replace(Regex.Escape(Preferences.FILTER_WILDCARD),Preferences.FILTER_WILDCARD_REDUX);
            try
            {
                _fileFilterRegexp = new Regex(_filterString, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                _haveFileFilter = false;
            }
        }
    
        _scanSubDirs = chkScanSubDirs.IsChecked == true;

        // Metadata group managers
        _groupListManager!.GenerateItems();
    
        // Captured here on the UI thread; AddSongToDatabase reads these fields later during the
        // background import.
        _keywords = (txtKeywords.Text ?? "").ToString();
        _custom   = txtCustom.Text ?? "";
        _custom2  = txtCustom2.Text ?? "";
    
        // The last argument makes the dialog's cancel call CancelBtnListener, which sets the stop
        // flag.
        _progressDialog = new ProgressDialog(StringLoader.Get("DIALOG_BATCH_IMPORT"), StringLoader.Get("TEXT_IMPORTING_FILE"), true, CancelBtnListener);
        _progressDialog.Show(this);
    
        // StartImport returns as soon as the background task is queued, so this await does not
        // wait for the import itself.
        await StartImport();
    }

    public void btnCancel_Click(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
    
    /// <summary>
    /// The title type is saved at once and passed to the FileImporter at the next start.
    /// </summary>
    private void cbTitles_SelectionChanged(object? o, SelectionChangedEventArgs selectionChangedEventArgs)
    {
        try
        {
            _selectedIndex = cbTitles.SelectedIndex;
            PreferenceDocument.CommitInt(PreferenceKeys.BatchDocument, TitleTypeKey, _selectedIndex);
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }

    /// <summary>
    /// One handler serves all the option check boxes; the sender decides which field and preference
    /// key change, and each change is committed at once.
    /// </summary>
    private void CheckBoxChanged(object? a, RoutedEventArgs b)
    {
        try
        {   
            if (a == chkScanSubDirs)
            {
                bool result = chkScanSubDirs.IsChecked == true;
                _scanSubDirs = result;
        
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, ScanSubDirsKey, _scanSubDirs);
                // Populate-from-folder needs subfolder scanning, so its check box hides with it,
                // and the format row shows only when both are on.
                chkPopulateMetadata.IsVisible = result;
                chkMetadata.IsVisible = _populateMetadata && result;
            }
            else if (a == chkAutoCrop)
            {
                bool result = chkAutoCrop.IsChecked == true;
                _autoCrop = result;
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, AutoCropKey, _autoCrop);
            }
            else if (a == chkAvoidDuplicates)
            {
                bool result = chkAvoidDuplicates.IsChecked == true;
                _avoidDuplicates = result;
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, AvoidDuplicatesKey, _avoidDuplicates);
            }
            else if (a == chkUpdateExisting)
            {
                bool result = chkUpdateExisting.IsChecked == true;
                _updateOnMatch = result;
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, UpdateOnMatchKey, _updateOnMatch);
            }
            else if (a == chkPopulateMetadata)
            {
                bool result = chkPopulateMetadata.IsChecked == true;
                _populateMetadata = result;
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, PopulateMetaDirKey, _populateMetadata);
                
                if (result && _scanSubDirs)
                    chkMetadata.IsVisible = true;
                else
                    chkMetadata.IsVisible = false;
            }
            else if (a == chkExtractPdfTitle)
            {
                bool result = chkExtractPdfTitle.IsChecked == true;
                _extractPdfMetadata = result;
                    
                PreferenceDocument.CommitBool(PreferenceKeys.BatchDocument, ExtractPdfTitleKey, _extractPdfMetadata);
            }
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }
    
    /// <summary>
    /// Loads saved options, falling back to the current field values except for auto crop (false)
    /// and PDF title extraction (true), then pushes them into the controls.
    /// </summary>
    private void SetupPreferences()
    {
        btnOpenFolder.Click += btnOpenFolder_Click;
            
        PreferenceDocument prefs = new PreferenceDocument(PreferenceKeys.BatchDocument);
        prefs.Open(false);
            
        _scanSubDirs = prefs.GetBoolean(ScanSubDirsKey, _scanSubDirs);
        _selectedIndex = prefs.GetInt(TitleTypeKey, _selectedIndex);
        _filterString = prefs.GetString(FileFilterKey, _filterString);
        _autoCrop = prefs.GetBoolean(AutoCropKey, false);
        _avoidDuplicates = prefs.GetBoolean(AvoidDuplicatesKey, _avoidDuplicates);
        _updateOnMatch = prefs.GetBoolean(UpdateOnMatchKey, _updateOnMatch);
        _populateMetadata = prefs.GetBoolean(PopulateMetaDirKey, _populateMetadata);
        _metadataFormatStr = prefs.GetString(MetaFormatStrKey, _metadataFormatStr);
        _applyFormatToEnd = prefs.GetBoolean(ApplyFormatToEndKey, _applyFormatToEnd);
        _extractPdfMetadata = prefs.GetBoolean(ExtractPdfTitleKey, true);
        // The PDF title option shows only when the library config enables PDF metadata extraction.
        chkExtractPdfTitle.IsVisible = LibraryConfig.ExtractPdfMetadata;
        
        // Parses the saved format string into fields, then rebuilds the display text from them
        // without overwriting the stored string.
        SetupMetadataFormat();
        UpdateMetadataFormatStr(false);
        
        if (!_scanSubDirs)
        {
            chkPopulateMetadata.IsVisible = false;
        }
        else if (_populateMetadata)
        {
            chkMetadata.IsVisible = true;
        }
        
        // Uses the library's custom group name as the label when one is set.
        if (LibraryConfig.CustomGroupName.Length > 0)
        {
            lblPopulateCustom.Text = LibraryConfig.CustomGroupName + ":";
        }
        else
        {
            lblPopulateCustom.Text = StringLoader.Get("PROPERTY_CUSTOM") + ":";
        }
    
        cbTitles.SelectedIndex = _selectedIndex;
        
        // Each check box is set before its handler is attached, so loading the saved values does
        // not run CheckBoxChanged and commit them again.
        chkScanSubDirs.IsChecked = _scanSubDirs;
        chkScanSubDirs.IsCheckedChanged += CheckBoxChanged;
        chkAvoidDuplicates.IsChecked = _avoidDuplicates;
        chkAvoidDuplicates.IsCheckedChanged += CheckBoxChanged;
        chkUpdateExisting.IsChecked = _updateOnMatch;
        chkUpdateExisting.IsCheckedChanged += CheckBoxChanged;
        chkAutoCrop.IsChecked = _autoCrop;
        chkAutoCrop.IsCheckedChanged += CheckBoxChanged;
        chkPopulateMetadata.IsChecked = _populateMetadata;
        chkPopulateMetadata.IsCheckedChanged += CheckBoxChanged;
        chkExtractPdfTitle.IsChecked = _extractPdfMetadata;
        chkExtractPdfTitle.IsCheckedChanged += CheckBoxChanged;
        
        txtFilter.Text = _filterString;
        
        // Attached after SelectedIndex is restored, for the same reason as the check boxes.
        cbTitles.SelectionChanged += cbTitles_SelectionChanged;

        // Wraps each form input box for the group list manager before it sets up its views.
        _groupListManager!.InputBoxArtists    = new MultiInputBox(inputBoxArtists, this);
        _groupListManager.InputBoxComposers  = new MultiInputBox(inputBoxComposers, this);
        _groupListManager.InputBoxAlbums     = new MultiInputBox(inputBoxAlbums, this);
        _groupListManager.InputBoxGenres     = new MultiInputBox(inputBoxGenres, this);
        _groupListManager.InputBoxSourceTypes = new MultiInputBox(inputBoxSourceTypes, this);
        _groupListManager.InputBoxKeys = new MultiInputBox(inputBoxKeys, this);
        _groupListManager.InputBoxSignatures = new MultiInputBox(inputBoxSignatures, this);
        _groupListManager.InputBoxCustomGroups = new MultiInputBox(inputBoxCustomGroups, this);
        _groupListManager.InputBoxSetlists = new MultiInputBox(inputBoxSetlists, this);
        _groupListManager.InputBoxCollections = new MultiInputBox(inputBoxCollections, this);
        _groupListManager.InputBoxYears = new MultiInputBox(inputBoxYears, this);
        _groupListManager.SetupGroupViews();
            
        txtMetadataFormatStr.Tapped += txtMetadataFormatStr_Tapped;
    }

    /// <summary>
    /// Callbacks passed to the group list manager; they only raise the flags read through the
    /// public properties.
    /// </summary>
    private void DataChanged()
    {
        _somethingChanged = true;
    }

    private void CollectionsDataChanged()
    {
        _collectionsChanged = true;
    }
    
    private async void btnOpenFolder_Click(object? sender, RoutedEventArgs? e)
    {
        try
        {
            await SelectFolders();
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }

    /// <summary>
    /// Replaces the folder list rather than extending it. If the picker returns no folders, the
    /// path box ends up empty, and HasPaths then sends the next Start click back here.
    /// </summary>
    private async Task SelectFolders()
    {
        _recentFolders.Clear();
        
        var options = new FolderPickerOpenOptions
        {
            AllowMultiple = true
        };
        IReadOnlyList<IStorageFolder> folders = await StorageProvider.OpenFolderPickerAsync(options);
        StringBuilder sb = new StringBuilder();

        foreach (IStorageFolder folder in folders)
        {
            string path = CommonUtils.LocalPath(folder);
            _recentFolders.Add(path);

            // Paths are joined with the folder separator for display only; the import reads
            // _recentFolders.
            if (sb.Length > 0)
                sb.Append(CommonUtils.FOLDER_SEPARATOR);
            sb.Append(path);
        }
        
        txtPaths.Text = sb.ToString();
        btnStart.IsEnabled = true;
    }

    /// <summary>
    /// Tapping the path box opens the picker through the click handler, which catches its errors.
    /// </summary>
    private void txtPaths_Tapped(object? sender, TappedEventArgs e)
    {
        btnOpenFolder_Click(null, null);
    }
    
    /// <summary>
    /// The dialog edits the field list and reports back through FormatMetadataListener.
    /// </summary>
    private async Task OpenMetadataDialog()
    {
        MetadataFormatDialog dialog = new MetadataFormatDialog(FormatMetadataListener, _metadataFormatFields, _applyFormatToEnd);
        await dialog.ShowDialog(this);
    }
    
    /// <summary>
    /// Imports one folder level and recurses. path is the real folder, and formatPath is the same
    /// folder relative to the chosen root, built as the parent's formatPath plus a slash and the
    /// folder name. A root gives "", its subfolder Beatles gives "/Beatles", and Beatles' child
    /// Help gives "/Beatles/Help". scanLevel counts the depth.
    /// </summary>
    private async Task ImportDirectory(string path, string formatPath, int scanLevel)
    {
        _currentPath = path; // Used to properly name files and directories
        
        FileImporter.ImportDataHolder dataHolder = new FileImporter.ImportDataHolder();
        // Only the top level is listed here. Deeper folders are reached by recursion so that each
        // level carries its own formatPath and level.
        List<string> fileList = Directory.GetFiles(_currentPath, "*", SearchOption.TopDirectoryOnly).ToList();
        List<string> dirList = Directory.GetDirectories(_currentPath, "*", SearchOption.TopDirectoryOnly).ToList();
        
        if (_scanSubDirs)
        {
            // Files, and subfolders when recursing, are taken in name order via string.CompareTo,
            // which fixes the import order.
            dirList.Sort((a, b) => CommonUtils.GetFileName(a).CompareTo(CommonUtils.GetFileName(b)));
        }
        
        fileList.Sort((a, b) => CommonUtils.GetFileName(a).CompareTo(CommonUtils.GetFileName(b)));
        
        foreach (string filePath in fileList)
        {
            // Checked before each file so that a cancel or End stops the scan between files.
            if (_foundSomething)
                return;

            // File filtering
            if (_haveFileFilter && !_fileFilterRegexp!.IsMatch(CommonUtils.GetFileName(filePath)))
                continue;
            
            // With folder metadata on, the importer's callback sees the relative path and depth
            // instead of the real folder.
            if (_populateMetadata)
            {
                _scanLevel = scanLevel;
                _currentPath = formatPath;
            }
            
            // A false result ends this folder at once, skipping its subfolders and EndOfDirectory,
            // and the parent level then carries on. ConfigureAwait(false) keeps the walk off the
            // UI thread.
            if (!await _fileImporter.ImportFile(new MobileSheetsPro.File(filePath), dataHolder, null).ConfigureAwait(false))
                return;
        }
        
        if (_scanSubDirs)
        {
            foreach (string directoryPath in dirList)
            {
                if (_foundSomething)
                    return;
                
                // Recursion adds one level and one path segment. The child overwrites
                // _currentPath, so it is reset to this folder afterwards.
                await ImportDirectory(directoryPath, formatPath + "/" + CommonUtils.GetFileName(directoryPath), scanLevel + 1).ConfigureAwait(false);
                _currentPath = path; // File we're processing is based off of this path
            }
        }
        // Reached only when the folder finished without an early return; it receives the data
        // holder shared by this folder's files.
        await _fileImporter.EndOfDirectory(dataHolder).ConfigureAwait(false);
    }

    /// <summary>
    /// Called back while a song's tracks are sent. Paths are matched in order to the audio files
    /// not yet on the tablet: the first such file gets paths[0], the next paths[1], and so on.
    /// Files already on the tablet are skipped and use no path. Setting the event releases the wait
    /// in RunStartImport.
    /// </summary>
    public void OnTrackPaths(List<string> paths)
    {
        int i = 0;
        foreach (AudioFile file in _song!.AudioFiles)
        {
            if (!file.IsFromTablet)
            {
                file.IsFromTablet = true;
                file.TransferComplete = true;
                file.AndroidPath = paths[i++];
            }
        }
        
        _are.Set(); // Signal to continue
    }

    /// <summary>
    /// Progress updates come from the import thread, so they are marshalled to the UI thread before
    /// touching the dialog.
    /// </summary>
    public async Task UpdateProgress(string fileName, int totalSum)
    {
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _progressDialog!.Message = string.Format(_fileImportText!, totalSum, fileName);
        });
    }
    
    public async Task UpdateMsfProgress(string message)
    {
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _progressDialog!.Message = message;
        });
    }
    
    /// <summary>
    /// Same pattern as the other progress methods, with the cropping message format.
    /// </summary>
    public async Task OnCropping(string fileName, int totalSum)
    {
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _progressDialog!.Message = string.Format(_cropFileText!, totalSum, fileName);
        });
    }
    
    /// <summary>
    /// Appends the song's own groups, if any, to existingList, then hands the form's groups and
    /// that list to CommonUtils.AddNonDuplicates.
    /// </summary>
    private void AddDefaultMetadata<T>(List<T> currentList, List<T>? addedList, List<T> existingList) where T : SongGroup
    {
        if (addedList != null)
            existingList.AddRange(addedList);
        
        CommonUtils.AddNonDuplicates(currentList, existingList);
    }

    /// <summary>
    /// Callback the FileImporter uses to store each new song. It merges the form groups, the
    /// importer's groups and the PDF groups into one add list, and appends the form's text fields.
    /// For text songs it copies ChordPro settings. It then derives folder metadata and adds the
    /// song and its setlists to the library.
    /// </summary>
    public Song AddSongToDatabase(Song song, TextDocument doc, GroupAddList listToAdd, GroupAddList pdfGroups)
    {
        GroupAddList addList = new GroupAddList();
        addList.Add(_metadataAddList);
        
        if (listToAdd != null)
        {
            addList.Add(listToAdd);
        }
        
        if (pdfGroups != null)
        {
            addList.Add(pdfGroups);
        }
            
        // Populate metadata from form
        if (!string.IsNullOrEmpty(_keywords))
        {
            if (string.IsNullOrEmpty(song.Keywords))
            {
                song.Keywords = _keywords;
            }
            else
            {
                song.Keywords = song.Keywords + CommonUtils.FOLDER_SEPARATOR + _keywords;
            }
        }
        
        if (!string.IsNullOrEmpty(_custom))
        {
            if (string.IsNullOrEmpty(song.Custom))
            {
                song.Custom = _custom;
            }
            else
            {
                song.Custom = song.Custom + CommonUtils.FOLDER_SEPARATOR + _custom;
            }
        }
        
        if (!string.IsNullOrEmpty(_custom2) || string.IsNullOrEmpty(song.Custom2))
        {
            if (string.IsNullOrEmpty(song.Custom2))
            {
                song.Custom2 = _custom2;
            }
            else
            {
                song.Custom2 = song.Custom2 + CommonUtils.FOLDER_SEPARATOR + _custom2;
            }
        }
        
        // Metadata comes from the document only for text songs that aren't ABC, and only when text
        // fields are enabled in the config.
        if (song.IsText() && !song.IsAbc && TextConfig.UseFieldsForSongs)
        {
            SongFile file = song.Files[0];
            ChordProDocument? doc2 = null;
            if (doc is ChordProDocument)
            {
                doc2 = (ChordProDocument)doc;
            }
            ChordProDocument.AddMetadata(doc.Settings, _mobileSheetsCommonApp!.Ldm, song, addList, file);
            
            if (doc2 != null)
            {
                ChordProSettings settings = doc2.ChordProSettings;
                TextDisplaySettings textDisplaySettings = file.TextDisplaySettings;

                // The first non-empty title line becomes the song title; empty lines are skipped.
                if (settings.Titles.Count > 0)
                {
                    foreach (PangoLine line in settings.Titles)
                    {
                        if (line.Length > 0)
                        {
                            song.Title = line.Text;
                            break;
                        }
                    }
                }
                
                if (settings.Structure != null)
                {
                    textDisplaySettings.Structure = settings.Structure;
                }

                // Negative capo and duration are not copied; only values of zero or more are.
                // Tempos replace the song's list only when the document has any.
                if (settings.Capo >= 0)
                {
                    textDisplaySettings.Capo = settings.Capo;
                    textDisplaySettings.EnableCapo = TextConfig.EnableCapo;
                }

                if (settings.Tempos.Count > 0)
                {
                    song.Tempos.Clear();
                    song.Tempos.AddRange(settings.Tempos);
                }

                if (settings.Duration >= 0)
                {
                    song.Duration = settings.Duration;
                }
            }
        }

        // Runs after the form and document values, so a folder-derived Custom or Custom2
        // overwrites them.
        if (_populateMetadata)
        {
            PopulateMetadata(addList, _currentPath!, _scanLevel, song);
        }
        
        // Only a non-null result is added to the recent list.
        Song? addedSong = _mobileSheetsCommonApp!.Ldm!.AddSong(addList.Albums, addList.Artists, addList.Genres, addList.SourceTypes, addList.Composers, 
            addList.CustomGroups, song.Files, song.AudioFiles, song.Pages, addList.Keys, addList.Signatures, addList.Years, addList.Collections, song);
        
        if (addedSong != null)
            _mobileSheetsCommonApp.Ldm.AddRecentObjectToDB(new RecentEntry(-1, addedSong));
        
        // Add setlists to song
        foreach (Setlist setlist in addList.Setlists)
        {
            _mobileSheetsCommonApp.Ldm.AddSongToGroup(setlist, addedSong!);
        }
        
        return addedSong!;
    }

    /// <summary>
    /// Looks up a group of the given table by name and creates it when absent. It adds the group to
    /// toFillList if it isn't there yet.
    /// </summary>
    private void PopulateSubgroup<T>(DbColumnList dbList, string name, int dbTable, List<T> toFillList) where T : SongGroup
    {
        SongGroup? artistMeta = _mobileSheetsCommonApp!.Ldm.FindSongGroup(dbList, name, dbTable);
        if (artistMeta == null)
        {
            artistMeta = _mobileSheetsCommonApp.Ldm.AddNewGroup(name, dbTable);
            toFillList.Add((T)artistMeta);
        }
        else if (!toFillList.Contains((T)artistMeta))
        {
            toFillList.Add((T)artistMeta);
        }
    }

    /// <summary>
    /// Maps folder names to groups using the format fields. name is split on both slash kinds, at
    /// most level fields are used, and the span sits at the end or the start of the names. With
    /// names Rock, Beatles, Help at level 3 and fields Artist, Album: applying to the end gives
    /// start 1 and end 3, so Beatles becomes the artist and Help the album. Otherwise start 0 and
    /// end 2 give Rock and Beatles.
    /// </summary>
    private void PopulateMetadata(GroupAddList song, string name, int level, Song songData)
    {
        string[] values = name.SplitEx(new char[] { '\\', '/' });
        int nameCount = values.Length;

        // At level 0, the chosen root, fieldCount is 0, so nothing is populated.
        int fieldCount = Math.Min(_metadataFormatFields.Count, level);
        int start = 0, end = nameCount;

        if (_applyFormatToEnd)
        {
            start = nameCount - fieldCount;
            // Clamped when there are fewer names than fields.
            if (start < 0)
                start = 0;
        }
        else
            end = fieldCount;

        int k = 0;
        for (int i = start; i < end; i ++)
        {
            // k walks the format fields from the first, whichever end of the names the span starts
            // at.
            MetadataFormatField field = _metadataFormatFields[k++];
            
            switch (field.Field)
            {
                case 0:
                    PopulateSubgroup(Artist._dbList, values[i], SongGroup.GROUP_ID_ARTIST, song.Artists);
                    break;
                case 1:
                    PopulateSubgroup(Album._dbList, values[i], SongGroup.GROUP_ID_ALBUM, song.Albums);
                    break;
                case 2:
                    PopulateSubgroup(Genre._dbList, values[i], SongGroup.GROUP_ID_GENRE, song.Genres);
                    break;
                case 3:
                    PopulateSubgroup(Composer._dbList, values[i], SongGroup.GROUP_ID_COMPOSER, song.Composers);
                    break;
                case 4:
                    PopulateSubgroup(SourceType._dbList, values[i], SongGroup.GROUP_ID_SRC_TYPE, song.SourceTypes);
                    break;
                case 5:
                    PopulateSubgroup(CustomGroup._dbList, values[i], SongGroup.GROUP_ID_CUSTOM_GROUP, song.CustomGroups);
                    break;
                case 6:
                    PopulateSubgroup(Key._dbList, values[i], SongGroup.GROUP_ID_KEY, song.Keys);
                    break;
                case 7:
                    PopulateSubgroup(Signature._dbList, values[i], SongGroup.GROUP_ID_SIGNATURE, song.Signatures);
                    break;
                case 8:
                    // Fields 8 and 9 set the song's text fields directly instead of adding groups.
                    songData.Custom = values[i];
                    break;
                case 9:
                    songData.Custom2 = values[i];
                    break;
                case 10:
                    PopulateSubgroup(Year._dbList, values[i], SongGroup.GROUP_ID_YEAR, song.Years);
                    break;
                case 11:
                    PopulateSubgroup(Collection._dbList, values[i], SongGroup.GROUP_ID_COLLECTION, song.Collections);
                    break;
                case 12:
                    PopulateSubgroup(Setlist._dbList, values[i], SongGroup.GROUP_ID_SETLIST, song.Setlists);
                    break;
            }
        }
    }

    /// <summary>
    /// Splits the stored string on '/', dropping empty parts and names for which GetField returns
    /// -1.
    /// </summary>
    private void SetupMetadataFormat()
    {
        _metadataFormatFields.Clear();
        string[] fields = _metadataFormatStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        
        foreach (var field in fields)
        {
            int id = MetadataFormatField.GetField(field);
            if (id != -1)
                _metadataFormatFields.Add(new MetadataFormatField(id));
        }
    }
    
    /// <summary>
    /// Joins the field names with '/', and the text box shows them with spaces around each slash.
    /// With save false, the stored string is left as loaded.
    /// </summary>
    private void UpdateMetadataFormatStr(bool save)
    {
        StringBuilder sb = new StringBuilder();
        foreach (MetadataFormatField field in _metadataFormatFields)
        {
            if (sb.Length > 0)
                sb.Append("/");
            sb.Append(field.Str);
        }

        string formatStr = sb.ToString();
        if (save)
            _metadataFormatStr = formatStr;

        txtMetadataFormatStr.Text = formatStr.Replace("/", " / ");
    }

    /// <summary>
    /// Receives the edited field list from MetadataFormatDialog and takes it over. It writes the
    /// format and the end flag to preferences at once, but only if the document opens.
    /// </summary>
    private void FormatMetadataListener(List<MetadataFormatField> metadataFields, bool applyFormatToEnd)
    {
        try
        {
            _metadataFormatFields = metadataFields;
            _applyFormatToEnd = applyFormatToEnd;
            
            UpdateMetadataFormatStr(true);
            
            // Save to prefs immediately
            Utility.PreferenceDocument prefs = new Utility.PreferenceDocument(PreferenceKeys.BatchDocument);
            if (prefs.Open(true))
            {
                prefs.PutValue(MetaFormatStrKey, _metadataFormatStr);
                prefs.PutValue(ApplyFormatToEndKey, _applyFormatToEnd);
                prefs.Commit();
            }
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }

    /// <summary>
    /// The progress dialog's cancel sets the stop flag; the running scan and the track wait loop
    /// notice it at their next check.
    /// </summary>
    private Task<bool> CancelBtnListener(ProgressDialog dialog)
    {
        _foundSomething = true;
        return Task.FromResult(true);
    }

    private async void GroupEditListener(SongGroup group)
    {
        await _handler!.SendCachedCommands(null);
    }

    /// <summary>
    /// Must run after the form is read. It copies the form groups into _metadataAddList and builds
    /// a new importer wired to this window's callbacks and options. It then starts RunStartImport
    /// on the thread pool without awaiting it.
    /// </summary>
    public Task StartImport()
    {
        _metadataAddList.SetGroups(_groupListManager);
        
        _fileImporter = new FileImporter(new FileImportListenerImpl(ProgressListener, MsfProgressListener,
            CroppingListener, AddSongToDatabase, End, CancelCheck, GetMetadataAddList), _selectedIndex, _autoCrop, _extractPdfMetadata, _handler, this);
        _fileImporter.AvoidDuplicates = _avoidDuplicates;
        _fileImporter.UpdateOnMatch = _updateOnMatch;
        _fileImporter.IsBatchImport = true;
        
        _ = Task.Run(RunStartImport);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Async void adapters let the importer's plain callbacks post to the UI thread without
    /// waiting.
    /// </summary>
    private async void ProgressListener(string fileName, int totalSum)
    {
        await UpdateProgress(fileName, totalSum).ConfigureAwait(false);
    }

    private async void MsfProgressListener(string message)
    {
        await UpdateMsfProgress(message).ConfigureAwait(false);
    }

    private async void CroppingListener(string fileName, int totalSum)
    {
        await OnCropping(fileName, totalSum).ConfigureAwait(false);
    }

    /// <summary>
    /// Called by the importer to stop; it sets the same flag as cancel and records the cancelled
    /// message in the results.
    /// </summary>
    private void End()
    {
        _foundSomething = true;
        _fileImporter.StatusBuffer.Append(StringLoader.Get("MSG_IMPORT_CANCELLED"));
    }

    private bool CancelCheck()
    {
        return _foundSomething;
    }

    private GroupAddList GetMetadataAddList()
    {
        return _metadataAddList;
    }

    /// <summary>
    /// Both wrappers let ShowImportResults be dispatched to the UI thread and report errors through
    /// the exception handler.
    /// </summary>
    private async Task ShowCancelledResults()
    {
        try
        {
            await ShowImportResults();
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }

    private async Task ShowBatchResults()
    {
        try
        {
            await ShowImportResults();
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }
    
    /// <summary>
    /// Background body of the import. It initializes the importer, walks every chosen folder at
    /// level 0 with an empty relative path, ends the import, then sends audio tracks song by song.
    /// Any exception is written into the status buffer, and the results are shown on the UI thread.
    /// </summary>
    private async Task RunStartImport()
    {
        try
        {
            _fileImporter.Initialize();

            foreach (string path in _recentFolders)
            {
                await ImportDirectory(path, "", 0).ConfigureAwait(false);
            }
            await _fileImporter.EndImport();

            foreach (Song song in _fileImporter.Songs)
            {
                // Songs without audio files need no transfer.
                if (song.AudioFiles.Count <= 0) 
                    continue;

                string folder = "";

                // With subdirectories enabled, tracks go to a folder named after the song's
                // trimmed, filename-prepared title; otherwise the folder is empty.
                if (StorageConfig.CreateSubdirectories)
                {
                    folder = FileUtils.PrepareFilename(song.Title.Trim());
                }
                
                // Set before sending so OnTrackPaths knows which song's audio files to update.
                _song = song;
                
                await _handler!.SendTracks(song, song.Id, 0, folder, this);

                // Wait for the tablet to report the track paths
                while (!_are.WaitOne(1000))
                {
                    // The wait wakes every second to check the stop flag and the connection. On
                    // either, the results so far come up and the remaining songs are not sent.
                    if (_foundSomething || !_handler.IsConnected)
                    {
                        await Dispatcher.UIThread.InvokeAsync(ShowCancelledResults);
                        return;
                    }
                }
            }
            
            await Dispatcher.UIThread.InvokeAsync(ShowBatchResults);
        }
        catch (Exception e)
        {
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    _fileImporter.StatusBuffer.Append(
                        StringLoader.Get("MSG_FILE_ERROR", e.ToString()));
                    _fileImporter.StatusBuffer.AppendLine();
                    await ShowImportResults();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandleException(ex);
                }
            });
        }
    }

    /// <summary>
    /// Gives the songs the importer set aside in IgnoredSongs the form metadata, inside one
    /// transaction. It then closes the progress dialog, appends the totals, shows the results, and
    /// closes with true.
    /// </summary>
    public async Task ShowImportResults()
    {
        List<Song> ignoredSongs = _fileImporter.IgnoredSongs;
        if (ignoredSongs.Count > 0)
        {
            _mobileSheetsCommonApp!.Ldm.BeginTransaction();

            foreach (Song song in ignoredSongs)
            {
                GroupAddList list = new GroupAddList();
                
                AddDefaultMetadata(_metadataAddList.Keys, song.Keys, list.Keys);
                AddDefaultMetadata(_metadataAddList.Albums, song.Albums, list.Albums);
                AddDefaultMetadata(_metadataAddList.Artists, song.Artists, list.Artists);
                AddDefaultMetadata(_metadataAddList.Signatures, song.Signatures, list.Signatures);
                AddDefaultMetadata(_metadataAddList.Genres, song.Genres, list.Genres);
                AddDefaultMetadata(_metadataAddList.Composers, song.Composers, list.Composers);
                AddDefaultMetadata(_metadataAddList.CustomGroups, song.CustomGroups, list.CustomGroups);
                AddDefaultMetadata(_metadataAddList.Years, song.Years, list.Years);
                AddDefaultMetadata(_metadataAddList.SourceTypes, song.SourceTypes, list.SourceTypes);
                AddDefaultMetadata(_metadataAddList.Collections, song.Collections, list.Collections);
                // Only the form's setlists are linked; the song's own setlists aren't merged here.
                CommonUtils.AddNonDuplicates(_metadataAddList.Setlists, list.Setlists);
                
                // ResolveDelta reconciles each combined list with the song's current groups before
                // the song's lists are replaced below.
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Albums, song.Albums, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Artists, song.Artists, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Genres, song.Genres, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Composers, song.Composers, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.CustomGroups, song.CustomGroups, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Keys, song.Keys, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Signatures, song.Signatures, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.SourceTypes, song.SourceTypes, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Years, song.Years, song, song, true);
                _mobileSheetsCommonApp.Ldm.ResolveDelta(list.Collections, song.Collections, song, song, true);
            
                song.SetAlbums(list.Albums);
                song.SetArtists(list.Artists);
                song.SetGenres(list.Genres);
                song.SetComposers(list.Composers);
                song.SetSourceTypes(list.SourceTypes);
                song.SetCustomGroups(list.CustomGroups);
                song.SetKeys(list.Keys);
                song.SetSignatures(list.Signatures);
                song.SetYears(list.Years);
                song.SetCollections(list.Collections);

                // Set setlists
                foreach (Setlist setlist in list.Setlists)
                {
                    _mobileSheetsCommonApp.Ldm.AddSongToGroup(setlist, song);
                }
            }
            _mobileSheetsCommonApp.Ldm.EndTransaction(true);
        }
    
        if (_progressDialog != null)
            _progressDialog.Close();

        if (_fileImporter.StatusBuffer.Length > 0)
        {
            _fileImporter.StatusBuffer.AppendLine();
        }

        // Successes are files minus errors: 10 files with 2 errors pass 8 and 10 to the results
        // text.
        _fileImporter.StatusBuffer.Append(
            StringLoader.Get("TEXT_IMPORT_RESULTS", _fileImporter.FileCount - _fileImporter.ErrorCount,
                _fileImporter.FileCount));
        
        var dialog = new ImportResultsDialog(_fileImporter.StatusBuffer.ToString());
        await dialog.ShowDialog(this);
        
        Close(true);
    }
    
    /// <summary>
    /// Closes with false once the message is dismissed.
    /// </summary>
    public async Task ShowErrorDialog(string msg)
    {
        await CommonUtils.ShowDialog(this, msg);
        Close(false);
    }

    /// <summary>
    /// Caps the path box width to the grid width minus the label, the folder button and a fixed
    /// margin, so long paths don't widen the layout.
    /// </summary>
    private void overallGrid_SizeChanged(object? sender, SizeChangedEventArgs e)
    {
        if (overallGrid != null && txtPaths != null && lblPaths != null && btnOpenFolder != null)
        {
            txtPaths.MaxWidth = overallGrid.Bounds.Width - lblPaths.Bounds.Width - btnOpenFolder.Bounds.Width - 74;
        }
    }

    /// <summary>
    /// Registered for drag enter only. Copy is offered when the data holds at least one folder, and
    /// none otherwise.
    /// </summary>
    private void OnDragOver(object? sender, DragEventArgs e)
    {
        if (e.Data.Contains(DataFormats.Files))
        {
            var files = e.Data.GetFiles();

            if (files != null)
            {
                // Only allow folders
                bool hasFolder = false;
                foreach (var storageItem in files)
                {
                    if (storageItem is IStorageFolder)
                    {
                        hasFolder = true;
                        break;
                    }
                }

                e.DragEffects = hasFolder
                    ? DragDropEffects.Copy
                    : DragDropEffects.None;
                
                return;
            }
        }

        e.DragEffects = DragDropEffects.None;
    }

    /// <summary>
    /// Dropped folders replace the selection, and plain files are ignored. The next Start click's
    /// HasPaths check then sees the dropped folders.
    /// </summary>
    private void OnDrop(object? sender, DragEventArgs e)
    {
        var files = e.Data.GetFiles();
        
        if (files != null)
        {
            _recentFolders.Clear();
            StringBuilder sb = new StringBuilder();

            foreach (var storageItem in files)
            {
                if (storageItem is IStorageFolder)
                {
                    string path = CommonUtils.LocalPath(storageItem);
                    _recentFolders.Add(path);

                    if (sb.Length > 0)
                        sb.Append(CommonUtils.FOLDER_SEPARATOR);
                    sb.Append(path);
                }
            }
                
            txtPaths.Text = sb.ToString();
        }
    }
}
