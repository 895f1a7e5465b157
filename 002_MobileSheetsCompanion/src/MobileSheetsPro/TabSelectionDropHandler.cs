using System;
using System.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactions.DragAndDrop;

namespace MobileSheetsPro
{
    /// <summary>
    /// Drops a TabEntry on a ListBox: an entry already in the list is reported through OnItemMoved
    /// (from, to); one dragged in from the other list through OnInsertItem at the row dropped on,
    /// or at the end when dropped below the rows. The callbacks change the lists.
    /// </summary>
    public class TabSelectionDropHandler : DropHandlerBase
    {
        public Action<ListBox, int, int>? OnItemMoved { get; set; }
        public Action<ListBox, TabEntry, int>? OnInsertItem { get; set; }

        public override bool Validate(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
        {
            return Drop(sender, e, sourceContext, false);
        }

        public override bool Execute(object? sender, DragEventArgs e, object? sourceContext, object? targetContext, object? state)
        {
            return Drop(sender, e, sourceContext, true);
        }

        private bool Drop(object? sender, DragEventArgs e, object? sourceContext, bool execute)
        {
            if (sender is not ListBox listBox || listBox.ItemsSource is not IList items || sourceContext is not TabEntry entry)
            {
                return false;
            }

            int to = (listBox.GetVisualAt(e.GetPosition(listBox)) as Control)?.DataContext is TabEntry target
                ? items.IndexOf(target) : -1;
            int from = items.IndexOf(entry);
            if (from >= 0)
            {
                if (to < 0)
                    return false;
                if (execute && from != to)
                    OnItemMoved?.Invoke(listBox, from, to);
                return true;
            }

            if (execute)
                OnInsertItem?.Invoke(listBox, entry, to < 0 ? items.Count : to);
            return true;
        }
    }
}
