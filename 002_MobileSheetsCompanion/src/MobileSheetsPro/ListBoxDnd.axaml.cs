/*
 * Reorders items within one list box, or moves them between list boxes, when the lists'
 * ItemsSource is an IList<T>. Each drag callback first calls the private Validate. It resolves the
 * source list recorded statically by ListBoxDragHandler, the target list, the item under the
 * cursor, and whether the cursor is in that item's upper or lower half, storing all of these in
 * the shared _locals. Enter and Over add and swap style classes that mark the drop side. Leave and
 * Drop clear those classes. Execute shifts the target index for the drop side, moves the item
 * through the base MoveItem, and then selects the item at that index. Execute and Drop reset the
 * static source reference.
 */
#nullable enable
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactions.DragAndDrop;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MobileSheetsPro;

public class ListBoxDnd<T> : DropHandlerBase where T : class
{
    private enum Direction
    {
        Up = 0,
        Down = 1,
    };

    /// <summary>
    /// Holds the results of the last successful Validate. The fields keep their earlier values when
    /// a check fails, and both indexes start at -1.
    /// </summary>
    private struct DndLocals
    {
        public Avalonia.Controls.ListBox sourceList;
        public Avalonia.Controls.ListBox targetList;
        public IList<T> sourceItemsList;
        public IList<T> targetItemsList;
        public int oldIndex;
        public int newIndex;
        public Direction direction;

        public DndLocals()
        {
            direction = Direction.Up;
            sourceList = null;
            targetList = null;
            sourceItemsList = null;
            targetItemsList = null;
            oldIndex = -1;
            newIndex = -1;
        }
    }
    
    private const string DRAGGING_UP_CLASS = "dragging-up";
    private const string DRAGGING_DOWN_CLASS = "dragging-down";
    
    /// <summary>
    /// One instance per handler, so values written by Validate are read back by the callback that
    /// called it.
    /// </summary>
    private DndLocals _locals = new();
    
