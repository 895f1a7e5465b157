using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using DialogHostAvalonia;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Pages;
using MobileSheetsPro;
using MobileSheetsPro.Adapter;
using MobileSheetsPro.FilterManager;
using MobileSheetsPro.TidalApi;
using MobileSheetsPro.Tidal_API;
using OpenSong_Converter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UserControl = Avalonia.Controls.UserControl;

namespace MobileSheetsCompanion;

public partial class GroupControl : UserControl, FilterListener
{
    private async void OnSongListPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (bik.SelectedIndex >= 0)
        {
            CommonUtils.RunOnUiAfterDelay(50, az);
        }
        // This flag swallows exactly one release, and is cleared so the next release is handled
        // normally.
        if (bhd == true)
        {
            bhd = false;
            return;
        }
        // Releasing at the end of a drag must not also add or toggle the song.
        if (bhb.IsDragging)
        {
            return;
        }

        ListItemObject? item = bik.SelectedItem as ListItemObject;
        Song? song = item?.Data as Song;
        if (song == null)
        {
            return;
        }
        // In multi-select mode a release toggles the row's selection instead of adding the song
        // right away.
        if (LibraryConfig.GroupMultiSelect)
        {
            if (bhi.Contains(item))
            {
                bhi.Remove(item);
                item.Selected = false;
            }
            else
            {
                bhi.Add(item);
                item.Selected = true;
            }
        }
        else
        {
            await AddSongToGroup(item);
        }
    }

    public async Task<bool> InsertSongInGroup(Song song, int position, bool scroll, bool select)
    {
        if (song == null || bgr == null)
        {
            return false;
        }

        ListItemObject? songItem = k(bib) as ListItemObject;
        if (!bgr.AllowsDuplicateSongs)
        {

            // The sorted list is built on demand so the duplicate lookup below has something to
            // search.
            if (bgr.GetSongs() == null)
            {
                bgr.CreateSortedList(MobileSheetsCommonApp.Instance.TitleFormatter);
            }
            // When duplicates are not allowed, a song already in the group is not added again;
            // with scroll set, this call removes the existing entry instead, and false is returned
            // either way.
            int songIndex = bgr.GetSongs().IndexOf(song);
            ObservableCollection<ListItemObject> items = bib.ItemsSource as ObservableCollection<ListItemObject>;
            if (songIndex >= 0 && songIndex < items.Count)
            {
                //already there - remove
                if (scroll)
                {
                    await RemoveSongFromGroup(items[songIndex]);
                }
                return false;
            }
        }

        // The previous modified time is captured before the song is stamped with the current time.
        long modified = song.LastModified;
        song.LastModified = TimeUtils.GetCurrentTimeAsMillis();

        //keep database in sync
        if (position >= 0 && position < bgr.Songs.Count && bgr.SortBy == SortType.Default)
        {
            if (!bgr.Ascending)
            {
                // With a descending group the list is shown reversed, so the displayed position is
                // mirrored into stored order before inserting; e.g. 10 songs, shown position 3
                // becomes stored position 7.
                position = bgr.Songs.Count - position;
            }
            bgr.AddSong(song, position);
            MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(bgr);
        }
        else
        {
            MobileSheetsCommonApp.Instance.Ldm.AddSongToGroup(bgr, song);
        }
        if (scroll)
        {
            RecalculateDuration();
            if (bgr.SortBy != SortType.Ordered && position < 0 && !select)
            {
                AddSingleSong(song);
            }
            else
            {
                RefreshList(false, false);
            }
        }


        if (scroll)
        {
            int relativeIndex = IsSorted ? (bgr.GetSongs().IndexOf(song)) : (bgr.Songs.Count - 1);
            ListItemObject listObject = FindObjectForSong(songItem?.Data as Song, true);
            ListItemObject addedObject = FindObjectForSong(song, false);
            if (listObject != null || addedObject != null)
            {
                // The highlight runs after a short delay so the rows exist in the grid before
                // their presenters are looked up.
                CommonUtils.RunOnUiAfterDelay(40, () =>
                {
                    //show animation
                    if (listObject != null && bib.Columns.Count > 0)
                    {
                        var item = bib.ExactRowPresenter(listObject);
                        CommonGraphics.DoHighlightAnimation(item, true);
                    }
                    if (addedObject != null && bib.Columns.Count > 0)
                    {
                        var item = bib.ExactRowPresenter(addedObject);
                        CommonGraphics.DoHighlightAnimation(item, false);
                    }
                });
            }
            await aj();
        }
        return true;
    }

    public async Task<bool> UpdateListDisplay(List<ListItemObject> resultsList, int position)
    {
        if (bgr == null || resultsList == null || resultsList.Count == 0)
        {
            return false;
        }
        bool expandList = true;

        for (int i = 0; i < resultsList.Count; i++)
        {
            ListItemObject songItem = resultsList[i];
            Song song = songItem.Data as Song;
            ColoredListItemObject? coloredItem = songItem as ColoredListItemObject;
            if (coloredItem != null)
            {
                var item = coloredItem;

                bool addedOk = song != null;
                bool added = addedOk;
                if (addedOk)
                {
                    // Only the last item in the batch scrolls, refreshes and animates, so the list
                    // is redrawn once per batch rather than per song.
                    added = await InsertSongInGroup(song, position, i == resultsList.Count - 1, true);
                }

                item.IsColored = added;
                expandList = expandList && coloredItem.IsColored;
            }
            else
            {
                bool add = expandList && song != null;
                if (add)
                {
                    add = await InsertSongInGroup(song, position, i == resultsList.Count - 1, true);
                    expandList = add && expandList;
                }

                // Once one plain item fails to insert, later plain items are skipped and the
                // result stays false.
                expandList = add;
            }
            // Consecutive songs are placed after each other; a negative position means append and
            // stays unchanged.
            if (position >= 0)
            {
                position++;
            }
        }
        return expandList;
    }

    public async void OnItemMoved(DataGrid grid, int oldIndex, int newIndex)
    {
        if (oldIndex >= 0 && newIndex >= 0)
        {
            // A drop past the end is clamped to the last item.
            if (newIndex > bgp.Count - 1)
            {
                //swapping with the last item
                newIndex = bgp.Count - 1;
            }
            //find actual item in Group
            if (!bgr.Ascending)
            {
                // Descending order shows the stored songs reversed, so both indices are mirrored
                // before swapping; e.g. 10 songs, displayed 0 and 2 become stored 9 and 7.
                oldIndex = bgr.Songs.Count - oldIndex - 1;
                newIndex = bgr.Songs.Count - newIndex - 1;
            }
            SongGroup tempGroup = bgr;
            tempGroup.SwapSong(oldIndex, newIndex);

            // Relative indices are renumbered after the swap so displayed positions match list
            // order.
            for (int i = 0; i < bgp.Count; i++)
            {
                bgp[i].RelativeIndex = i;
            }
            MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(bgr);

            await aj();

            RefreshList(true, false);
        }
    }

    private async void OnPositionPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        Control? src = e.Source as Control;
        ListItemObject? settingsItem = src?.DataContext as ListItemObject;
        if (settingsItem != null)
        {
            int relativeIndex = bgp.IndexOf(settingsItem);
            if (relativeIndex >= 0)
            {
                //select relative index
                InputNumberDlg dlg = new InputNumberDlg(StringLoader.Get("LABEL_SET_SONG_POSITION"), relativeIndex + 1, 1, bgp.Count, true, 1, "+/- " + StringLoader.Get("LABEL_SONGS"));
                bool result = await dlg.ShowDialog<bool>(MobileSheetsCommonApp.Instance.MainWindow);
                if (result == true)
                {
                    int newSongIndex = dlg.SelectedValue;
                    OnItemMoved(bib, relativeIndex, newSongIndex - 1);
                }
            }
        }
    }

    public async Task<bool> RemoveSongFromGroup(ListItemObject songItem)
    {
        if (songItem == null || songItem.Data == null || bgr == null)
        {
            return false;
        }
        ObservableCollection<ListItemObject> items = bib.ItemsSource as ObservableCollection<ListItemObject>;
        int itemIndex = items.IndexOf(songItem);
        if (itemIndex < 0)
        {
            return false;
        }
        // The row index is mapped to the index in the stored song list, which can differ from
        // display order; out-of-range results abort the removal.
        int songIndex = GetSongIndex(itemIndex);
        if (songIndex < 0 || songIndex >= bgr.Songs.Count)
        {
            return false;
        }
        Song song = bgr.Songs[songIndex];
        if (song == null)
        {
            return false;
        }

        MobileSheetsCommonApp.Instance.Ldm.RemoveSongFromGroup(bgr, song, songIndex, false);
        items.RemoveAt(itemIndex);
        // Only rows from the removed index onward change position, so only those are renumbered.
        for (int i = itemIndex; i < items.Count; i++)
        {
            items[i].RelativeIndex = i;
        }
        // For these sort types the sorted list mirrors the displayed rows, so the same row index
        // is removed from it to keep both aligned.
        if (bgr.SortBy == SortType.Alphabetical || bgr.SortBy == SortType.DateAdded || bgr.SortBy == SortType.Random)
        {
            bgr.SortedList.RemoveAt(itemIndex);
        }
        RecalculateDuration();

        // The colour highlight in the song list is cleared only when no other copy of the song
        // remains in the group, which can happen when duplicates are allowed.
        if (!bgr.Songs.Contains(song))
        {
            int count = 0;
            foreach (ListItemObject obj in (bik.ItemsSource as Avalonia.Collections.DataGridCollectionView).SourceCollection)
            {
                if (obj.Data == song && obj is ColoredListItemObject)
                {
                    ((ColoredListItemObject)obj).IsColored = false;
                    break;
                }
                count++;
            }
        }
        await aj();
        return true;
    }

    private async void OnGroupNameTapped(object? sender, TappedEventArgs e)
    {
        await s(bgr);
    }

    private async void OnRemoveSongClicked(object? sender, RoutedEventArgs e)
    {
        Control? src = e.Source as Control;
        ListItemObject? player = src?.DataContext as ListItemObject;
        if (player != null)
        {
            await RemoveSongFromGroup(player);
        }
    }

    private async void OnAddSongClicked(object? sender, RoutedEventArgs e)
    {
        Song? song = bhl?.Data as Song;
        if (song != null)
        {
            await AddSongToGroup(song);
        }
    }

    public async Task SendCachedCommands()
    {
        await bgy.SendCachedCommands(new MobileSheetsPro.TaskProgress(StringLoader.Get("LABEL_SEND_CACHED_DATA_TO_TYPE", bgu.GroupType), 1, MainWindow, true));
    }
}
