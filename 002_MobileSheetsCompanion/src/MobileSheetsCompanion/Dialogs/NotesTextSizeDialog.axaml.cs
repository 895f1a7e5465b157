/*
 * Lets the user pick a text size between two bounds, with a live preview on sample text, and an
 * alignment, then passes both to callbacks. A slider, a text box and add/remove buttons all drive
 * one working value, selectedValue; the slider holds it offset by minValue so its range starts at
 * 0. isProgrammaticChange stops the text box handler from re-parsing text the code itself wrote.
 * The alignment buttons are tinted and wired once the window has loaded. Apply passes size and
 * alignment to onApply and closes with true; the file and folder buttons pass the current choices
 * on without closing, and Cleanup unhooks handlers and drops the callbacks.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Material.Icons;
using MobileSheetsPro;
using Colors = MobileSheetsPro.Colors;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class NotesTextSizeDialog : Window
    {
        /// <summary>
        /// value backs SelectedValue and only changes at construction and on Apply; minValue and
        /// maxValue are inclusive bounds for selectedValue.
        /// </summary>
        private int value, minValue, maxValue, startValue;
        public int SelectedValue
        {
            get => value;
            private set => this.value = value;
        }

        /// <summary>
        /// Codes held in selectedAlignment; the click handlers assign the same numbers as literals,
        /// so both must change together.
        /// </summary>
        private const int RESET_BUTTON = 0;
        private const int LEFT_BUTTON = 1;
        private const int RIGHT_BUTTON = 2;

        /// <summary>
        /// Each watcher reports a first press and later repeats; every route ends in
        /// AdjustSizeWithButtons.
        /// </summary>
        private ButtonPressWatcher addButtonWatcher, removeButtonWatcher;

        private int selectedAlignment;
        public int SelectedAlignment
        {
            get => selectedAlignment;
        }

        /// <summary>
        /// The live size in real units rather than slider units; SelectedValue only catches up with
        /// it on Apply.
        /// </summary>
        private int selectedValue = 0;
        private bool isProgrammaticChange = false;

        private Action<int, int> onApply;
        private Action onCancel;
        private Action<int, int, int> onOpenFile;
        private Action<int, int> onOpenFolder;
        /// <summary>
        /// Captured from the reset button before any tint is applied, so it can restore the
        /// untinted look on the other two buttons.
        /// </summary>
        private IBrush resetBrush;

        /// <summary>
        /// Runs no initialization and stores no bounds or callbacks; a working dialog needs the
        /// other constructor.
        /// </summary>
        public NotesTextSizeDialog()
        {
        }

        /// <summary>
        /// Picks a text size from minValue to maxValue, starting at value, and an alignment; Apply
        /// reports both through onApply, the file button a choice of where to apply them through
        /// onOpenFile (choice, size, alignment), the folder button onOpenFolder (size, alignment).
        /// </summary>
        public NotesTextSizeDialog(string title, int value, int minValue, int maxValue, int alignment,
            Action<int, int, int> onOpenFile, Action<int, int> onOpenFolder, Action<int, int> onApply, Action onCancel)
        {
            InitializeComponent();
            Title = title;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.startValue = this.value = this.selectedValue = value;
            this.selectedAlignment = alignment;
            this.onOpenFile = onOpenFile;
            this.onOpenFolder = onOpenFolder;
            this.onApply = onApply;
            this.onCancel = onCancel;
            // Must run before the load handler tints the reset button, or the tint would be
            // captured as the default.
            this.resetBrush = this.resetButton.Foreground;

            this.bar.Minimum = 0;
            // With min 8 and max 72 the slider runs 0 to 64, and a start value of 20 sits at 12.
            this.bar.Maximum = maxValue - minValue;
            this.bar.ValueChanged += this.BarValueChanged;
            this.value_Box.TextChanged += this.TextValueChanged;
            this.bar.Value = value - minValue;
            // Set directly as well, since when value equals minValue the slider stays at 0 and may
            // raise no change event.
            this.cardPreview_textSizeText.FontSize = value;
            this.value_Box.Text = value.ToString();

            // The two buttons get different callbacks, but AdjustSizeWithButtons tells them apart
            // by reference.
            this.addButtonWatcher = new ButtonPressWatcher(this.add_Button, OnButtonPressed, OnButtonRepeated);
            this.removeButtonWatcher = new ButtonPressWatcher(this.remove_Button, OnOtherButtonPressed, OnOtherButtonRepeated);
            this.Loaded += Event_WindowLoaded;
        }

        /// <summary>
        /// Detaching a handler that was never attached, such as the alignment clicks if the window
        /// never loaded, does nothing.
        /// </summary>
        public void Cleanup()
        {
            this.resetButton.Click -= this.ResetButton_Click;
            this.toRightButton.Click -= this.ToRightButton_Click;
            this.toLeftButton.Click -= this.ToLeftButton_Click;
            this.value_Box.TextChanged -= this.TextValueChanged;
            this.bar.ValueChanged -= this.BarValueChanged;

            this.addButtonWatcher.Cleanup();
            this.removeButtonWatcher.Cleanup();

            onApply = null;
            onCancel = null;
            onOpenFile = null;
            onOpenFolder = null;
        }

        private void Event_WindowLoaded(object? sender, RoutedEventArgs e)
        {
            // Detached at once so the tinting and click wiring happen a single time.
            this.Loaded -= Event_WindowLoaded;

            keyTextbox.Focus();

            try
            {

                // Any code other than 1 or 2 tints the reset button, so 0 and unknown values both
                // show as reset.
                if (this.selectedAlignment == LEFT_BUTTON)
                {
                    this.toLeftButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }
                else if (this.selectedAlignment == RIGHT_BUTTON)
                {
                    this.toRightButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }
                else
                {
                    this.resetButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }

                this.resetButton.Click += this.ResetButton_Click;
                this.toRightButton.Click += this.ToRightButton_Click;
                this.toLeftButton.Click += this.ToLeftButton_Click;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Each alignment handler tints only its own button and restores the other two, so exactly
        /// one stays tinted.
        /// </summary>
        private void ToLeftButton_Click(object? sender, RoutedEventArgs e)
        {
            try
            {
                this.selectedAlignment = 1;
                this.resetButton.Foreground = this.resetBrush;
                this.toLeftButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                this.toRightButton.Foreground = this.resetBrush;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void ToRightButton_Click(object? sender, RoutedEventArgs e)
        {
            try
            {
                this.selectedAlignment = 2;
                this.resetButton.Foreground = this.resetBrush;
                this.toLeftButton.Foreground = this.resetBrush;
                this.toRightButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void ResetButton_Click(object? sender, RoutedEventArgs e)
        {
            try
            {
                this.selectedAlignment = 0;
                this.resetButton.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                this.toLeftButton.Foreground = this.resetBrush;
                this.toRightButton.Foreground = this.resetBrush;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Steps selectedValue by one and does nothing at a bound, e.g. remove at min 8 leaves 8.
        /// Setting bar.Value still raises BarValueChanged, which recomputes the value from the
        /// slider, updates the preview, and clears the flag on its way out.
        /// </summary>
        private void AdjustSizeWithButtons(Button button)
        {
            if (button == this.remove_Button)
            {
                this.isProgrammaticChange = true;

                if (this.selectedValue > this.minValue)
                {
                    this.selectedValue--;
                    this.bar.Value = this.selectedValue - this.minValue;
                    this.value_Box.Text = this.selectedValue.ToString();
                }
                this.isProgrammaticChange = false;

            }
            else if (button == this.add_Button)
            {
                this.isProgrammaticChange = true;

                if (this.selectedValue < this.maxValue)
                {
                    this.selectedValue++;
                    this.value_Box.Text = this.selectedValue.ToString();
                    this.bar.Value = this.selectedValue - this.minValue;
                }

                this.isProgrammaticChange = false;

            }
        }

        /// <summary>
        /// Runs for slider drags and for every programmatic bar.Value write, so the preview font
        /// size is refreshed here only.
        /// </summary>
        private void BarValueChanged(object? sender, RangeBaseValueChangedEventArgs e)
        {
            this.isProgrammaticChange = true;

            // the value of the bar begins at 0, but the value may not begin at 0
            // so, take the value of the bar and add the minimum value for the real value 
            this.selectedValue = (int)this.bar.Value + minValue;

            // Sizes above 50 need the taller preview box of 140 instead of 70.
            if (this.selectedValue > 50)
            {
                this.cardPreview_textSizeText.MinHeight = 140;
            }
            else
            {
                this.cardPreview_textSizeText.MinHeight = 70;
            }
            this.cardPreview_textSizeText.FontSize = this.selectedValue;


            // only update the text in the textbox if it's different from the current value
            string newTextBoxValue = this.selectedValue.ToString();
            // Skipping an equal string leaves the user's typing alone: typed "20" stays as is,
            // while "020" becomes "20" and "200" with max 72 becomes "72".
            if (!newTextBoxValue.Equals(this.value_Box.Text))
            {
                this.value_Box.Text = newTextBoxValue;
            }

            this.isProgrammaticChange = false;
        }

        /// <summary>
        /// Clamps typed text into range and moves the slider, whose handler then updates the
        /// preview and rewrites the text if needed.
        /// </summary>
        private void TextValueChanged(object? sender, TextChangedEventArgs e)
        {
            // if we're updating the textbox as result of a change caused by the bar slider, don't process this change
            if (this.isProgrammaticChange)
            {
                return;
            }

            // Stays 0, meaning minValue, when the text is empty or int.Parse throws, so "abc" or a
            // cleared box selects the minimum.
            int newValue = 0;
            string text = this.value_Box.Text;
            if (text.Length > 0)
            {
                try
                {
                    newValue = int.Parse(text);

                    //if the value is outside the bounds, set it back in bounds
                    if (newValue < this.minValue)
                    {
                        newValue = this.minValue;
                    }
                    else if (newValue > this.maxValue)
                    {
                        newValue = this.maxValue;
                    }

                    // our bar value begins at 0, so we remove the value offset of minValue to get
                    // the bar value
                    newValue -= this.minValue;
                }
                catch (Exception) { }
            }

            // Set here too because the slider may already hold this value and raise no event.
            this.selectedValue = newValue + this.minValue;
            this.bar.Value = newValue;

        }

        private void Apply_ButtonClicked(object? sender, RoutedEventArgs e)
        {
            // The property setter writes the backing field value, so SelectedValue reflects the
            // size only after this point.
            this.SelectedValue = selectedValue;

            this.onApply?.Invoke(this.selectedValue, this.selectedAlignment);

            // true tells a caller awaiting ShowDialog that the user applied; Cancel closes with
            // false and does not invoke onCancel.
            Close(true);
        }

        private void Cancel_ButtonClicked(object? sender, RoutedEventArgs e)
        {
            Close(false);
        }

        /// <summary>
        /// Shows a list of file options with none preselected (-1); only a true result with a
        /// chosen index reaches onOpenFile, along with the size and alignment current after the
        /// list closes. Being async void, its failures are routed to ExceptionHandler by the catch.
        /// </summary>
        private async void OpenFileButton_Clicked(object? sender, RoutedEventArgs e)
        {
            try
            {
                RadioListDialog dialog = new RadioListDialog();
                dialog.SetItems(StringLoader.GetList("FILE_OPTIONS"), -1);
                dialog.Title = StringLoader.Get("LABEL_MAIN_OPEN_FILE");

                bool result = await dialog.ShowDialog<bool>(this);
                if (result)
                {
                    //if user selected a value, call the callback
                    if (dialog.SelectedIndex >= 0)
                    {
                        this.onOpenFile.Invoke(dialog.SelectedIndex, this.selectedValue, this.selectedAlignment);
                    }
                }

                dialog = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void OpenFolderButton_Clicked(object? sender, RoutedEventArgs e)
        {
            // Passes the current choices without closing, so the user can keep adjusting
            // afterwards.
            this.onOpenFolder?.Invoke(this.selectedValue, this.selectedAlignment);
        }

        /// <summary>
        /// Each press and each repeat tick steps by one; the repeat count does not change the step.
        /// </summary>
        private void OnButtonPressed(Control control)
        {
            this.AdjustSizeWithButtons(control as Button);
        }

        private void OnButtonRepeated(Control control, int count)
        {
            this.AdjustSizeWithButtons(control as Button);
        }

        private void OnOtherButtonPressed(Control control)
        {
            this.AdjustSizeWithButtons(control as Button);
        }

        private void OnOtherButtonRepeated(Control control, int count)
        {
            this.AdjustSizeWithButtons(control as Button);
        }
    }
}