    public override bool Validate(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
    {
        return Validate(sender, e, sourceContext);
    }

    public override bool Execute(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
    {
        if (!Validate(sender, e, sourceContext))
        {
            ListBoxDragHandler.CurrentDndSourceListBox = null;
            return false;
        }

        // Moving item
        if (!object.Equals(_locals.sourceList, _locals.targetList) && _locals.direction == Direction.Down)
        {
            // Across two lists, a drop on the lower half goes after the target: a target at index
            // 2 gives 3.
            _locals.newIndex += 1; 
        }
        else if (_locals.oldIndex > _locals.newIndex && _locals.direction == Direction.Down)
        {
            // Same list, item moving up, drop on the lower half: an old index of 5 and a target of
            // 2 give 3, just after the target.
            _locals.newIndex += 1;
        }
        else if (_locals.oldIndex < _locals.newIndex && _locals.direction == Direction.Up)
        {
            // Same list, item moving down, drop on the upper half: an old index of 1 and a target
            // of 4 give 3, one less because the dragged item sits above the target.
            _locals.newIndex -= 1;
        }

        MoveItem(_locals.sourceItemsList, _locals.targetItemsList, _locals.oldIndex, _locals.newIndex);
        
        // Update selected item after drop
        _locals.targetList.SelectedIndex = _locals.newIndex;
        // Brings the entry at the adjusted index into view in the target list.
        _locals.targetList.ScrollIntoView(_locals.targetItemsList[_locals.newIndex]);

        // Clearing the source makes later callbacks fail Validate until ListBoxDragHandler records
        // a new drag.
        ListBoxDragHandler.CurrentDndSourceListBox = null;
        return true;
    }

    public override void Enter(object? sender, DragEventArgs e, object? sourceContext, object? targetContext)
    {
        if (!Validate(sender, e, sourceContext))
        {
            e.DragEffects = DragDropEffects.None;
            e.Handled = true;
            return;
        }
        
        var dir = _locals.direction switch
        {
            Direction.Up => DRAGGING_DOWN_CLASS,
            Direction.Down => DRAGGING_UP_CLASS,
            _ => throw new UnreachableException($"Direction: {_locals.direction}"),
        };

        // The class stays on the list until Over swaps it or Leave or Drop clears it.
        _locals.targetList.Classes.Add(dir);
        // OR-ing keeps any effects already set while allowing move, copy and link.
        e.DragEffects |= (DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);
        e.Handled = true;
    }

    public override void Over(object? sender, DragEventArgs e, object? sourceContext, object? targetContext)
    {
        if (!Validate(sender, e, sourceContext))
        {
            e.DragEffects = DragDropEffects.None;
            e.Handled = true;
            return;
        }

        e.DragEffects |= (DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);
        e.Handled = true;

        var dir = _locals.direction switch
        {
            Direction.Up => (Add: DRAGGING_UP_CLASS, Remove: DRAGGING_DOWN_CLASS),
            Direction.Down => (Add: DRAGGING_DOWN_CLASS, Remove: DRAGGING_UP_CLASS),
            _ => throw new UnreachableException($"Direction: {_locals.direction}"),
        };

        // Prevent data binding thrashing
        if (_locals.targetList.Classes.Contains(dir.Add)) 
            return;
        
        // Removing the opposite class first means that crossing an item's midpoint replaces one
        // indicator with the other.
        _locals.targetList.Classes.Remove(dir.Remove);
        _locals.targetList.Classes.Add(dir.Add);
    }

    public override void Leave(object? sender, RoutedEventArgs e)
    {
        base.Leave(sender, e);
        // ClearDragIndicator ignores the null produced when sender is not a ListBox.
        ClearDragIndicator(sender as ListBox);
    }

    public override void Drop(object? sender, DragEventArgs e, object? sourceContext, object? targetContext)
    {
        ClearDragIndicator(sender as ListBox);
        base.Drop(sender, e, sourceContext, targetContext);
        ListBoxDragHandler.CurrentDndSourceListBox = null;
    }
    
    /// <summary>
    /// Returns false without changing _locals when no drag source is recorded, when sender is not a
    /// ListBox, when the dragged context is not a T, when either ItemsSource is not an
    /// IList&lt;T&gt;, or when the dragged item is no longer in the source list.
    /// </summary>
    private bool Validate(object? sender, DragEventArgs e, object? sourceContext)
    {
        // Grab source listBox
        if (ListBoxDragHandler.CurrentDndSourceListBox is not { } sourceListBox ||
            sender is not Avalonia.Controls.ListBox targetListBox ||
            sourceContext is not T sourceItem ||
            sourceListBox.ItemsSource is not IList<T> sourceItemsList ||
            targetListBox.ItemsSource is not IList<T> targetItemsList ||
            sourceItemsList.IndexOf(sourceItem) == -1)
        {
            return false;
        }
        
        // We cannot simply use e.Source as is is the element where the cursor enters
        // We need to find the rendered element below the cursor
        var visualUnderCursor = targetListBox.GetVisualAt(e.GetPosition(targetListBox), 
            static x => x.FindDescendantOfType<DataGridCell>() is not null);
        // The hit-test filter accepts only visuals that contain a DataGridCell. The DataContext of
        // the hit visual must be a T, and it becomes the drop target.
        if (visualUnderCursor is not Control targetElementOrParent ||
            visualUnderCursor.DataContext is not T targetItem)
        {
            return false;
        }
        
        var itemBelowCursor = visualUnderCursor.FindDescendantOfType<ListBoxItem>();
        // The position is relative to the ListBoxItem inside the hit visual, so Y is measured from
        // the top of that item.
        var pos = e.GetPosition(itemBelowCursor);
        
        _locals.sourceList = sourceListBox;
        _locals.targetList = targetListBox;
        _locals.sourceItemsList = sourceItemsList;
        _locals.targetItemsList = targetItemsList;
        
        var height = itemBelowCursor!.DesiredSize.Height;
        // Example: for an item 40 high, Y 15 gives Up because 20 > 15, while Y 25 gives Down.
        _locals.direction = height / 2 > pos.Y ? Direction.Up : Direction.Down;
        
        // The indexes are recomputed on every call, so they match the lists at the moment of the
        // drop.
        _locals.oldIndex = sourceItemsList.IndexOf(sourceItem);
        _locals.newIndex = targetItemsList.IndexOf(targetItem);
        
        return true;
    }
    
    /// <summary>
    /// Called by Leave and Drop to take the drop-side marker class off the list.
    /// </summary>
    private static void ClearDragIndicator(Avalonia.Controls.ListBox? x)
    {
        if (x is null) return;
        _ = x.Classes.Remove(DRAGGING_DOWN_CLASS) || x.Classes.Remove(DRAGGING_UP_CLASS);
    }
}
