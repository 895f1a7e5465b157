using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace MobileSheetsPro
{
    /// <summary>
    /// An AutoCompleteBox that exposes its suggestion list and hands a press on a suggestion to
    /// OnPointerPressedCb; when the callback takes it, the list closes.
    /// </summary>
    public class MyAutoCompleteBox : AutoCompleteBox
    {
        protected override Type StyleKeyOverride => typeof(AutoCompleteBox);

        public Func<PointerPressedEventArgs, bool>? OnPointerPressedCb { get; set; }

        public ListBox? ListBox { get; private set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            ListBox?.RemoveHandler(PointerPressedEvent, OnListPointerPressed);
            base.OnApplyTemplate(e);
            ListBox = e.NameScope.Find<ListBox>("PART_SelectingItemsControl");
            ListBox?.AddHandler(PointerPressedEvent, OnListPointerPressed, RoutingStrategies.Tunnel, true);
        }

        private void OnListPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (OnPointerPressedCb != null && OnPointerPressedCb(e))
            {
                // The taken suggestion is not kept as the box's selection or text, so closing the
                // list does not put it back into the box.
                e.Handled = true;
                SelectedItem = null;
                Text = "";
                IsDropDownOpen = false;
            }
        }

        public void Cleanup()
        {
            OnPointerPressedCb = null;
            ItemsSource = null;
        }
    }
}
