using Avalonia.Controls;

namespace MobileSheetsPro
{
    /// <summary>
    /// A whole-number spinner: Value is an int, and ValueChanged passes the spinner and its new value.
    /// </summary>
    public class UpDownTextBox : NumericUpDown
    {
        protected override Type StyleKeyOverride => typeof(NumericUpDown);

        public new event Action<UpDownTextBox, int>? ValueChanged;

        public UpDownTextBox()
        {
            FormatString = "0";
        }

        public new int Value
        {
            get => (int)(base.Value ?? 0);
            set => base.Value = value;
        }

        protected override void OnValueChanged(decimal? oldValue, decimal? newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            ValueChanged?.Invoke(this, Value);
        }
    }
}
