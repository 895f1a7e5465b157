/*
 * Static helpers that put one value into one Avalonia property of a target object, choosing how by
 * the runtime type of that value. Each method checks in the same order. An UnsetValueType writes
 * AvaloniaProperty.UnsetValue at LocalValue priority, and an IBinding is attached with Bind.
 * Otherwise a value of the property's own type is assigned through the CLR setter, and null or any
 * other type is handled per property. The methods share no state and can be called in any order,
 * but the unset and binding checks must stay ahead of the typed checks, since those values would
 * otherwise reach the typed branches.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Xaml.Interactions.DragAndDrop;

#nullable disable

internal class PropertyApplier
{
    /// <summary>
    /// Any ControlTheme or null is assigned directly, and any other non-binding object throws
    /// InvalidCastException.
    /// </summary>
    public static void ApplyTheme(StyledElement target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(StyledElement.ThemeProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        // The binding is passed with a null anchor, so the target itself is what the binding
        // resolves against.
        if (value is IBinding binding)
        {
            target.Bind(StyledElement.ThemeProperty, binding, null);
            return;
        }
        if (value is ControlTheme theme)
        {
            target.Theme = theme;
            return;
        }
        // A null Theme is accepted because ControlTheme is a reference type.
        if (value == null)
        {
            target.Theme = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// Content takes any object, so no type check is made: a string such as "Hello" falls through
    /// to the last line and becomes Content unchanged, and so does null.
    /// </summary>
    public static void ApplyContent(ContentControl target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(ContentControl.ContentProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(ContentControl.ContentProperty, binding, null);
            return;
        }
        target.Content = value;
    }

    /// <summary>
    /// A non-null binding is bound, and the priority argument is then ignored.
    /// </summary>
    public static void ApplyContentWithPriority(ContentPresenter target, BindingPriority priority, IBinding binding)
    {
        if (binding != null)
        {
            target.Bind(ContentPresenter.ContentProperty, binding, null);
            return;
        }
        // This is reached only when binding is null, so it stores null at the caller's priority
        // rather than clearing the property.
        target.SetValue(ContentPresenter.ContentProperty, (object)binding, priority);
    }

    /// <summary>
    /// Uses the same dispatch as ApplyTheme, applied to DataGrid.RowGroupThemeProperty.
    /// </summary>
    public static void ApplyRowGroupTheme(DataGrid target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(DataGrid.RowGroupThemeProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(DataGrid.RowGroupThemeProperty, binding, null);
            return;
        }
        if (value is ControlTheme theme)
        {
            target.RowGroupTheme = theme;
            return;
        }
        if (value == null)
        {
            target.RowGroupTheme = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// Uses the same dispatch as ApplyTheme, applied to DataGrid.ColumnHeaderThemeProperty.
    /// </summary>
    public static void ApplyColumnHeaderTheme(DataGrid target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(DataGrid.ColumnHeaderThemeProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(DataGrid.ColumnHeaderThemeProperty, binding, null);
            return;
        }
        if (value is ControlTheme theme)
        {
            target.ColumnHeaderTheme = theme;
            return;
        }
        if (value == null)
        {
            target.ColumnHeaderTheme = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// MinWidth is a double, so null cannot be stored; null raises NullReferenceException and any
    /// other type raises InvalidCastException.
    /// </summary>
    public static void ApplyMinWidth(Layoutable target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(Layoutable.MinWidthProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(Layoutable.MinWidthProperty, binding, null);
            return;
        }
        // Only a boxed double matches. A boxed 120.0 sets MinWidth to 120, while a boxed int 120
        // fails this test, is not null and ends in InvalidCastException.
        if (value is double minWidth)
        {
            target.MinWidth = minWidth;
            return;
        }
        if (value == null)
            throw new NullReferenceException();
        throw new InvalidCastException();
    }

    /// <summary>
    /// Follows the same rules as ApplyMinWidth, applied to Width. A non-double number such as a
    /// boxed int 50 is not converted and throws InvalidCastException.
    /// </summary>
    public static void ApplyWidth(Layoutable target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(Layoutable.WidthProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(Layoutable.WidthProperty, binding, null);
            return;
        }
        if (value is double width)
        {
            target.Width = width;
            return;
        }
        if (value == null)
            throw new NullReferenceException();
        throw new InvalidCastException();
    }

    /// <summary>
    /// A value of type IDropHandler is assigned as the behavior's handler, and null clears it. Any
    /// other non-binding type throws InvalidCastException.
    /// </summary>
    public static void ApplyDropHandler(ContextDropBehavior target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(ContextDropBehavior.HandlerProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(ContextDropBehavior.HandlerProperty, binding, null);
            return;
        }
        if (value is IDropHandler handler)
        {
            target.Handler = handler;
            return;
        }
        if (value == null)
        {
            target.Handler = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// Takes a typed compiled binding instead of an object, so only two cases exist: bind it, or
    /// assign null.
    /// </summary>
    public static void ApplyCompiledContentBinding(ContentControl target, CompiledBindingExtension binding)
    {
        if (binding != null)
        {
            target.Bind(ContentControl.ContentProperty, binding, null);
            return;
        }
        // Here binding is null, so Content becomes null.
        target.Content = binding;
    }

    /// <summary>
    /// Mirrors ApplyDropHandler for ContextDragBehavior, accepting IDragHandler or null.
    /// </summary>
    public static void ApplyDragHandler(ContextDragBehavior target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(ContextDragBehavior.HandlerProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(ContextDragBehavior.HandlerProperty, binding, null);
            return;
        }
        if (value is IDragHandler handler)
        {
            target.Handler = handler;
            return;
        }
        if (value == null)
        {
            target.Handler = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// The attached LeftOf property is set on the target panel itself.
    /// </summary>
    public static void ApplyLeftOf(RelativePanel target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(RelativePanel.LeftOfProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(RelativePanel.LeftOfProperty, binding, null);
            return;
        }
        // The value goes to SetLeftOf as an object with no type check in this method.
        RelativePanel.SetLeftOf(target, value);
    }

    /// <summary>
    /// Follows the same pattern as ApplyLeftOf, applied to RelativePanel.AboveProperty on the panel
    /// itself.
    /// </summary>
    public static void ApplyAbove(RelativePanel target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(RelativePanel.AboveProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(RelativePanel.AboveProperty, binding, null);
            return;
        }
        RelativePanel.SetAbove(target, value);
    }

    /// <summary>
    /// Uses the same dispatch as ApplyTheme, applied to ItemsControl.ItemContainerThemeProperty, so
    /// null and any ControlTheme are accepted.
    /// </summary>
    public static void ApplyItemContainerTheme(ItemsControl target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(ItemsControl.ItemContainerThemeProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(ItemsControl.ItemContainerThemeProperty, binding, null);
            return;
        }
        if (value is ControlTheme theme)
        {
            target.ItemContainerTheme = theme;
            return;
        }
        if (value == null)
        {
            target.ItemContainerTheme = null;
            return;
        }
        throw new InvalidCastException();
    }

    /// <summary>
    /// Follows the same pattern as ApplyLeftOf, applied to RelativePanel.AlignBottomWithProperty.
    /// Non-binding values, null included, go to SetAlignBottomWith as given.
    /// </summary>
    public static void ApplyAlignBottomWith(RelativePanel target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(RelativePanel.AlignBottomWithProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(RelativePanel.AlignBottomWithProperty, binding, null);
            return;
        }
        RelativePanel.SetAlignBottomWith(target, value);
    }

    /// <summary>
    /// Follows the same pattern as ApplyLeftOf, applied to RelativePanel.BelowProperty on the panel
    /// itself.
    /// </summary>
    public static void ApplyBelow(RelativePanel target, object value)
    {
        if (value is UnsetValueType)
        {
            target.SetValue(RelativePanel.BelowProperty, AvaloniaProperty.UnsetValue, BindingPriority.LocalValue);
            return;
        }
        if (value is IBinding binding)
        {
            target.Bind(RelativePanel.BelowProperty, binding, null);
            return;
        }
        RelativePanel.SetBelow(target, value);
    }
}
