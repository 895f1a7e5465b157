/*
 * Supplies the pieces behind sorting and drag-and-drop in the group view. A column-header click
 * flips or resets the sort direction and re-sorts all items itself. A factory builds the row-group
 * header's visual tree in code and registers its named parts in a name scope. Small helpers create
 * the drop handler, the drag and drop behavior collections, and the drop-indicator border. The
 * only shared state is the currentSort/currentDirection pair, which each header click reads and
 * then updates.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Threading;
using MobileSheetsPro;
using Avalonia.Layout;
using Avalonia.Xaml.Interactions.DragAndDrop;
using Avalonia.Xaml.Interactivity;
using static MobileSheetsPro.FilterManager;

namespace MobileSheetsCompanion;

public partial class GroupControl : UserControl, FilterListener
{

    /// <summary>
    /// A click on a library column header sorts the library by that column (its header holds the
    /// property key); a second click on the same column turns the direction.
    /// </summary>
    private void DataGrid_Sorting(object? sender, DataGridColumnEventArgs e)
    {
        // For example, after sorting by "Title" ascending, a second "Title" click gives Descending
        // and a third gives Ascending again. A click on any other column always starts at
        // Ascending.
        string property = e.Column.Header.ToString();
        currentDirection = property == currentSort && currentDirection == ListSortDirection.Ascending
            ? ListSortDirection.Descending : ListSortDirection.Ascending;
        // The new key is stored only after the comparison above, because the comparison needs the
        // previous column.
        currentSort = property;
        // Marking the event handled stops the DataGrid from running its own sort, so SortAllItems
        // is the only thing that orders the rows.
        e.Handled = true;
        SortAllItems(currentSort, currentDirection);
    }

    /// <summary>
    /// Builds the row-group header tree. Every named part is registered in the scope under its Name
    /// so the header control can find it in its template. TemplateBindings take values from the
    /// templated header, so one tree serves any header it is applied to.
    /// </summary>
    private static DataGridFrozenGrid BuildGroupHeaderRoot(INameScope scope)
    {
        var root = new DataGridFrozenGrid
        {
            Name = ProtectedStrings.Get(67451)
        };
        scope.Register(root.Name, root);
        root.Bind(Panel.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
        root.Bind(Layoutable.MinHeightProperty, new TemplateBinding(Layoutable.MinHeightProperty));
        // There are five columns (row header, indent, a third column left empty, text and filler)
        // and two rows. Row 1 is Auto and only holds the 1-pixel bottom line.
        root.ColumnDefinitions = new ColumnDefinitions("Auto,Auto,Auto,Auto,*");
        root.RowDefinitions = new RowDefinitions("*,Auto");

        var indentSpacer = new Rectangle();
        root.Children.Add(indentSpacer);
        indentSpacer.Name = ProtectedStrings.Get(67441);
        scope.Register(indentSpacer.Name, indentSpacer);
        // The row header stays in the default column 0, so the indent spacer sits just to its
        // right.
        indentSpacer.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);

        var headerPanel = new StackPanel();
        root.Children.Add(headerPanel);
        // Column 3 follows the indent and the empty third column. Only the last column is
        // star-sized and takes the spare width.
        headerPanel.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
        headerPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        headerPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        headerPanel.SetValue(Layoutable.MarginProperty, new Thickness(4, 0, 0, 0), BindingPriority.Template);

        var propertyNameText = new TextBlock();
        headerPanel.Children.Add(propertyNameText);
        propertyNameText.Name = ProtectedStrings.Get(67359);
        scope.Register(propertyNameText.Name, propertyNameText);
        propertyNameText.SetValue(Layoutable.MarginProperty, new Thickness(4, 1, 0, 0), BindingPriority.Template);
        propertyNameText.Bind(Visual.IsVisibleProperty, new TemplateBinding(DataGridRowGroupHeader.IsPropertyNameVisibleProperty));
        propertyNameText.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));

        var groupNameText = new TextBlock();
        headerPanel.Children.Add(groupNameText);
        groupNameText.SetValue(Layoutable.MarginProperty, new Thickness(4, 1, 0, 0), BindingPriority.Template);
        // The group name is bound to the row group's key through INotifyPropertyChanged, so the
        // header text updates when the source property raises a change.
        var groupNameBinding = new Binding("Key");
        // The group's text is the same binding source throughout; unlike its siblings, this
        // TextBlock gets no registered name.
        groupNameText.Bind(TextBlock.TextProperty, groupNameBinding);
        groupNameText.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));

        var itemCountText = new TextBlock();
        headerPanel.Children.Add(itemCountText);
        itemCountText.Name = ProtectedStrings.Get(67334);
        scope.Register(itemCountText.Name, itemCountText);
        itemCountText.SetValue(Layoutable.MarginProperty, new Thickness(4, 1, 0, 0), BindingPriority.Template);
        itemCountText.Bind(Visual.IsVisibleProperty, new TemplateBinding(DataGridRowGroupHeader.IsItemCountVisibleProperty));
        itemCountText.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));

        // Children are drawn in the order they are added. Both outlines come after the text panel,
        // so they paint over it.
        var outlineRectangle = new Rectangle();
        root.Children.Add(outlineRectangle);
        outlineRectangle.Name = ProtectedStrings.Get(67376);
        scope.Register(outlineRectangle.Name, outlineRectangle);
        // Spanning all five columns lets the outline cover the whole header width. It starts
        // hidden and appears only when set visible at runtime.
        outlineRectangle.SetValue(Grid.ColumnSpanProperty, 5, BindingPriority.Template);
        outlineRectangle.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        outlineRectangle.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        outlineRectangle.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
        // The brush's alpha byte is zero, so the fill is transparent and only the stroke shows.
        // IsHitTestVisible false keeps the overlay from taking clicks or drops meant for the
        // header.
        outlineRectangle.SetValue(Shape.FillProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
        outlineRectangle.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        // A dynamic resource is looked up again when the theme or resources change, so the stroke
        // colour follows them without rebuilding the tree.
        outlineRectangle.Bind(Shape.StrokeProperty, new DynamicResourceExtension(ProtectedStrings.Get(67361)));
        outlineRectangle.SetValue(Shape.StrokeThicknessProperty, 1d, BindingPriority.Template);

        var outlineGrid = new Grid();
        root.Children.Add(outlineGrid);
        outlineGrid.Name = ProtectedStrings.Get(67582);
        scope.Register(outlineGrid.Name, outlineGrid);
        outlineGrid.SetValue(Grid.ColumnSpanProperty, 5, BindingPriority.Template);
        outlineGrid.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        outlineGrid.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);

        // The outer stroke is 2 thick. The inner rectangle below is inset by 2 on every side, so
        // the two strokes sit next to each other and form a double border.
        var outerOutline = new Rectangle();
        outlineGrid.Children.Add(outerOutline);
        outerOutline.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        outerOutline.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
        outerOutline.SetValue(Shape.FillProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
        outerOutline.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        outerOutline.Bind(Shape.StrokeProperty, new DynamicResourceExtension(ProtectedStrings.Get(67570)));
        outerOutline.SetValue(Shape.StrokeThicknessProperty, 2d, BindingPriority.Template);

        var innerOutline = new Rectangle();
        outlineGrid.Children.Add(innerOutline);
        innerOutline.SetValue(Layoutable.MarginProperty, new Thickness(2, 2, 2, 2), BindingPriority.Template);
        innerOutline.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        innerOutline.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
        innerOutline.SetValue(Shape.FillProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
        innerOutline.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        innerOutline.Bind(Shape.StrokeProperty, new DynamicResourceExtension(ProtectedStrings.Get(67470)));
        innerOutline.SetValue(Shape.StrokeThicknessProperty, 1d, BindingPriority.Template);

        var rowHeader = new DataGridRowHeader();
        root.Children.Add(rowHeader);
        rowHeader.Name = ProtectedStrings.Get(65648);
        scope.Register(rowHeader.Name, rowHeader);
        // Spanning both rows lets the row header reach past the bottom line. IsFrozen keeps it in
        // place when the grid scrolls horizontally.
        rowHeader.SetValue(Grid.RowSpanProperty, 2, BindingPriority.Template);
        rowHeader.SetValue(DataGridFrozenGrid.IsFrozenProperty, true, BindingPriority.Template);

        var bottomLine = new Rectangle();
        root.Children.Add(bottomLine);
        bottomLine.Name = ProtectedStrings.Get(65975);
        scope.Register(bottomLine.Name, bottomLine);
        bottomLine.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        bottomLine.SetValue(Grid.ColumnSpanProperty, 5, BindingPriority.Template);
        // A fixed height of 1 makes the Auto-sized second row exactly one pixel tall.
        bottomLine.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);

        return root;
    }

    private static GroupGridDropHandler CreateGroupDropHandler()
    {
        // A new handler is created on every call, so callers share no handler state through this
        // method.
        return new GroupGridDropHandler();
    }

    private static BehaviorCollection CreateGroupDropBehaviors(Control owner)
    {
        var behaviors = new BehaviorCollection();
        var dropBehavior = new ContextDropBehavior();
        // The handler is fetched as a resource through the owner, so it must already be reachable
        // from there when this runs. It is read once here; replacing the resource later does not
        // reach this behavior.
        dropBehavior.Handler = (IDropHandler)owner.FindResource(ProtectedStrings.Get(66054));
        behaviors.Add(dropBehavior);
        return behaviors;
    }

    private static BehaviorCollection CreateDragBehaviors()
    {
        var behaviors = new BehaviorCollection();
        // The pointer must move 3 units horizontally or vertically before a drag starts. Smaller
        // movements stay ordinary clicks.
        behaviors.Add(new ContextDragWithDirectionBehavior
        {
            HorizontalDragThreshold = 3,
            VerticalDragThreshold = 3
        });
        return behaviors;
    }

    private static BehaviorCollection CreateDragBehaviorsClearingSelection()
    {
        var behaviors = new BehaviorCollection();
        // This is the same as CreateDragBehaviors except that ClearSelection is set.
        behaviors.Add(new ContextDragWithDirectionBehavior
        {
            HorizontalDragThreshold = 3,
            VerticalDragThreshold = 3,
            ClearSelection = true
        });
        return behaviors;
    }

    private static Border CreateDropIndicatorBorder()
    {
        var border = new Border();
        // Only the top edge has thickness, so the border draws as a 2-unit line along its top,
        // marking the drop position.
        border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 2, 0, 0), BindingPriority.Template);
        border.Bind(Border.BorderBrushProperty, new DynamicResourceExtension(ProtectedStrings.Get(66097)));
        return border;
    }
}
