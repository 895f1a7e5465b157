using System;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// Takes a song book from the online source: asks for the book's name, downloads its book file from the download
    /// host (MOBILESHEETS_DOWNLOAD_HOST points it elsewhere) and adds it to the main window's song books, marked as
    /// crowdsourced.
    /// </summary>
    public class OnlineSourceManager
    {
        public static string SourceUrl => (Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST") ?? "https://downloads.example") + "/books/";

        private readonly PrimaryWindow? window;

        public OnlineSourceManager(PrimaryWindow? window)
        {
            this.window = window;
        }

        /// <summary>Runs unowned (another dialog is showing).</summary>
        public void DownloadAndImportSongBook(MainWindow mainWindow) => _ = DownloadAndImportSongBookTask(null, mainWindow);

        public void DownloadAndImportSongBook(PrimaryWindow? owner, MainWindow mainWindow) => _ = DownloadAndImportSongBookTask(owner, mainWindow);

        private async Task DownloadAndImportSongBookTask(PrimaryWindow? owner, MainWindow mainWindow)
        {
            var nameBox = new TextBox { Watermark = "Song book name", Width = 260 };
            var ok = new Button { Content = "Download", IsDefault = true };
            var dialog = new Window
            {
                Title = "Online song book", SizeToContent = SizeToContent.WidthAndHeight,
                Content = new StackPanel { Margin = new Avalonia.Thickness(12), Spacing = 6, Children = { nameBox, ok } }
            };
            ok.Click += (_, _) => dialog.Close(nameBox.Text?.Trim());
            string? name = owner != null ? await dialog.ShowDialog<string?>(owner) : await ShowUnowned(dialog);
            if (string.IsNullOrEmpty(name))
                return;

            string message;
            try
            {
                using var client = new HttpClient();
                SongBook book = SongBook.Read(await client.GetStringAsync(SourceUrl + Uri.EscapeDataString(name) + ".json"));
                book.IsCrowdsourced = true;
                mainWindow.songBooks.Add(book);
                mainWindow.RefreshSongBooks();
                message = book.Title;
            }
            catch (Exception exception) when (exception is HttpRequestException or System.Text.Json.JsonException or System.IO.InvalidDataException or TaskCanceledException)
            {
                message = exception.Message;
            }
            var result = MessageBoxEx.Create("Online song book", message).SetPositiveButton("OK", () => Task.CompletedTask);
            result.HideNegativeButton();
            if (owner != null)
                await result.ShowDialog(owner);
            else
                result.Show();
        }

        private static Task<string?> ShowUnowned(Window dialog)
        {
            var done = new TaskCompletionSource<string?>();
            string? answer = null;
            dialog.Closed += (_, _) => done.TrySetResult(answer);
            dialog.Closing += (_, e) => answer = (dialog.Content as StackPanel)?.Children[0] is TextBox box ? box.Text?.Trim() : null;
            dialog.Show();
            return done.Task;
        }
    }
}
