/*
 * Shows the given filter strings as a list in a dialog and lets the user delete them one at a time
 * through the filter manager. Deletion goes to the manager first and then removes the row.
 * Selection is undone at once, and closing the window releases the rows and the manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using MobileSheetsPro;
using MobileSheetsCompanion.Lang;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class FilterManagerWindow : Window
    {
        private ObservableCollection<TextEntry> filterItems = new ObservableCollection<TextEntry>();
        private FilterManager filterManager;

        /// <summary>
        /// Skips InitializeComponent, so only the other constructor builds the list and buttons.
        /// </summary>
        public FilterManagerWindow()
        {
        }

        public FilterManagerWindow(List<string> filters, FilterManager manager)
        {
            // Must run before FilterListBox is assigned, or that control is not yet available.
            InitializeComponent();
            foreach (var item in filters)
            {
                filterItems.Add(new TextEntry { Text = item });
            }
            FilterListBox.ItemsSource = filterItems;
            filterManager = manager;
            Title = StringLoader.Get("S_SETTINGS_DIALOG_FILTER_TITLE");
            Loaded += OnWindowLoaded;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the focus step run on the first load only.
            Loaded -= OnWindowLoaded;
            OkButton.Focus(NavigationMethod.Unspecified);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The row's button carries its TextEntry as DataContext; clicks from any other context
            // are ignored.
            if (((Control)sender).DataContext is TextEntry entry)
            {
                e.Handled = true;
                // Without a manager the entry is only removed from the list, not deleted.
                if (filterManager != null)
                {
                    await filterManager.DeleteUserFilter(entry.Text);
                }
                filterItems.Remove(entry);
            }
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            // Detaches change handlers from each entry before the list is cleared.
            foreach (var item in filterItems)
            {
                item.ClearPropertyChanged();
            }
            filterItems.Clear();
            filterManager = null;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselect each item as selected.
            FilterListBox.SelectedItem = null;
        }

    }
}
