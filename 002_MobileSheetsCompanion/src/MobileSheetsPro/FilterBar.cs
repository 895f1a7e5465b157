using Avalonia.Controls;
using Avalonia.Layout;

namespace MobileSheetsPro;

/// <summary>
/// The filter bar above a list: the filter in force and the button (OpenButton) that opens the filter popup.
/// </summary>
public class FilterBar : UserControl
{
    public readonly Button OpenButton = new Button { Content = "…" };
    public readonly TextBlock FilterText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Avalonia.Thickness(6, 0) };

    public FilterBar()
    {
        var panel = new DockPanel();
        DockPanel.SetDock(OpenButton, Dock.Right);
        panel.Children.Add(OpenButton);
        panel.Children.Add(FilterText);
        Content = panel;
    }
}

/// <summary>
/// The filter popup shown in the window's popup host: the filter text and the button (CloseButton) that closes it.
/// </summary>
public class FilterPopup : UserControl
{
    public readonly TextBox FilterBox = new TextBox { MinWidth = 240 };
    public readonly Button CloseButton = new Button { Content = "OK", HorizontalAlignment = HorizontalAlignment.Right };

    public FilterPopup()
    {
        var panel = new StackPanel { Spacing = 8, Margin = new Avalonia.Thickness(12) };
        panel.Children.Add(FilterBox);
        panel.Children.Add(CloseButton);
        Content = panel;
    }
}
