/*
 * Headless UI tests that drive the shared controls with simulated mouse, keyboard and drag input:
 * an autocomplete multi-input box, a seven-star rating control, reordering a list by drag and
 * drop, a multi-choice combo, and a descending grid sort. Each test places the control in a window
 * and shows it so that layout gives its parts real bounds. It then acts on the control and runs
 * the dispatcher's queued jobs before asserting, because the controls' handlers finish on the UI
 * thread. The Click helper changes an element's centre into top-level coordinates and sends a left
 * press and release there.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

public class SharedControlsTests
{
    /// <summary>
    /// The element must already be in a shown window. Without one it has no top level and no bounds
    /// to aim at.
    /// </summary>
    private static void Click(Visual element)
    {
        var root = TopLevel.GetTopLevel(element)!;
        // Aims at the centre of the element's own bounds. For example, a 350x30 element is hit at
        // (175, 15), translated into the window's coordinates.
        var point = element.TranslatePoint(new Point(element.Bounds.Width / 2, element.Bounds.Height / 2), root)!.Value;
        root.MouseDown(point, MouseButton.Left);
        root.MouseUp(point, MouseButton.Left);
        // Runs the queued jobs so that what the click started has finished before the caller
        // checks the result.
        Dispatcher.UIThread.RunJobs();
    }

    // Typing suggests matching items; clicking one adds it as a removable item; its x removes it.
    [AvaloniaFact]
    public void AutoCompleteMultiBox_AddsChosenSuggestionAndRemovesIt()
    {
        var box = new AutoCompleteMultiInputBox { Width = 350 };
        var window = new Window { Width = 400, Height = 300, Content = box };
        window.Show();
        box.SourceList = new List<string> { "Bach", "Beethoven", "Brahms", "Mozart" };

        // Focuses the inner TextBox found among the box's visual descendants, because the typed
        // text goes to the focused element.
        box.TextBoxInput.GetVisualDescendants().OfType<TextBox>().First().Focus();
        window.KeyTextInput("Be");
        Dispatcher.UIThread.RunJobs();
        var list = box.TextBoxInput.ListBox!;
        // Of the four source names, only Beethoven begins with "Be", so the suggestion list holds
        // exactly one item.
        Assert.Equal(new[] { "Beethoven" }, list.Items.Cast<string>());

        Click(list.ContainerFromIndex(0)!);
        Assert.False(box.TextBoxInput.IsDropDownOpen);
        Assert.Equal(new List<string> { "Beethoven" }, box.GetValues());
        var item = box.GetVisualDescendants().OfType<AutoCompleteRemovableItem>().Single();
        Assert.Equal("Beethoven", item.Text);

        // Lays the window out again so the newly added removable item has bounds before its delete
        // sign is clicked.
        window.UpdateLayout();
        Click(item.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "deleteSign"));
        Assert.Empty(box.GetValues());
        Assert.Empty(box.GetVisualDescendants().OfType<AutoCompleteRemovableItem>());
    }

    // Rating: a click on the fourth of the seven stars gives 4 and fills four stars; clicking it again
    // clears it.
    [AvaloniaFact]
    public void RatingControl_TakesValueFromClick()
    {
        var rating = new RatingControl();
        var window = new Window { Width = 400, Height = 100, Content = rating };
        window.Show();
        var stars = rating.GetVisualDescendants().OfType<Avalonia.Controls.Shapes.Path>().ToList();
        // The rating draws its seven stars as Path shapes, and stars[i] is the (i+1)th star.
        Assert.Equal(7, stars.Count);

        Click(stars[3]);
        Assert.Equal(4, rating.Progress);
        Assert.Equal(4, stars.Count(star => star.Classes.Contains("Filled")));

        // Clicking the star that matches the current value clears the rating back to 0.
        Click(stars[3]);
        Assert.Equal(0, rating.Progress);
        Assert.DoesNotContain(stars, star => star.Classes.Contains("Filled"));
    }

    // An item dropped on another item of the list takes its place.
    [AvaloniaFact]
    public void ListDragAndDrop_ReordersItems()
    {
        var items = new System.Collections.ObjectModel.ObservableCollection<string> { "a", "b", "c", "d" };
        var list = new ListBox { ItemsSource = items };
        // The ContextDropBehavior hands drops on this list to the handler, which moves the items.
        Avalonia.Xaml.Interactivity.Interaction.GetBehaviors(list).Add(new Avalonia.Xaml.Interactions.DragAndDrop.ContextDropBehavior { Handler = new ItemsListBoxDropHandler() });
        var window = new Window { Width = 200, Height = 300, Content = list };
        window.Show();

        var target = list.ContainerFromIndex(2)!;
        var point = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), window)!.Value;
        var data = new DataObject();
        // The drag data carries the dragged item itself, "a", under the format the behaviour
        // reads.
        data.Set(Avalonia.Xaml.Interactions.DragAndDrop.ContextDropBehavior.DataFormat, "a");
        // Enter, over and drop are sent in that order, as in a real drag. Dropping on index 2
        // ("c") moves "a" from index 0 to index 2, which gives b, c, a, d.
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.DragEnter, data, DragDropEffects.Move);
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.DragOver, data, DragDropEffects.Move);
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.Drop, data, DragDropEffects.Move);

        Assert.Equal(new[] { "b", "c", "a", "d" }, items);
    }

    /// <summary>
    /// Counts OnItemsSelected calls so the test can check that the listener is told once per OK.
    /// </summary>
    private class ComboListener : MultiComboListener
    {
        public int Calls;
        public void OnItemsSelected(object c) => Calls++;
    }

    // Multi combo: opening the combo brings up the multi-choice list with the chosen items checked;
    // OK shows the new choice in the combo and tells the listener once.
    [AvaloniaFact]
    public void MultiComboBox_OpensChoiceListAndShowsChosenItems()
    {
        var combo = new MobileSheetsCompanion.NonDropdownCombo { Width = 200 };
        var window = new Window { Width = 400, Height = 300, Content = combo };
        window.Show();
        var listener = new ComboListener();
        var multi = new MultiComboBox<string>(window, combo);
        var list = new SelectableList<string> { new("Rock", false), new("Jazz", true), new("Pop", false) };
        multi.SetItems(list, listener, "none", -1, false);
        // Jazz is the only item built as selected, so the combo shows it alone.
        Assert.Equal("Jazz", combo.SelectedItem);
        // Opening the drop-down brings up a MultiChoiceDialog owned by the window, rather than a
        // list.
        combo.IsDropDownOpen = true;
        Dispatcher.UIThread.RunJobs();
        var dlg = window.OwnedWindows.OfType<MobileSheetsCompanion.Dialogs.MultiChoiceDialog>().Single();
        var boxes = dlg.GetVisualDescendants().OfType<CheckBox>().ToList();
        Assert.Equal(new[] { "Rock", "Jazz", "Pop" }, boxes.Select(b => b.Content as string));
        Assert.Equal(new bool?[] { false, true, false }, boxes.Select(b => b.IsChecked));
        boxes[2].IsChecked = true;
        // Raises the Click event directly on the OK button instead of sending mouse input to the
        // dialog.
        dlg.GetVisualDescendants().OfType<Button>().Single(b => b.Name == "okButton").RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        // The chosen items are joined with ", " in list order, not in the order they were checked.
        Assert.Equal("Jazz, Pop", combo.SelectedItem);
        Assert.Equal(new List<string> { "Jazz", "Pop" }, multi.GetSelectedItems());
        Assert.Equal(1, listener.Calls);
        Assert.False(dlg.IsVisible);
    }

    // Library grid sort as GroupControl.SortAllItems applies it: column.Sort() sorts the comparer
    // ascending, so a descending ListSorter must reverse the rows itself (case-insensitive order).
    [AvaloniaFact]
    public void ListSorter_DescendingColumnSortReversesRows()
    {
        var rows = new[] { "bravo", "Alpha", "charlie" }.Select(t => new ListItemObject(t, "", null, false, false)).ToList();
        var column = new DataGridTextColumn { Header = "StrTitle", Binding = new Avalonia.Data.Binding("Title") };
        var grid = new DataGrid { ItemsSource = new Avalonia.Collections.DataGridCollectionView(rows), Columns = { column } };
        new Window { Content = grid }.Show();
        column.CustomSortComparer = new MobileSheetsCompanion.ListSorter("StrTitle", System.ComponentModel.ListSortDirection.Descending);
        column.Sort();
        Dispatcher.UIThread.RunJobs();
        // The order ignores case: a case-sensitive ordinal order would put "Alpha" before both
        // lowercase titles, so it could not come last in a descending sort.
        Assert.Equal(new[] { "charlie", "bravo", "Alpha" }, grid.CollectionView.Cast<ListItemObject>().Select(r => r.Title));
    }
}
