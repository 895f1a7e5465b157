/*
 * Asks the user to confirm a file change and records which of three buttons closed the window in
 * Result. Result stays None if the window is closed any other way. On its first load the window
 * focuses OK, sizes itself to its content with the width capped at 500, and, when it has an owner,
 * positions itself over the middle of that owner with fixed offsets.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;

namespace MobileSheetsPro
{
    public partial class ConfirmFileModificationDialog : Window
    {
        /// <summary>
        /// The default value None lets a caller that reads Result after closing tell a button
        /// choice apart from the window being dismissed by other means.
        /// </summary>
        public enum DialogResult
        {
            None,
            Positive,
            Negative,
            Neutral
        }
        
        private Action<bool>? _positiveCallback = null;
        private Action<bool>? _negativeCallback = null;
        private bool _checkboxValue = false;

        public ConfirmFileModificationDialog()
        {
            InitializeComponent();
            
            Loaded += OnLoad;
        }

        private void OnLoad(object? sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the focus and sizing run only once, even if Loaded is raised
            // again.
            Loaded -= OnLoad;
            
            Button_OK.Focus(); // Focus the OK button by default;
            
            FitParentWindow();
        }
        
        private void FitParentWindow()
        {
            // The panel is measured against a width of 500 and unbounded height, so it reports the
            // full height it needs at that width, and the window adopts that size.
            MainStackPanel.Measure(new Avalonia.Size(500, double.PositiveInfinity));
            this.Width = MainStackPanel.DesiredSize.Width;
            this.Height = MainStackPanel.DesiredSize.Height;
            
            if (this.Width > 500)
            {
                this.Width = 500;
            }
 
            // Example: an owner at X 100 with width 800 and a dialog 500 wide gives X = 100 + 150
            // + 45 = 295.
            if (this.Owner is Window parentWindow)
            {
                this.Position = new Avalonia.PixelPoint(
                    (int)(parentWindow.Position.X + ((parentWindow.Bounds.Width - this.Width) / 2)+45),
                    (int)(parentWindow.Position.Y + ((parentWindow.Bounds.Height - this.Height)/2)+102)
                    );
            }
        }

        #region Events
        
        private void Click_Negative(object sender, RoutedEventArgs e)
        {
            Result = DialogResult.Negative;
            Close();
        }

        private void Click_Positive(object? sender, RoutedEventArgs e)
        {
            Result = DialogResult.Positive;
            Close();
        }

        private void Click_Neutral(object? sender, RoutedEventArgs e)
        {
            Result = DialogResult.Neutral;
            Close();
        }

        /// <summary>
        /// Each click handler sets this just before Close, so it is final by the time the window
        /// has closed.
        /// </summary>
        public DialogResult Result { get; private set; } = DialogResult.None;

        #endregion
    }
}
