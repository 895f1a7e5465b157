using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using DialogHostAvalonia;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using MobileSheetsPro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterManager.FilterListener
    {
        #region Group Song Sorting Methods
        int SortSongsByLastModifiedAscending(ListItemObject songA, ListItemObject songB)
        {
            Sortable a = songA.Data;
            Sortable b = songB.Data;
            // The direction comes from this group's GroupAscending entry, so groupSelected must be
            // set before sorting.
            int ascending = LibraryConfig.GroupAscending[groupSelected.GroupId] ? +1 : -1;

            // A missing data item always sorts after a present one, whatever the group's
            // direction.
            if (a == null)
                return +1;
            if (b == null)
                return -1;

            SongGroup songGroupA = (SongGroup)a;
            SongGroup songGroupB = (SongGroup)b;
            int result = 0;
            // Equal dates return 0 directly, so the order among ties is left to the sort routine.
            if (songGroupA.LastModified == songGroupB.LastModified)
            {
                return 0;
            }
            if (songGroupA.LastModified < songGroupB.LastModified)
                result = -1;
            else if (songGroupA.LastModified > songGroupB.LastModified)
                result = +1;
            // The sign is flipped before applying the group's direction, so with GroupAscending
            // true the newer date sorts first. With GroupAscending false, the older date sorts
            // first.
            return -result * ascending;
        }

        int SortSongsByCreatedDateAscending(ListItemObject songA, ListItemObject songB)
        {
            Sortable a = songA.Data;
            Sortable b = songB.Data;
            int ascending = LibraryConfig.GroupAscending[groupSelected.GroupId] ? +1 : -1;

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
            // As with the last-modified sort, the negation gives newest first when GroupAscending
            // is true.
            return -result * ascending;
        }
        #endregion

        #region Group Song List Methods
        // Remove all songs from the selected group
        async Task RemoveAllSongs()
        {
            try
            {
                // Remove all current songs
                groupSelected.RemoveAllItems();

                // Clear all setlist song notes
                if (groupSelected.GroupId == 0)
                {
                    App.Instance.Ldm.ClearSetlistSongNotes((Setlist)groupSelected, true);
                }

                // Save and refresh
                App.Instance.Ldm.UpdateGroupSongs(groupSelected);
                RefreshList(false, false);
                RefreshLibrarySongList();
                RecalculateDuration();

                await SynchronizeGroup();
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
                await AddAllSongs();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        async void AddSong(Song song)
        {
            await mainWindow.filterManager.SendCachedCommands(new TaskProgress(StringLoader.Get("SENDING_FILTERS_DATA"), 1, mainWindow, true));
        }

        void SongAdded(Song song)
        {
            RefreshList(true, false);
        }
        #endregion

        #region List Selection Methods
        void ClearGroupIndexSelection()
        {
            groupIndexList.SelectedIndex = -1;
        }

        void ClearLibraryIndexSelection()
        {
            libraryIndexList.SelectedIndex = -1;
        }

        void ClearLibrarySongSelection()
        {
            librarySongListView.SelectedIndex = -1;
        }
        #endregion

        #region Button Click Event Handling
        private void GroupListBox_DoubleTapped()
        {
            // When doubleClickPreviewer is set, the flag is consumed and this double tap is
            // ignored once.
            if (doubleClickPreviewer)
            {
                doubleClickPreviewer = false;
                return;
            }

            // The bounds check guards against no selection (-1) and against an index left over
            // from a list that has since shrunk.
            if (groupListView.SelectedIndex >= 0 && groupListView.SelectedIndex < groupListObjects.Count)
            {
                groupSelected = groupListObjects[groupListView.SelectedIndex].Data as SongGroup;
                // The selection is cleared after the group is read, so the same row can open the
                // group again later.
                groupListView.SelectedIndex = -1;
                groupViewFlipper.SelectedIndex = (int)ViewState.GROUP;
                if (songListView != null)
                {
                    // Reordering by drag is allowed only when the group is sorted manually.
                    songListView.AllowReorder = groupSelected != null && groupSelected.SortBy == (int)GroupSortBy.MANUALLY;
                }
                titleName.Text = StringLoader.Get("GROUP_SONGS_LABEL", groupSelected.ToString());
                groupSortCombo.SelectedIndex = groupSelected.SortBy;
                RefreshList(false);
                FilterList(filterString);
                // Duration is recalculated only for setlists (GroupId 0).
                if (groupSelected.GroupId == 0)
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
