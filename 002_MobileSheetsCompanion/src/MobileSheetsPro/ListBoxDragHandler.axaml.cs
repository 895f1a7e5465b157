#nullable enable
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Xaml.Interactions.DragAndDrop;

namespace MobileSheetsPro;

public class ListBoxDragHandler : IDragHandler
{
    /// <summary>
    /// This is shared across every list, so it lets a drop target find the list the drag began in.
    /// Drop paths reset it to null.
    /// </summary>
    public static ListBox? CurrentDndSourceListBox { get; set; }

    public void BeforeDragDrop(object? sender, PointerEventArgs e, object? context)
    {
        var sourceListBox = sender is DataGridRow dataGridRow
            ? dataGridRow.GetLogicalAncestors().OfType<ListBox>().FirstOrDefault()
            : null;
        
        if (sourceListBox is not null)
        {
            // Each new drag records its own source list. The value is cleared when a drag
            // ends in Execute or Drop.
            CurrentDndSourceListBox = sourceListBox;
        }
    }

    public void AfterDragDrop(object? sender, PointerEventArgs e, object? context)
    {
    }
}
