/*
 * A sort-order picker window. The constructor builds one entry per library grid column, marks the
 * entry for the current sort option and then wires the checkbox handlers. Picking an entry,
 * toggling a radio button or changing the direction calls the onSort callback at once with the
 * option number and the direction, so OK only closes the window. The formatted-title checkbox
 * updates LibraryConfig, commits the preference and then calls the second callback. Cleanup
 * detaches the handlers and drops both callbacks, after which later events do nothing.
 */
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using Utility;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class SortByDialog : Window
    {
        /// <summary>
        /// Receives the option number and the ascending flag. It is invoked through ?. so that it
        /// does nothing once Cleanup has set it to null.
        /// </summary>
        private Action<int, bool> Mi_OnSort;
        private Action Mi_CallbackAddNotesOption;
        /// <summary>
        /// This is the last known direction. It is re-sent together with Mi_SortOption when only
        /// the direction changes.
        /// </summary>
        private bool Mi_IsAscended;
        private int Mi_SortOption;
        private List<SortEntry> _mi_SongSortOptions = new List<SortEntry>();
        private List<SortEntry> _mi_SheetMusicSortOptions = new List<SortEntry>();

        /// <summary>
        /// The parameterized constructor chains here, so the named controls exist before it assigns
        /// their sources and values.
        /// </summary>
        public SortByDialog()
        {
            InitializeComponent(true);
        }

        /// <summary>
        /// Opens on the current sort (method, direction); each choice is reported through onSort at once, and
        /// onTitleFormatChanged when the formatted-title option changes. The song options are the library
        /// grid's columns.
        /// </summary>
        public SortByDialog(int sortOption, bool ascending, Action<int, bool> onSort, Action onTitleFormatChanged) : this()
        {
            Mi_SortOption = sortOption;
            Mi_IsAscended = ascending;
            Mi_OnSort = onSort;
            Mi_CallbackAddNotesOption = onTitleFormatChanged;
            foreach (var column in ViewUtils.Columns)
                _mi_SongSortOptions.Add(new SortEntry { Name = column.Name });
            // If the stored option is out of range (for example -1), no entry is marked and
            // nothing is thrown.
            if (sortOption >= 0 && sortOption < _mi_SongSortOptions.Count)
                _mi_SongSortOptions[sortOption].IsSelected = true;
            listSortBy.ItemsSource = _mi_SongSortOptions;
            listSortByField.ItemsSource = _mi_SheetMusicSortOptions;
            // The initial values are set before the handlers are attached at 45–46. Because of
            // this order, opening the dialog neither reports a sort nor commits a preference.
            checkAscendingOption.IsChecked = ascending;
            checkFormatTitleSortingOption.IsChecked = LibraryConfig.UseFormattedTitlesForSorting;
            checkAscendingOption.IsCheckedChanged += OnAscendChecked;
            checkFormatTitleSortingOption.IsCheckedChanged += OnFormatTitleCheckedChanged;
        }

        private void btn_Ok_Loaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The handler removes itself, so focus is moved to OK only on the first Loaded.
            Loaded -= btn_Ok_Loaded;
            btn_Ok.Focus();
        }

        public void Cleanup()
        {
            // The entries' handlers are released before the lists are emptied.
            foreach (var sortEntry in _mi_SongSortOptions)
            {
                sortEntry.ClearPropertyChanged();
            }
            foreach (var sortEntry in _mi_SheetMusicSortOptions)
            {
                sortEntry.ClearPropertyChanged();
            }

            checkFormatTitleSortingOption.IsCheckedChanged -= OnFormatTitleCheckedChanged;
            checkAscendingOption.IsCheckedChanged -= OnAscendChecked;
            _mi_SongSortOptions.Clear();
            _mi_SheetMusicSortOptions.Clear();
            // From here on, any late event becomes a no-op.
            Mi_OnSort = null;
            Mi_CallbackAddNotesOption = null;
        }

        private void OnAscendChecked(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // IsChecked is a bool?, so comparing it with true maps an indeterminate (null) state
            // to descending.
            Mi_IsAscended = checkAscendingOption.IsChecked == true;
            Mi_OnSort?.Invoke(Mi_SortOption, Mi_IsAscended);
        }

        private void OnFormatTitleCheckedChanged(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            try
            {
                LibraryConfig.UseFormattedTitlesForSorting = (checkFormatTitleSortingOption.IsChecked == true);
                // The value is stored as the invariant-culture text of the bool, so it does not
                // depend on the user's locale.
                PreferenceDocument.CommitValue("Options", "FormatTitles", LibraryConfig.UseFormattedTitlesForSorting.ToString(CultureInfo.InvariantCulture));
                Mi_CallbackAddNotesOption?.Invoke();
            }
            catch (Exception ex)
            {
                // Failures are routed to the shared handler, so they do not escape the checkbox
                // event.
                ExceptionHandler.HandleException(ex);
            }
        }

        private void OnSongFilterSortByChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events that only remove a selection are ignored, and only the first added item is
            // used.
            if (e.AddedItems.Count > 0)
            {
                var selectedSortEntry = e.AddedItems[0] as SortEntry;
                OnSongSortByTagEntryChecked(selectedSortEntry);
            }
        }

        private void OnSongSortByTagEntryChecked(SortEntry sortBy)
        {
            // Both lists are cleared except for the chosen entry, so together they behave as one
            // single-choice group.
            foreach (var songSortOption in _mi_SongSortOptions)
            {
                if (songSortOption != sortBy)
                    songSortOption.IsSelected = false;
            }

            foreach (var sheetMusicSortOption in _mi_SheetMusicSortOptions)
            {
                if (sheetMusicSortOption != sortBy)
                    sheetMusicSortOption.IsSelected = false;
            }

            sortBy.IsSelected = true;
            var index = _mi_SheetMusicSortOptions.IndexOf(sortBy);
            // The index in the sheet list is offset by the song count minus one. For example, with
            // 5 song entries, sheet entry 0 gives option 4.
            Mi_SortOption = index + _mi_SongSortOptions.Count - 1;
            Mi_OnSort?.Invoke(Mi_SortOption, checkAscendingOption.IsChecked == true);
        }

        private void OnSheetFilterSortByChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var selectedSortEntry = e.AddedItems[0] as SortEntry;
                OnSheetSortByTagEntryChecked(selectedSortEntry);
            }
        }

        private void OnSheetSortByTagEntryChecked(SortEntry sortBy)
        {
            foreach (var songSortOption in _mi_SongSortOptions)
            {
                if (songSortOption != sortBy)
                    songSortOption.IsSelected = false;
            }

            foreach (var sheetMusicSortOption in _mi_SheetMusicSortOptions)
            {
                if (sheetMusicSortOption != sortBy)
                    sheetMusicSortOption.IsSelected = false;
            }

            sortBy.IsSelected = true;
            // The option number is the entry's position in the song list.
            var index = _mi_SongSortOptions.IndexOf(sortBy);
            Mi_SortOption = index;

            // Position 4 is reported as option 10. Every other position passes through unchanged.
            if (index == 4)
                Mi_SortOption = 10;

            // The direction is read from the checkbox rather than from Mi_IsAscended.
            Mi_OnSort?.Invoke(Mi_SortOption, checkAscendingOption.IsChecked == true);
        }

        private void btn_Ok_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Choices were already reported as they were made, so closing the window needs no
            // extra step.
            Close();
        }

        private void OnSongRadioCheckedChanged(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            // The radio button's DataContext is the SortEntry for its row. That entry becomes the
            // selection.
            var sortEntry = radioButton.DataContext as SortEntry;
            OnSongSortByTagEntryChecked(sortEntry);
        }

        private void OnSheetRadioCheckedChanged(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            // This works the same way as the song handler but routes through the sheet-side
            // mapping.
            var sortEntry = radioButton.DataContext as SortEntry;
            OnSheetSortByTagEntryChecked(sortEntry);
        }
    }
}
