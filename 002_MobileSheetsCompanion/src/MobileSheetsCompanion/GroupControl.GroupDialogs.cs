/*
 * Handlers for group dialogs and sort choices on the group list: they create, copy and delete song
 * groups, change the group list's sort order per database, and change the song order inside one
 * group. Most mutations go through groupDataManager or the shared Ldm. RefreshList then redraws
 * the list. SendCachedCommands is awaited after most successful changes, but not after a
 * group-list sort change. The async void handlers catch their own exceptions, because nothing can
 * await them.
 */
#pragma warning disable CS0612 // Type or member is obsolete
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using static MobileSheetsPro.FilterManager;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterListener
    {
        /// <summary>
        /// If the name is taken, a fresh GroupNameDialog is opened with the same NewGroupListener
        /// so the user can try another name, and nothing is created.
        /// </summary>
        private async void OnNameGroupClicked(string name, string dbName, GroupNameDialog nameDialog)
        {
            try
            {
                if (groupDataManager.FindExistingGroup(name))
                {
                    var groupDialog = new GroupNameDialog(name, dbName, false, false);
                    groupDialog.NewGroupListener = nameDialog.NewGroupListener;
                    groupDialog.DisplayCustomMessage(MobileSheetsPro.StringLoader.Get("MsgGroupExists", dbName));
                    await groupDialog.ShowDialog(Owner!);
                    return;
                }

                // The group is created before the list refresh, so the refreshed list already
                // contains it.
                groupDataManager.CreateNewGroup(name);

                RefreshList(true, false);
                await SendCachedCommands();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private async void OnCopyGroupClicked(string name, string dbName, GroupNameDialog nameDialog, MobileSheetsPro.SongGroup sourceGroup)
        {
            try
            {
                // Unlike the create path, the duplicate check goes through Ldm and is scoped by
                // the source group's DbList and GroupId.
                var group = MobileSheetsPro.MobileSheetsCommonApp.Instance.Ldm.FindSongGroup(sourceGroup.DbList, name, sourceGroup.GroupId);
                if (group != null)
                {
                    var groupDialog = new GroupNameDialog(name, dbName, false, true);
                    // The GroupCopiedListener is carried over, so the retry dialog reports back
                    // through the same callback.
                    groupDialog.GroupCopiedListener = nameDialog.GroupCopiedListener;
                    groupDialog.DisplayCustomMessage(MobileSheetsPro.StringLoader.Get("MsgGroupCopyExists"));
                    await groupDialog.ShowDialog(Owner!);
                    return;
                }

                var newGroup = groupDataManager.CreateNewGroup(name);

                // If adding the songs fails, the new group stays created; only the message is
                // shown, and SendCachedCommands() is skipped.
                if (MobileSheetsPro.MobileSheetsCommonApp.Instance.Ldm.AddSongsToGroup(newGroup, sourceGroup.Songs) == false)
                {
                    await MobileSheetsPro.CommonUtils.ShowDialog(Owner!,
                        MobileSheetsPro.StringLoader.Get("MsgSongsNotAdded"));
                }
                else
                {
                    await SendCachedCommands();
                }

                RefreshList(true, false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs only after the group changes: first sets the header label, then refreshes and
        /// awaits SendCachedCommands(), then refreshes again (second argument true) when selectedGroup is set.
        /// </summary>
        private async void OnGroupChanged(MobileSheetsPro.SongGroup group)
        {
            titleName.Text = MobileSheetsPro.StringLoader.Get(groupDataManager.GroupSongsLabel, group.ToString());
            RefreshList(true, false);
            await SendCachedCommands();
            if (selectedGroup != null)
            {
                RefreshList(true, true);
            }
        }

        /// <summary>
        /// Returns a Task and has no try/catch, so exceptions reach whoever awaits it.
        /// </summary>
        private async Task OnDeleteGroupClicked(MobileSheetsPro.SongGroup group)
        {
            groupDataManager.DeleteGroup(group);
            RefreshList(true, false);
            await SendCachedCommands();
        }

        /// <summary>
        /// All groups are deleted first, then the list is refreshed and commands are sent once. An
        /// empty list still causes one refresh and one send.
        /// </summary>
        private async void OnDeleteGroupsClicked(List<MobileSheetsPro.SongGroup> groups)
        {
            foreach (MobileSheetsPro.SongGroup group in groups)
                groupDataManager.DeleteGroup(group);

            RefreshList(true, false);
            await SendCachedCommands();
        }

        private Task OnSortGroupClicked(int currentDb, int order, bool asc)
        {
            try
            {
                // currentDb indexes both LibraryConfig arrays and must be in range. Example: with
                // a stored order of 2 and ascending true, a call with order 2 and asc false
                // differs only in direction, so it still updates.
                if (order != MobileSheetsPro.LibraryConfig.GroupSortingMethod[currentDb] || !(MobileSheetsPro.LibraryConfig.GroupAscending[currentDb] == asc))
                {
                    MobileSheetsPro.LibraryConfig.GroupSortingMethod[currentDb] = order;
                    MobileSheetsPro.LibraryConfig.GroupAscending[currentDb] = asc;

                    // Keys carry the database index, so database 1 writes GroupSortOrder1 and
                    // GroupAscending1. If Open fails, the in-memory config and the UI still
                    // change, but nothing is saved.
                    Utility.PreferenceDocument prefDoc = new Utility.PreferenceDocument("SortOrderConfig");
                    if (prefDoc.Open(true))
                    {
                        prefDoc.PutValue("GroupSortOrder" + currentDb, order);
                        prefDoc.PutValue("GroupAscending" + currentDb, asc);

                        prefDoc.Commit();
                    }

                    // The selector index is the sort order value itself.
                    groupSortSelector.SelectedIndex = order;
                    RefreshList(false, false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
            // All the work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        private Task OnGroupSortByChanged(MobileSheetsPro.SongGroup group, int order, bool asc)
        {
            if (order != group.SortBy || !(asc == group.Ascending))
            {
                // The previous values are kept so promptForList can roll the group back if the
                // stored update fails.
                int oldSortBy = group.SortBy;
                bool oldAscending = group.Ascending;

                group.SortBy = order;
                group.Ascending = asc;

                // Manual reordering is allowed only while selectedGroup is set and in manual order.
                if (dropHandler != null)
                    dropHandler.AllowReorder = selectedGroup != null && selectedGroup.SortBy == SongGroup.SORT_GROUP_MANUAL;

                // Runs on the UI thread only after UpdateGroupSort succeeds. It syncs the song
                // sort selector and redraws the list.
                void updateSpinner()
                {
                    try
                    {
                        songSortSelector.SelectedIndex = order;
                        RefreshList(false, false);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex);
                    }
                }

                // Runs on the UI thread after a failed update. The rollback happens only after the
                // user closes the message.
                async Task promptForList()
                {
                    try
                    {
                        var message = MobileSheetsPro.StringLoader.Get("MsgCheckItemsNotSelected");
                        await MobileSheetsPro.CommonUtils.ShowDialog(Owner!, message);

                        //Restore back the original values
                        group.SortBy = oldSortBy;
                        group.Ascending = oldAscending;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex);
                    }
                }

                // Fire and forget, so the method returns before the database update finishes. The
                // update runs on the thread pool, and UI work is marshalled back through the
                // dispatcher. If Ldm is null, the condition is false and the success branch runs.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        var res = MobileSheetsPro.MobileSheetsCommonApp.Instance.Ldm;
                        if (res != null && !res.UpdateGroupSort(group, group.DbList))
                        {
                            await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(promptForList);
                        }
                        else
                        {
                            await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(updateSpinner);
                            await SendCachedCommands();
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex);
                    }
                });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The editors are refreshed only when the song editor reports that fields or collections
        /// changed.
        /// </summary>
        private void OnSongUpdated(SongEditorDialog editor)
        {
            if (editor.SomethingChanged || editor.CollectionsChanged)
                Owner!.mainWindow.RefreshEditors(Owner, -1, false);
        }

        private void ScrollToItem(MobileSheetsPro.ListItemObject? selected, MobileSheetsPro.ListItemObject item)
        {
            // Scrolls to the selected item when there is one, otherwise to item, aligned on the
            // first column.
            songList2.ScrollIntoView(selected ?? item, songList2.Columns.First());
        }
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
#pragma warning restore CS0612 // Type or member is obsolete
