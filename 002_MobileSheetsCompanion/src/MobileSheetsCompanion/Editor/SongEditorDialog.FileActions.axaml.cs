/*
 * Handles the file actions of the song editor. Removing a file drops it by row index from the song
 * files, the input and output file lists and the visible rows, then reports the removal and
 * updates the pages. The reload, page-size and MIDI buttons either reload the pages or open a
 * dialog whose callbacks apply the result. The page buttons move the preview. ApplyPageOrder takes
 * a file out of the song, changes its page order and puts it back at the same index. It then moves
 * the links, smart buttons and page infos that were on the file's pages, and refreshes the
 * display. Most handlers pass any exception to ExceptionHandler.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileSheetsCompanion.Editor;

public partial class SongEditorDialog : Window, TrackSendListener, SongFileRequester
{
    private async void removeFile_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        try
        {
            var control = sender as Control;
            // If the sender has no FilesEntry, IndexOf returns -1 and the range check below skips
            // all work.
            var file = control?.DataContext as FilesEntry;
            // The row index is used against the song files, InputFiles and OutputFiles alike. All
            // these lists are assumed to be kept in the same order as fileEntries.
            var index = fileEntries.IndexOf(file);
            if (index >= 0 && index < songData.Song.Files.Count)
            {
                // The removed SongFile is kept here so it can still be passed to OnFileRemoved
                // after the song no longer holds it.
                var songFile = songData.Song.Files[index];

                // Also remove associated input/output file props if they exist
                songData.Song.RemoveFile(index);
                // InputFiles and OutputFiles get their own bounds checks because they may be
                // shorter than the song's file list.
                if (index < songData.InputFiles.Count)
                    songData.InputFiles.RemoveAt(index);
                if (index < songData.OutputFiles.Count)
                    songData.OutputFiles.RemoveAt(index);

                fileEntries[index].ClearPropertyChanged();
                fileEntries.RemoveAt(index);

                // The removal is reported and awaited before the pages are updated.
                await OnFileRemoved(songFile);
                UpdatePagesAfterFileRemoved();
            }
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    private async void reload_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        try
        {
            await ReloadPages();
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    private async void midiCommand_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Saved commands come back through OnMidiCommandSaved, and this handler has no try block
        // of its own.
        MidiCommandDialog midiCommandDialog = new MidiCommandDialog(new System.Action<MidiCommand, MidiCommand>(OnMidiCommandSaved), false, true, true);
        await midiCommandDialog.ShowDialog(this);
    }
    private async void pageSize_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        try
        {
            // FirstFilePageSize ties the dialog's two-int callback to the first file only, while
            // ApplyPageSizeToAllFiles receives the three-int callback; a song with no files throws
            // here and is handled by the catch.
            FirstFilePageSize pageSizeState = new FirstFilePageSize();
            pageSizeState.dialog = this;
            pageSizeState.file = songData.Song.Files[0];
            PageSizeDialog pageSizeDialog = new PageSizeDialog(pageSizeState.file.FixedWidth, pageSizeState.file.FixedHeight, new System.Action<int, int>(pageSizeState.Apply), new System.Action<int, int, int>(ApplyPageSizeToAllFiles));
            await pageSizeDialog.ShowDialog(this);
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    private async void nextPage_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        try
        {
            // The navigation state is updated only when the engine reports a page change, so
            // pressing next on the last page changes nothing.
            if (await displayEngine.GotoNextPage(false))
                UpdatePreviewNavigation(true);
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    private async void previousPage_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        try
        {
            if (await displayEngine.GotoPreviousPage(false))
                UpdatePreviewNavigation(true);
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
    private async Task AddCachedFile(string fileName)
    {
        // Only the file name is kept, so an input of "dir/score.pdf" maps to CacheDir plus
        // separator plus "score.pdf". Same-named files from different folders share one cache
        // path.
        string stableName = StorageConfig.CacheDir + System.IO.Path.DirectorySeparatorChar.ToString() + System.IO.Path.GetFileName(fileName);
        // With OpenOrCreate and an empty block, the file is created empty if it is absent, and
        // existing contents are left alone.
        using (System.IO.FileStream fileStream = new System.IO.FileStream(stableName, System.IO.FileMode.OpenOrCreate))
        {
        }
        if (System.IO.File.Exists(stableName))
        {
            // The song gets both the cache path and the name that was passed in, and the pages are
            // then reloaded.
            await songData.AddFile(stableName, fileName);
            await ReloadPages();
        }
        else
            await CommonUtils.ShowDialog(this, StringLoader.Get("S_ERROR_OPENING_FILE", fileName));
    }
    private async Task<bool> HasTextBasedFiles()
    {
        // Returns true if any of the files are text-based, false otherwise.
        foreach (var file in songData.Song.Files)
        {
            if (file.IsTextBased)
            {
                // The message is shown once, for the first text-based file found, before
                // returning.
                await CommonUtils.ShowDialog(this, StringLoader.Get("S_SING_ONLY_PDF_IMAGES"));
                return true;
            }
        }
        return false;
    }
    private async Task ApplyPageOrder(SongFile songFile, string pageOrder, int fileIndex, int addedPageCount)
    {
        try
        {
            if (songFile == null)
                return;
            songData.SomethingChanged = true;
            // The page count and starting page are read before the file is removed, since removal
            // and SetPageOrder change them. With starting page 4 and 3 pages, the range covers
            // pages 4, 5 and 6.
            int numPages = songFile.NumPages;
            int removedFileIndex = fileIndex;
            var startingPage = songData.Song.GetStartingPage(songFile);
            var pageInfoList = new List<PageInfo>();
            for (int j = startingPage; j < startingPage + numPages; j++)
            {
                var pageInfo = songData.Song.GetPageInfo(j);
                if (pageInfo != null)
                    pageInfoList.Add(pageInfo);
            }
            var linkList = new List<Link>();
            foreach (var link in songData.Song.Links)
            {
                int startPage = link.StartPage;
                int endPage = link.EndPage;
                // A link is taken if either end lies in the file's range, so in the example a link
                // from page 2 to page 5 is included.
                if ((startPage >= startingPage && startPage < startingPage + numPages) || (endPage >= startingPage && endPage < startingPage + numPages))
                    linkList.Add(link);
            }
            var buttonList = new List<SmartButton>();
            foreach (var smartButton in songData.Song.SmartButtons)
            {
                if (smartButton.Page >= startingPage && smartButton.Page < startingPage + numPages)
                    buttonList.Add(smartButton);
            }
            // The old order is copied before SetPageOrder, so the remap steps can map old page
            // positions to new ones.
            var pageOrderBeforeRemove = new CustomPageOrder(songFile.PageOrder);
            songData.Song.RemoveFile(removedFileIndex);
            songFile.SetPageOrder(pageOrder);
            // For addedPageCount 2, the count text is built with 2 for both the quantity and the
            // argument. The output entry, row name and row path are all set to that text.
            if (addedPageCount > 0)
            {
                var quantity = StringLoader.GetQuantity("S_ADD_PAGES_COUNT_PAGE_SINGLE_OTHER", addedPageCount, addedPageCount);
                songData.OutputFiles[fileIndex] = quantity;
                fileEntries[fileIndex].Name = quantity;
                fileEntries[fileIndex].Path = quantity;
            }
            // The file goes back at its former index with the new page order.
            songData.Song.AddFile(songFile, removedFileIndex, false);
            pageText.Text = pageOrder;
            int newNumPages = songFile.NumPages;
            RemapLinkPages(pageOrderBeforeRemove, linkList, songFile);
            RemapSmartButtonPages(pageOrderBeforeRemove, buttonList, songFile);
            RemapPageInfos(pageOrderBeforeRemove, pageInfoList, songFile);
            // OnPagesAdded runs only when the new order has more pages than the old snapshot.
            if (newNumPages > pageOrderBeforeRemove.PageCount)
                OnPagesAdded(pageOrderBeforeRemove, pageInfoList, songFile);
            // The order is copied to OriginalSong when one exists, and otherwise to CopySong,
            // never to both.
            if (songData.OriginalSong != null)
                CopyPageOrderTo(songFile, songData.OriginalSong);
            else if (songData.CopySong != null)
                CopyPageOrderTo(songFile, songData.CopySong);
            displayEngine.InitializeAnnotations();
            // A change in page count takes the full path of totals, engine, controls and label,
            // then returns early. An unchanged count only refreshes the display.
            if (numPages != newNumPages)
            {
                songData.Song.RecalculateTotalPages();
                await displayEngine.OnNumberOfPagesChanged();
                await UpdatePageControls();
                numPagesLabel.Text = newNumPages.ToString();
                return;
            }
            await displayEngine.Refresh(false);
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }
}
