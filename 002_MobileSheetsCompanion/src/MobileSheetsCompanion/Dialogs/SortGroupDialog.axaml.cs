/*
 * Shows a window listing sort methods as radio entries with an ascending checkbox, and reports
 * every change straight to the caller's callback as a method index and a direction, so OK only
 * closes the window. The constructor fills Entries from a string array and wires the handlers.
 * Click, keyboard selection and checkbox toggles all update index and each entry's IsSelected
 * before invoking the callback. Cleanup unhooks the checkbox, empties the list and drops the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

public partial class SortGroupDialog : Window
{
  /// <summary>
  /// Position in Entries of the chosen method; it starts as sortBy even when that is out of range,
  /// and then no entry is checked.
  /// </summary>
  private int index;

  private bool Ascending = false;

  private List<SortEntry> Entries = new List<SortEntry>();

  private Func<int, bool, Task> OnCodeSelected;

  public SortGroupDialog()
  {
    InitializeComponent();
  }

  /// <summary>
  /// One entry per sort method of the options array (resource key optionsKey, the group sort
  /// methods when empty), the current method and direction checked; each choice calls onCodeSelected.
  /// </summary>
  public SortGroupDialog(int sortBy, bool ascending, Func<int, bool, Task> onCodeSelected, string optionsKey) : this()
  {
    // A missing array gives an empty list rather than an exception.
    string[] names = StringLoader.GetArray(string.IsNullOrEmpty(optionsKey) ? "group_sort_options" : optionsKey) ?? new string[0];
    for (int i = 0; i < names.Length; i++)
    {
      Entries.Add(new SortEntry { Name = names[i], IsSelected = i == sortBy });
    }
    EntriesListBox.ItemsSource = Entries;
    index = sortBy;
    Ascending = ascending;
    checkAscending.IsChecked = ascending;
    // The handler is attached after IsChecked is set, so the initial value does not invoke the
    // callback.
    checkAscending.IsCheckedChanged += AscendingChecked;
    OnCodeSelected = onCodeSelected;
    Loaded += OnLoaded;
  }

  private void OnLoaded(object sender, RoutedEventArgs e)
  {
    // Unhooking makes the OK focus happen on the first load only.
    Loaded -= OnLoaded;

    OKButton.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
  }

  //Clean up to prevent memory leaks
  public void Cleanup()
  {
    checkAscending.IsCheckedChanged -= AscendingChecked;

    Entries.Clear();

    OnCodeSelected = null;
  }

  private void AscendingChecked(object sender, RoutedEventArgs e)
  {
    // An indeterminate (null) state counts as descending.
    Ascending = checkAscending.IsChecked.GetValueOrDefault();

    OnCodeSelected?.Invoke(index, Ascending);
  }

  private void RadioButton_Click(object sender, RoutedEventArgs e)
  {
    SortEntry selectedEntry = (sender as RadioButton).DataContext as SortEntry;

    //Only select the one that was clicked
    foreach (SortEntry entry in Entries)
    {
      // A reference comparison keeps entries with equal names from being treated as the clicked
      // one.
      if (!ReferenceEquals(entry, selectedEntry))
      {
        entry.IsSelected = false;
      }
    }

    selectedEntry.IsSelected = true;

    // For example, clicking the third entry sets index to 2.
    index = Entries.IndexOf(selectedEntry);

    OnCodeSelected?.Invoke(index, checkAscending.IsChecked.GetValueOrDefault());
  }

  //Auto select when tab navigating
  private void EntriesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    SortEntry chosen = EntriesListBox.SelectedItem as SortEntry;

    // SelectedItem is null when the selection is cleared, and then nothing changes.
    if (chosen != null)
    {
      foreach (SortEntry entry in Entries)
      {
        if (!ReferenceEquals(entry, chosen))
        {
          entry.IsSelected = false;
        }
      }

      chosen.IsSelected = true;

      index = Entries.IndexOf(chosen);

      OnCodeSelected?.Invoke(index, checkAscending.IsChecked.GetValueOrDefault());
    }
  }

  private void OKButton_Click(object sender, RoutedEventArgs e)
  {
    Close();
  }
}
