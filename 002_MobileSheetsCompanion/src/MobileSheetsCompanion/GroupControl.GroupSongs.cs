/*
 * Lets the user manage the songs of the selected group: adding songs from the library list,
 * inserting one or many at a position, reordering, and removing them. The handlers share state
 * through selectedGroup, the group list rows (songList, shown in songList2) and the library rows
 * (allSongsList, _selectedSongs). After changing the group, the methods save it through Ldm and
 * refresh the rows, and most of them then push queued commands through SendCachedCommands. Library
 * rows are marked as colored while their song is in the group.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using DialogHostAvalonia;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.FilterManager;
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
        // The selection is cleared 50 ms later rather than at once, so SelectedItem is still
        // readable further down in this handler.
        if (allSongsList.SelectedIndex >= 0)
        {
            CommonUtils.RunOnUiAfterDelay(50, ClearLibrarySongSelection);
        }
        // A release that follows a right click is used up here: the flag is reset and no song is
        // added.
        if (rightClicked == true)
        {
            rightClicked = false;
            return;
        }
        // Releasing the pointer at the end of a drag must not also add the song.
        if (dropHandler.IsDragging)
        {
            return;
        }

        ListItemObject? item = allSongsList.SelectedItem as ListItemObject;
        Song? song = item?.Data as Song;
        if (song == null)
        {
            return;
        }
        // In multi-select mode a tap toggles the row in _selectedSongs and its Selected flag.
        // Otherwise the song is added at once.
        if (LibraryConfig.GroupMultiSelect)
        {
            if (_selectedSongs.Contains(item))
            {
                _selectedSongs.Remove(item);
                item.Selected = false;
            }
            else
            {
                _selectedSongs.Add(item);
                item.Selected = true;
            }
        }
        else
        {
            await AddSongToGroup(item);
        }
    }

    /// <summary>
    /// Returns true only when the song was added. Returns false for a null song or group, or when
    /// duplicates are not allowed and the song is already present. In that last case, if scroll is
    /// true, the existing row is removed instead, so a repeat tap toggles the song off.
    /// </summary>
    public async Task<bool> InsertSongInGroup(Song song, int position, bool scroll, bool select)
    {
        if (song == null || selectedGroup == null)
        {
            return false;
        }

        ListItemObject? songItem = GetSelectedItem(songList2) as ListItemObject;
        if (!selectedGroup.AllowsDuplicateSongs)
        {

            // The sorted list is built lazily, because IndexOf below needs it.
            if (selectedGroup.GetSongs() == null)
            {
                selectedGroup.CreateSortedList(MobileSheetsCommonApp.Instance.TitleFormatter);
            }
            int songIndex = selectedGroup.GetSongs().IndexOf(song);
            ObservableCollection<ListItemObject> items = songList2.ItemsSource as ObservableCollection<ListItemObject>;
            // The found index must also be a valid row index before the row can be removed.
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

        long modified = song.LastModified;
        // Adding a song counts as a change to it, so its LastModified is set to now.
        song.LastModified = TimeUtils.GetCurrentTimeAsMillis();

        //keep database in sync
        if (position >= 0 && position < selectedGroup.Songs.Count && selectedGroup.SortBy == SongGroup.SORT_GROUP_MANUAL)
        {
            // A descending group shows its songs reversed, so the display position is measured
            // from the end. With 5 songs, position 1 becomes 4.
            if (!selectedGroup.Ascending)
            {
                position = selectedGroup.Songs.Count - position;
            }
            selectedGroup.AddSong(song, position);
            MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(selectedGroup);
        }
        else
        {
            // With no usable position or in a sorted group, the song is simply added to the group.
            MobileSheetsCommonApp.Instance.Ldm.AddSongToGroup(selectedGroup, song);
        }
        if (scroll)
        {
            RecalculateDuration();
            // A sorted group with no target position and no selection gets only the new row. Every
            // other case rebuilds the whole list.
            if (selectedGroup.SortBy != SongGroup.SORT_GROUP_MANUAL && position < 0 && !select)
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
            int relativeIndex = IsSorted ? (selectedGroup.GetSongs().IndexOf(song)) : (selectedGroup.Songs.Count - 1);
            // listObject is the row that was selected before the insert, and addedObject is the
            // new row. The 40 ms delay lets the refreshed rows exist before their presenters are
            // looked up.
            ListItemObject listObject = FindObjectForSong(songItem?.Data as Song, true);
            ListItemObject addedObject = FindObjectForSong(song, false);
            if (listObject != null || addedObject != null)
            {
                CommonUtils.RunOnUiAfterDelay(40, () =>
                {
                    //show animation
                    if (listObject != null && songList2.Columns.Count > 0)
                    {
                        var item = songList2.ExactRowPresenter(listObject);
                        CommonGraphics.DoHighlightAnimation(item, true);
                    }
                    if (addedObject != null && songList2.Columns.Count > 0)
                    {
                        var item = songList2.ExactRowPresenter(addedObject);
                        CommonGraphics.DoHighlightAnimation(item, false);
                    }
                });
            }
            await SendCachedCommands();
        }
        return true;
    }

    /// <summary>
    /// Inserts the results in order. Only the last insert passes scroll as true, so the refresh,
    /// the animation and the command send happen once per batch. Returns false once any insert
    /// fails.
    /// </summary>
    public async Task<bool> UpdateListDisplay(List<ListItemObject> resultsList, int position)
    {
        if (selectedGroup == null || resultsList == null || resultsList.Count == 0)
        {
            return false;
        }
        bool expandList = true;

        for (int i = 0; i < resultsList.Count; i++)
        {
            ListItemObject songItem = resultsList[i];
            Song song = songItem.Data as Song;
            // A colored row shows whether its song made it into the group.
            ColoredListItemObject? coloredItem = songItem as ColoredListItemObject;
            if (coloredItem != null)
            {
                var item = coloredItem;

                bool addedOk = song != null;
                bool added = addedOk;
                if (addedOk)
                {
                    added = await InsertSongInGroup(song, position, i == resultsList.Count - 1, true);
                }

                item.IsColored = added;
                expandList = expandList && coloredItem.IsColored;
            }
            else
            {
                // After a failed insert, later plain rows are skipped.
                bool add = expandList && song != null;
                if (add)
                {
                    add = await InsertSongInGroup(song, position, i == resultsList.Count - 1, true);
                    expandList = add && expandList;
                }

                expandList = add;
            }
            // The target position moves forward so the songs stay in order. Position 2 with three
            // songs gives 2, 3 and 4. A negative position means append and stays negative.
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
            // A drop past the end is treated as a move to the last row.
            if (newIndex > songList.Count - 1)
            {
                //swapping with the last item
                newIndex = songList.Count - 1;
            }
            //find actual item in Group
            if (!selectedGroup.Ascending)
            {
                // This maps display indices to group indices when the order is reversed. With 5
                // songs, moving row 0 to row 4 becomes a swap of 4 and 0.
                oldIndex = selectedGroup.Songs.Count - oldIndex - 1;
                newIndex = selectedGroup.Songs.Count - newIndex - 1;
            }
            SongGroup tempGroup = selectedGroup;
            tempGroup.SwapSong(oldIndex, newIndex);

            // The rows are renumbered so RelativeIndex matches the new order before the group is
            // saved and the list refreshed.
            for (int i = 0; i < songList.Count; i++)
            {
                songList[i].RelativeIndex = i;
            }
            MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(selectedGroup);

            await SendCachedCommands();

            RefreshList(true, false);
        }
    }

    private async void OnPositionPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        Control? src = e.Source as Control;
        ListItemObject? settingsItem = src?.DataContext as ListItemObject;
        if (settingsItem != null)
        {
            int relativeIndex = songList.IndexOf(settingsItem);
            if (relativeIndex >= 0)
            {
                //select relative index
                InputNumberDlg dlg = new InputNumberDlg(StringLoader.Get("LABEL_SET_SONG_POSITION"), relativeIndex + 1, 1, songList.Count, true, 1, "+/- " + StringLoader.Get("LABEL_SONGS"));
                bool result = await dlg.ShowDialog<bool>(MobileSheetsCommonApp.Instance.MainWindow);
                if (result == true)
                {
                    int newSongIndex = dlg.SelectedValue;
                    // The chosen position is turned back into a 0-based row before the move.
                    OnItemMoved(songList2, relativeIndex, newSongIndex - 1);
                }
            }
        }
    }

    public async Task<bool> RemoveSongFromGroup(ListItemObject songItem)
    {
        if (songItem == null || songItem.Data == null || selectedGroup == null)
        {
            return false;
        }
        ObservableCollection<ListItemObject> items = songList2.ItemsSource as ObservableCollection<ListItemObject>;
        // Rows not in the displayed list are ignored.
        int itemIndex = items.IndexOf(songItem);
        if (itemIndex < 0)
        {
            return false;
        }
        // The row index is converted to the index of the song in the group's own order.
        int songIndex = GetSongIndex(itemIndex);
        if (songIndex < 0 || songIndex >= selectedGroup.Songs.Count)
        {
            return false;
        }
        Song song = selectedGroup.Songs[songIndex];
        if (song == null)
        {
            return false;
        }

        MobileSheetsCommonApp.Instance.Ldm.RemoveSongFromGroup(selectedGroup, song, songIndex, false);
        items.RemoveAt(itemIndex);
        // Only the rows after the removed one change position, so renumbering starts there.
        for (int i = itemIndex; i < items.Count; i++)
        {
            items[i].RelativeIndex = i;
        }
        // For alphabetic, date-created and shuffle sorting, the sorted list matches the displayed
        // rows one for one, so the same index is removed from it.
        if (selectedGroup.SortBy == SongGroup.SORT_GROUP_ALPHA || selectedGroup.SortBy == SongGroup.SORT_GROUP_DATE_CREATED || selectedGroup.SortBy == SongGroup.SORT_GROUP_SHUFFLE)
        {
            selectedGroup.SortedList.RemoveAt(itemIndex);
        }
        RecalculateDuration();

        // The library row is uncolored only when no copy of the song is left in the group.
        if (!selectedGroup.Songs.Contains(song))
        {
            int count = 0;
            foreach (ListItemObject obj in (allSongsList.ItemsSource as Avalonia.Collections.DataGridCollectionView).SourceCollection)
            {
                if (obj.Data == song && obj is ColoredListItemObject)
                {
                    ((ColoredListItemObject)obj).IsColored = false;
                    break;
                }
                count++;
            }
        }
        await SendCachedCommands();
        return true;
    }

    private async void OnGroupNameTapped(object? sender, TappedEventArgs e)
    {
        await RenameGroup(selectedGroup);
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
        Song? song = pressedItem?.Data as Song;
        if (song != null)
        {
            await AddSongToGroup(song);
        }
    }

    public async Task SendCachedCommands()
    {
        // The progress label uses the group type's label from groupDataManager.
        await connectionHandler.SendCachedCommands(new MobileSheetsPro.TaskProgress(StringLoader.Get("LABEL_SEND_CACHED_DATA_TO_TYPE", groupDataManager.GroupLabel), 1, MainWindow, true));
    }
}
