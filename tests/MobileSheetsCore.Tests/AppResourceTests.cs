using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Styling;
using MobileSheetsCompanion;
using Xunit;

namespace MobileSheetsCore.Tests;

public class AppResourceTests
{
    [AvaloniaFact]
    public void App_loads_and_finds_every_shared_resource_by_key()
    {
        string[] keys =
        {
            "DialogButtonTheme", "SoundFlowButton", "MaterialOutlineButton", "MaterialFlatButton", "OkButtonTheme",
            "MyAutoCompleteBoxTheme", "DropdownButtonTheme", "DriverButtonTheme", "CornerRadius3",
            "TextForegroundBrush", "ThemeForegroundBrush", "GroupBoxHeaderBackground", "MaterialDesignBody",
            "IsSmallerOrEqualConverter", "ItemDragHandler", "FontIconTrend_Up", "FontIconTrend_Down",
            "MSButton", "MSSubBackground", "MSTextMessageTheme", "OutlineButton", "PaddedHeaderCellTheme",
            "PageViewErrorTextBlock", "QuickLabelStyle", "StickyRightHeaderOrderTemplate", "bgGroupBox",
        };
        Assert.NotNull(App.Current);
        foreach (var theme in new[] { ThemeVariant.Light, ThemeVariant.Dark })
            Assert.All(keys, k => Assert.True(App.Current!.TryGetResource(k, theme, out _), k));

        // The included style files take effect: a list item gets the drag behaviour with ItemDragHandler.
        var list = new ListBox { ItemsSource = new[] { "a", "b" } };
        var window = new Window { Content = list };
        window.Show();
        var item = list.ContainerFromIndex(0)!;
        Assert.Single(Avalonia.Xaml.Interactivity.Interaction.GetBehaviors(item).OfType<Avalonia.Xaml.Interactions.DragAndDrop.ContextDragBehavior>(),
            b => b.Handler is MobileSheetsPro.ListBoxDragHandler);
    }
}
