using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        public async Task StartLoadingComponent(int duration, int color, string text, bool subComponent = false)
        {
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                // The sub-status line always gets the text. The main status is updated only for
                // non-sub messages.
                subLoadingStatus.Foreground = loadingColors[color];
                subLoadingStatus.Text = text;

                if (subComponent)
                {
                    subLoadingStatus.Margin = sub_status_show;
                }
                else
                {
                    loadingStatus.Foreground = loadingColors[color];
                    loadingStatus.Text = text;
                }
            });
            // A fade-out starts right away; the one after the delay runs only if no fade is in
            // progress.
            StartFadeOut();

            // A negative duration leaves the message up until some other call fades it.
            if (duration >= 0)
            {
                await Task.Delay(duration);
                if (!loadingFadingIn && !loadingFadingOut)
                {
                    StartFadeOut();
                }
            }
        }

        private async Task ShowLoadingMessage(string message)
        {
            // Calls with a 1 ms duration and color index 3, so the sub-line fades almost at once.
            await StartLoadingComponent(1, 3, message, true);
        }

        private void OnLoadingStatusFadeIn(object? sender, EventArgs e)
        {
            loadingFadingIn = false;
        }

        private void OnLoadingStatusFadeOut(object? sender, EventArgs e)
        {
            loadingFadingOut = false;
            // Resetting here leaves the next message starting from a blank, black status.
            loadingStatus.Foreground = black;
            loadingStatus.Text = null;
            subLoadingStatus.Margin = sub_status_hide;
        }

        /// <summary>
        /// Updates displayed overview data related to the selected song
        /// </summary>
        private void OnSelectedSongOverviewUpdate(object? sender, EventArgs e)
        {
            SelectedSongOverview = selectedSongOverview;
        }
        private void OnOptionOpenStorageDirectory(object? sender, EventArgs e)
        {
            showOpenStorageDirectory = optionOpenStorageDirectory.Visible;
        }

        public void OnBatchProcessingCompleted()
        {
            RefreshList();

            // A filter value of 0 or below re-runs the filter check, so the batch results are
            // applied to the list.
            if (bjx.FilterData <= 0)
                CheckFilterActive(checkShowBatchResults, new RoutedEventArgs());

            bjx.DisplayBatchProcessingResults = true;
        }

        public void ViewIgnoredSongs()
        {
            // Applies the ignored-songs filter before ticking the box, so the box state follows an
            // already updated list.
            CheckIgnoredSongsFilterActive(checkShowIgnored, new RoutedEventArgs());
            checkShowIgnored.IsChecked = true;
        }
    }
}
