/*
 * A modal window that asks for a new file name in the directory of a given path, checks each
 * candidate name through the connection handler, and closes with Result set to OK, Replace or
 * Cancel, plus NewPath for OK and Replace. On load it can pre-fill the first free numbered variant
 * of the original name. After that, a delayed text watcher rechecks each edit. Each existence
 * check disables the input and OK button until the handler's callback completes a
 * TaskCompletionSource. isClosing is set before every Close so that late callbacks leave the
 * controls alone.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using MobileSheetsPro;
using Material.Icons;

namespace MobileSheetsCompanion.Dialogs;

public partial class RenameFileDialog : Window
{
	public string NewPath { get; private set; }
	private ConnectionHandler connectionHandler;

	private string originalPath;
	private string directory;
	/// <summary>
	/// Once true, a pending existence callback skips all UI updates and reports false.
	/// </summary>
	private bool isClosing = false;

	private DelayedTextWatcher textWatcher;

	public enum RenameDialogResult
	{
		None,
		OK,
		Cancel,
		Replace
	}

	public RenameDialogResult Result { get; private set; } = RenameDialogResult.None;

	private IBrush originalTextBoxBorderBrush;
	private IBrush errorBrush = Brushes.Red;

	public RenameFileDialog() {}

	public RenameFileDialog(string title, string outputPath, ConnectionHandler handler)
	{
		InitializeComponent();
		Icon = CommonUtils.GetIcon(MaterialIconKind.ContentDuplicate);
		connectionHandler = handler;

		Title = title;
		this.originalPath = outputPath;
		// Every new path is built as this directory, then TabletConfig.PathDelimiter, then the
		// typed name.
		directory = CommonUtils.GetDirectoryName(originalPath, true);

		replaceButton.Content = StringLoader.Get("str_replace");
		// OK stays disabled until a check finds the name unused.
		okButton.IsEnabled = false;

		// Kept so the border can be restored after the red error brush is removed.
		originalTextBoxBorderBrush = inputName.BorderBrush;
		warningLabel.Text = StringLoader.Get("str_name");

		Loaded += RenameFileDialog_Loaded;
	}

	/// <summary>
	/// Whether to allow replacing the existing file.
	/// </summary>
	public bool AllowReplace { get; set; } = true;

	/// <summary>
	/// Whether to pre-fill the input with a suggested unique name.
	/// </summary>
	public bool UseSuggestedName { get; set; } = true;

	private void RenameFileDialog_Loaded(object sender, RoutedEventArgs e)
	{
		// Unsubscribed so that focusing OK happens only on the first Loaded.
		Loaded -= RenameFileDialog_Loaded;
		okButton.Focus();
	}

	private async void Window_Loaded(object sender, RoutedEventArgs e)
	{
		await Initialize();
	}

	protected async Task Initialize()
	{
		if (!AllowReplace)
		{
			replaceButton.IsVisible = false;
		}

		int suggestedNameIndex = 1;

		try
		{
			var existingName = CommonUtils.GetFileName(originalPath);
			var extension = CommonUtils.GetExtension(existingName);
			var filenameNoExtension = Path.GetFileNameWithoutExtension(existingName);

			if (UseSuggestedName)
			{
				// Find unique suggested name
				while (true)
				{
					// For a stem of song, the candidates are song(1), song(2) and so on, each
					// followed by the extension as CommonUtils.GetExtension returns it, with no
					// upper bound on the index.
					var suggestedName = $"{filenameNoExtension}({suggestedNameIndex}){extension}";
					bool exists = await CheckIfFileExistsAsync(suggestedName);
					if (!exists)
					{
						inputName.Text = Path.GetFileName(suggestedName);
						okButton.IsEnabled = true;
						break;
					}
					suggestedNameIndex++;
				}
			}
			else
			{
				// Fill input with exact filename (no suggestions)
				inputName.Text = Path.GetFileName(CommonUtils.GetFileName(originalPath));
			}
		}
		catch (Exception)
		{
			// Any failure while reading the name or probing candidates shows a toast and closes
			// the dialog with false.
			CommonUtils.ShowToast(this, "str_error_no_directory", 3000, HorizontalAlignment.Center);
			isClosing = true;
			Close(false);
			return;
		}

		// Delay setting up textbox watcher slightly
		CommonUtils.RunOnUiAfterDelay(100, SetupDelayedTextChangeWatcher);
		// Without a suggestion the box holds the unchanged original name, so OK starts disabled
		// until an edit is checked.
		if (!UseSuggestedName)
		{
			okButton.IsEnabled = false;

			// Select up to the start of the extension
			int lastPeriodIndex = inputName.Text.LastIndexOf(".");
			if (lastPeriodIndex >= 0)
			{
				// The caret goes before the last period, for example index 4 in "song.pdf", so
				// typing edits the stem and keeps the extension.
				inputName.SelectionStart = lastPeriodIndex;
			}
			else
			{
				inputName.SelectionStart = inputName.Text.Length;
			}
		}
		else
		{
			inputName.SelectionStart = inputName.Text.Length;
		}
	}

	private void OkButton_Click(object sender, RoutedEventArgs e)
	{
		// An empty name leaves the dialog open.
		if (inputName.Text.Length > 0)
		{
			NewPath = directory + TabletConfig.PathDelimiter + inputName.Text;
			Result = RenameDialogResult.OK;
			isClosing = true;
			Close(true);
		}
	}

	private void CancelButton_Click(object sender, RoutedEventArgs e)
	{
		isClosing = true;
		Result = RenameDialogResult.Cancel;
		Close(false);
	}

	private async void ReplaceButton_Click(object sender, RoutedEventArgs e)
	{
		// Replace goes through a confirmation box, and only its confirm callback closes the dialog
		// with Result set to Replace.
		await MessageBoxEx.ShowDialog(
			this,
			StringLoader.Get("str_confirm_replace_file"),
			StringLoader.Get("str_confirm_replace_file_msg", inputName.Text),
			new Func<Task>(ReplaceOkButton_Click),
			null);
	}

	private void SetupDelayedTextChangeWatcher()
	{
		// OK is enabled only for a non-empty, unused name, and Replace only for a non-empty
		// existing one; exceptions go to ExceptionHandler instead of escaping the async lambda.
		textWatcher = new DelayedTextWatcher(inputName, 250, async () =>
		{
			try
			{
				int length = inputName.Text.Length;
				bool exists = await CheckIfFileExistsAsync(inputName.Text);

				okButton.IsEnabled = length > 0 && !exists;

				if (AllowReplace)
				{
					replaceButton.IsEnabled = length > 0 && exists;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		});
	}

	private async Task<bool> CheckIfFileExistsAsync(string filename)
	{
		var newPath = directory + TabletConfig.PathDelimiter + filename;

		var tcs = new TaskCompletionSource<bool>();

		// This runs when the connection handler reports. It shows or hides the warning, swaps the
		// border brush, toggles the buttons, re-enables the input and then completes the awaited
		// task.
		void Handler(bool exists)
		{
			if (!isClosing)
			{
				if (exists)
				{
					warningLabel.IsVisible = true;
					inputName.BorderBrush = errorBrush;
				}
				else
				{
					warningLabel.IsVisible = false;
					inputName.BorderBrush = originalTextBoxBorderBrush;
				}

				okButton.IsEnabled = !exists;
				replaceButton.IsEnabled = exists;
				inputName.IsEnabled = true;
				inputName.Focus();

				tcs.SetResult(exists);
			}
			else
			{
				tcs.SetResult(false);
			}
		}

		// A false return means the check could not be started, so the dialog shows a no-write
		// error and closes with false.
		if (connectionHandler.CheckIfFileExists(newPath, Handler))
		{
			okButton.IsEnabled = false;
			inputName.IsEnabled = false;

			return await tcs.Task;
		}

		isClosing = true;
		await CommonUtils.ShowDialog(this, StringLoader.Get("str_error_no_write", newPath));
		Close(false);
		return false;
	}

	private async Task ReplaceOkButton_Click()
	{
		if (inputName.Text.Length > 0)
		{
			NewPath = directory + TabletConfig.PathDelimiter + inputName.Text;
			Result = RenameDialogResult.Replace;
			isClosing = true;
			Close(true);
		}
		// Lets the method fit the Func<Task> callback even though all of its work is synchronous.
		await Task.CompletedTask;
	}
}
