/*
 * Shows an Avalonia window where the user checks any number of strings from a list, narrowed by a
 * case-insensitive literal search and jumped through by an alphabet index. UpdateArrays builds
 * allItems as the master list, and RefreshList copies the matching items into visibleItems, which
 * both the list box and the AlphabetList read. Check toggles, select all/none, GetItem and the
 * delete menu work on visible positions, while OK reports positions in allItems. An optional mode
 * combo disables the list in modes 2 and 3. Closing runs OnDialogClosed and then Cleanup, which
 * detaches handlers, empties the collections and nulls most listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

public partial class MultiChoiceDialog : Window, AlphabetList<CheckedListItem>.OnLetterClickListener {

    public Action? OnDialogClosed { get; set; }

    private AlphabetList<CheckedListItem>? alphabetList;

    /// <summary>
    /// Master list in the order given to UpdateArrays; GetSelectedItems indexes it, so reported
    /// positions match the caller's arrays whatever filter is active.
    /// </summary>
    private List<CheckedListItem>? allItems = new();

    /// <summary>
    /// Null means no filter, and RefreshList then shows every item.
    /// </summary>
    private System.Text.RegularExpressions.Regex? filterRegex = null;

    /// <summary>
    /// Maps each item value to its position in allItems; with duplicate values the last position
    /// wins.
    /// </summary>
    private Dictionary<string, int> itemIndices = new Dictionary<string, int>();

    /// <summary>
    /// The one instance bound to itemListBox and the alphabet list; RefreshList clears and refills
    /// it in place rather than replacing it, so both keep seeing it.
    /// </summary>
    private ObservableCollection<CheckedListItem> visibleItems = new();

    private OnNewButtonHandler? newButtonHandler;

    private ModeListener? modeListener;

    /// <summary>
    /// Index into modeComboBox; 2 and 3 are the values that lock the list.
    /// </summary>
    private int mode = 0;

    protected const int ITEM_LIMIT = 12;

    /// <summary>
    /// Position in visibleItems, not allItems, of the item last chosen for deletion.
    /// </summary>
    private int deleteIndex = -1;

    private DelayedTextWatcher? textWatcher;

    private OnSelectionCompleteListener? selectionCompleteListener = null;
    private OnCancelListener? cancelListener = null;
    private OnDeleteItemListener? deleteItemListener = null;

    /// <summary>
    /// Constructor for the MultiChoiceDialog, which allows users to select multiple items from a list.
    /// </summary>
    public MultiChoiceDialog() {
    }

    /// <summary>
    /// Lists items with their check states; OK reports the checked positions to
    /// selectionListener, Cancel calls cancelListener, and a right click offers delete when
    /// deleteListener is given.
    /// </summary>
    public MultiChoiceDialog(string[] items, bool[] checkedItems, OnSelectionCompleteListener selectionListener,
        OnCancelListener cancelListener, OnDeleteItemListener? deleteListener) {
        InitializeComponent();
        selectionCompleteListener = selectionListener;
        this.cancelListener = cancelListener;
        deleteItemListener = deleteListener;
        // The list is bound before any items exist; everything shown later arrives through
        // RefreshList filling this collection.
        itemListBox.ItemsSource = visibleItems;
        alphabetList = new AlphabetList<CheckedListItem>(alphabetListBox, visibleItems, this, false);
        // Each time the filter box's text changes, FilterList is scheduled through the watcher,
        // which is given 250 along with the callback.
        textWatcher = new DelayedTextWatcher(filterBox, 250, FilterList);
        addItemButton.Click += newButton_Click;
        selectNoneButton.Click += selectNone_Click;
        selectAllButton.Click += selectAll_Click;
        Loaded += window_Loaded;
        Closed += window_Closed;
        // Runs last because RefreshList calls alphabetList.UpdateLetters and needs alphabetList
        // built first.
        UpdateArrays(items, checkedItems);
    }

    /// <summary>
    /// The index comes from the list box, so while a filter is active it can differ from the item's
    /// position in allItems; the delete listener gets this visible index.
    /// </summary>
    private void ShowDeleteMenu(int index, Point position) {
        QuickAction qa = new QuickAction(false);
        qa.AddItem(new QuickItem(StringLoader.Get("delete")));

        qa.OnItemClick = (item, pos, title) => {
            // The menu holds a single item, so position 0 is the only case.
            switch (pos) {
                case 0:
                    deleteIndex = index;
                    deleteItemListener?.OnDeleteItem(this, deleteIndex);
                    break;
            }
        };
        qa.Show(itemListBox, position.X, position.Y + 50, PlacementMode.TopEdgeAlignedLeft);
    }

    private void selectAll_Click(object? sender, RoutedEventArgs re) {
        SelectAll();
    }

    private void selectNone_Click(object? sender, RoutedEventArgs re) {
        SelectNone();
    }

    /// <summary>
    /// Cleans up resources used by the dialog, including event handlers and collections.
    /// </summary>
    public void Cleanup() {
        // Handlers are cleared on every item before the lists are emptied, since the lists are the
        // only references Cleanup has to them.
        foreach (var item in allItems) {
            item.ClearPropertyChanged();
        }
        alphabetList.Cleanup();
        textWatcher.Cleanup();
        visibleItems.Clear();

        addItemButton.Click -= newButton_Click;
        selectNoneButton.Click -= selectNone_Click;
        selectAllButton.Click -= selectAll_Click;
        allItems.Clear();
        itemIndices.Clear();
        alphabetList = null;
        selectionCompleteListener = null;
        cancelListener = null;
        OnDialogClosed = null;
        newButtonHandler = null;
        modeListener = null;
    }

    private void window_Closed(object? sender, EventArgs ea) {
        try {
            // The callback runs before Cleanup, so it still sees the items; any exception from
            // either is passed to ExceptionHandler instead of escaping the close.
            OnDialogClosed?.Invoke();
            Cleanup();
        } catch(Exception e) {
            ExceptionHandler.HandleException(e);
        }
    }

    private void newButton_Click(object? sender, RoutedEventArgs rea) {
        newButtonHandler.OnNewItemClicked(this);
    }
    
    private void window_Loaded(object? sender, RoutedEventArgs rea) {
        // pick up the initial focus on first load.
        Loaded -= window_Loaded;
        // Focus goes to OK first, then FocusSearchText moves it to the filter box, which is where
        // it ends up.
        okButton.Focus();
        TextBox? tb = filterBox.FindDescendantOfType<TextBox>();
        if (tb != null) {
            tb.Classes.Add("SearchText");
        }
        FocusSearchText();
    }

    /// <summary>
    /// Sets the mode listener for the dialog, which handles mode changes.
    /// </summary>
    public void SetModeListener(ModeListener listener) {
        // The handler is attached only after SelectedIndex is set, so the initial mode neither
        // notifies the listener nor changes which controls are enabled.
        mode = listener.GetMode();
        modeListener = listener;
        modeGrid.IsVisible = true;

        // The array is read by its key name; Resources has no displayModeLabel_uid property.
        string[]? modes = StringLoader.GetArray("displayModeLabel_uid");
        CommonUtils.SetTextBlockList(modeComboBox, modes);
        modeComboBox.SelectedIndex = mode;
        modeComboBox.SelectionChanged += modeSpinner_ItemSelected;
    }

    private void modeSpinner_ItemSelected(object? sender, SelectionChangedEventArgs sea) {
        mode = modeComboBox.SelectedIndex;
        if (modeListener != null) {
            modeListener.OnModeChanged(mode);
        }
        // In modes 2 and 3 the list, index, filter and select buttons are disabled.
        bool enabled = mode != 2 && mode != 3;
        itemListBox.IsEnabled = enabled;
        alphabetListBox.IsEnabled = enabled;
        filterBox.IsEnabled = enabled;
        selectNoneButton.IsEnabled = enabled;
        selectAllButton.IsEnabled = enabled;
        if (!enabled) {
            // Only visible items are unchecked, and then the filter text is cleared; through the
            // watcher, clearing it refilters to the full list.
            SelectNone();
            filterBox.Text = "";
        }
    }

    private void FocusSearchText() {
        filterBox.Focus();
    }

    /// <summary>
    /// Returns the item at the specified index in the displayed items list.
    /// </summary>
    public string? GetItem(int index) {
        // Out-of-range indices return an empty string rather than null.
        if (index < 0 || index >= visibleItems.Count) {
            return "";
        }
        return visibleItems[index].Value;
    }

    /// <summary>
    /// Sets the new button handler for the dialog, which will be called when the new button is clicked.
    /// </summary>
    public OnNewButtonHandler? NewButtonHandler {
        get {
            return newButtonHandler;
        }
        set {
            // The button is shown on every assignment, even when the value is null.
            addItemButton.IsVisible = true;
            newButtonHandler = value;
        }
    }

    private void FilterList() {
        // Regex.Escape makes the text a literal, so "a.b" matches only "a.b" and not "axb"; empty
        // text sets null and shows everything.
        filterRegex = filterBox.Text.Length > 0 ? new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(filterBox.Text), System.Text.RegularExpressions.RegexOptions.IgnoreCase) : null;
        RefreshList();
    }

    /// <summary>
    /// Hides the search box and the alphabet index from the dialog.
    /// </summary>
    public void HideFilters() {
        filterBox.IsVisible = false;
        alphabetListBox.IsVisible = false;
        // Hiding the controls alone would leave an empty row, so row 0's height is set to zero.
        mainGrid.RowDefinitions[0].Height = new GridLength(0); // Adjust row height to 0 to collapse it
    }

    /// <summary>
    /// Handles letter click events from the AlphabetList, scrolling to the corresponding item.
    /// </summary>
    public void OnLetterClicked(AlphabetList<CheckedListItem> view, string letter) {

        // A one-character letter picks the first item starting with that character, or else the
        // last item starting with a smaller one; with "Apple" and "Cherry", "B" scrolls to
        // "Apple". The character test is ordinal and case-sensitive.
        char let = letter[0];
        int iter = -1;

        for (int i = 0, n = visibleItems.Count, uLetter = letter.Length; i < n; i++) {
            string item = visibleItems[i].ToString();
            if (uLetter == 1) {
                char item0 = item[0];
                if (item0 == let) {
                    iter = i;
                    break;
                }
                if (item0 < let) {
                    iter = i;
                }
                continue;
            }
            // Longer entries need a whole-string, case-insensitive match.
            if (item.Equals(letter, StringComparison.CurrentCultureIgnoreCase)) {
                iter = i;
                break;
            }
        }
        // No match leaves the scroll position unchanged.
        if (iter < 0) {
            return;
        }
        itemListBox.ScrollIntoView(visibleItems[iter]);
    }

    /// <summary>
    /// Updates the arrays for items and checked items, refreshing the list view.
    /// </summary>
    public void UpdateArrays(string[] items, bool[] checkedItems) {
        // Old items are detached before being dropped; checkedItems must be at least as long as
        // items.
        foreach (var item in allItems) {
            item.ClearPropertyChanged();
        }
        allItems.Clear();
        for (int i = 0; i < items.Length; i++) {
            allItems.Add(new CheckedListItem(items[i], checkedItems[i]));
        }

        // This fill is replaced straight away by RefreshList, which applies whatever filter text
        // is still in effect.
        visibleItems.Clear();
        itemIndices.Clear();
        for (int i = 0; i < allItems.Count; i++) {
            visibleItems.Add(allItems[i]);
            itemIndices[allItems[i].Value] = i;
        }
        RefreshList();
    }

    /// <summary>
    /// Refreshes the item list, applying the current filter and updating the letters.
    /// </summary>
    protected void RefreshList() {
        // Matches keep their allItems order, and the letters are rebuilt from the new contents.
        visibleItems.Clear();
        if (filterRegex != null) {
            foreach (CheckedListItem item in allItems) {
                if (filterRegex.IsMatch(item.Value)) {
                    visibleItems.Add(item);
                }
            }
        } else {
            foreach (var item in allItems) {
                visibleItems.Add(item);
            }
        }
        alphabetList.UpdateLetters();
    }

    /// <summary>
    /// Deselects all items in the list, setting their checked state to false.
    /// </summary>
    private void SelectNone() {
        // Items hidden by the filter keep their check state.
        foreach (CheckedListItem item in visibleItems) {
            item.IsChecked = false;
        }
    }

    /// <summary>
    /// Selects all items in the list, setting their checked state to true.
    /// </summary>
    private void SelectAll() {
        // As in SelectNone, only visible items are affected.
        foreach (CheckedListItem item in visibleItems) {
            item.IsChecked = true;
        }
    }

    /// <summary>
    /// Returns ascending allItems positions; with A, B, C where B and C are checked, the result is
    /// [1, 2].
    /// </summary>
    private List<int> GetSelectedItems() {
        List<int> arrayList = new List<int>();
        for (int i = 0; i < allItems.Count; i++) {
            if (allItems[i].IsChecked == true) {
                arrayList.Add(i);
            }
        }
        return arrayList;
    }

    private void itemList_SelectionChanged(object? sender, SelectionChangedEventArgs sea) {
        if (itemListBox.SelectedIndex < 0) {
            return;
        }
        // The selected index is a visible position, and selecting a row toggles its check.
        visibleItems[itemListBox.SelectedIndex].IsChecked = !visibleItems[itemListBox.SelectedIndex].IsChecked;
    }

    private void okButton_Click(object? sender, RoutedEventArgs re) {
        selectionCompleteListener?.OnSelectionComplete(GetSelectedItems());
        // The close result is true for OK and false for Cancel.
        Close(true);
    }

    private void cancelButton_Click(object? sender, RoutedEventArgs re) {
        // Null is passed here instead of the dialog.
        cancelListener?.OnCancel(null);
        Close(false);
    }

    private void item_PointerPressed(object? sender, PointerPressedEventArgs ppea) {
        if (deleteItemListener == null) {
            return;
        }

        try {
            PointerPoint currentPoint = ppea.GetCurrentPoint(itemListBox);
            // Only a mouse right press opens the menu; touch and pen input are ignored.
            if (ppea.Pointer.Type == PointerType.Mouse && currentPoint.Properties.IsRightButtonPressed) {
                // The row is found through the sender's DataContext when the sender is a control,
                // and through the sender itself otherwise.
                var container = itemListBox.ContainerFromItem((sender as Control)?.DataContext ?? sender);
                if (container != null) {
                    var index = itemListBox.IndexFromContainer(container);
                    if (index >= 0) {
                        // The position is taken relative to the top level, because GetPosition is
                        // passed null.
                        ShowDeleteMenu(index, ppea.GetPosition(null));
                    }
                }
            }
        } catch(Exception e) {
            ExceptionHandler.HandleException(e);
        }
    }

    public interface OnCancelListener {
        void OnCancel(MultiChoiceDialog dialog);
    }

    public interface OnDeleteItemListener {
        Task OnDeleteItem(MultiChoiceDialog dlg, int index);
    }

    public interface OnNewButtonHandler {
        Task OnNewItemClicked(MultiChoiceDialog dialog);
    }

    /// <summary>
    /// Receives allItems positions in ascending order.
    /// </summary>
    public interface OnSelectionCompleteListener {
        void OnSelectionComplete(List<int> selectedItems);
    }
}
