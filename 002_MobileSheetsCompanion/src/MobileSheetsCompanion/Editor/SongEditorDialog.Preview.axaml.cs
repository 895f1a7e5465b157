/*
 * Drives the song editor's page preview: it refreshes the display engine when a refresh is
 * pending, moves between pages from the slider or the files list, and handles clicks on the
 * preview area. It also builds the drag-and-drop handler, behaviors and drop-indicator borders for
 * the files list. The handlers share the suppressEvents flag, which is raised while the page
 * spinner or the list selection is set from code, so that selection-change handling ignores those
 * changes.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Xaml.Interactivity;
using MobileSheetsPro;
using PointerPressedEventArgs = Avalonia.Input.PointerPressedEventArgs;
using Window = Avalonia.Controls.Window;

namespace MobileSheetsCompanion.Editor
{
    public partial class SongEditorDialog : Window, TrackSendListener, SongFileRequester
    {
        private const string FilesDropHandlerKey = "FilesDropHandler";
        private const string TopDropIndicatorBrushKey = "TopDropIndicatorBrush";
        private const string BottomDropIndicatorBrushKey = "BottomDropIndicatorBrush";

        /// <summary>
        /// Clears previewRefreshPending before awaiting the refresh, so a call made during the
        /// await returns early instead of refreshing twice. Afterwards it resets the spinner to
        /// page 1 under suppressEvents, shows the total page count and updates navigation without
        /// scrolling.
        /// </summary>
        private async void RefreshPreviewIfPending()
        {
            if (!previewRefreshPending)
                return;

            previewRefreshPending = false;
            await displayEngine.Refresh(false);

            suppressEvents = true;
            numPagesBox.Value = 1;
            suppressEvents = false;

            // The text is a localized prefix followed by the engine's page count.
            totalPages.Text = StringLoader.Get("STR_SONG_DIRECTION_TOTAL_PAGES") + displayEngine.TotalPages.ToString();
            numPagesBox.IsVisible = true;
            UpdatePreviewNavigation(false);
        }
        /// <summary>
        /// Reacts only to pointer presses that come from the display control and marks them
        /// handled. A right button press opens the context menu; any other press opens the PDF
        /// preview, but only when pdfPreviewAvailable is set.
        /// </summary>
        private async void OnMouseLeftButtonDown(object? s, PointerPressedEventArgs e)
        {
            if (CommonUtils.IsFromControl(display, e))
            {
                e.Handled = true;

                if (e?.GetCurrentPoint(display).Properties.IsRightButtonPressed == true)
                    ShowPreviewContextMenu();
                else if (pdfPreviewAvailable)
                    await ShowPdfPreview();
            }
        }
        /// <summary>
        /// Despite the name, this handles slider value changes. The slider is zero-based and the
        /// spinner is one-based, so slider value 0 shows as page 1 in the spinner.
        /// </summary>
        private async void OnPreviewPanel_MouseDown(object? sender, RangeBaseValueChangedEventArgs e)
        {
            try
            {
                if (displayEngine == null)
                    return;

                suppressEvents = true; // Set flag to prevent circular updates

                // Update spinner directly (no window needed - task preview is read-only)
                numPagesBox.Value = (int)slider.Value + 1;

                suppressEvents = false;

                // Load the selected page (IDPFRenderTaskHelper handles normalization internally)
                if (!await displayEngine.GotoPage((int)slider.Value, false))
                    return;

                UpdatePreviewNavigation(true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// Ignored while suppressEvents is set. A valid index jumps to that file's starting page,
        /// and the file is selected and scrolled to only if the jump succeeds. An out-of-range
        /// index, such as -1, resets the selection to the first entry when fileEntries is not
        /// empty, which raises this handler again.
        /// </summary>
        private async void OnListFiles_SelChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (suppressEvents)
                return;

            try
            {
                int idx = filesList.SelectedIndex;
                if (idx >= 0 && idx < songData.Song.Files.Count)
                {
                    SongFile ms = songData.Song.Files[idx];

                    bool gotoPage = await displayEngine.GotoPage(songData.Song.GetStartingPage(ms), false);

                    if (gotoPage)
                    {
                        SelectSongFile(ms);
                        UpdatePreviewNavigation(scrollToSelectedPage: true);
                    }
                }
                else if (fileEntries.Count > 0)
                {
                    filesList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
        #region Drag and Drop Templates
        private static object CreateFilesDropHandler()
        {
            return new ItemsListBoxDropHandler();
        }
        private BehaviorCollection CreateFilesDropBehaviors()
        {
            var behaviors = new BehaviorCollection();
            var dropBehavior = new Avalonia.Xaml.Interactions.DragAndDrop.ContextDropBehavior();
            // The handler comes from the resource under FilesDropHandlerKey; if that resource is
            // missing or of another type, the cast leaves Handler null.
            dropBehavior.Handler = this.FindResource(FilesDropHandlerKey) as Avalonia.Xaml.Interactions.DragAndDrop.IDropHandler;
            behaviors.Add(dropBehavior);
            return behaviors;
        }
        private static BehaviorCollection CreateFilesDragBehaviors()
        {
            return new BehaviorCollection
            {
                new ContextDragWithDirectionBehavior { HorizontalDragThreshold = 3, VerticalDragThreshold = 3 }
            };
        }
        private static Border CreateTopDropIndicator()
        {
            var border = new Border { BorderThickness = new Thickness(0, 2, 0, 0) };
            // The brush is bound to the resource observable, so the indicator follows later
            // changes to that resource.
            border.Bind(Border.BorderBrushProperty, border.GetResourceObservable(TopDropIndicatorBrushKey));
            return border;
        }
        private static Border CreateBottomDropIndicator()
        {
            var border = new Border { BorderThickness = new Thickness(0, 0, 0, 2) };
            border.Bind(Border.BorderBrushProperty, border.GetResourceObservable(BottomDropIndicatorBrushKey));
            return border;
        }
        #endregion
    }
}
