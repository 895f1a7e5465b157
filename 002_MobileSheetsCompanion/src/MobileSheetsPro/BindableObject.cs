/*
 * Base class that raises property-change notifications for derived types and can drop all
 * subscribers at once.
 */
using System.ComponentModel;

namespace MobileSheetsPro {
	public class BindableObject : INotifyPropertyChanged {
		
#pragma warning disable CS0067
		public event PropertyChangedEventHandler? PropertyChanged;

		protected void onPropertyChanged(string fieldName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(fieldName));
		}
		
		public virtual void ClearPropertyChanged() {
			// Afterwards notifications reach no one until handlers subscribe again.
			PropertyChanged = null;
		}
#pragma warning restore CS0067
	}
}
