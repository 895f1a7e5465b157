/*
 * Holds one entry of an alphabet index: uppercase letters, the list row to jump to, and sizes read
 * from LibraryConfig. Only TextColor raises a change notification.
 */
using Avalonia.Media;

namespace MobileSheetsPro;

public class AlphabetHeader : BindableObject {
	private string _letters;

	public string Letters {
		get => _letters;
		// A null value is stored as an empty string, so after any set Letters never returns null.
		set => _letters = value?.ToUpper() ?? "";
	}

	/// <summary>The row a library list scrolls to when this letter is picked.</summary>
	public ListItemObject? Item { get; set; }

	public double TextSize => LibraryConfig.TextSize - 4;

	public double AlphabetSize => LibraryConfig.UseLargeLetters ? 30 : 20;

	public SolidColorBrush TextColor {
		get => _textColor;
		set {
			_textColor = value;
			onPropertyChanged("TextColor");
		}
	}

	private SolidColorBrush _textColor = new(Avalonia.Media.Colors.White);
}
