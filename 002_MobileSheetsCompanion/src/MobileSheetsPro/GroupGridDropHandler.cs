/*
 * Handles drag-and-drop over a DataGrid of ListItemObject rows, either reordering existing items
 * or inserting a dropped ColoredListItemObject. Validate runs DropAction as a preview on each drag
 * event, marking the hovered row with a DraggingUp or DraggingDown style class taken from the drag
 * data's "Action" entry and scrolling near the edges. Execute runs it for real and reports through
 * OnItemMoved or OnInsertItem. The row style classes are the shared state: Execute clears them,
 * DropAction reapplies them, reads them to pick the insert position, then clears every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactions.DragAndDrop;

namespace MobileSheetsPro;

public class GroupGridDropHandler : DropHandlerBase {
    /// <summary>
    /// Receives the grid, the source index and the target index when an existing item is dropped on
    /// another row.
    /// </summary>
    public Action<DataGrid, int, int>? OnItemMoved { get; set; }
    /// <summary>
    /// Receives the grid, the dropped colored item and the insert index, which is one past the
    /// target row when that row carries DraggingDown.
    /// </summary>
    public Action<DataGrid, ListItemObject, int>? OnInsertItem { get; set; }
    public Func<DragEventArgs, bool>? OnDragEnter { get; set; }
    public Func<DragEventArgs, bool>? OnDrop { get; set; }
    
    public bool IsDragging { get; set; }
    /// <summary>
    /// When false, only ColoredListItemObject sources are accepted and no row highlight classes are
    /// added.
    /// </summary>
    public bool AllowReorder { get; set; } = true;

    private const string DraggingUpClass = "DraggingUp";
    private const string DraggingDownClass = "DraggingDown";
    /// <summary>
    /// Holds the time of the last auto-scroll from TimeUtils.CurrentTime, not a scroll offset, and
    /// is used to throttle scrolling.
    /// </summary>
    private long _scrollY = 0;
    /// <summary>
    /// Caches the reflection lookup of the grid's non-public ScrollInDirection method per grid
    /// Name, so drag events don't repeat it.
    /// </summary>
    Dictionary<string, MethodInfo> cachedMethodInfo = new Dictionary<string, MethodInfo>();

    /// <summary>
    /// Shared by preview (executed false) and drop (executed true); returns whether the drop is
    /// acceptable at the pointer position.
    /// </summary>
    private bool DropAction(DataGrid grid, DragEventArgs e, object? sourceContext, object? targetContext,
        bool executed) {
        var source = sourceContext as ListItemObject;

        if (source is null || grid.GetVisualAt(e.GetPosition(grid)) is not Control targetControl) {
            _ResetDraggingUp(grid);
            
            return (false);
        }

        var target = targetControl.DataContext as ListItemObject;
        var itemsSource = grid.ItemsSource as IList<ListItemObject>;
        // A target that is not in the list gives -1 from IndexOf.
        var sourceIndex = itemsSource.IndexOf(source);
        var targetIndex = itemsSource.IndexOf(target);
        var indexChange = 0;

        var row = targetControl.FindAncestorOfType<DataGridRow>();

        if (row != null)
        {
            var action = e.Data.Contains("Action") ? (string)e.Data.Get("Action") : "";

            if (AllowReorder)
            {
                _AddDraggingDownUpClass(row, action);

                if (executed) {
                    // Execute cleared the classes first, so this reads the class just reapplied
                    // from Action; a DraggingDown drop on row 3 inserts at 4.
                    indexChange = row?.Classes.Contains(DraggingDownClass) == true ? 1 : 0;
                }
            }

            // While previewing, every other row is cleared so only the hovered row stays marked;
            // on drop, all rows are cleared.
            _ResetDraggingUp(grid, executed ? null : row);
            
            // This is a hack to allow smoother scrolling while
            // dragging items.
            if (!cachedMethodInfo.TryGetValue(grid.Name, out var method))
            {

               method = grid.GetType().GetMethod("ScrollInDirection",
                  (BindingFlags.NonPublic | BindingFlags.Instance)!);
               
               cachedMethodInfo[grid.Name] = method;
            }

            // This limits the speed at which the scrolling can
            // occur, otherwise, on some mobile devices and 
            // phones, it can start scrolling like crazy due 
            // to the rapid fire of drag events being called 
            // while dragging.
            var now = TimeUtils.CurrentTime;

            // Scrolls at most once per 250 units of TimeUtils.CurrentTime.
            if (now - _scrollY >= 250)
            {

               var presenter = grid.FindDescendantOfType<DataGridRowsPresenter>();

               if (presenter != null) {
                  // Scrolls down 40 when the row is within 60 of the presenter's bottom and is not
                  // the last item, and up when it is within 5 of the top and is not the first.
                  if (row.Bounds.Bottom > presenter.Bounds.Bottom - 60 && targetIndex < itemsSource.Count - 1) {
                     _scrollY = now;
                     method.Invoke(grid, [40]);
                     grid.InvalidateMeasure();
                  } else if (row.Bounds.Top < presenter.Bounds.Top + 5.0 && targetIndex > 0) {
                     _scrollY = now;
                     method.Invoke(grid, [-40]);
                     grid.InvalidateMeasure();
                  }
               }
            }
        } else {
           _ResetDraggingUp(grid);
        }

        // Dropping an existing item onto itself is accepted but changes nothing; colored items
        // skip this check so they can still be inserted.
        if (source is not ColoredListItemObject && sourceIndex == targetIndex) {
            return true;
        }

        if (executed) {
            if (source is ColoredListItemObject) {
                OnInsertItem?.Invoke(grid, source, targetIndex + indexChange);
            } else if (sourceIndex >= 0) {
                // Moves use the unadjusted target index; indexChange applies only to inserts.
                OnItemMoved?.Invoke(grid, sourceIndex, targetIndex);
            }
        }

        return true;
    }

    public override bool Validate(object? sender, DragEventArgs e, object? sourceContext, object? targetContext,
        object? state) {
        IsDragging = true;

        if (!AllowReorder && sourceContext is not ColoredListItemObject) {
            return false;
        }
        
        if (e.Source is Control && sender is DataGrid grid) {
            return (DropAction(grid, e, sourceContext, targetContext, false));
        }

        return (false);
    }

    public override bool Execute(object? sender, DragEventArgs e, object? sourceContext, object? targetContext,
        object? state) {
        IsDragging = false;
        
        if (!AllowReorder && sourceContext is not ColoredListItemObject) {
            return false;
        }

        // Clearing all rows before DropAction ensures the class read for indexChange comes from
        // this drop's Action.
        _ResetDraggingUp(sender, null);
        
        if (e.Source is Control && sender is DataGrid grid) {
            return (DropAction(grid, e, sourceContext, targetContext, true));
        }

        return (false);
    }

    public override void Cancel(object? sender, RoutedEventArgs e) {
        base.Cancel(sender, e);
        
        _ResetDraggingUp(sender);
        
        IsDragging = false;
    }

    /// <summary>
    /// Removes both highlight classes from every row under the grid except exceptRow; a sender that
    /// is not a grid does nothing.
    /// </summary>
    private static void _ResetDraggingUp(object? sender, DataGridRow? exceptRow = null) {
        var grid = sender as DataGrid;

        if (grid is null) {
            return;
        }
        
        // Reset all of the colors to original.
        var rows = grid?.GetVisualDescendants().OfType<DataGridRow>();
        
        foreach (var row in rows) {
            if (row == exceptRow) {
                continue;
            }

            if (row.Classes.Contains(DraggingUpClass) == true) { 
                row?.Classes?.Remove(DraggingUpClass);
            }
                
            if (row.Classes.Contains(DraggingDownClass) == true) { 
                row?.Classes?.Remove(DraggingDownClass);
            }
        }
    }
    
    /// <summary>
    /// Leaves exactly one of the two classes for a recognised action; any other action, including
    /// an empty one, leaves the row unchanged.
    /// </summary>
    private static void _AddDraggingDownUpClass(DataGridRow row, string action) {
        
        if (action == "DraggingUp") {
            if (row.Classes.Contains(DraggingDownClass)) {
                row.Classes.Remove(DraggingDownClass);
            }

            if (!row.Classes.Contains(DraggingUpClass)) {
                row.Classes.Add(DraggingUpClass);
            }
        } else if (action == "DraggingDown") {
            if (row.Classes.Contains(DraggingUpClass)) {
                row.Classes.Remove(DraggingUpClass);
            }

            if (!row.Classes.Contains(DraggingDownClass)) {
                row.Classes.Add(DraggingDownClass);
            }
        }
    }
}
