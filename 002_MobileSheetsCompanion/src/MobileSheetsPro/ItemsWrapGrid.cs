/*
 * Caps the size a WrapPanel gets for measure and arrange, so a line holds at most
 * MaximumRowsOrColumns cells of ItemWidth (horizontal) or ItemHeight (vertical). The panel's own
 * wrapping then breaks lines at that length.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace MobileSheetsPro
{
    /// <summary>
    /// A wrap panel of equal cells that puts at most MaximumRowsOrColumns cells on a line.
    /// </summary>
    public class ItemsWrapGrid : WrapPanel
    {
        public static readonly StyledProperty<int> MaximumRowsOrColumnsProperty =
            AvaloniaProperty.Register<ItemsWrapGrid, int>(nameof(MaximumRowsOrColumns), -1);

        public int MaximumRowsOrColumns
        {
            get => GetValue(MaximumRowsOrColumnsProperty);
            set => SetValue(MaximumRowsOrColumnsProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize) => base.MeasureOverride(Limit(availableSize));

        protected override Size ArrangeOverride(Size finalSize) => base.ArrangeOverride(Limit(finalSize));

        /// <summary>
        /// A zero or negative maximum (the default is -1) or an unset NaN cell size leaves the size
        /// unchanged. For example, with ItemWidth 100, a maximum of 3 and a width of 500, the width
        /// becomes 300 and a fourth cell wraps.
        /// </summary>
        private Size Limit(Size size)
        {
            if (MaximumRowsOrColumns <= 0) return size;
            if (Orientation == Orientation.Horizontal && !double.IsNaN(ItemWidth))
                return size.WithWidth(System.Math.Min(size.Width, ItemWidth * MaximumRowsOrColumns));
            if (Orientation == Orientation.Vertical && !double.IsNaN(ItemHeight))
                return size.WithHeight(System.Math.Min(size.Height, ItemHeight * MaximumRowsOrColumns));
            return size;
        }
    }
}
