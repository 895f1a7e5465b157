/*
 * Shows a window where the user sets import options for a list of file paths and picks the groups
 * to attach. The constructor loads the saved choices from the "ImportDialog" preference document,
 * and the Loaded handler sets up the group input boxes and copies those values into the controls.
 * OK copies the control state back into the fields, fills Groups and closes with true, so callers
 * read the public properties after the dialog closes. The closing handler saves the current
 * control state, whether the user pressed OK or Cancel.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Icons;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using Utility;
using Window = Avalonia.Controls.Window;

namespace MobileSheetsCompanion.Dialogs;

public partial class ImportDialog : Window
{
    /// <summary>
    /// These values are stored as the selected index of cbDuplicateBehavior, so they must match the
    /// order of the "duplicate_behaviors" string list.
    /// </summary>
    public const int DUPLICATE_BEHAVIOR_NEW = 0;
    public const int DUPLICATE_BEHAVIOR_IGNORE = 1;
    
    public List<string> Paths { get; }

    public int TitleType
    {
        get { return importTitleType; }
    }

    public bool AutoCrop
    {
        get { return autoCrop; }
    }

    public int DuplicateBehavior
    {
        get { return duplicateBehavior; }
    }

    public GroupAddList Groups
    {
        get { return groups; }
    }

    public bool ExtractPdfTitle
    {
        get { return extractPdfTitle; }
    }

    private PreferenceDocument document = null;
    /// <summary>
    /// Field initial values are the defaults used when the preference document does not open or
    /// lacks a key.
    /// </summary>
    private bool autoCrop = true;
    private int importTitleType;
    private int duplicateBehavior;
    private bool extractPdfTitle = true;
    private GroupAddList groups = new GroupAddList();
    private ConnectionHandler connectionHandler;

    private GroupListManager groupListManager = null;

    public ImportDialog()
    {
        InitializeComponent();
    }

    public ImportDialog(List<string> paths, ConnectionHandler handler)
    {
        InitializeComponent();

        Icon = CommonUtils.GetIcon(MaterialIconKind.Import);
        connectionHandler = handler;
        Paths = paths;
        document = new PreferenceDocument("ImportDialog");
        if (document.Open(true))
        {
            autoCrop = document.GetBoolean("AutoCrop", autoCrop);
            importTitleType = document.GetInt("ImportTitleType", importTitleType);
            // With no saved value, the default is DUPLICATE_BEHAVIOR_NEW (0).
            duplicateBehavior = document.GetInt("DuplicateBehavior", DUPLICATE_BEHAVIOR_NEW);
            extractPdfTitle = document.GetBoolean("ExtractPdfMetadata", true);
        }

        // The order of these string lists sets the indices that get saved and read back as
        // SelectedIndex.
        cbDuplicateBehavior.ItemsSource = CommonUtils.GetTextBlockList(StringLoader.GetList("duplicate_behaviors"));
        cbImportTitleType.ItemsSource = CommonUtils.GetTextBlockList(StringLoader.GetList("title_type"));
        lblAddCustomGroup.Text = LibraryConfig.CustomGroupName;
        lbFilePaths.ItemsSource = Paths;
        // Only the group-click callback does anything; the other two callbacks are empty.
        this.groupListManager = new GroupListManager((group) => OnGroupClicked(group), () =>
        {
        }, () =>
        {
        }, this);

        Loaded += ImportDialog_Loaded;
    }

    private void ImportDialog_OnClosing(object? sender, WindowClosingEventArgs e)
    {
        // This runs on every close, Cancel included, so the next dialog starts from the last
        // control state even if the import was cancelled.
        document = new PreferenceDocument("ImportDialog");
        if (document.Open(true))
        {
            // GetValueOrDefault stores an unset (null) check state as false.
            document.PutValue("AutoCrop", chkFolderAutoCrop.IsChecked.GetValueOrDefault());
            document.PutValue("ImportTitleType", cbImportTitleType.SelectedIndex);
            document.PutValue("DuplicateBehavior", cbDuplicateBehavior.SelectedIndex);
            document.PutValue("ExtractPdfMetadata", cbUseMetaTitle.IsChecked.GetValueOrDefault());
            document.Commit();
        }
    }

    private void ImportDialog_Loaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribing makes this setup run only once.
        Loaded -= ImportDialog_Loaded;
        
        btnOk.Focus();

        groupListManager.InputBoxArtists = new MultiInputBox(inputArtists, this);
        groupListManager.InputBoxComposers = new MultiInputBox(inputComposers, this);
        groupListManager.InputBoxAlbums = new MultiInputBox(inputAlbums, this);
        groupListManager.InputBoxGenres = new MultiInputBox(inputGenres, this);
        groupListManager.InputBoxSourceTypes = new MultiInputBox(inputSourceTypes, this);
        groupListManager.InputBoxKeys = new MultiInputBox(inputKeys, this);
        groupListManager.InputBoxSignatures = new MultiInputBox(inputSignatures, this);
        groupListManager.InputBoxCustomGroups = new MultiInputBox(inputCustomGroup, this);
        groupListManager.InputBoxSetlists = new MultiInputBox(inputSetlists, this);
        groupListManager.InputBoxCollections = new MultiInputBox(inputCollections, this);
        groupListManager.InputBoxYears = new MultiInputBox(inputYears, this);

        groupListManager.SetupGroupViews();

        // The colon is added only when a custom group name exists; otherwise the label keeps the
        // empty name set in the constructor.
        if (LibraryConfig.CustomGroupName.Length > 0)
        {
            lblAddCustomGroup.Text = LibraryConfig.CustomGroupName + Lang.Resources.colon;
        }

        // The PDF title checkbox is shown only if the setting is on and at least one path is a
        // PDF. For [a.jpg, b.pdf], it becomes visible at the second path and the loop stops.
        if (LibraryConfig.ExtractPdfMetadata)
        {
            foreach (var path in Paths)
            {
                var fileType = FilePath.DetermineFileType(path);
                if (fileType == FilePath.FILE_TYPE_PDF)
                {
                    cbUseMetaTitle.IsVisible = true;
                    break;
                }
            }
        }
        
        // The loaded values are applied here, after the ItemsSource lists were set in the
        // constructor.
        cbImportTitleType.SelectedIndex = importTitleType;
        chkFolderAutoCrop.IsChecked = autoCrop;
        cbDuplicateBehavior.SelectedIndex = duplicateBehavior;
        cbUseMetaTitle.IsChecked = extractPdfTitle;
    }

    /// <summary>
    /// Each group is turned into its ToString text, in the same order; an empty input gives an
    /// empty list.
    /// </summary>
    protected List<string> CreateList<T>(List<T> list) where T : SongGroup
    {
        var newList = new List<string>();
        foreach (var item in list)
        {
            newList.Add(item.ToString());
        }

        return newList;
    }

    /// <summary>
    /// The clicked group is not used; any click sends the connector's cached commands.
    /// </summary>
    private async void OnGroupClicked(SongGroup group)
    {
        await connectionHandler.Connector.SendCachedCommands(null, true);
    }

    /// <summary>
    /// The fields change only on OK; Cancel leaves the loaded values in place. A null check state
    /// counts as false, and a combo box with no selection gives -1.
    /// </summary>
    private void btnOk_OnClick(object? sender, RoutedEventArgs e)
    {
        importTitleType = cbImportTitleType.SelectedIndex;
        autoCrop = chkFolderAutoCrop.IsChecked == true;
        duplicateBehavior = cbDuplicateBehavior.SelectedIndex;
        extractPdfTitle = cbUseMetaTitle.IsChecked == true;
        // The items are generated first, then copied into groups.
        groupListManager.GenerateItems();
        groups.SetGroups(groupListManager);
        Close(true);
    }

    private void btnCancel_OnClick(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }

    /// <summary>
    /// Hides the auto-crop checkbox and the top and options panels.
    /// </summary>
    public void HideTopComponents()
    {
        chkFolderAutoCrop.IsVisible = false;
        topComponetnStack.IsVisible = false;
        optionsStackPanel.IsVisible = false;
    }
} 
