/*
 * Builds, in code, the controls used as templates for the group list: a bottom-border separator,
 * centered title text, and a three-column item row with checkbox, name and icon. Each builder
 * returns a fresh control whose content comes from bindings to the data context's Title,
 * IsSelected, ShowCheckBox, Name, Icon and ShowIcon properties.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace MobileSheetsCompanion;

public partial class GroupControl : UserControl, MobileSheetsPro.FilterManager.FilterListener
{
    private const string SeparatorBrushKey = "GroupSeparatorBrush";

    private static Control BuildSeparatorTemplate()
    {
        var border = new Border();
        // Set at template priority, so a style or local value on the border can still replace this
        // 2-pixel bottom-only thickness.
        border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 2), BindingPriority.Template);
        // A dynamic resource lookup re-resolves the brush whenever the resource under this key
        // changes.
        border.Bind(Border.BorderBrushProperty, new DynamicResourceExtension(SeparatorBrushKey));
        return border;
    }

    private static Control BuildTitleTemplate()
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Title"));
        text.TextAlignment = TextAlignment.Center;
        text.FontSize = 16;
        return text;
    }

    private static Control BuildItemTemplate()
    {
        // The columns are checkbox (auto), name (takes the remaining width) and icon (auto).
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var checkBox = new CheckBox();
        grid.Children.Add(checkBox);
        checkBox.Bind(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
        checkBox.VerticalAlignment = VerticalAlignment.Center;
        checkBox.Margin = new Thickness(12, 0, 0, 0);
        checkBox.Padding = new Thickness(0);
        checkBox.MinWidth = 20;
        checkBox.Bind(Visual.IsVisibleProperty, new Binding("ShowCheckBox"));
        // The checkbox takes no pointer input, so its checked state only mirrors IsSelected and
        // clicks go to the elements beneath it.
        checkBox.IsHitTestVisible = false;

        var name = new TextBlock();
        grid.Children.Add(name);
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        name.VerticalAlignment = VerticalAlignment.Center;
        name.Padding = new Thickness(12, 0, 0, 0);
        // The checkbox stays in column 0, the default.
        Grid.SetColumn(name, 1);

        var icon = new Image();
        grid.Children.Add(icon);
        icon.Bind(Image.SourceProperty, new Binding("Icon"));
        icon.Width = 24;
        icon.Height = 24;
        icon.VerticalAlignment = VerticalAlignment.Center;
        icon.Bind(Visual.IsVisibleProperty, new Binding("ShowIcon"));
        Grid.SetColumn(icon, 2);
        icon.Margin = new Thickness(12, 0, 0, 0);
        // High-quality interpolation keeps the icon smooth when its bitmap is scaled to 24 by 24.
        RenderOptions.SetBitmapInterpolationMode(icon, BitmapInterpolationMode.HighQuality);

        return grid;
    }

    private static Control BuildSecondaryTitleTemplate()
    {
        // Same text, alignment and size as the title template.
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Title"));
        text.TextAlignment = TextAlignment.Center;
        text.FontSize = 16;
        return text;
    }
}
