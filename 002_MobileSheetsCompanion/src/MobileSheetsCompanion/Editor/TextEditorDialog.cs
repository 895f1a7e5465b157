/*
 * Text editor dialog: the text-taking constructor seeds the editor and sets a note icon, and both
 * constructors focus Save on first load. Save copies the editor into Text and closes with true;
 * Cancel closes with false.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using MobileSheetsPro;
using Material.Icons;
using MobileSheetsCompanion.Lang;
using Avalonia.Markup.Xaml;

namespace MobileSheetsCompanion.Editor
{
    public partial class TextEditorDialog : Window
    {
        /// <summary>
        /// Holds the edited result only after Save; it starts empty and is not filled from the
        /// constructor argument.
        /// </summary>
        public string Text { get; set; } = string.Empty;

        public TextEditorDialog()
        {
            InitializeComponent();
            this.Loaded += TextEditorDialog_Loaded;
        }

        public TextEditorDialog(string text)
        {
            InitializeComponent();
            TextEditor.Text = text;
            Icon = CommonUtils.GetIcon(MaterialIconKind.Note);
            this.Loaded += TextEditorDialog_Loaded;
        }

        private void TextEditorDialog_Loaded(object? sender, RoutedEventArgs e)
        {
            this.Loaded -= TextEditorDialog_Loaded;
            this.SaveButton?.Focus();
        }

        private void Button_Click(object? sender, RoutedEventArgs e)
        {
            Text = TextEditor.Text;
            Close(true);
        }

        private void Cancel_Click(object? sender, RoutedEventArgs e)
        {
            Close(false);
        }
    }
}
