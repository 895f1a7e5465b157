/*
 * Shows each of a song's files as a checkbox, with select-all and deselect-all buttons, and passes
 * the positions of the checked files to a callback when OK is pressed. The second constructor
 * builds the list and the button row. The OK handler turns checked boxes back into file indices.
 * The parameterless constructor only sets up the window and icon, so it shows no files.
 */
using Avalonia;
using MobileSheetsPro;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System.Collections.Generic;
using MobileSheetsCompanion.Lang;
using System;
using Material.Icons;


using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Avalonia.Styling;
namespace MobileSheetsCompanion.Dialogs
{
    public partial class CombineFilesDialog : Window
    {
        private MobileSheetsPro.Song song;
        private Action<List<int>> onFilesSelected;
        // filesPanel, instructionsLabel, okButton, cancelButton and InitializeComponent come from
        // the view's generated part (the hand copy of that generated code is dropped).
        private List<CheckBox> checkBoxes = new List<CheckBox>();

        public CombineFilesDialog()
        {
            this.InitializeComponent();

            this.Icon  = CommonUtils.GetIcon(MaterialIconKind.FileMultiple);
        }

        public CombineFilesDialog(MobileSheetsPro.Song song, Action<List<int>> onFilesSelected)
        {
            this.InitializeComponent();
            this.Icon = CommonUtils.GetIcon(MaterialIconKind.FileMultiple);

            this.song = song;
            this.onFilesSelected = onFilesSelected;

            foreach (var file in this.song.Files)
            {
                var checkbox = new CheckBox();
                checkbox.Content = file.Name;
                checkBoxes.Add(checkbox);
                filesPanel.Children.Add(checkbox);
                checkbox.Margin = new Thickness(0, 10, 0, 0);
            }

            var buttonPanel = new StackPanel();
            buttonPanel.Orientation = Avalonia.Layout.Orientation.Horizontal;
            buttonPanel.Margin = new Thickness(0, 20, 0, 0);

            // Looks up the OutlineButton theme for the main window's current theme variant; if no
            // such resource is found, theme stays null and both buttons keep their default look.
            Avalonia.Application.Current.TryGetResource("OutlineButton",
            MobileSheetsPro.MobileSheetsCommonApp.Instance.MainWindow.ActualThemeVariant, out object? theme);

            var selectAllButton = new Button();
            selectAllButton.Theme = theme as ControlTheme;
            selectAllButton.Content = MobileSheetsPro.StringLoader.Get("StrSelectAll");
            selectAllButton.Height = 32;
            selectAllButton.MinWidth = 120;
            selectAllButton.Click += SelectAllButton_Click;
            buttonPanel.Children.Add(selectAllButton);

            var deselectAllButton = new Button();
            deselectAllButton.Theme = theme as ControlTheme;
            deselectAllButton.Content = StringLoader.Get("StrDeselectAll");
            deselectAllButton.Height = 32;
            deselectAllButton.MinWidth = 120;
            deselectAllButton.Margin = new Thickness(20, 0, 0, 0);
            deselectAllButton.Click += DeselectAllButton_Click;
            buttonPanel.Children.Add(deselectAllButton);

            buttonPanel.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center;

            // Added after the checkboxes, so the button row sits below the file list.
            filesPanel.Children.Add(buttonPanel);

            Loaded += OnLoaded;
        }

        private void OnLoaded(object? sender, Avalonia.Interactivity.RoutedEventArgs? e)
        {
            // Unsubscribing means focus moves to OK only on the first load, not on any later
            // Loaded event.
            Loaded -= OnLoaded;
            okButton.Focus();
        }

        private void OkButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs? e)
        {
            // The loop counts positions, so with three files where the first and third are
            // checked, selectedIndices becomes [0, 2].
            List<int> selectedIndices = new List<int>();
            int index = 0;

            foreach (var checkbox in checkBoxes)
            {
                if (checkbox.IsChecked == true)
                {
                    selectedIndices.Add(index);
                }
                index++;
            }

            // The callback runs only when two or more files are checked; with none or one checked,
            // the dialog still closes with true but reports nothing.
            if (selectedIndices.Count > 1)
            {
                onFilesSelected(selectedIndices);
            }

            filesPanel.Children.Clear();
            Close(true);
        }

        private void CancelBtn_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs? e)
        {
            // Cancel closes with false and never calls the callback, so the selection is dropped.
            Close(false);
        }

        private void DeselectAllButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            foreach (var checkbox in checkBoxes)
            {
                checkbox.IsChecked = false;
            }
        }

        private void SelectAllButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            foreach (var checkbox in checkBoxes)
            {
                checkbox.IsChecked = true;
            }
        }
    }
}
