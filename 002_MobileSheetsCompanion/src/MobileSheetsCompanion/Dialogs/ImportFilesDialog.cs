using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs
{
    /// <summary>The quick import's second step.</summary>
    public static class ImportFilesDialog
    {
        /// <summary>
        /// The song's file, copied to destinationPath, is imported with its title and fields taken from the
        /// file's metadata (tags).
        /// </summary>
        public static Task<bool> BatchImportTags(Song song, string destinationPath, ConnectionHandler handler, FileImporter.FileImportListener listener)
        {
            var importer = new FileImporter(listener, FileImporter.TITLE_METADATA, false, LibraryConfig.ExtractPdfMetadata, handler,
                TopLevel.GetTopLevel(listener as Control) as Window);
            return importer.GenerateTask(new List<string> { destinationPath }, new GroupAddList());
        }
    }
}
