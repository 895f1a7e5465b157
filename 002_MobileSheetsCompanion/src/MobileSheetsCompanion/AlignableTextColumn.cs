using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// A text column whose cells are aligned by Alignment; PointerPressed, when set, is called for
    /// a press on one of its cells.
    /// </summary>
    public class AlignableTextColumn : DataGridTextColumn
    {
        public TextAlignment Alignment { get; set; } = TextAlignment.Left;

        public EventHandler<PointerPressedEventArgs>? PointerPressed { get; set; }

        public AlignableTextColumn()
        {
        }

        public AlignableTextColumn(TextAlignment alignment)
        {
            Alignment = alignment;
        }

        protected override Control GenerateElement(DataGridCell cell, object dataItem)
        {
            var element = base.GenerateElement(cell, dataItem);
            if (element is TextBlock textBlock)
            {
                textBlock.TextAlignment = Alignment;
            }
            if (PointerPressed != null)
            {
                element.PointerPressed += PointerPressed;
            }
            return element;
        }
    }
}
