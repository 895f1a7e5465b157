using Avalonia;
using Avalonia.Controls;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// A combo box that shows its text but never drops down: opening it (click or keyboard) calls
    /// OnClick instead, which shows the caller's own chooser.
    /// </summary>
    public class NonDropdownCombo : ComboBox
    {
        protected override Type StyleKeyOverride => typeof(ComboBox);

        public Action? OnClick { get; set; }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == IsDropDownOpenProperty && IsDropDownOpen)
            {
                SetCurrentValue(IsDropDownOpenProperty, false);
                OnClick?.Invoke();
            }
        }
    }
}
