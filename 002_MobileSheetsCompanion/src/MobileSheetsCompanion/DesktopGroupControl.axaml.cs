/*
 * Partial piece of GroupControl that opens a group in the flipper and manages its song list.
 * Double-tapping a group sets selectedGroup, which the two date comparers, RemoveAllSongs and the
 * refresh calls then read, so it must happen before any of them run. The comparers order SongGroup
 * items by last-modified or creation date, taking direction from the open group's GroupAscending
 * entry. RemoveAllSongs empties the group, saves it, refreshes the lists and sends cached
 * commands. The doubleClickPreviewer flag swallows one double tap.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using DialogHostAvalonia;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterManager.FilterListener
    {
        /// <summary>The views of the flipper: the group list, then the open group's songs.</summary>
        private enum ViewState { GROUPS, GROUP }

        #region Group Song Sorting Methods
        int SortSongsByLastModifiedAscending(ListItemObject songA, ListItemObject songB)
        {
            Sortable a = songA.Data;
            Sortable b = songB.Data;
            // The direction comes from this group's GroupAscending entry, so selectedGroup must be
            // set before sorting.
            int ascending = LibraryConfig.GroupAscending[selectedGroup.GroupId] ? +1 : -1;

            // Null data sorts after non-null data; two nulls also return +1, because a is tested
            // first.
            if (a == null)
                return +1;
            if (b == null)
                return -1;

            // Casts throw InvalidCastException if Data holds any other Sortable type.
            SongGroup songGroupA = (SongGroup)a;
            SongGroup songGroupB = (SongGroup)b;
            int result = 0;
            if (songGroupA.LastModified == songGroupB.LastModified)
            {
                return 0;
            }
            if (songGroupA.LastModified < songGroupB.LastModified)
                result = -1;
            else if (songGroupA.LastModified > songGroupB.LastModified)
                result = +1;
            // The sign is inverted: with GroupAscending true, an earlier A gives result -1 and
            // returns +1, so newer items come first. With the flag false, -(-1) * -1 = -1 puts the
            // earlier item first.
            return -result * ascending;
        }

        int SortSongsByCreatedDateAscending(ListItemObject songA, ListItemObject songB)
        {
            Sortable a = songA.Data;
            Sortable b = songB.Data;
            int ascending = LibraryConfig.GroupAscending[selectedGroup.GroupId] ? +1 : -1;

            if (a == null)
                return +1;
            if (b == null)
                return -1;

            SongGroup songGroupA = (SongGroup)a;
            SongGroup songGroupB = (SongGroup)b;
            int result = 0;
            if (songGroupA.CreationDate == songGroupB.CreationDate)
            {
                return 0;
            }
            if (songGroupA.CreationDate < songGroupB.CreationDate)
                result = -1;
            else if (songGroupA.CreationDate > songGroupB.CreationDate)
                result = +1;
            // Same inversion as the last-modified comparer, here applied to CreationDate.
            return -result * ascending;
        }
        #endregion

        #region Group Song List Methods
        // Remove all songs from the selected group
        async Task RemoveAllSongs()
        {
            // Any failure goes to ExceptionHandler instead of reaching the awaiting caller.
            try
            {
                // Remove all current songs
                selectedGroup.Clear();

                // Clear all setlist song notes
                if (selectedGroup.GroupId == SongGroup.GROUP_ID_SETLIST)
                {
                    // Only setlists carry per-song notes, so other groups skip this step.
                    MobileSheetsCommonApp.Instance.Ldm.ClearSetlistSongNotes((Setlist)selectedGroup, true);
                }

                // Save and refresh
                MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(selectedGroup);
                // The order matters: the group is cleared and saved before the lists and duration
                // are refreshed, then cached commands are sent last.
                RefreshList(false, false);
                RefreshLibrarySongList();
                RecalculateDuration();

                await SendCachedCommands();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        async Task TryAddAllSongs()
        {
            try
            {
                await AddAllSongsToGroup();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        async void AddSong(Song song)
        {
            // Sends the filter manager's cached commands with a progress indicator on MainWindow;
            // async void means callers cannot await it or catch its errors.
            await MainWindow.filterManager.SendCachedCommands(new TaskProgress(StringLoader.Get("SENDING_FILTERS_DATA"), 1, MainWindow, true));
        }

        void SongAdded(Song song)
        {
            RefreshList(true, false);
        }
        #endregion

        #region List Selection Methods
        void ClearGroupIndexSelection()
        {
            groupAlphabet.SelectedIndex = -1;
        }

        void ClearLibraryIndexSelection()
        {
            songAlphabet.SelectedIndex = -1;
        }

        void ClearLibrarySongSelection()
        {
            allSongsList.SelectedIndex = -1;
        }
        #endregion

        #region Button Click Event Handling
        private void GroupListBox_DoubleTapped()
        {
            // A set flag consumes this double tap and clears itself, so only the next tap opens a
            // group.
            if (doubleClickPreviewer)
            {
                doubleClickPreviewer = false;
                return;
            }

            // The bounds check keeps an empty or out-of-range selection from indexing groupList.
            if (groupList2.SelectedIndex >= 0 && groupList2.SelectedIndex < groupList.Count)
            {
                selectedGroup = groupList[groupList2.SelectedIndex].Data as SongGroup;
                groupList2.SelectedIndex = -1;
                flipper.SelectedIndex = (int)ViewState.GROUP;
                if (dropHandler != null)
                {
                    // Drag reordering is allowed only when the group is sorted manually.
                    dropHandler.AllowReorder = selectedGroup != null && selectedGroup.SortBy == SongGroup.SORT_GROUP_MANUAL;
                }
                titleName.Text = StringLoader.Get("GROUP_SONGS_LABEL", selectedGroup.ToString());
                // SortBy is used directly as the selector index, so its values must line up with
                // the selector's item order.
                songSortSelector.SelectedIndex = selectedGroup.SortBy;
                RefreshList(false);
                FilterList(songFilterManager);
                // Duration is recalculated only for setlists.
                if (selectedGroup.GroupId == SongGroup.GROUP_ID_SETLIST)
                {
                    RecalculateDuration();
                }
            }
        }

        void ResetDoubleClickPreviewer()
        {
            doubleClickPreviewer = false;
        }
        #endregion
    }
}
