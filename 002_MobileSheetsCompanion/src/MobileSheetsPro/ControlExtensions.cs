using Avalonia.Controls;
using Avalonia.VisualTree;

namespace MobileSheetsPro;

/// <summary>
/// Helpers that await layout and lifetime events of Avalonia controls.
/// </summary>
public static class ControlExtensions
{
    /// <summary>
    /// Completes once the control is attached to the visual tree.
    /// </summary>
    public static async Task WaitForLoadedAsync(this Control frameworkElement)
    {
        // A control that is already attached has raised Loaded, so waiting for it would never
        // complete.
        if (frameworkElement.IsAttachedToVisualTree())
        {
            return;
        }

        await EventAsync.FromRoutedEvent(x => frameworkElement.Loaded += x, x => frameworkElement.Loaded -= x);
    }

    /// <summary>
    /// Completes once the control raises its Unloaded event.
    /// </summary>
    public static async Task WaitForUnloadedAsync(this Control frameworkElement)
    {
        // No attachment check is made here; if the control is never unloaded, the task never
        // completes.
        await EventAsync.FromRoutedEvent(x => frameworkElement.Unloaded += x, x => frameworkElement.Unloaded -= x);
    }

    /// <summary>
    /// Completes once the control has a width or height other than zero.
    /// </summary>
    public static async Task WaitForNonZeroSizeAsync(this Control frameworkElement)
    {
        // Waits only while both sides are zero; a control with one nonzero side counts as sized.
        // The loop checks again after each SizeChanged event.
        while (frameworkElement.Bounds.Width == 0d && frameworkElement.Bounds.Height == 0d)
        {
            var tcs = new TaskCompletionSource<object>();
            EventHandler<SizeChangedEventArgs>? handler = null;
            handler = (s, e) =>
            {
                // The handler removes itself before completing, so each pass handles one event and
                // nothing is left attached.
                frameworkElement.SizeChanged -= handler;
                tcs.SetResult(e);
            };
            frameworkElement.SizeChanged += handler;
            await tcs.Task;
        }
    }

    /// <summary>The row a grid shows for an item, or null while the item has no row on screen.</summary>
    public static DataGridRow ExactRowPresenter(this DataGrid dataGrid, object item)
    {
        foreach (var row in dataGrid.GetVisualDescendants().OfType<DataGridRow>())
        {
            if (row.DataContext == item)
                return row;
        }
        return null;
    }
}
