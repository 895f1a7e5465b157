/*
 * Toolbar and menu handlers for the group view. Most handlers read the current selection from
 * groupList2, songList2 or allSongsList, open a modal dialog on Owner, and pass the user's choice
 * to a callback elsewhere in the partial class that does the library work. The handlers are async
 * void so they can await those dialogs. They share selectedGroup, groupDataManager and the list
 * controls with the rest of the class. Group export writes a CSV file through the platform save
 * picker.
 */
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
            // The label is read once and captured, so the callback receives the same label the
            // dialog was opened with.
            var groupLabel = groupDataManager.GroupLabel;
            var nameDialog = new GroupNameDialog("", groupLabel, false, false);
            nameDialog.NewGroupListener = new GroupNameDialog.OnGroupActionListener(
                newName =>
                {
                    OnNameGroupClicked(newName, groupLabel, nameDialog);
                });
            await nameDialog.ShowDialog(Owner);
        }
        
        private async void OnClickSortOptions(object? sender, RoutedEventArgs e)
        {
            // groupId indexes the per-tab sort settings in LibraryConfig, so the dialog opens with
            // the current method and direction, and the callback returns OnSortGroupClicked's
            // result to the dialog.
            var groupId = groupDataManager.GroupId;
            var dialog = new SortGroupDialog(LibraryConfig.GroupSortingMethod[groupId],
            LibraryConfig.GroupAscending[groupId], (sortBy, ascending) => 
            {
                // Save new sorting preferences
                return OnSortGroupClicked(groupId, sortBy, ascending);
            }, "group_tab_sort_options");
            await dialog.ShowDialog(Owner);
        }
        
        private async void OnClickSortGroupOptions(object? sender, RoutedEventArgs e)
        {
            // The field is copied into a local, so the callback sorts the group that was selected
            // when the dialog opened, even if the selection changes while it is open.
            var songGroup = selectedGroup;
            var dialog = new SortGroupDialog(songGroup.SortBy,
                songGroup.Ascending,
                (sortBy, ascending) => 
                {
                    // Save new sorting preferences; the group is saved and its songs reloaded in
                    // their new order
                    return OnGroupSortByChanged(songGroup, sortBy, ascending);
                }, "");
            await dialog.ShowDialog(Owner);
        }

        /// <summary>
        /// Returns a new brush of the same fixed colour on each call; the service provider argument
        /// is not used.
        /// </summary>
        private static IBrush? GetHighlightColor(IServiceProvider sp)
            => new ImmutableSolidColorBrush(0xFF9E9E9E);

        private async void OnClickDeleteGroup(object? sender, RoutedEventArgs e)
        {
            // A missing group and a group with no songs both end here with a toast, and no prompt
            // is shown.
            if (selectedGroup == null || selectedGroup.Songs.Count == 0)
            {
                CommonUtils.ShowToast(Owner, StringLoader.Get("STR_TOAST_GROUP_EMPTY"), 1000, HorizontalAlignment.Center);
                return;
            }
            // RemoveAllSongs runs only if the user confirms the prompt, which names the
            // group.
            await MessageBoxEx.ShowDialog(Owner, "", StringLoader.Get("STR_DELETE_GROUP_PROMPT", [selectedGroup.ToString()]), RemoveAllSongs, null);
        }

        /** Shows dialog to copy the selected group. */
        private async void OnClickCopyGroup(object? sender, RoutedEventArgs e)
        {
            // This local shadows the selectedGroup field, so copying works on the focused group; a
            // null result means nothing is copied.
            var selectedGroup = RetrieveFocusedGroup();
            if (selectedGroup == null) return;
            var groupLabel = groupDataManager.GroupLabel;
            // The dialog starts with the current group name; on confirm a new group of that name
            // gets the group's songs.
            var nameDialog = new GroupNameDialog(selectedGroup.ToString(), groupLabel, false, true);
            nameDialog.GroupCopiedListener = new GroupNameDialog.OnGroupActionListener(
                newName =>
                {
                    OnCopyGroupClicked(newName, groupLabel, nameDialog, selectedGroup);
                    // After the copy, the group list selection is cleared.
                    groupList2.SelectedItem = null;
                });
            await nameDialog.ShowDialog(Owner);
        }

        /** Removes the selected groups from the library. */
        private async void OnClickRemoveGroup(object? sender, RoutedEventArgs e)
        {
            var selection = groupList2.SelectedItems;
            // Exactly one selected group takes the single-delete path, which also receives the
            // group label. Zero or several go to the loop below. With zero, removeGroups stays
            // empty and nothing is deleted.
            if (selection is { Count: 1 })
            {
                var selectedGroup = (selection[0] as ListItemObject)?.Data as SongGroup;
                if (selectedGroup != null)
                {
                    await LibraryUtils.DeleteSelectedGroup(selectedGroup, groupDataManager.GroupLabel, () => OnDeleteGroupClicked(selectedGroup), MobileSheetsCommonApp.Instance.Ldm, Owner);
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

                if (removeGroups.Count > 0)
                {
                    await LibraryUtils.DeleteSelectedGroups(removeGroups, () =>
                    {
                        OnDeleteGroupsClicked(removeGroups);
                        // An index of -1 clears the group list selection once the groups are gone.
                        groupList2.SelectedIndex = -1;
                    }, MobileSheetsCommonApp.Instance.Ldm, Owner);
                }
            }
        }
        
        /** Opens a SongEditorDialog for the selected song. */
        private async void OpenEditDialog(object? sender, RoutedEventArgs e)
        {
            // A count of 0 matches no case, so nothing opens.
            switch (songList2.SelectedItems.Count)
            {
                case > 1:
                {
                    // Batch edit dialog
                    var selectedSongItems = new List<Song>();
                    foreach (var item in songList2.SelectedItems)
                    {
                        if ((item as ListItemObject)?.Data is Song songObj)
                        {
                            selectedSongItems.Add(songObj);
                        }
                    }
                    var batchEdit = new BatchEditDialog(connectionHandler, selectedSongItems);
                    var songEditorResult = await batchEdit.ShowDialog<bool>(Owner);
                    if (songEditorResult)
                    {
                        // The group list index is saved before the editors are refreshed and set
                        // again afterwards, so the same group stays selected.
                        var selectedIndex = groupList2.SelectedIndex;
                        Owner.mainWindow.RefreshEditors(null, -1, true);
                        groupList2.SelectedIndex = selectedIndex;
                    }
                    break;
                }
                case 1:
                {
                    var selectedSongItem = (songList2.SelectedItems[0] as ListItemObject)?.Data as Song;
                    var songEditor = new SongEditorDialog(0, selectedSongItem, false, connectionHandler, Owner.mainWindow, null);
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
            try
            {
                // setlist is null when the selected group is not a Setlist. Its notes are loaded
                // only when SongNotesMap has not been read yet.
                var setlist = selectedGroup as Setlist;
                // Need to read the notes first
                if (setlist != null && setlist.SongNotesMap == null) MobileSheetsCommonApp.Instance.Ldm.ReadSetlistNotes(setlist);
                // One notes dialog opens per selected song, and each is awaited before the next
                // one opens.
                foreach (var selectedItem in songList2.SelectedItems)
                {
                    var song = (selectedItem as ListItemObject)?.Data as Song;
                    if (song == null) continue;
                    var notesDialog = new EditNotesDialog(setlist, song, MobileSheetsCommonApp.Instance.Ldm, SongAdded);
                    await notesDialog.ShowDialog(Owner);
                }
            } catch (Exception) {}
        }

        /** Exports the selected group. */
        private async void OnClickExportGroup(object? sender, RoutedEventArgs e)
        {
            var selectedGroup = RetrieveFocusedGroup();
            if (selectedGroup == null) return;
            await ExportSongGroup(selectedGroup);
        }
        
        /// <summary>
        /// Writes the group's songs to a CSV file the user picks, one row a song in the group's
        /// order: group, title, artists, keys, tempos.
        /// </summary>
        private async Task ExportSongGroup(SongGroup group)
        {
            // A null result means the user cancelled the picker, so nothing is written.
            var file = await Owner.StorageProvider.SaveFilePickerAsync(new Avalonia.Platform.Storage.FilePickerSaveOptions
            {
                DefaultExtension = "csv",
                SuggestedFileName = group.ToString() + ".csv"
            });
            if (file == null)
                return;
            var lines = new List<string>();
            foreach (var song in group.Songs)
            {
                // Each field is escaped before joining. For group Favorites and title Hello,
                // World, the row begins Favorites,"Hello, World".
                lines.Add(string.Join(",", new[] { group.ToString(), song.Title, song.ArtistsStr, song.KeysStr, song.TemposStr }.Select(EscapeCsvField)));
            }
            await using var stream = await file.OpenWriteAsync();
            // The writer is declared after the stream, so it is disposed first and flushes its
            // buffered text into the stream before the stream closes.
            using var writer = new System.IO.StreamWriter(stream);
            // Rows are joined with CRLF, so there is no header row and no trailing line break.
            await writer.WriteAsync(string.Join("\r\n", lines));
        }

        /// <summary>
        /// A null field becomes empty. A field that contains a comma, a double quote or a newline
        /// is wrapped in quotes, with inner quotes doubled, so say "hi" becomes "say ""hi""". Any
        /// other field is returned unchanged.
        /// </summary>
        private static string EscapeCsvField(string field)
        {
            field ??= "";
            return field.Contains(',') || field.Contains('"') || field.Contains('\n')
                ? "\"" + field.Replace("\"", "\"\"") + "\"" : field;
        }

        /** Removes the selected songs from the song group. */
        private async void OnClickRemoveFromGroup(object? sender, RoutedEventArgs e)
        {
            // The selection is copied first because removing a song can change
            // songList2.SelectedItems while it is being walked.
            var items = new List<object>();
            foreach (var item in songList2.SelectedItems)
            {
                items.Add(item);
            }
            foreach (var i in items)
            {
                // Entries that are not ListItemObject are skipped, and each removal is awaited
                // before the next starts.
                if (i is not ListItemObject listItemObject) continue;
                await RemoveSongFromGroup(listItemObject);
            }
        }

        private async void OpenMultiSongDialog(object? sender, TappedEventArgs e)
        {
            // Tapping adds a song only when multi-select is on. The song added is the one
            // currently selected in allSongsList, and it must carry a Song as its data.
            if (LibraryConfig.GroupMultiSelect)
            {
                var selectedItem = allSongsList.SelectedItem as ListItemObject;
                var selectedSong = selectedItem?.Data as Song;
                if (selectedSong != null)
                {
                    await AddSongToGroup(selectedItem);
                }
            }
        }
    }
}
