/*
 * Makes a local copy of a song book inside a progress dialog. CreateCopyToBook first checks that
 * the book is still the one songBooks holds under its id. For a crowdsourced book it asks for
 * confirmation before CreateCopyToBookTask runs.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Material.Icons;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCompanion.Editor;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        public async Task CreateCopyToBook(SongBook bookToCopy)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // A reference comparison: a book removed from or replaced in songBooks since it was
            // chosen is refused.
            if (songBooks.Get(bookToCopy.ID) != bookToCopy)
            {
                await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_SONG_BOOK_DELETED), StringLoader.Get(Strings.ERROR));
                return;
            }

            if (bookToCopy.IsCrowdsourced)
            {
                var localCopyWarning = MessageBoxEx.Create(StringLoader.Get(Strings.S_SONG_BOOK_ONLINE),
                        StringLoader.Get(Strings.S_LOCAL_COPY_WARNING))
                   .SetPositiveButton(StringLoader.Get(Strings.ACCEPT), () => CreateCopyToBookTask(bookToCopy.ID))
                   .SetNegativeButton(StringLoader.Get(Strings.CANCEL), null);
                localCopyWarning.Icon = CommonUtils.GetIcon(MaterialIconKind.Cloud);

                await localCopyWarning.ShowDialog(owner);

                // For a crowdsourced book the copy runs only from the warning's Accept button.
                return;
            }

            await CreateCopyToBookTask(bookToCopy.ID);
        }

        private async Task CreateCopyToBookTask(long bookId)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var copyDialog = new ProgressDialog(StringLoader.Get(Strings.CREATE_BOOK_COPY), StringLoader.Get(Strings.COPYING), true, _ =>
            {
                // The copy runs synchronously inside the dialog's task, and the close button stays
                // disabled meanwhile.
                ConnectionHandler.CreateCopyToBook(bookId, this);
                return Task.CompletedTask;
            });
            copyDialog.SetPositiveButton(StringLoader.Get(Strings.CLOSE), null);
            copyDialog.ButtonEnabled = false;

            await copyDialog.ShowDialog(owner);
        }
    }
}
