/*
 * Presents a list of strings as a radio-button choice and reports which index was picked. SetItems
 * wraps each string in a RadioListItem, flags the one at the given index and binds them to the
 * list box. List selection and radio clicks both go through UpdateSelection, which keeps exactly
 * one item flagged and stores its position in SelectedIndex. OK closes with true and Cancel with
 * false, and the caller reads SelectedIndex afterwards.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Themes.Fluent;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media.Immutable;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using System;
using System.Collections.Generic;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class RadioListDialog : Window
    {
        public int SelectedIndex { get; set; }

        private List<RadioListItem> _items = new List<RadioListItem>();

        public RadioListDialog()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object? sender, RoutedEventArgs e)
        {
            // Detaching the handler means the OK button only takes focus on the first load.
            this.Loaded -= new EventHandler<RoutedEventArgs>(OnLoaded);
            okButton?.Focus();
        }

        public void SetItems(List<string> items, int selectedIndex)
        {
            int i = 0;
            foreach (var item in items)
            {
                // For items A, B, C and selectedIndex 1, only B is flagged; an out-of-range index
                // flags none.
                _items.Add(new RadioListItem { Value = item, IsSelected = i == selectedIndex });
                ++i;
            }
            itemListBox.ItemsSource = _items;

            SelectedIndex = selectedIndex;

            // A negative index means nothing is chosen yet, so OK stays disabled until
            // UpdateSelection records a valid index.
            if (SelectedIndex < 0)
            {
                okButton.IsEnabled = false;
            }
        }

        private void ListBox_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Only the first newly added item is used.
                var item = e.AddedItems[0] as RadioListItem;
                UpdateSelection(item);
            }
        }

        private void RadioButton_Click(object? sender, RoutedEventArgs e)
        {
            // Get the DataContext of the clicked RadioButton
            if (sender is RadioButton radioButton)
            {
                var clickedItem = radioButton.DataContext as RadioListItem;
                UpdateSelection(clickedItem);
            }
        }

        private void UpdateSelection(RadioListItem item)
        {
            // Update the IsSelected property to ensure only one RadioButton is selected
            foreach (var otherItem in _items)
            {
                if (otherItem != item)
                {
                    otherItem.IsSelected = false;
                }
            }

            // Set the clicked item as selected
            item.IsSelected = true;

            // Find the index of the selected item
            var selectedIndex = _items.IndexOf(item);
            SelectedIndex = selectedIndex;

            // IndexOf gives -1 for an item not in the list, which leaves OK's state as it was.
            if (selectedIndex >= 0)
            {
                okButton.IsEnabled = true;
            }
        }

        private void OnOkClick(object? sender, RoutedEventArgs e)
        {
            // The bool becomes the dialog result handed back to whoever awaited the dialog.
            Close(true);
        }

        private void OnCancelClick(object? sender, RoutedEventArgs e)
        {
            Close(false);
        }
    }
}
