/*
 * Connects the filter to the song list: the transfer of filtered songs to the database, the filter
 * toggle, and the FilterListener callbacks. OnFilterFinish gives songDataAdapter the filtered
 * songs, refreshes the statistics and then the lists.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        /// <summary>Asked before the filter's songs go to the database; it is given the step that runs the transfer.</summary>
        public event Action<EventHandler<RoutedEventArgs>>? ExportBeforeTransferCheck;

        private void ExecuteActionTransferToDB()
        {
            // With no subscriber nothing happens. A subscriber decides whether and when to call
            // ConfirmActionTransferToDB.
            ExportBeforeTransferCheck?.Invoke(ConfirmActionTransferToDB);
        }

        private async void ConfirmActionTransferToDB(object? sender, RoutedEventArgs args)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            dialogProgress = new ProgressDialog(StringLoader.Get(Strings.TRANSFER_FILTER), StringLoader.Get(Strings.TRANSFERRING), true, _ => libraryData.TransferAllFilterToDBBackTask(songDataAdapter, filterState, this));
            // The dialog's button is disabled while the transfer runs.
            dialogProgress.ButtonEnabled = false;
            await dialogProgress.ShowDialog(owner);
        }

        /// <summary>
        /// Toggle filter active.
        /// </summary>
        private void CheckFilterActive(object sender, RoutedEventArgs args)
        {
            filterManager.UpdateDataFilters(filterState.Tag, filterState.Duplicates, filterState.History, filterState.Favorites);

            // The filter states are saved after the data filters take them, and the batch results
            // display is switched off.
            filterState.SaveFilterStates();
            filterState.DisplayBatchProcessingResults = false;
        }

        public void OnNoFiltersActive()
        {
            // A copy of the adapter's full list, so filterSongData gets its own list and does not
            // share the adapter's.
            filterSongData.SetData(new List<Song>(songDataAdapter.GetData()));
        }

        public void OnFilterStart(List<List<List<long>>> filterIds)
        {
            // Do nothing until finished
        }

        public void OnFilterFinish(List<Song> filteredData)
        {
            songDataAdapter.SetDataFiltered(filteredData);

            // Update statistics
            filterState.DisplayDBData();

            RefreshFilteredLists();
        }

        public void OnFilterCancelled()
        {
            // Do nothing until finished
        }
    }
}
