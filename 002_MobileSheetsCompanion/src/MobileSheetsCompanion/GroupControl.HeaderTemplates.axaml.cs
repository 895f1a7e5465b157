// -----------------------------------------------------------------------------
// GroupControl.axaml.cs
// -----------------------------------------------------------------------------
#pragma warning disable CS8618
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Threading;
using Path = Avalonia.Controls.Shapes.Path;
using MobileSheetsCompanion;
using MobileSheetsPro;
using static MobileSheetsPro.FilterManager;

namespace MobileSheetsCompanion;

public partial class GroupControl : UserControl, FilterListener
{
    /// <summary>
    /// Builds the visual tree of a DataGrid column header template in code. A border holds a grid
    /// with a padded content area, a right-hand separator and a focus overlay. Named parts are
    /// registered in the given scope so lookups by name can find them. The parent argument goes
    /// unused, and every value from the header arrives through template bindings.
    /// </summary>
    internal static Control BuildColumnHeaderTemplate(TemplatedControl parent, INameScope scope)
    {
        var border = new Border { Name = "HeaderBorder" }.RegisterInNameScope(scope);
        // Template bindings make the border follow the header's own background, border brush,
        // thickness and corner radius, so settings applied to the header show up on this border.
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

        // The star column takes the content, while the Auto column holds the separator and is only
        // as wide as its 1-unit width.
        var rootGrid = new Grid
        {
            Name = "HeaderGrid",
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        }.RegisterInNameScope(scope);
        border.Child = rootGrid;

        var contentPanel = new Panel();
        // The header's padding becomes this panel's margin, and the content alignments place the
        // whole panel inside the star column.
        contentPanel[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        contentPanel[!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        contentPanel[!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        rootGrid.Children.Add(contentPanel);

        // The presenter goes in a star column and the sort icon in an Auto column, so the icon
        // sits at the right end of the content area.
        var contentGrid = new Grid();
        contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
        contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0d, GridUnitType.Auto) });
        contentPanel.Children.Add(contentGrid);

        var contentPresenter = new ContentPresenter { Name = "HeaderContent" }.RegisterInNameScope(scope);
        contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        contentGrid.Children.Add(contentPresenter);

        // The sort icon starts hidden and is scaled uniformly to a height of 12. Its fill follows
        // the header foreground, so it matches the text.
        var sortIcon = new Path
        {
            Name = "SortIndicator",
            IsVisible = false,
            Height = 12d,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Stretch = Stretch.Uniform
        }.RegisterInNameScope(scope);
        Grid.SetColumn(sortIcon, 1);
        sortIcon[!Shape.FillProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        contentGrid.Children.Add(sortIcon);

        var separator = new Rectangle
        {
            Name = "HeaderSeparator",
            Width = 1d,
            VerticalAlignment = VerticalAlignment.Stretch
        }.RegisterInNameScope(scope);
        Grid.SetColumn(separator, 1);
        // The separator's brush and visibility come from the header's separator properties rather
        // than fixed values, so these header properties decide whether and how column dividers
        // appear.
        separator[!Shape.FillProperty] = new TemplateBinding(DataGridColumnHeader.SeparatorBrushProperty);
        separator[!Visual.IsVisibleProperty] = new TemplateBinding(DataGridColumnHeader.AreSeparatorsVisibleProperty);
        rootGrid.Children.Add(separator);

        // The focus overlay is added to the grid after the content so it draws on top. It starts
        // hidden and ignores hit testing, so it never takes pointer input meant for the header.
        var focusVisual = new Grid
        {
            Name = "FocusVisual",
            IsHitTestVisible = false,
            IsVisible = false
        }.RegisterInNameScope(scope);
        rootGrid.Children.Add(focusVisual);

        var outerFocus = new Rectangle
        {
            Name = "FocusVisualOuter",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Fill = new ImmutableSolidColorBrush(0x00FFFFFFu),
            IsHitTestVisible = false,
            StrokeThickness = 2d
        }.RegisterInNameScope(scope);
        // A dynamic resource lookup lets the outer stroke pick up a new brush if the resource
        // changes while the app runs.
        outerFocus[!Shape.StrokeProperty] = new DynamicResourceExtension("FocusStrokeOuterBrush");
        focusVisual.Children.Add(outerFocus);

        // The 2-unit margin places this 1-unit ring just inside the 2-unit outer stroke, giving a
        // two-tone focus border.
        var innerFocus = new Rectangle
        {
            Name = "FocusVisualInner",
            Margin = new Thickness(2d, 2d, 2d, 2d),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Fill = new ImmutableSolidColorBrush(0x00FFFFFFu),
            IsHitTestVisible = false,
            StrokeThickness = 1d
        }.RegisterInNameScope(scope);
        innerFocus[!Shape.StrokeProperty] = new DynamicResourceExtension("FocusStrokeInnerBrush");
        focusVisual.Children.Add(innerFocus);

        return border;
    }

    /// <summary>
    /// Creates the theme for row group headers with fixed foreground and background brushes, a font
    /// size of 12 and a minimum height of 20.
    /// </summary>
    private static ControlTheme CreateRowGroupHeaderTheme()
    {
        var theme = new ControlTheme(typeof(DataGridRowGroupHeader));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFF000000u)));
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0xFFB0BEC5u)));
        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 12d));
        theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 20d));
        // The factory runs each time the template is applied, so each group header gets its own
        // tree from BuildGroupHeaderRoot, which is built from the name scope alone.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, scope) => BuildGroupHeaderRoot(scope))));
        return theme;
    }
}
