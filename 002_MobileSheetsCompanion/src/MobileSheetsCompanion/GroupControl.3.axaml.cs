using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterManager.FilterListener
    {
        private async void OnClickNewGroup(object? sender, RoutedEventArgs e)
        {
            var groupLabel = _groupInfo.GroupLabel;
            var nameDialog = new GroupNameDialog("", groupLabel, false, false);
            nameDialog.NewGroupListener = new GroupNameDialog.OnGroupActionListener(
                newName =>
                {
                    // The lambda only starts the create work and does not await it, so the dialog
                    // closes without waiting for the group to be created.
                    Task.Run(LibraryUtils.CreateLibraryGroup(newName, groupLabel, MobileSheetsCommonApp.Instance.ActiveLdm));
                });
            await nameDialog.ShowDialog(Owner);
        }
        
        private async void OnClickSortOptions(object? sender, RoutedEventArgs e)
        {
            var groupId = _groupInfo.GroupId;
            // Sorting settings are stored per group id in LibraryConfig and saved right away, then
            // the list reloads with the new order.
            var dialog = new SortGroupDialog(LibraryConfig.GroupSortingMethod[groupId],
            LibraryConfig.GroupAscending[groupId], async (sortBy, ascending) => 
            {
                // Save new sorting preferences
                LibraryConfig.GroupSortingMethod[groupId] = sortBy;
                LibraryConfig.GroupAscending[groupId] = ascending;
                LibraryConfig.SaveSortConfig();
                RefreshData();
            }, "STR_SORT_SONG_OOGLE_OPTIONS");
            await dialog.ShowDialog(Owner);
        }
        
        private async void OnClickSortGroupOptions(object? sender, RoutedEventArgs e)
        {
            var songGroup = _mScrollableGroup;
            var dialog = new SortGroupDialog(songGroup.SortBy,
                songGroup.Ascending,
                async (sortBy, ascending) => 
                {
                    // Save new sorting preferences
                    songGroup.SortBy = sortBy;
                    songGroup.Ascending = ascending;
                    // The new sort settings are saved with the group before its songs are
                    // reloaded, sorted and turned into list items, and this order is required for
                    // the list to match.
                    MobileSheetsCommonApp.Instance.ActiveLdm.SaveGroup(songGroup, _groupInfo.GroupLabel, false);
                    // Refresh songs in selected group
                    LibraryUtils.LoadSongsForSongGroup(songGroup, _groupInfo.GroupLabel, MobileSheetsCommonApp.Instance.ActiveLdm);
                    LibraryUtils.SortGroupSongsItems(Items, songGroup.SortBy, songGroup.Ascending);
                    LibraryUtils.LoadItemObjectsForGroup(Items, songGroup.Songs);
                }, "");
            await dialog.ShowDialog(Owner);
        }

        private static IBrush? GetHighlightColor(IServiceProvider sp)
            => new ImmutableSolidColorBrush(0xFF9E9E9E);

        private async void OnClickDeleteGroup(object? sender, RoutedEventArgs e)
        {
            // Deleting is refused with a short toast when no group is chosen or the group has no
            // songs.
            if (_mScrollableGroup == null || _mScrollableGroup.Songs.Count == 0)
            {
                CommonUtils.ShowToast(Owner, StringLoader.Get("STR_TOAST_GROUP_EMPTY"), 1000, HorizontalAlignment.Center);
                return;
            }
            // RemoveGroupAndSongs runs only if the user confirms the prompt, which names the
            // group.
            await CommonUtils.ShowDialog(Owner, "", StringLoader.Get("STR_DELETE_GROUP_PROMPT", [_mScrollableGroup.ToString()]), RemoveGroupAndSongs, null);
        }

        /** Shows dialog to copy the selected group. */
        private async void OnClickCopyGroup(object? sender, RoutedEventArgs e)
        {
            var selectedGroup = GetSelectedSongGroup();
            if (selectedGroup == null) return;
            var groupLabel = _groupInfo.GroupLabel;
            // The dialog starts with the current group name; on confirm the same group object is
            // renamed and saved.
            var nameDialog = new GroupNameDialog(selectedGroup.ToString(), groupLabel, false, true);
            nameDialog.GroupCopiedListener = new GroupNameDialog.OnGroupActionListener(
                newName =>
                {
                    selectedGroup.GroupName = newName;
                    MobileSheetsCommonApp.Instance.ActiveLdm.SaveGroup(selectedGroup, groupLabel, false);
                    RefreshData();
                    // The selection is cleared after the refresh so it does not point at an entry
                    // that has been reloaded.
                    SongGroupListBox.SelectedItem = null;
                });
            await nameDialog.ShowDialog(Owner);
        }

        /** Removes the selected groups from the library. */
        private async void OnClickRemoveGroup(object? sender, RoutedEventArgs e)
        {
            var selection = GroupListBox.SelectedItems;
            if (selection is { Count: 1 })
            {
                var selectedGroup = (selection[0] as ListItemObject)?.Data as SongGroup;
                if (selectedGroup != null)
                {
                    await LibraryUtils.DeleteSelectedGroup(selectedGroup, _groupInfo.GroupLabel, RefreshData, MobileSheetsCommonApp.Instance.Ldm, Owner);
                }
            }
            else
            {
                // Remove multiple groups
                var removeGroups = new List<SongGroup>();
                foreach (var item in selection)
                {
                    var removedGroup = (item as ListItemObject)?.Data as SongGroup;
                    if (removedGroup != null) removeGroups.Add(removedGroup);
                }

                // Selected items that are not ListItemObject wrappers around a SongGroup are
                // skipped, so the batch delete only runs when at least one real group was picked.
                if (removeGroups.Count > 0)
                {
                    await LibraryUtils.DeleteSelectedGroups(removeGroups, () =>
                    {
                        RefreshData();
                        GroupListBox.SelectedIndex = -1;
                    }, MobileSheetsCommonApp.Instance.Ldm, Owner);
                }
            }
        }
        
        /** Opens a SongEditorDialog for the selected song. */
        private async void OpenEditDialog(object? sender, RoutedEventArgs e)
        {
            // Several selected songs open the batch editor, one song opens the single editor, and
            // no selection does nothing.
            switch (SongListBox.SelectedItems.Count)
            {
                case > 1:
                {
                    // Batch edit dialog
                    var selectedSongItems = new List<Song>();
                    foreach (var item in SongListBox.SelectedItems)
                    {
                        // Selected entries that do not wrap a Song are left out of the batch.
                        if ((item as ListItemObject)?.Data is Song songObj)
                        {
                            selectedSongItems.Add(songObj);
                        }
                    }
                    var batchEdit = new BatchEditDialog(MScreenWidth, selectedSongItems);
                    var songEditorResult = await batchEdit.ShowDialog<bool>(Owner);
                    if (songEditorResult)
                    {
                        // The group index is saved and put back because refreshing the editors can
                        // reset the group list selection.
                        var selectedIndex = GroupListBox.SelectedIndex;
                        Owner.mainWindow.RefreshEditors(null, -1, true);
                        GroupListBox.SelectedIndex = selectedIndex;
                    }
                    break;
                }
                case 1:
                {
                    var selectedSongItem = (SongListBox.SelectedItems[0] as ListItemObject)?.Data as Song;
                    var songEditor = new SongEditorDialog(0, selectedSongItem, false, MScreenWidth, Owner.mainWindow, null);
                    songEditor.Closed += (o, args) =>
                    {
                    };
                    await songEditor.ShowDialog(Owner);
                    break;
                }
            }
        }
        
        /** Opens a dialog to add notes to the selected song. */
        private async void OpenAddNotesDialog(object? sender, RoutedEventArgs e)
        {
            // Any exception from reading notes or showing a dialog is swallowed, so a failure just
            // ends the loop without a message.
            try
            {
                var setlist = _mScrollableGroup as Setlist;
                // Need to read the notes first
                if (setlist != null && setlist.SongNotesMap == null) MobileSheetsCommonApp.Instance.Ldm.ReadSetlistNotes(setlist);
                // Each selected song opens its own notes dialog in turn, and the next one opens
                // only after the previous one closes.
                foreach (var selectedItem in SongListBox.SelectedItems)
                {
                    var song = (selectedItem as ListItemObject)?.Data as Song;
                    if (song == null) continue;
                    var notesDialog = new EditNotesDialog(setlist, song, MobileSheetsCommonApp.Instance.Ldm, RefreshSong);
                    await notesDialog.ShowDialog(Owner);
                }
            } catch (Exception) {}
        }

        /** Exports the selected group. */
        private async void OnClickExportGroup(object? sender, RoutedEventArgs e)
        {
            var selectedGroup = GetSelectedSongGroup();
            if (selectedGroup == null) return;
            await ExportSongGroup(selectedGroup);
        }
        
        /** Removes the selected songs from the song group. */
        private async void OnClickRemoveFromGroup(object? sender, RoutedEventArgs e)
        {
            // The selection is copied first because removing a song can change
            // SongListBox.SelectedItems while it is being walked.
            var items = new List<object>();
            foreach (var item in SongListBox.SelectedItems)
            {
                items.Add(item);
            }
            foreach (var i in items)
            {
                if (i is not ListItemObject listItemObject) continue;
                await RemoveSongFromGroup(listItemObject);
            }
        }

        private async void OpenMultiSongDialog(object? sender, TappedEventArgs e)
        {
            // Tapping a song adds it to the group only while group multi-select is on and the
            // tapped item holds a Song.
            if (LibraryConfig.GroupMultiSelect)
            {
                var selectedItem = AllSongsListBox.SelectedItem as ListItemObject;
                var selectedSong = selectedItem?.Data as Song;
                if (selectedSong != null)
                {
                    await AddSongToGroup(selectedItem);
                }
            }
        }
    }
}
