/*
 * Confirms and performs the deletion of a song group picked by index from a MultiComboBox or
 * MultiInputBox dialog, then refreshes that control. Each OnDeleteItem looks the group up in the
 * list for this handler's group type and calls HandleGroupDelete. HandleGroupDelete hands the
 * library deletion to DeleteSelectedGroup, which asks the user to confirm. Only on confirmation
 * are the group and its song links removed and the control's refresh callback run. The owner
 * window is held weakly, so once it is gone no dialog is shown and nothing is deleted.
 */
using Avalonia.Controls;
using MobileSheetsCompanion.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    public class DeleteGroupHandler<T> : MultiComboBox<T>.OnDeleteItemHandler, MultiInputBox.OnDeleteItemHandler where T : SongGroup, IComparable<T>
    {
        private int group_type;
        private LibraryDataManager ldm;
        private DbColumnList column_list;
        private MultiChoiceDialog myDialog;
        private Func<SongGroup, int, Task>? refresh_listener = null;
        /// <summary>
        /// Held weakly so this handler does not keep the window alive; both dialog steps check that
        /// it still exists.
        /// </summary>
        private WeakReference<Window> OwnerWindow;


        public DeleteGroupHandler(DbColumnList dbList, int groupType, LibraryDataManager ldm, Func<SongGroup, int, Task>? listener, Window owner)
        {
            group_type = groupType;
            this.ldm = ldm;
            column_list = dbList;
            refresh_listener = listener;
            OwnerWindow = new WeakReference<Window>(owner);
        }

        /**
         * When setting the dlg, pass in a callback that invokes this with it.
         */
        public async Task OnDeleteItem(MultiComboBox<T> combo, MultiChoiceDialog dlg, int index)
        {
            this.myDialog = dlg;

            List<SongGroup> Groups = GetCurrentList();

            // index must be valid in the list GetCurrentList builds for group_type, otherwise the
            // List indexer throws ArgumentOutOfRangeException.
            SongGroup group = Groups[index];

            await HandleGroupDelete(group,
                () =>
                {
                    // Runs only after confirmation and deletion. It removes the entry, redraws the
                    // dialog, then tells the listener which group was removed and its old index.
                    combo.RemoveItem(index);

                    combo.UpdateDialog(dlg);

                    refresh_listener?.Invoke(group, index);
                });
        }

        /**
         * return the correct list of selections based on the current mode.
         */
        private List<SongGroup> GetCurrentList()
        {
            // A fresh copy of the manager's collection; a group_type that matches no branch yields
            // an empty list.
            List<SongGroup> list = new List<SongGroup>();

            if (group_type == SongGroup.GROUP_ID_ALBUM)
                list.AddRange(ldm.Albums);
            else if (group_type == SongGroup.GROUP_ID_ARTIST)
                list.AddRange(ldm.Artists);
            else if (group_type == SongGroup.GROUP_ID_COMPOSER)
                list.AddRange(ldm.Composers);
            else if (group_type == SongGroup.GROUP_ID_CUSTOM_GROUP)
                list.AddRange(ldm.CustomGroups);
            else if (group_type == SongGroup.GROUP_ID_GENRE)
                list.AddRange(ldm.Genres);
            else if (group_type == SongGroup.GROUP_ID_KEY)
                list.AddRange(ldm.Keys);
            else if (group_type == SongGroup.GROUP_ID_SIGNATURE)
                list.AddRange(ldm.Signatures);
            else if (group_type == SongGroup.GROUP_ID_SRC_TYPE)
                list.AddRange(ldm.SourceTypes);
            else if (group_type == SongGroup.GROUP_ID_YEAR)
                list.AddRange(ldm.Years);
            else if (group_type == SongGroup.GROUP_ID_COLLECTION)
                list.AddRange(ldm.Collections);
            else if (group_type == SongGroup.GROUP_ID_SETLIST)
                list.AddRange(ldm.Setlists);

            return list;
        }

        /**
         * Handle deleting a group.
         */
        protected async Task HandleGroupDelete(SongGroup groupToDelete, Action postDelete)
        {
            if (!OwnerWindow.TryGetTarget(out var owner))
                return;

            List<SongGroup> list = new List<SongGroup>();
            list.Add(groupToDelete);

            // Passed to LibraryUtils.DeleteSongGroups. Song links are removed only when the
            // manager reports the group itself deleted; otherwise false is returned and the songs
            // are left untouched.
            Func<LibraryDataManager, SongGroup, bool> deleteAction = (manager, selected) =>
            {
                if (manager.DeleteSongGroup(selected))
                {
                    // Go to every song and remove this group.
                    foreach (var song in selected.Songs)
                    {
                        ldm.RemoveGroupFromSong(selected, song, true);

                    }
                    return true;
                }
                else
                    return false;
            };

            // The deletion runs inside the confirmation callback, so nothing is removed unless the
            // user accepts the dialog.
            await DeleteSelectedGroup(groupToDelete, async () =>
            {
                await LibraryUtils.DeleteSongGroups(this.ldm, list, deleteAction, owner);

                postDelete();
            });
        }



        /***
         * Delete the selected group.
         */
        protected async Task DeleteSelectedGroup(SongGroup group, Action postDelete)
        {
            if (null == group)
                return;

            // Counts distinct song ids, so a group whose songs have ids 4, 4 and 7 reports 2 songs
            // in the message.
            var targetCount = 0;
            var countedIds = new SparseBooleanArray();

            foreach (var song in group.Songs)
            {
                if (!countedIds.Get(song.Id))
                {
                    ++targetCount;
                    countedIds.Put(song.Id, true);
                }
            }

            string msg;
            // A group with songs gets a quantity string that includes the count; an empty group
            // gets the plain confirmation text.
            if (targetCount > 0)
            {
                msg = StringLoader.GetQuantity("confirm_group_delete", targetCount, group.GroupName, group.ToString(), targetCount);
            }
            else
            {
                msg = StringLoader.Get("confirm_group_delete", group.GroupName, group.ToString());
            }


            if (OwnerWindow.TryGetTarget(out var owner))
            {
                var selected = new List<SongGroup>();
                selected.Add(group);
                var confirmDeleteDialog = new ConfirmDeleteDialog(selected, false, msg, this.ldm,
                    (item) => null);

                bool result = await confirmDeleteDialog.ShowDialog<bool>(owner);

                // Only a true result from the dialog runs postDelete.
                if (result)
                {
                    postDelete?.Invoke();

                }
            }


        }



        /// <summary>
        /// If there's a hookup in the dialog in second list mode, handle deletions
        /// </summary>
        /// <param name="inputBox"></param>
        /// <param name="dlg"></param>
        /// <param name="index"></param>
        public async Task OnDeleteItem(MultiInputBox inputBox, MultiChoiceDialog dlg, int index)
        {
            List<SongGroup> Groups = GetCurrentList();

            SongGroup group = Groups[index];

            // The values entered before the deletion are captured so they can be handed back with
            // the rebuilt item list.
            List<string> items = inputBox.GetValues();

            await HandleGroupDelete(group, async () =>
            {
                inputBox.ClearSelections();

                // The list is rebuilt from the library after deletion, so the removed group no
                // longer appears.
                inputBox.SetItems(CreateList(GetCurrentList()), items);

                if (refresh_listener != null)
                    await refresh_listener(group, index);
            });
        }

        public List<String> CreateList(List<SongGroup> list)
        {
            List<String> new_list = new List<String>();
            foreach (var item in list)
            {
                // Each group is cast to T before its text is taken; an element that is not a T
                // throws InvalidCastException.
                T item2 = (T)item;
                new_list.Add(item2.ToString());
            }
            return new_list;
        }


    }
}
