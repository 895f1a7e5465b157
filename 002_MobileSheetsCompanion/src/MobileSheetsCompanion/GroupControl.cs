/*
 * Presents a library's groups in one grid, the songs of a chosen group in a second grid and the
 * whole song library in a third, with filtering, sorting, alphabet jump bars and drag-and-drop
 * into a group. The constructor fills the sort selectors. Initialize then wires the managers,
 * filters, pointer handlers and drop handler and does the first fill, and OnLoaded adds columns
 * once the view has loaded. RefreshList is the hub: with no selected group it rebuilds the group
 * grid through PopulateGroupList, otherwise it repopulates the group's songs. FilterManager calls
 * back into FilterList, which rebuilds the library song grid or refreshes the group side.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using MobileSheetsPro;

namespace MobileSheetsCompanion;

public partial class GroupControl : UserControl, FilterManager.FilterListener
{
  private FilterManager groupFilterManager;
  private FilterManager songFilterManager;
  private GroupDataManager groupDataManager;
  private MobileSheetsPro.LibraryAlphabetListBox groupAlphabetListBox;
  private MobileSheetsPro.LibraryAlphabetListBox songAlphabetListBox;
  private List<ListItemObject> groupList = new();
  private List<ListItemObject> songList = new();
  private List<ListItemObject> displayedSongList = new();
  /// <summary>
  /// Null while the group grid is shown; RefreshList and OnReselect use it to decide which list is
  /// active.
  /// </summary>
  private SongGroup? selectedGroup = null;

  private WeakReference<MobileSheetsCompanion.MainWindow> parentWindow = null;
  private ConnectionHandler connectionHandler = null;
  private string currentSort = "StrTitle";
  private ListSortDirection currentDirection = ListSortDirection.Ascending;
  private GroupGridDropHandler? dropHandler;
  private ListItemObject? currentSelection;
  private ListItemObject? previousSelection;
  private ListItemObject? lastSelection;
  /// <summary>
  /// Set on each press by GridPointerPressed and read by the release handlers, together with
  /// rightClicked.
  /// </summary>
  private ListItemObject? pressedItem;
  private bool rightClicked = false;
  private bool songsAlphabetized = false;
  private string baseDuration;
  private List<ListItemObject> itemsToRedraw = new();
  private bool needsRefreshFlag = false;
  private bool _multiSelect = false;
  private static Action<object>? pendingAction;
  private List<ListItemObject> _selectedSongs = new();
  private bool doubleClickPreviewer = false;
  private bool _isDeletingGroup = false;
  private bool _lastMultiSelect = LibraryConfig.GroupMultiSelect;
  private ListItemObject? middleBoxItem;
  private ListItemObject? groupBoxItem;
  private ListItemObject? libBoxItem;
  private const string TEXT_FAILED_SORT_BY_RELATIVE_KEY = "TEXT_FAILED_SORT_BY_RELATIVE_KEY";
  private const string CONFIG_GROUP_FILE = "CONFIG_GROUP";
  private const string CONFIG_GROUP_MULTI_SELECT = "GROUP_MULTI_SELECT";

  public event Action<ListItemObject>? SongSelected;
  public event Action<ListItemObject>? SongFromLibrarySelected;
    
  public bool NeedsRefresh { get => needsRefreshFlag; set => needsRefreshFlag = value; }
  public SongGroup? SelectedGroup => selectedGroup;

  public GroupControl()
  {
    InitializeComponent();
    baseDuration = MobileSheetsPro.StringLoader.Get("StrDuration");
    groupSortSelector.ItemsSource = MobileSheetsPro.StringLoader.GetArray("group_tab_sort_options");
    songSortSelector.ItemsSource = MobileSheetsPro.StringLoader.GetArray("group_sort_options");
    groupSortSelector.OnClick = () => OnClickSortOptions(groupSortSelector, null);
    songSortSelector.OnClick = () => OnClickSortGroupOptions(songSortSelector, null);
    // Sorting is routed through DataGrid_Sorting so column clicks can be handled by this view.
    allSongsList.Sorting += DataGrid_Sorting;
    InitializeGroupList();
  }

  public void Initialize(MobileSheetsCompanion.MainWindow owner, ConnectionHandler handler, GroupDataManager manager)
  {
    // Resolved from the owner's weak reference, so it is null if the target is gone; it is handed
    // to both filter managers.
    PrimaryWindow mainWindow;
    owner.ParentWindow.TryGetTarget(out mainWindow);
    groupDataManager = manager;
    // The alphabet boxes must exist before RefreshList below, because PopulateGroupList pushes
    // headers into groupAlphabetListBox.
    groupAlphabetListBox = new MobileSheetsPro.LibraryAlphabetListBox(groupList2, groupAlphabet, false);
    songAlphabetListBox = new MobileSheetsPro.LibraryAlphabetListBox(allSongsList, songAlphabet, false);
    parentWindow = new(owner);
    connectionHandler = handler;
        
    // Both filter managers report back through FilterList on this control; the group one must be
    // ready before RefreshList, since PopulateGroupList filters with it.
    groupFilterManager = new(MobileSheetsCommonApp.Instance.TitleFormatter, MobileSheetsCommonApp.Instance.CaptionFormatter);
    groupFilterManager.Listener = this;
    groupFilterManager.Initialize(owner, mainWindow, groupFiltering);
    songFilterManager = new(MobileSheetsCommonApp.Instance.TitleFormatter, MobileSheetsCommonApp.Instance.CaptionFormatter);
    songFilterManager.Listener = this;
    songFilterManager.Initialize(owner, mainWindow, songFiltering); 
        
    // Setup sort order
    groupSortSelector.SelectedIndex = LibraryConfig.GroupSortingMethod[groupDataManager.GroupId];
    SortAllItems(currentSort, currentDirection);
        
    RefreshList(false);

    // Acquire the resource with actual theme and see what we get
    Loaded += OnLoaded;
    // The drop handler is looked up in this control's styles for the current theme variant; if it
    // is missing or of another type, the drag-and-drop callbacks stay unwired.
    object? found = null;
    if (Styles.TryGetResource("GroupGridDropHandler", ActualThemeVariant, out found))
    {
      dropHandler = found as GroupGridDropHandler;
      if (dropHandler != null)
      {
        dropHandler.OnItemMoved = OnItemMoved;
        dropHandler.OnInsertItem = OnInsertItem;
      }
    }
    groupList2.SelectedIndex = -1;
    if (groupDataManager.GroupId == SongGroup.GROUP_ID_SETLIST)
    {
      totalduration.IsVisible = true;
    }
    
    // Tunnel routing runs these handlers before the grids' bubbling handlers; all three grids
    // share GridPointerPressed so each release handler can read rightClicked and pressedItem.
    groupList2.AddHandler(DataGrid.PointerPressedEvent, GridPointerPressed, RoutingStrategies.Tunnel);
    groupList2.AddHandler(DataGrid.PointerReleasedEvent, Grid1PointerReleased, RoutingStrategies.Tunnel);
    songList2.AddHandler(DataGrid.PointerPressedEvent, GridPointerPressed, RoutingStrategies.Tunnel);
    songList2.AddHandler(DataGrid.PointerReleasedEvent, HandlePointerReleased, RoutingStrategies.Tunnel);
    allSongsList.AddHandler(DataGrid.PointerPressedEvent, GridPointerPressed, RoutingStrategies.Tunnel);
    allSongsList.AddHandler(DataGrid.PointerReleasedEvent, OnSongListPointerReleased, RoutingStrategies.Tunnel);

    groupFiltering.OpenButton.Click += OnGroupFilterClicked;
    songFiltering.OpenButton.Click += OnSongFilterClicked;
    
    // Tints the multi-select toggle when multi-select is on; when it is off, the foreground is
    // left as it is.
    if (LibraryConfig.GroupMultiSelect)
    {
      toggleMultiSelect.Foreground = new SolidColorBrush(MobileSheetsPro.Colors.ColorFromInt(MobileSheetsPro.Colors.TintColor));
    }

    _multiSelect = LibraryConfig.GroupMultiSelect;
  }

  private void OnGroupFilterClicked(object? sender, RoutedEventArgs e)
  {
    // Each open subscribes OnGroupFilterClicked2 to the popup's close button, and that handler
    // removes itself on close, so open/close cycles don't stack handlers.
    var popup = groupFilterManager._popup;
    popup.CloseButton.Click += OnGroupFilterClicked2;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.DialogContent = popup;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.IsOpen = true;
  }

  private void OnGroupFilterClicked2(object? sender, RoutedEventArgs e)
  {
    groupFilterManager._popup.CloseButton.Click -= OnGroupFilterClicked2;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.IsOpen = false;
  }

  private void OnSongFilterClicked(object? sender, RoutedEventArgs e)
  {
    // Same open/close pairing as the group filter, on the song filter's popup.
    var popup = songFilterManager._popup;
    popup.CloseButton.Click += OnSongFilterClicked2;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.DialogContent = popup;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.IsOpen = true;
  }

  private void OnSongFilterClicked2(object? sender, RoutedEventArgs e)
  {
    songFilterManager._popup.CloseButton.Click -= OnSongFilterClicked2;
    MobileSheetsCommonApp.Instance.MainWindow.mainWindow.PopupHost.IsOpen = false;
  }

  private void GridPointerPressed(object? sender, PointerPressedEventArgs e)
  {
    // The point is taken relative to groupList2 even for the other grids; only the button state is
    // read from it, and that doesn't depend on the element.
    var point = e.GetCurrentPoint(groupList2);
    rightClicked = point.Properties.IsRightButtonPressed;
    // The pressed row's item comes from the DataContext of the element hit, and is null when that
    // isn't a ListItemObject.
    pressedItem = (e.Source as Control)?.DataContext as ListItemObject;
  }
  
  // Dirty -- optimally the grids should only be populated after on load
  private void OnLoaded(object? sender, RoutedEventArgs e)
  {
    // Unsubscribes first so the column setup runs only on the first load; a second insert would
    // add the order column twice.
    Loaded -= OnLoaded;
    ViewUtils.SetupDataGrid(songList2, false, false, false);
    ViewUtils.SetupDataGrid(allSongsList, false, false, false, true);

    Application.Current.TryGetResource("StickyRightHeaderOrderTemplate", 
      ((MobileSheetsPro.MobileSheetsCommonApp.Instance.MainWindow as Visual).ActualThemeVariant),
      out var headerTemplate);
    // Setlists get an extra 44-wide order column at position 0, bound one-way to RelativeIndex,
    // with OnPositionPointerPressed handling presses and a DataHolder tag holding songList2
    // weakly.
    if (groupDataManager.GroupId == SongGroup.GROUP_ID_SETLIST)
    {
      songList2.Columns.Insert(0, new AlignableTextColumn(TextAlignment.Center)
      {
        Binding=new Binding("RelativeIndex", BindingMode.OneWay),
        Header = "StrOrder",
        Width = new DataGridLength(44),
        HeaderTemplate = new FuncDataTemplate<string>((d, n) => headerTemplate as Control, false),
        PointerPressed = OnPositionPointerPressed,
        Tag = new ViewUtils.DataHolder()
        {
          Grid = new WeakReference<DataGrid>(songList2),
          Data = null
        }
      });
    }
  }

  public void OnReselect()
  {
    // Going back from a group's songs returns the flipper to its first page and clears the group,
    // so the next RefreshList rebuilds groups; with no group selected nothing changes.
    if (selectedGroup != null)
    {
      flipper.SelectedIndex = 0;
      selectedGroup = null;
    }
  }

  public void FilterList(FilterManager manager)
  {
    // Song-filter changes rebuild the library song grid; group-filter changes just refresh
    // whichever list RefreshList picks.
    if (manager == songFilterManager)
    {
      SparseBooleanArray? checkSongs = null;
      // With a group open, its song ids are marked so FilterAndColorSongs can tell which library
      // songs it already holds; otherwise null is passed.
      if (selectedGroup != null)
      {
        checkSongs = new();
        foreach (var song in selectedGroup.Songs)
        {
          checkSongs.Put(song.Id, true);
        }
      }
      
      ListItemContainer listItemContainer = songFilterManager.FilterAndColorSongs(MobileSheetsCommonApp.Instance.Ldm.Songs,
        checkSongs);
      var sections = listItemContainer.CreateSections(true, true);
      // The sections are flattened into one list behind a view grouped on SectionName, and each
      // item's selection box follows the multi-select setting.
      displayedSongList.Clear();
      foreach (var section in sections)
      {
        foreach (var so in section.Items)
        {
          displayedSongList.Add(so);
          so.ShowSelectionBox = LibraryConfig.GroupMultiSelect;
        }
      }
      
      var collectionView = new DataGridCollectionView(displayedSongList, true, true);
      collectionView.GroupDescriptions.Add(new DataGridPathGroupDescription("SectionName"));
      allSongsList.ItemsSource = collectionView;
      
      var alphabetHeaders = ListItemContainer.ConvertSectionsToHeaders(sections);
      songAlphabetListBox.UpdateList(alphabetHeaders, true);    
      allSongsList.SelectedIndex = -1;
    }
    else
    {
      RefreshList(false);
    }
  }

  protected void ClearItems(List<ListItemObject> list)
  {
    // Property-changed handlers are cleared on each item before the list itself is emptied.
    foreach (var item in list)
    {
      item.ClearPropertyChanged();
    }
    list.Clear();
  }

  public void Sort()
  {
    SortAllItems(currentSort, currentDirection);
  }
    
  private void SortAllItems(string property, ListSortDirection direction)
  {
    // Finds the first column whose header text equals the property name and sorts it with a
    // ListSorter; if no header matches, nothing is sorted.
    foreach (var column in allSongsList.Columns)
    {
      if (column.Header.ToString().Equals(property))
      {
        column.CustomSortComparer = new ListSorter(property, direction);
        column.Sort();
        break;
      }
    }
  }

  public void OnDisconnect()
  {
    // Only songList items have their handlers cleared; all three lists are then emptied.
    foreach (var item in songList)
    {
      item.ClearPropertyChanged();
    }
    groupList.Clear();
    displayedSongList.Clear();
    songList.Clear();
  }
  
  private void Grid1PointerReleased(object sender, PointerReleasedEventArgs e)
  {
    // A right-button release only resets the flag set in GridPointerPressed, so a right click
    // doesn't reach the double-tap handling below.
    if (rightClicked)
    {
      rightClicked = false;
    }
    else
    {
      // Releases on a button or a path shape clear the selection instead.
      if (e.Source is Button || e.Source is Avalonia.Controls.Shapes.Path)
      {
        groupList2.SelectedIndex = -1;
      }
      else
      {
        // The double-tap handler runs 20 ms later rather than inside this tunnelling handler.
        MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(20, GroupListBox_DoubleTapped);
      }
    }
  }

  /// <summary>The row selected in a grid, or null.</summary>
  private object? GetSelectedItem(DataGrid dataGrid)
  {
    return dataGrid.SelectedItem;
  }

  private async void OnInsertItem(DataGrid dataGrid, ListItemObject item, int position)
  {
    await InsertSongInGroup(item, position);
  }

  /// <summary>
  /// Despite the name, nothing is reordered: it finds the item in the rebuilt list whose Data
  /// matches the remembered row and scrolls it into view, waiting 150 ms when goingUp and 20 ms
  /// otherwise. A null row or no match does nothing.
  /// </summary>
  private void MoveItems(DataGrid dataGrid, List<ListItemObject> items, ListItemObject? row, bool goingUp)
  {
    if (row != null)
    {
      foreach (var item in items)
      {
        if (item.Data == row.Data)
        {
          if (goingUp)
          {
            MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(150, () =>
            {
              dataGrid.ScrollIntoView(item, null);
            });
          } 
          else
          {
            MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(20, () =>
            {
              dataGrid.ScrollIntoView(item, null);
            });
          }
          break;
        }
      }
    }
  }
  
  public void RefreshList(bool restorePosition = true, bool forceGroup = false)
  {
    // With no group selected, or when forceGroup is set, the group grid is rebuilt; otherwise the
    // selected group's songs are.
    if (selectedGroup == null | forceGroup)
    {
      // The bottom visible row is captured before the rebuild replaces the grid's items, so the
      // view can be scrolled back to it.
      ListItemObject? sel = restorePosition ? GetBottommostVisibleItem(groupList2) as ListItemObject : null;
      PopulateGroupList();
      MoveItems(groupList2, groupList, sel, true);
      // The alphabet index is shown only for alphabetical order, since only that order matches
      // its letter headers.
      groupAlphabet.IsVisible = LibraryConfig.GroupSortingMethod[groupDataManager.GroupId] == LibraryConfig.SORT_GROUP_ALPHA;
    }
    else
    {
      ListItemObject? sel = restorePosition ? GetBottommostVisibleItem(songList2) as ListItemObject : null;
      PopulateSongs();
      // Scrolls back, 50 ms later, to the song whose Data equals the remembered row's.
      if (sel != null)
      {
        foreach (ListItemObject item in songList)
        {
          if (item.Data == sel.Data)
          {
            MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(50, () =>
            {
              songList2.ScrollIntoView(item, null);
            });
            break;
          }
        }
      }
      // Within a group, the alphabet bar is shown only when SortBy is 0.
      groupAlphabet.IsVisible = selectedGroup.SortBy == 0;
    }
  }

  public void OnThemeChanged()
  {
    FilterList(songFilterManager);
  }

  /// <summary>
  /// Scans the realized, visible rows of the rows presenter and keeps the one with the largest top
  /// edge: for rows at tops 0, 30 and 60 it returns the row at 60. Because the test is strict and
  /// starts from 0, a row at top 0 is never chosen, so a grid whose only visible row sits at the
  /// top yields null, as does a grid with no presenter.
  /// </summary>
  object? GetBottommostVisibleItem(DataGrid dataGrid)
  {
    // Get the internal presenter that actually draws rows
    var presenter = dataGrid
      .GetTemplateChildren()
      .OfType<DataGridRowsPresenter>()
      .FirstOrDefault();

    if (presenter == null)
    {
      return null;
    }

    object? bottomItem = null;
    double maxBottom = 0.0;

    foreach (var row in presenter.Children.OfType<DataGridRow>())
    {
      // Skip hidden rows
      if (!row.IsVisible)
        continue;

      var bounds = row.Bounds;

      if (bounds.Top > maxBottom)
      {
        bottomItem = row.DataContext;
        maxBottom = bounds.Top;
      }
    }

    return bottomItem;
  }

  public void RecalculateDuration()
  {
    // Runs only with a group open; the text goes to totalduration, which Initialize makes visible
    // only for setlists.
    if (selectedGroup != null)
    {
      int duration = 0;
      int songsWithAudio = 0;
      foreach (var song in selectedGroup.Songs)
      {
        // With audio-based durations, each audio file's Duration is integer-divided by 1000 and
        // summed, and a song counts as covered if it has any audio file; otherwise only songs with
        // a positive Duration add to the total and the count. Example: files of 1500 and 2999 add
        // 1 + 2 = 3.
        if (LibraryConfig.CalculateSetlistDurationUsingAudio)
        {
          foreach (var audioFile in song.AudioFiles)
          {
            duration += audioFile.Duration / 1000;
          }
          if (song.AudioFiles.Count > 0)
          {
            songsWithAudio++;
          }
        }
        else if (song.Duration > 0)
        {
          duration += song.Duration;
          ++songsWithAudio;
        }
      }
      int numSongs = selectedGroup.Songs.Count;
      string value = baseDuration + "StrColon" + TimeUtils.GetDurationAsString(duration);
      // When some songs contributed nothing, the counts are appended, for example 2 covered of 3
      // songs.
      if (songsWithAudio < numSongs)
      {
        value += " (" + songsWithAudio + "StrOf" + numSongs + "StrOfAvailable)";
      }
      totalduration.Text = value;
    }
  }

  /// <summary>
  /// Optionally prepends a formatted creation or modified date to each group's title, sorts with
  /// the given comparison, fixes relative indices and binds the flat list directly, so date orders
  /// get no section grouping and no alphabet header update.
  /// </summary>
  protected int PopulateGroupWithComparison(ListItemContainer data, Comparison<ListItemObject> comparison, bool prependTime, bool useCreationDate)
  {
    if (prependTime)
    {
      foreach (var item in data.Objects)
      {
        if (item.Data == null)
          continue;

        SongGroup group = (SongGroup)item.Data;
        if (useCreationDate)
        {
          item.Title = group.GetFormattedCreationDate("StrDateTextSortFormat") + item.Title;
        }
        else
        {
          item.Title = group.GetFormattedLastModified("StrDateTextSortFormat") + item.Title;
        }
      }
    }
    data.Objects.TimSort(comparison);
    data.FixRelativeIndices();
    groupList.AddRange(data.Objects);
    // Clearing ItemsSource first makes the grid rebind even when it already held this same list
    // instance.
    groupList2.ItemsSource = null;
    groupList2.ItemsSource = groupList;
    groupList2.SelectedIndex = -1;
    return data.Objects.Count;
  }

  protected int PopulateGroupByDateModified(ListItemContainer data)
  {
    return PopulateGroupWithComparison(data, (a, b) =>
    {
      SongGroup sa = (SongGroup)a.Data;
      SongGroup sb = (SongGroup)b.Data;
      // Newest first: b is compared with a, so the group with the later LastModified sorts ahead.
      return sb.LastModified.CompareTo(sa.LastModified);
    }, true, false);
  }

  protected int PopulateGroupByDateCreated(ListItemContainer data)
  {
    return PopulateGroupWithComparison(data, (a, b) =>
    {
      SongGroup sa = (SongGroup)a.Data;
      SongGroup sb = (SongGroup)b.Data;
      // Newest first by creation date, the same reversed comparison as the modified-date
      // comparer.
      return sb.CreationDate.CompareTo(sa.CreationDate);
    }, true, true);
  }

  /// <summary>
  /// Picks a path from the stored sort method for this group type: 1 is creation date, 2 is
  /// modified date, 3 is a numeric sort on generated sortable values, and other values give an
  /// alphabetical, sectioned list.
  /// </summary>
  protected int PopulateGroupList()
  {
    // Old items lose their handlers before the list is refilled.
    ClearItems(groupList);
    var index = groupDataManager.GroupId;
    var sortIndex = LibraryConfig.GroupSortingMethod[index];
    // For sort method 3 the first argument is forced true, and the configured direction is passed
    // to NumericComparison instead.
    var listItemContainer = groupDataManager.GetFilteredGroupList(sortIndex == 3 || LibraryConfig.GroupAscending[index], groupFilterManager);

    if (sortIndex == 3)
    {
      foreach (var item in listItemContainer.Objects)
      {
        if (item.Data != null)
        {
          // Sortable values must be generated before the numeric comparison reads them.
          item.Data.GenerateSortableValue();
        }
      }

      listItemContainer.Objects.TimSort(new NumericComparison(0, true, LibraryConfig.GroupAscending[index]));
    }

    // Date orders return here without building sections; groupList is then filled inside
    // PopulateGroupWithComparison rather than below.
    if (sortIndex == 1)
    {
      return PopulateGroupByDateCreated(listItemContainer);
    }
    if (sortIndex == 2)
    {
      return PopulateGroupByDateModified(listItemContainer);
    }

    // Method 0, method 3 and other values end here, with a view grouped on SectionName and
    // alphabet headers in the configured direction.
    groupList.AddRange(listItemContainer.Objects);
    var sections = listItemContainer.CreateSections(LibraryConfig.GroupAscending[groupDataManager.GroupId],groupDataManager.UsesSortableTitles);
    ListItemContainer.FixRelativeIndices(sections);
    
    var collectionView = new DataGridCollectionView(groupList, true, true);
    collectionView.GroupDescriptions.Add(new DataGridPathGroupDescription("SectionName"));
    groupList2.ItemsSource = collectionView;
    groupList2.SelectedIndex = -1;
    
    var alphabetHeaders = ListItemContainer.ConvertSectionsToHeaders(sections);
    groupAlphabetListBox.UpdateList(alphabetHeaders, LibraryConfig.GroupAscending[groupDataManager.GroupId]);

    return listItemContainer.Objects.Count;
  }
}
