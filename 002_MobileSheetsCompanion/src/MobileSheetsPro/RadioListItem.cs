/*
 * Pairs a string value with a nullable selection flag whose setter calls onPropertyChanged only
 * when the flag's value changes.
 */
namespace MobileSheetsPro
{
    public class RadioListItem : BindableObject
    {
        public string Value { get; set; }
        
        private bool? _IsSelected = false;
        public bool? IsSelected { 
                get { return _IsSelected; } 
                set { if (_IsSelected != value) { _IsSelected = value; onPropertyChanged(nameof(IsSelected)); } } 
        } 
    }
}
