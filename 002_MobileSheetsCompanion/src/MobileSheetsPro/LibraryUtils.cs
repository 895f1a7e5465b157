/*
 * Asks the user to confirm renaming or deleting song groups and applies the change through a
 * LibraryDataManager. Renaming opens a name dialog whose callback checks for a clash with another
 * group's name and offers to combine the two groups instead. The delete prompts add up the songs
 * in the chosen groups to pick a count-aware message, then show a ConfirmDeleteDialog and run the
 * caller's action only if it returns true. DeleteSongGroups runs the caller's delete function for
 * each group inside one data-manager transaction and lists the groups that failed in an error
 * dialog.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using MobileSheetsCompanion.Dialogs;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// Stateless helpers; each takes the window to own its dialogs and reports failures through
    /// CommonUtils.ShowDialog or ExceptionHandler.
    /// </summary>
    public static class LibraryUtils
    {
        /// <summary>
        /// Prompts for new name and renames selected group.
        /// </summary>
        public static async Task RenameSelectedGroup(LibraryDataManager ldm, SongGroup group, string newType, Action refreshRunnable, Avalonia.Controls.Window window)
        {
            // A null group returns at once without opening a dialog.
            if (group == null)
            {
                return;
            }
            GroupNameDialog renameDialog = new(group.ToString(), newType, true, false);
            // The rename work runs in this callback, which fires from inside the dialog shown at
            // the end of the method, so the outer await only finishes once that dialog closes.
            renameDialog.GroupRenamedListener = new GroupNameDialog.OnGroupActionListener(async newName =>
            {
                try
                {
                    var selectedGroup = group;
                    // Looks up a group in the same list that already has the new name, so the code
                    // can tell a plain rename from a clash.
                    SongGroup possibleConflictGroup = ldm.FindSongGroup(selectedGroup.DbList, newName, selectedGroup.GroupId);
                    // Getting the selected group back means it already holds the name, so nothing
                    // is changed.
                    if (selectedGroup == possibleConflictGroup)
                    {
                        return;
                    }
                    if (possibleConflictGroup != null)
                    {
                        await MobileSheetsCompanion.Dialogs.MessageBoxEx.ShowDialog(window,
                            StringLoader.Get("str_prompt_combine_groups_title"), StringLoader.Get("str_prompt_combine_db_groups_w_name_message", possibleConflictGroup.ToString()),
                                StringLoader.Get("MENU_BUTTON_YES"), StringLoader.Get("MENU_BUTTON_NO"), async () =>
                                {
                                    try
                                    {
                                        // The other group's name is read before combining so the
                                        // error message can still show it.
                                        string oldPossibleConflictName = possibleConflictGroup.ToString();
                                        if (!ldm.CombineGroups(selectedGroup, possibleConflictGroup))
                                        {
                                            await CommonUtils.ShowDialog(window, StringLoader.Get("str_error_combine_groups", selectedGroup.ToString(), oldPossibleConflictName));
                                        }
                                        // The refresh runs whether or not the combine succeeded,
                                        // so the view shows whatever state the data manager ended
                                        // in.
                                        if (refreshRunnable != null) refreshRunnable();
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionHandler.HandleException(ex);
                                    }
                                });
                    }
                    else
                    {
                        string prevName = selectedGroup.ToString();
                        // A false return means the rename failed; the old name was saved above so
                        // the message can show both names.
                        if (!ldm.RenameGroup(selectedGroup, newName))
                        {
                            await CommonUtils.ShowDialog(window,
                                StringLoader.Get("str_error_playlist_rename", prevName, newName));
                        }
                        if (refreshRunnable != null) refreshRunnable();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the rename or combine are caught here, inside the callback.
                    ExceptionHandler.HandleException(ex);
                }
            });
            await renameDialog.ShowDialog(window);
        }

        /// <summary>
        /// A null list does nothing; any exception while building or showing the prompt goes to
        /// ExceptionHandler.
        /// </summary>
        public static async Task DeleteSelectedGroups<T>(System.Collections.Generic.List<T> groups,
            Action confirmAction, LibraryDataManager ldm, Avalonia.Controls.Window window) where T : SongGroup
        {
            try
            {
                if (groups != null)
                {
                    int songCount = 0;
                    foreach (var g in groups)
                    {
                        // The song total decides which message form is used: for example, two
                        // groups with 3 and 4 songs give 7, so the quantity form is used with 2
                        // groups and 7 songs.
                        songCount += g.Songs.Count;
                    }
                    string title = "";
                    if (songCount > 0)
                    {
                        title = StringLoader.GetQuantity("str_prompt_confirm_delete_groups_song_count", songCount, groups.Count, songCount);
                    }
                    else
                    {
                        // With no songs, the same resource key is used through Get with only the
                        // group count.
                        title = StringLoader.Get("str_prompt_confirm_delete_groups_song_count", groups.Count);
                    }
                    var confirmDelete = new ConfirmDeleteDialog(groups, false, title, ldm, g => null);
                    bool result = await confirmDelete.ShowDialog<bool>(window);
                    if (result)
                    {
                        // The caller's action runs only when the dialog returns true; cancelling
                        // leaves the groups unchanged.
                        confirmAction?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Deletes selected group
        /// </summary>
        public static async Task DeleteSelectedGroup(SongGroup group, string type,
            Func<Task> confirmAction, LibraryDataManager ldm, Avalonia.Controls.Window window)
        {
            // This method has no try/catch, so exceptions from the dialog or from confirmAction
            // reach the caller.
            if (group != null)
            {
                string extra = "";
                if (group.Songs.Count > 0)
                {
                    extra = StringLoader.GetQuantity("str_prompt_confirm_delete_group_and_count", group.Songs.Count, type, group.ToString(), group.Songs.Count);
                }
                else
                {
                    extra = StringLoader.Get("str_prompt_confirm_delete_group_and_count", type, group.ToString());
                }
                var confirmDelete = new ConfirmDeleteDialog(group, false, extra, ldm, a => null);
                bool result = await confirmDelete.ShowDialog<bool>(window);
                if (result && confirmAction != null)
                {
                    // The confirm action is awaited, so this method's task finishes only after the
                    // deletion does.
                    await confirmAction.Invoke();
                }
            }
        }

        public static async Task DeleteSongGroups<T>(LibraryDataManager ldm, System.Collections.Generic.List<T> groups, Func<LibraryDataManager, SongGroup, bool> deleteFunc, Avalonia.Controls.Window owner) where T : SongGroup
        {
            try
            {
                bool result = true;
                var errorGroups = new StringBuilder();
                // Every deletion in this loop happens inside one transaction, which is ended in
                // the finally block even if deleteFunc throws.
                ldm.BeginTransaction();
                try
                {
                    foreach (var group in groups)
                    {
                        // `&=` on bools does not short-circuit, so deleteFunc runs for every
                        // group; once any call returns false, result stays false, and that group
                        // and every group after it are added to the list.
                        result &= deleteFunc(ldm, group);
                        if (!result)
                        {
                            if (errorGroups.Length > 0)
                            {
                                errorGroups.Append(", ");
                            }
                            errorGroups.Append(group.ToString());
                        }
                    }
                }
                finally
                {
                    //Finish the transaction...
                    ldm.EndTransaction(result);
                }
                // The error dialog is shown only after EndTransaction, which receives whether
                // every deletion succeeded.
                if (!result)
                {
                    await CommonUtils.ShowDialog(owner, string.Format(StringLoader.Get("str_error_delete_groups"), errorGroups.ToString()));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
    }
}
