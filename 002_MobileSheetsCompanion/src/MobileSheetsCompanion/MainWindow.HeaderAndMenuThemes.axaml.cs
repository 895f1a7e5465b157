/*
 * Builds, in code, an Avalonia data grid column header template and a MenuItem control theme. Each
 * builder receives the IServiceProvider that the XAML runtime passes to template factories and
 * asks it for the template's INameScope, so named parts can be looked up by styles and code. The
 * header builder creates the whole visual tree and returns its root Border. The menu theme builder
 * does not build a tree itself: it hands BuildMenuItemTemplateContent to a deferred factory, which
 * runs that method whenever the template is applied and so delegates to TemplateFactory.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        private partial class HeaderAndMenuThemeBuilder
        {
            /// <summary>
            /// Returns the root Border of a column header tree. Its look comes from template
            /// bindings to the templated header's Background, BorderBrush, Foreground, Padding and
            /// alignment properties, so the tree must be applied as a template to a header control.
            /// </summary>
            public static object BuildColumnHeaderTemplate(IServiceProvider p)
            {
                // The name scope can be absent. Each Register call below is null-conditional, so
                // without a scope the parts are still built but cannot be found by name.
                INameScope nameScope = p.GetService(typeof(INameScope)) as INameScope;

                Border border = new Border();
                border.Name = j.a(76483);
                nameScope?.Register(border.Name, border);
                // Template bindings read the live value from the templated parent, so later
                // changes to the header's properties reach the border without rebuilding the tree.
                AvaloniaObjectExtensions.Bind(border, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                AvaloniaObjectExtensions.Bind(border, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                AvaloniaObjectExtensions.Bind(border, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                AvaloniaObjectExtensions.Bind(border, Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

                Grid layoutGrid = new Grid();
                border.Child = layoutGrid;
                layoutGrid.Name = j.a(76534);
                nameScope?.Register(layoutGrid.Name, layoutGrid);
                // The star column holds the header content and fills the remaining width. The Auto
                // column sizes to its widest child, here the 1-pixel separator.
                ColumnDefinitions columnDefinitions = new ColumnDefinitions();
                columnDefinitions.Capacity = 2;
                columnDefinitions.Add(new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)));
                columnDefinitions.Add(new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto)));
                layoutGrid.ColumnDefinitions = columnDefinitions;

                Panel contentPanel = new Panel();
                layoutGrid.Children.Add(contentPanel);
                // The header's Padding becomes this panel's Margin, insetting the content inside
                // the border rather than padding the border itself.
                AvaloniaObjectExtensions.Bind(contentPanel, Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                AvaloniaObjectExtensions.Bind(contentPanel, Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
                AvaloniaObjectExtensions.Bind(contentPanel, Layoutable.VerticalAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));

                Grid headerGrid = new Grid();
                contentPanel.Children.Add(headerGrid);
                ColumnDefinition starColumn = new ColumnDefinition();
                // BindingPriority.Template gives these values the lowest precedence after
                // defaults, so theme styles or local values can override them.
                starColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1.0, GridUnitType.Star), BindingPriority.Template);
                headerGrid.ColumnDefinitions.Add(starColumn);
                ColumnDefinition autoColumn = new ColumnDefinition();
                autoColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0.0, GridUnitType.Auto), BindingPriority.Template);
                headerGrid.ColumnDefinitions.Add(autoColumn);

                // Sits in column 0 of the inner grid by default and shows the header's Content
                // through its ContentTemplate.
                ContentPresenter contentPresenter = new ContentPresenter();
                headerGrid.Children.Add(contentPresenter);
                contentPresenter.Name = j.a(76512);
                nameScope?.Register(contentPresenter.Name, contentPresenter);
                AvaloniaObjectExtensions.Bind(contentPresenter, ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                AvaloniaObjectExtensions.Bind(contentPresenter, ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));

                // The sort icon starts hidden and occupies the inner grid's Auto column beside the
                // content. With Stretch.Uniform, whatever geometry it gets is scaled to fit a
                // height of 12 while keeping its aspect ratio.
                Path sortIcon = new Path();
                headerGrid.Children.Add(sortIcon);
                sortIcon.Name = j.a(76426);
                nameScope?.Register(sortIcon.Name, sortIcon);
                sortIcon.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                sortIcon.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                sortIcon.SetValue(Layoutable.HeightProperty, 12.0, BindingPriority.Template);
                sortIcon.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                sortIcon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // Filling with the header's Foreground keeps the icon the same colour as the
                // header text.
                AvaloniaObjectExtensions.Bind(sortIcon, Shape.FillProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
                sortIcon.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);

                Rectangle separator = new Rectangle();
                // Added to the outer grid, not the inner one, so the separator spans the full
                // header height at the right edge, outside the padded content area.
                layoutGrid.Children.Add(separator);
                separator.Name = j.a(76417);
                nameScope?.Register(separator.Name, separator);
                separator.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                separator.SetValue(Layoutable.WidthProperty, 1.0, BindingPriority.Template);
                separator.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                AvaloniaObjectExtensions.Bind(separator, Shape.FillProperty, new TemplateBinding(DataGridColumnHeader.SeparatorBrushProperty));
                // Visibility follows the header's AreSeparatorsVisible, letting the grid switch
                // all column separators on or off together.
                AvaloniaObjectExtensions.Bind(separator, Visual.IsVisibleProperty, new TemplateBinding(DataGridColumnHeader.AreSeparatorsVisibleProperty));

                // The focus visual is hidden by default and excluded from hit testing so it never
                // intercepts clicks meant for the header. It has no column set, so it covers
                // column 0 of the outer grid.
                Grid focusVisual = new Grid();
                layoutGrid.Children.Add(focusVisual);
                focusVisual.Name = j.a(76463);
                nameScope?.Register(focusVisual.Name, focusVisual);
                focusVisual.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                focusVisual.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                Rectangle focusVisualPrimary = new Rectangle();
                focusVisual.Children.Add(focusVisualPrimary);
                focusVisualPrimary.Name = j.a(76451);
                nameScope?.Register(focusVisualPrimary.Name, focusVisualPrimary);
                focusVisualPrimary.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                focusVisualPrimary.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                focusVisualPrimary.SetValue(Shape.FillProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);
                focusVisualPrimary.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                // Takes its stroke from a resource observable rather than a fixed brush, so the
                // stroke updates when the resource changes, for example on a theme switch.
                focusVisualPrimary.Bind(Shape.StrokeProperty, focusVisualPrimary.GetResourceObservable(j.a(76624)), BindingPriority.Template);
                focusVisualPrimary.SetValue(Shape.StrokeThicknessProperty, 2.0, BindingPriority.Template);

                // The second rectangle is drawn over the first because it is added later. Its
                // 2-pixel margin matches the first rectangle's 2-pixel stroke, so its 1-pixel
                // stroke lies just inside the outer ring and forms a two-tone focus border.
                Rectangle focusVisualSecondary = new Rectangle();
                focusVisual.Children.Add(focusVisualSecondary);
                focusVisualSecondary.Name = j.a(76652);
                nameScope?.Register(focusVisualSecondary.Name, focusVisualSecondary);
                focusVisualSecondary.SetValue(Layoutable.MarginProperty, new Thickness(2.0, 2.0, 2.0, 2.0), BindingPriority.Template);
                focusVisualSecondary.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                focusVisualSecondary.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                focusVisualSecondary.SetValue(Shape.FillProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);
                focusVisualSecondary.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                focusVisualSecondary.Bind(Shape.StrokeProperty, focusVisualSecondary.GetResourceObservable(j.a(76567)), BindingPriority.Template);
                focusVisualSecondary.SetValue(Shape.StrokeThicknessProperty, 1.0, BindingPriority.Template);

                return border;
            }

            /// <summary>
            /// The menu item theme's template content: the menu item tree TemplateFactory builds, its parts
            /// registered in the template's name scope.
            /// </summary>
            public static object BuildMenuItemTemplateContent(IServiceProvider p)
            {
                // Falls back to a fresh NameScope so TemplateFactory always receives a non-null
                // scope. In that case the registered names exist only in the throwaway scope.
                INameScope nameScope = p.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
                return TemplateFactory.BuildMenuItemTemplate(null, nameScope);
            }

            /// <summary>
            /// Marked unsafe because the template content is passed as a raw function pointer. The
            /// returned theme sets fixed sizing, inherits Foreground from the enclosing Menu, and
            /// dims a named Border part depending on classes.
            /// </summary>
            public unsafe static object BuildMenuItemTheme(IServiceProvider p)
            {
                ControlTheme controlTheme = new ControlTheme(typeof(MenuItem));
                // A fixed height of 36 gives every menu item the same row height regardless of its
                // content.
                controlTheme.Add(new Setter(Layoutable.HeightProperty, 36.0));
                controlTheme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0.0, 0.0, 0.0, 0.0)));
                controlTheme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                controlTheme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(8.0, 0.0, 8.0, 0.0)));

                // Reads Foreground from the nearest Menu ancestor, so items share the menu's text
                // colour instead of their own default.
                Binding foregroundBinding = new Binding("Foreground")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(Menu)
                    }
                };
                controlTheme.Add(new Setter(TemplatedControl.ForegroundProperty, foregroundBinding));

                // The template content is built lazily by BuildMenuItemTemplateContent, once per templated item, rather than
                // once when the theme is created.
                ControlTemplate controlTemplate = new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&BuildMenuItemTemplateContent, p)
                };
                controlTheme.Add(new Setter(TemplatedControl.TemplateProperty, controlTemplate));

                // The Template() selector reaches into the applied template for a Border with the
                // given name. Its opacity defaults to 0, making it invisible until a more specific
                // style applies.
                Style style = new Style(x => x.Nesting().Template().OfType<Border>().Name(j.a(76593)));
                style.Add(new Setter(Visual.OpacityProperty, 0.0));
                controlTheme.Add(style);

                // Applies only when the item carries the required class and neither of the two
                // excluded classes. That selector is more specific than the previous one, so in
                // that state the named Border's opacity is raised from 0 to 0.13.
                Style style2 = new Style(x => x.Nesting()
                    .Not(y => y.Class(j.a(76760)))
                    .Not(y => y.Class(j.a(76755)))
                    .Class(j.a(76745))
                    .Template()
                    .OfType<Border>()
                    .Name(j.a(76593)));
                style2.Add(new Setter(Visual.OpacityProperty, 0.13));
                controlTheme.Add(style2);

                // Both styles are nested in the theme, so they take effect wherever the theme is
                // used for a MenuItem.
                return controlTheme;
            }
        }
    }
}
