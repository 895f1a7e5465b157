/*
 * Prompts for a PDF password, titling itself by whether this is a retry, and closes with true on
 * OK or false on Cancel. The caller then reads Password and SavePassword.
 */
using System.CodeDom.Compiler;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class PasswordDialog : Window
    {
		/// <summary>
		/// Static, so the last checkbox choice carries over to every later dialog in the same
		/// process.
		/// </summary>
		private static bool savePassword = true;
		private string password = "";

		public string Password { get => password; }
		public bool SavePassword { get => savePassword; }

        public PasswordDialog()
        {
            this.InitializeComponent();
        }

        public PasswordDialog(string fileName, string password, bool retry)
        {
            this.InitializeComponent();

			if (retry)
				Title = StringLoader.Get("S_INVALID_PDF_PASS1");
			else
				Title = StringLoader.Get("S_INVALID_PDF_PASS2", CommonUtils.GetFileName(fileName));
			
			save_password.IsChecked = savePassword;
			password_box.Text = password;

			this.Loaded += InitialFocus;
        }

		private void InitialFocus(object? sender, RoutedEventArgs e)
		{
			// Detaches itself so focus moves to the password box only on the first load.
			this.Loaded -= InitialFocus;
			password_box.Focus();
		}
		
		private void TextBox_TextChanged(object? sender, TextChangedEventArgs e)
		{
			password = password_box.Text;
		}

		private void CheckBox_Checked(object? sender, RoutedEventArgs e)
		{
			// An unset checkbox state counts as false.
			savePassword = save_password.IsChecked.GetValueOrDefault();
		}

		private void Ok_Click(object? sender, RoutedEventArgs e)
		{
			Close(true);
		}

		private void Cancel_Click(object? sender, RoutedEventArgs e)
		{
			Close(false);
		}
    }
}
