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
                e.Handled = true;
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
