/*
 * Starts a move drag of a control's DataContext from pointer input. A left-button press records
 * the start point and the event. A move past either threshold clears that record and runs
 * DoDragDrop once. A release drops a pending drag. The data also carries a direction string, and
 * the enclosing list's selection can be cleared first.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Xaml.Interactions.DragAndDrop;
using Avalonia.Xaml.Interactivity;

namespace MobileSheetsPro
{
    /// <summary>
    /// Drags the element's DataContext, as ContextDragBehavior does, once the pointer has moved past
    /// the thresholds, and adds "Action": "DraggingUp" or "DraggingDown" for the way it moved.
    /// With ClearSelection the list's selection is cleared as the drag starts.
    /// </summary>
    public class ContextDragWithDirectionBehavior : StyledElementBehavior<Control>
    {
        /// <summary>
        /// A drag starts only once the pointer has moved more than this on either axis, in
        /// top-level coordinates.
        /// </summary>
        public double HorizontalDragThreshold { get; set; } = 3;
        public double VerticalDragThreshold { get; set; } = 3;
        public bool ClearSelection { get; set; }

        private Point _dragStartPoint;
        private PointerPressedEventArgs? _triggerEvent;

        protected override void OnAttachedToVisualTree()
        {
            AssociatedObject?.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
            AssociatedObject?.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
            AssociatedObject?.AddHandler(InputElement.PointerMovedEvent, OnPointerMoved, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
        }

        protected override void OnDetachedFromVisualTree()
        {
            AssociatedObject?.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
            AssociatedObject?.RemoveHandler(InputElement.PointerReleasedEvent, OnPointerReleased);
            AssociatedObject?.RemoveHandler(InputElement.PointerMovedEvent, OnPointerMoved);
        }

        private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint(AssociatedObject).Properties.IsLeftButtonPressed)
            {
                // Taken relative to the top level (null), so the start point and later move
                // positions share one frame.
                _dragStartPoint = e.GetPosition(null);
                _triggerEvent = e;
            }
        }

        private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            _triggerEvent = null;
        }

        private async void OnPointerMoved(object? sender, PointerEventArgs e)
        {
            if (_triggerEvent is not { } trigger || !e.GetCurrentPoint(AssociatedObject).Properties.IsLeftButtonPressed)
                return;

            var diff = _dragStartPoint - e.GetPosition(null);
            if (Math.Abs(diff.X) <= HorizontalDragThreshold && Math.Abs(diff.Y) <= VerticalDragThreshold)
                return;

            // Cleared before the await, so moves during the running drag cannot start a second
            // one.
            _triggerEvent = null;
            var data = new DataObject();
            data.Set(ContextDropBehavior.DataFormat, AssociatedObject!.DataContext!);
            // diff is start minus current, so a positive Y means the pointer went up: start Y 100
            // and current Y 90 give 10, which is DraggingUp.
            data.Set("Action", diff.Y > 0 ? "DraggingUp" : "DraggingDown");
            if (ClearSelection && AssociatedObject.FindLogicalAncestorOfType<SelectingItemsControl>() is { } list)
            {
                // An index of -1 empties the selection of the nearest logical
                // SelectingItemsControl ancestor.
                list.SelectedIndex = -1;
            }
            await DragDrop.DoDragDrop(trigger, data, DragDropEffects.Move);
        }
    }
}
