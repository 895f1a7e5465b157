namespace MobileSheetsPro
{
    /// <summary>
    /// A text with a check box state, as listed by the multi-choice dialog.
    /// </summary>
    public class CheckedListItem : BindableObject
    {
        public string Value { get; set; }

        private bool? _isChecked;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set { if (_isChecked != value) { _isChecked = value; onPropertyChanged(nameof(IsChecked)); } }
        }

        public CheckedListItem(string value, bool isChecked)
        {
            Value = value;
            _isChecked = isChecked;
        }

        public override string ToString() => Value;
    }
}
