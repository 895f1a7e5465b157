using Avalonia.Controls;
using Avalonia.Media;

namespace MobileSheetsPro;

/// <summary>Small visual effects shared by the lists.</summary>
public static class CommonGraphics
{
    /// <summary>
    /// Flashes a row's background to show it has just been touched: the row the action started
    /// from (source) in grey, the row it produced in the accent colour; the background goes back
    /// after half a second.
    /// </summary>
    public static void DoHighlightAnimation(Control row, bool source)
    {
        if (row is not Avalonia.Controls.Primitives.TemplatedControl control)
            return;
        var previous = control.Background;
        control.Background = source ? Brushes.LightGray : new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
        CommonUtils.RunOnUiAfterDelay(500, () => control.Background = previous);
    }
}
