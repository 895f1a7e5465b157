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

        // the library the filter's songs are transferred into (bjd) and the songs it takes them from (bjr)
        private LibraryDataManager? bjd => libraryManager.Ldm;
        private SongDataAdapter bjr => bjk;

        private void ExecuteActionTransferToDB()
        {
            // The transfer is offered only through this check, which is given the confirm handler
            // to run; with no subscriber nothing happens.
            ExportBeforeTransferCheck?.Invoke(ConfirmActionTransferToDB);
        }

        private async void ConfirmActionTransferToDB(object? sender, RoutedEventArgs args)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            dialogProgress = new ProgressDialog(StringLoader.Get(Strings.TRANSFER_FILTER), StringLoader.Get(Strings.TRANSFERRING), true, _ => bjd.TransferAllFilterToDBBackTask(bjr, bjx, this));
            // Cancel is disabled for the transfer to the database.
            dialogProgress.ButtonEnabled = false;
            await dialogProgress.ShowDialog(owner);
        }

        /// <summary>
        /// Toggle filter active.
        /// </summary>
        private void CheckFilterActive(object sender, RoutedEventArgs args)
        {
            // The four filter states are pushed before saving, so the saved state matches the
            // active filter.
            bjg.UpdateDataFilters(bjx.Tag, bjx.Duplicates, bjx.History, bjx.Favorites);

            bjx.SaveFilterStates();
            bjx.DisplayBatchProcessingResults = false;
        }

        public void OnNoFiltersActive()
        {
            // A copy of the full data is passed, so later filtering does not change the source
            // list.
            bjh.SetData(new List<Song>(bjk.GetData()));
        }

        public void OnFilterStart(List<List<List<long>>> filterIds)
        {
            // Do nothing until finished
        }

        public void OnFilterFinish(List<Song> filteredData)
        {
            // The filtered list replaces the displayed data before the statistics are recomputed
            // from it.
            bjk.SetDataFiltered(filteredData);

            // Update statistics
            bjx.DisplayDBData();

            nkg();
        }

        public void OnFilterCancelled()
        {
            // Do nothing until finished
        }
    }
}
