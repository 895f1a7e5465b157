/*
 * Adds the stored favourite song ids to the library as one batch, behind a confirmation and a
 * progress dialog. ConfirmActionToggleFavorites opens a ProgressDialog whose task,
 * ProcessFavorites, runs ProcessFavoritesStart and ProcessFavoritesProgress on the UI thread
 * around ConnectionHandler.BatchSetFavorite. The progress step reads the counts from
 * batchOperationResult, moves skipped songs into ignoredSongFilter and sets the filter flags that
 * show the results. filterState.LocalData is switched off for the run and restored afterwards.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MsBox.Avalonia.Enums;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // The favourites run: its progress dialog, its counts, the songs it skipped (the ignored-songs filter's
        // items), the tablet it writes through and the refresh its start step can run.
        private ProgressDialog dialogProgress;
        /// <summary>
        /// Counts and skipped songs of the last batch run. ProcessFavoritesProgress reads it and
        /// then clears its favourite data, so the same songs are not added to the ignored list
        /// twice.
        /// </summary>
        internal BatchOperationResult? batchOperationResult;
        private readonly IgnoredSongFilter ignoredSongFilter = new IgnoredSongFilter();
        /// <summary>
        /// Created on first use and stored in ConnectionHandler, so every later call gets the same
        /// handler.
        /// </summary>
        private ConnectionHandler connection => ConnectionHandler ??= new ConnectionHandler(this);
        private void RefreshLibraryList() => RefreshList();
        /// <summary>
        /// The negative button's step. It does nothing.
        /// </summary>
        private Task CancelAction() => Task.CompletedTask;

        /// <summary>
        /// Updates the progress dialog before favorites are processed.
        /// </summary>
        private async Task ProcessFavoritesStart(bool skipRefresh)
        {
            // This method writes progress state on filterState and must run on the UI thread; the caller
            // dispatches it.
            dialogProgress.DisplayedText = StringLoader.Get(Strings.S_GATHERING_DATA);
            // Each start moves the dialog on one step before its owner is refreshed.
            dialogProgress.Progress++;
            dialogProgress.UpdateOwner();

            // ProcessFavorites passes true, so the list is not refreshed from here during a run.
            if (!skipRefresh)
                await Dispatcher.UIThread.InvokeAsync(RefreshLibraryList);
        }

        private async void ExecuteActionToggleFavorites()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var dialog = MessageBoxEx.Create(StringLoader.Get(Strings.RUN_OPERATION), StringLoader.Get(Strings.S_MODIFY_TAGS_CONFIRM, CommonUtils.GetFavoritesAlias()))
                .SetPositiveButton(StringLoader.Get(Strings.RUN), ConfirmActionToggleFavorites)
                .SetNegativeButton(StringLoader.Get(Strings.CANCEL), CancelAction);

            await dialog.ShowDialog(owner);
        }

        // Add all saved songs to favorites
        private async Task ConfirmActionToggleFavorites()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // With local data shown (LocalData 1), the run switches it off and tells the user
            // first. The saved value is put back once the dialog closes, whatever its result.
            int previousLocalData = filterState.LocalData;
            if (filterState.LocalData == 1)
            {
                filterState.LocalData = 0;

                await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_EXECUTE_FAVORITES_UNSAVED_ADD), StringLoader.Get(Strings.NOTE), ButtonEnum.Ok);
            }
            
            dialogProgress = new ProgressDialog(StringLoader.Get(Strings.S_BATCH_PROCESSING), StringLoader.Get(Strings.S_CONTINUE_TO_BACKGROUND), true, _ => ProcessFavorites());
            dialogProgress.SetPositiveButton(StringLoader.Get(Strings.CLOSE), null);

            // Whatever the dialog returns, local data is restored, favourite songs are shown and
            // the list is refreshed. filterManager.Update runs only when the result is true.
            bool cancelled = await dialogProgress.ShowDialog<bool>(owner);

            filterState.LocalData = previousLocalData;
            filterState.DisplayFavoriteSongs = true;
            if (cancelled)
                filterManager.Update(filterState);

            RefreshList();
        }

        /// <summary>
        /// Update list of added favorites in DB and show ignored songs in bottom window.
        /// </summary>
        private void ProcessFavoritesProgress(double progress)
        {
            // With no result yet both counts are 0, so DisplayBatchProcessingResults ends false.
            // For example, 3 added and 0 skipped turns it on.
            int numAdded = batchOperationResult?.FavoriteAdded ?? 0;
            int numSkipped = batchOperationResult?.FavoriteSkipped ?? 0;

            dialogProgress.DisplayedText = StringLoader.Get(Strings.S_FAVORITES_ADD_COUNT, numAdded, numSkipped);
            if (batchOperationResult != null)
            {
                var songs = batchOperationResult.FavoriteSongs;
                if (songs.Count > 0)
                {
                    // Each skipped entry is keyed by its song's ID. The tuple's other two items
                    // pass through unchanged.
                    ignoredSongFilter.InsertIgnoredSongFilterItems(songs.Select(f => (f.Item1.ID, f.Item1, f.Item2, f.Item3)));
                }

                batchOperationResult.ClearFavoriteData();
            }

            filterState.DisplayAddFavorites = true;
            filterState.DisplayFavoritesSkipped = true;
            filterState.DisplayBatchProcessingResults = numAdded > 0 || numSkipped > 0;

            dialogProgress.UpdateOwner();
        }

        private async Task ProcessFavorites()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            try
            {
                await Dispatcher.UIThread.InvokeAsync(() => ProcessFavoritesStart(true));
                // Runs inside the progress dialog's task, off the UI thread, so the UI steps are
                // dispatched. Any exception from here is shown in a dialog instead of faulting the
                // task.
                await connection.BatchSetFavorite(favorites, this);

                await Dispatcher.UIThread.InvokeAsync(() => ProcessFavoritesProgress(0));
            }
            catch (Exception ex)
            {
                await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await CommonUtils.ShowDialog(owner, ex.ToString());
                });
            }
        }
    }
}
