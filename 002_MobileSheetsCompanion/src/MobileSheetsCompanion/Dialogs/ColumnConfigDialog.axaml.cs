/*
 * Lets the user pick which of the global ViewUtils.Columns are shown and in what order, using two
 * bound lists: displayed columns, and hidden ones that can be added. Each entry wraps a column
 * object. Moves between the lists only change the dialog's own collections until OK writes
 * visibility and positions back to the column data, sorts the columns, saves preferences and
 * refreshes the lists. Cancel closes with false without writing anything back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using static MobileSheetsCompanion.Lang.Resources;

namespace MobileSheetsCompanion.Dialogs;

public partial class ColumnConfigDialog : Window
{
    /// <summary>
    /// Backs ListBoxA in display order; on OK, each entry's position here becomes its column's
    /// Index.
    /// </summary>
    private ObservableCollection<MobileSheetsPro.TabEntry> displayedColumns = new();
    private ObservableCollection<MobileSheetsPro.TabEntry> availableColumns = new();

    public ColumnConfigDialog()
    {
        InitializeComponent();
        Icon = MobileSheetsPro.CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Drag);

        // Populate lists from global collections
        foreach (var column in ViewUtils.Columns)
        {
            // Hidden columns are gathered in a first pass and visible ones in a second, so each
            // list keeps the order of ViewUtils.Columns.
            if (!column.Visible)
            {
                availableColumns.Add(new MobileSheetsPro.TabEntry {
                    IsAvailable = true,
                    Name = column.Name,
                    ColumnData = column
                });
            }
        }
        
        foreach(var column in ViewUtils.Columns)
        {
            if (column.Visible)
            {
                displayedColumns.Add(new MobileSheetsPro.TabEntry {
                    IsAvailable = false,
                    Name = column.Name,
                    ColumnData = column
                });
            }
        }


        ListBoxA.ItemsSource = displayedColumns;
        ListBoxB.ItemsSource = availableColumns;

        // Hook up handler...
        if (Styles.TryGetResource("TabSelectionDropHandler", ActualThemeVariant, out var res))
        {
            if (res is MobileSheetsPro.TabSelectionDropHandler handler)
            {
                handler.OnItemMoved = OnItemMoved;
                handler.OnInsertItem = OnInsertItem;
            }
        }

        Loaded += DialogWindow_Loaded;
    }

    private void DialogWindow_Loaded(object? sender, RoutedEventArgs e)
    {
        // Deregister the event handler if needed.
        Loaded -= DialogWindow_Loaded;

        // Focus the "OK" Button.
        OkButton.Focus();
    }

    private void OkButton_Click(object? sender, RoutedEventArgs e)
    {
        // Hidden and displayed columns are numbered separately from zero. For example, the first
        // hidden column and the first displayed column both get Index 0 and differ only in
        // Visible.
        var count = availableColumns.Count;
        for (int i = 0; i < count; i++)
        {
            var columnData = availableColumns[i].ColumnData;
            columnData.Visible = false;
            columnData.Index = i;
        }
        
        count = displayedColumns.Count;
        for (int i = 0; i < count; i++)
        {
            var columnData = displayedColumns[i].ColumnData;
            columnData.Index = i;
            columnData.Visible = true;
        }
        ViewUtils.Columns.Sort();
        ViewUtils.UpdatePreferenceFile();
        ViewUtils.RefreshLists();
        Close(true);
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }

    public void OnItemMoved(ListBox listBox, int from, int to)
    {
        displayedColumns.Move(from, to);
    }

    /// <summary>
    /// The change is posted to the UI thread instead of being applied at once. An index outside 0
    /// to Count-1, such as -1 or a drop past the last item, appends the entry to the end.
    /// </summary>
    public void OnInsertItem(ListBox lb, MobileSheetsPro.TabEntry obj, int index)
    {
        Dispatcher.UIThread.InvokeAsync(() =>
        {
            if (index >= 0 && index < displayedColumns.Count)
            {
                availableColumns.Remove(obj);
                displayedColumns.Insert(index, obj);
            }
            else
            {
                availableColumns.Remove(obj);
                displayedColumns.Add(obj);
            }
        });
    }

    public void RemoveDisplayedTabTapped(object? sender, RoutedEventArgs e)
    {
        if (sender is Control { DataContext: MobileSheetsPro.TabEntry tab })
        {
            displayedColumns.Remove(tab);
            // Marks the entry as available again before it joins the hidden list.
            tab.IsAvailable = true;
            availableColumns.Add(tab);
        }
    }

    private void ListBox_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Clears the highlight 50 ms after any selection, so these lists never keep a selected
        // row.
        MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(50, () =>
        {
            ListBoxA.SelectedIndex = -1;
        });
    }

    private void ListBoxB_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        MobileSheetsPro.CommonUtils.RunOnUiAfterDelay(50, () =>
        {
            ListBoxB.SelectedIndex = -1;
        });
    }

    private void ListBoxB_OnDoubleTapped(object? sender, TappedEventArgs e)
    {
        // Acts on the current selection and appends it to the end of the displayed list; nothing
        // happens when no entry is selected.
        var entry = ListBoxB.SelectedItem as MobileSheetsPro.TabEntry;
        if (entry != null)
        {
            availableColumns.Remove(entry);
            displayedColumns.Add(entry);
        }
    }
}
