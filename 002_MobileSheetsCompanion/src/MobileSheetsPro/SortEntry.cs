/*
 * Pairs a name with a nullable selection flag, calling onPropertyChanged from its setter only when
 * the value actually changes.
 */
namespace MobileSheetsPro
{
    public class SortEntry : BindableObject
    {
        public string Name { get; set; }
        
        private bool? _IsSelected = false;
        public bool? IsSelected { 
                get { return _IsSelected; } 
                set { if (_IsSelected != value) { _IsSelected = value; onPropertyChanged(nameof(IsSelected)); } } 
        } 
    }
}
