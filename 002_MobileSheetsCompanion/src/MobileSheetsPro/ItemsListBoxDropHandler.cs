/*
 * Moves a list item by drag and drop within one ListBox whose ItemsSource is an IList. Validate
 * and Execute both go through Move, which finds the dragged item and the item under the pointer;
 * Validate only reports whether the drop can happen, and Execute also moves the item and selects
 * it.
 */
using System.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactions.DragAndDrop;

namespace MobileSheetsPro
{
    /// <summary>
    /// Reorders a ListBox's items: the dragged item is moved to the place of the item it is dropped on.
    /// </summary>
    public class ItemsListBoxDropHandler : DropHandlerBase
    {
        public override bool Validate(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
        {
            return Move(sender, e, sourceContext, false);
        }

        public override bool Execute(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
        {
            return Move(sender, e, sourceContext, true);
        }

        private static bool Move(object? sender, DragEventArgs e, object? sourceContext, bool execute)
        {
            if (sender is not ListBox listBox || listBox.ItemsSource is not IList items || sourceContext == null ||
                listBox.GetVisualAt(e.GetPosition(listBox)) is not Control target)
            {
                return false;
            }

            int from = items.IndexOf(sourceContext);
            int to = items.IndexOf(target.DataContext);
            if (from < 0 || to < 0)
            {
                return false;
            }

            // Removing first and then inserting at the target's old index leaves the dragged item
            // where the target was. For example, in A,B,C,D dragging A (0) onto C (2) gives
            // B,C,A,D.
            if (execute && from != to)
            {
                items.RemoveAt(from);
                items.Insert(to, sourceContext);
                listBox.SelectedIndex = to;
            }
            return true;
        }
    }
}
