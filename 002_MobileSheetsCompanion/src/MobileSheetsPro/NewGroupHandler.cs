using MobileSheetsCompanion.Dialogs;
using System;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// The "new" button of a group input box: asks for a name, creates the group (or reuses the one
    /// with that name), enters it in the box and the open dialog, then tells the caller.
    /// </summary>
    public class NewGroupHandler<T> : MultiInputBox.OnNewButtonHandler where T : SongGroup
    {
        private DbColumnList column_list;
        private int group_type;
        private LibraryDataManager ldm;
        private Action? created_listener;

        public NewGroupHandler(DbColumnList dbList, int groupType, LibraryDataManager ldm, Action? listener)
        {
            column_list = dbList;
            group_type = groupType;
            this.ldm = ldm;
            created_listener = listener;
        }

        public async Task OnNewItemClicked(MultiInputBox inputBox, MultiChoiceDialog dlg)
        {
            var nameDialog = new GroupNameDialog("", "", false, false);
            nameDialog.NewGroupListener = name =>
            {
                try
                {
                    SongGroup group = ldm.FindSongGroup(column_list, name, group_type) ?? ldm.AddNewGroup(name, group_type);
                    if (group == null)
                        return;
                    inputBox.UpdateDialog(group.ToString(), dlg);
                    created_listener?.Invoke();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandleException(ex);
                }
            };
            await nameDialog.ShowDialog(dlg);
        }
    }
}
