/*
 * Shows items in a list and closes with true on the first pick, which stores its index and item,
 * or with false on Cancel. SetItems should run before the window loads, since it attaches the
 * one-shot selection handler and the load-time sizing step.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class ListDialog : Window
    {
        public object? SelectedObject { get; set; }
        /// <summary>
        /// Stays -1 when the dialog is cancelled.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
        private EventHandler<SelectionChangedEventArgs>? _selectionHandler;

        public ListDialog()
        {
            InitializeComponent();
            Width = 400;
            Height = 500;
            Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Message);
            Loaded += OnLoad;
        }

        private void OnLoad(object? sender, RoutedEventArgs e)
        {
            Loaded -= OnLoad;
            btnCancel.Focus();
        }

        public void SetItems<T>(List<T> items)
        {
            list.ItemsSource = items;
            list.SelectedIndex = -1;
            _selectionHandler = (_, _) =>
            {
                // The handler detaches itself first, so it runs at most once.
                list.SelectionChanged -= _selectionHandler;
                SelectedIndex = list.SelectedIndex;
                SelectedObject = items[list.SelectedIndex];
                _selectionHandler = null;
                Close(true);
            };
            list.SelectionChanged += _selectionHandler;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object? sender, RoutedEventArgs? e)
        {
            Loaded -= OnLoaded;
            // An unbounded measure gives the content's natural size: a 900-high panel gives 920,
            // capped to 500, leaving the list 425.
            contentPanel.Measure(new Avalonia.Size(double.PositiveInfinity, double.PositiveInfinity));
            Width = contentPanel.DesiredSize.Width + 10;
            Height = contentPanel.DesiredSize.Height + 20;
            if (Height > 500)
            {
                Height = 500;
            }
            list.Height = Height - 75;
        }

        private void BtnCancel_OnClick(object? sender, RoutedEventArgs e)
        {
            // Null if no items were set.
            if (_selectionHandler != null)
            {
                list.SelectionChanged -= _selectionHandler;
            }
            _selectionHandler = null;
            Close(false);
        }
    }
}
