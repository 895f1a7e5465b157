using System;
using System.Linq;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Media;
using Avalonia.Styling;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // the status line under the loading status: its place when shown and when hidden; the fades in progress
        private readonly Thickness sub_status_show = new Thickness(12, 0, 0, 0);
        private readonly Thickness sub_status_hide = new Thickness(12, -20, 0, 0);
        private bool loadingFadingIn;
        private bool loadingFadingOut;
        private readonly IBrush black = Brushes.Black;

        // the song shown in detail (songOverview) as the overview shows it; whether the open-storage option shows
        public SongOverview? SelectedSongOverview { get; private set; }
        private SongOverview selectedSongOverview => songOverview;
        private bool showOpenStorageDirectory;

        /// <summary>The loading status fades in over two seconds (OnLoadingStatusFadeIn).</summary>
        private async void StartFadeIn()
        {
            loadingFadingIn = true;
            var fade = new Animation
            {
                Duration = TimeSpan.FromSeconds(2),
                Children =
                {
                    new KeyFrame { Cue = new Cue(0), Setters = { new Setter(OpacityProperty, 0d) } },
                    new KeyFrame { Cue = new Cue(1), Setters = { new Setter(OpacityProperty, 1d) } }
                }
            };
            await fade.RunAsync(loadingStatus);
            OnLoadingStatusFadeIn(loadingStatus, EventArgs.Empty);
        }

        /// <summary>The loading status fades out over two seconds, then is cleared (OnLoadingStatusFadeOut).</summary>
        private async void StartFadeOut()
        {
            loadingFadingOut = true;
            var fade = new Animation
            {
                Duration = TimeSpan.FromSeconds(2),
                Children =
                {
                    new KeyFrame { Cue = new Cue(0), Setters = { new Setter(OpacityProperty, 1d) } },
                    new KeyFrame { Cue = new Cue(1), Setters = { new Setter(OpacityProperty, 0d) } }
                }
            };
            await fade.RunAsync(loadingStatus);
            OnLoadingStatusFadeOut(loadingStatus, EventArgs.Empty);
        }

        /// <summary>The ignored-songs box: ticked, the list shows the songs a batch run left out; unticked, all of them.</summary>
        private void CheckIgnoredSongsFilterActive(object? sender, RoutedEventArgs args)
        {
            if (checkShowIgnored.IsChecked == true)
                OnFilterFinish(ignoredSongFilter.Items.Values.Select(item => item.Song).ToList());
            else
                OnFilterFinish(songDataAdapter.GetData());
        }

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
            // A fade-in starts right away; the fade-out after the delay runs only if no fade is in
            // progress.
            StartFadeIn();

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
            // Calls with a 1 ms duration and color index 3; the fade-in is still running then, so
            // the sub-line stays up until a later message fades it.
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
            showOpenStorageDirectory = optionOpenStorageDirectory.IsVisible;
        }

        public void OnBatchProcessingCompleted()
        {
            RefreshList();

            // A filter value of 0 or below re-runs the filter check, so the batch results are
            // applied to the list.
            if (filterState.FilterData <= 0)
                CheckFilterActive(checkShowBatchResults, new RoutedEventArgs());

            filterState.DisplayBatchProcessingResults = true;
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
