/*
 * Lets the user choose which tabs are shown and in what order by moving entries between two list
 * boxes. The constructor takes tab states from the given TabManager, or reads them itself, and
 * splits them into two collections: rightTabs (visible tabs, shown in LeftListBox) and leftTabs
 * (hidden tabs, shown in RightListBox). Drag-and-drop callbacks, tap and double-tap handlers move
 * TabEntry objects between these collections. OK then writes each tab's visibility and position
 * back and saves them.
 */
using Material.Icons.Avalonia;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Avalonia.Threading;
using Avalonia.Xaml.Interactions.DragAndDrop;
using Avalonia.Xaml.Interactions.Core;
using Material.Icons;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion.Dialogs;

public partial class TabOrderDialog : Window
{
    private TabInfo[] mInfo = null;
    // Initialize tab data
    private ObservableCollection<TabEntry> rightTabs = new ObservableCollection<TabEntry>();
    private ObservableCollection<TabEntry> leftTabs = new ObservableCollection<TabEntry>();

    public TabOrderDialog()
    {
        // xaml only AvaloniaXamlIlCompiler source generator
        InitializeComponent();
    }
    
    public TabOrderDialog(TabManager? tabManager)
    {
        InitializeComponent();
        Icon = CommonUtils.GetIcon(MaterialIconKind.DragVertical);

        // With no TabManager, eleven TabInfo objects are built, each from the resource at the same
        // index, starting hidden at -1, and then filled in from the stored states.
        mInfo = tabManager == null ? null : tabManager.Tabs;
        if (mInfo == null)
        {
            mInfo = new TabInfo[11];
            TabResources[] resources = new TabManager(null).TAB_RESOURCES;
            for (int index = 0; index < mInfo.Length; index++)
            {
                mInfo[index] = new TabInfo(-1, false, resources[index]);
            }
            TabManager.ReadTabStates(mInfo);
        }

        // Index -1 is hidden
        foreach (var tabInfo in mInfo)
        {
            // This test and the one below are exact opposites, so every TabInfo goes into exactly
            // one of the two collections.
            if (!tabInfo.Visible || tabInfo.DisplayIndex < 0)
            {
                leftTabs.Add(new TabEntry { Name = tabInfo.DisplayName, IsAvailable = true, TabInfo = tabInfo});
            }
        }

        // Sort based on index
        var sortedTabs = new List<TabInfo>();
        foreach (var tabInfo in mInfo)
        {
            if (tabInfo.Visible && tabInfo.DisplayIndex >= 0)
            {
                sortedTabs.Add(tabInfo);
            }
        }
        // The order depends on TabInfo's own comparison.
        sortedTabs.Sort();

        foreach (var tabInfo in sortedTabs)
        {
            rightTabs.Add(new TabEntry { Name = tabInfo.DisplayName, IsAvailable = false, TabInfo = tabInfo });
        }

        // Bind ListBox's ItemsSource
        LeftListBox.ItemsSource = rightTabs;
        RightListBox.ItemsSource = leftTabs;

        // Attach drag-and-drop handlers
        if (this.Styles.TryGetResource("LeftDropHandler", this.ActualThemeVariant, out var dropHandler))
        {
            if (dropHandler is TabSelectionDropHandler tabDropHandler)
            {
                tabDropHandler.OnItemMoved = OnItemMoved;
                tabDropHandler.OnInsertItem = OnInsertItem;
            }
        }

        Loaded += OnLoaded;
    }

    // Handle window loading to focus the "OK" button
    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribing means the OK button gets focus on the first load only.
        Loaded -= OnLoaded;
        OkButton.Focus();
    }
    private void OkButton_OnClick(object? sender, RoutedEventArgs e)
    {
        // First pass: Update visibility of all tabs currently in the right column (leftTabs)
        foreach (var entry in leftTabs)
        {
            // Hidden tabs are reset first, so a tab moved out of the displayed list loses its old
            // position.
            entry.TabInfo.Visible = false;
            entry.TabInfo.DisplayIndex = -1;
        }

        var count = rightTabs.Count;
        for (int i = 0; i < count; i++)
        {
            var tabInfo = rightTabs[i].TabInfo;

            // A tab is updated only if the same object is found in mInfo. Its DisplayIndex becomes
            // its list position, so for a displayed list of [A, B], A gets 0 and B gets 1.
            for (int index = 0; index < mInfo.Length; index++)
            {
                if (mInfo[index] == tabInfo)
                {
                    tabInfo.DisplayIndex = i;
                    tabInfo.Visible = true;
                    break;
                }
            }
        }

        TabManager.WriteTabStates(mInfo);

        // The dialog returns true on save and false on cancel.
        Close(true);
    }
    private void CancelButton_OnClick(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
    
    public void OnItemMoved(ListBox listBox, int from, int to)
    {
        // Reordering happens only inside the displayed collection, using the indices the drop
        // handler supplies.
        rightTabs.Move(from, to);
    }
    
    public void OnInsertItem(ListBox lb, TabEntry obj, int index)
    {
        // Defer item movement to avoid manipulating selection across lists
        Dispatcher.UIThread.InvokeAsync(() =>
        {
            // An index outside 0..Count-1 appends the entry. For example, with 3 displayed tabs,
            // index 3 or -1 adds it at the end.
            if (index >= 0 && index < rightTabs.Count)
            {
                leftTabs.Remove(obj);
                rightTabs.Insert(index, obj);
            }
            else
            {
                leftTabs.Remove(obj);
                rightTabs.Add(obj);
            }
        });
    }
    
    public void RemoveDisplayedTabTapped(object? sender, RoutedEventArgs e)
    {
        // The tapped control's DataContext identifies which entry to hide; the entry is added to
        // the end of the hidden list.
        if (sender is Control control && control.DataContext is TabEntry entry)
        {
            rightTabs.Remove(entry);
            entry.IsAvailable = true;
            leftTabs.Add(entry);
        }
    }

    private void LeftListBox_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Selection is cleared 50 ms later, so neither list keeps an item highlighted.
        CommonUtils.RunOnUiAfterDelay(50, () =>
        {
            LeftListBox.SelectedIndex = -1;
        });
    }

    private void RightListBox_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        CommonUtils.RunOnUiAfterDelay(50, () =>
        {
            RightListBox.SelectedIndex = -1;
        });
    }

    private void RightListBox_OnDoubleTapped(object? sender, TappedEventArgs e)
    {
        var listbox = RightListBox;
        // Double-tapping a hidden tab appends it to the end of the displayed order.
        if (listbox.SelectedItem is TabEntry entry)
        {
            leftTabs.Remove(entry);
            rightTabs.Add(entry);
        }
    }
}
