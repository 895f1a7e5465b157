/*
 * Brings files into the library and keeps tablet-side song records in step with them. PDFs are
 * opened through PdfLibrary to count pages and, if enabled, read metadata. Text files are parsed
 * into a text or ChordPro document to count pages. Both then go through ProcessFileImport. Media
 * and moved files update song data and pass it to transferManager.SendSongUpdate.
 * HandleUpdateSelection turns the user's choice about a file that already exists into Mode and
 * ImportedFile, and choice 3 leads to HandleUpdateSongs. Most methods catch and discard every
 * exception, so only ImportPdf records failures, in StatusBuffer, _failedFiles and ErrorCount.
 */
using MobileSheetsCompanion.Dialogs;
using IronPdf;
using MsBox.Avalonia;
using SkiaSharp;
using Svg.Skia;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.Base;
using MobileSheetsPro;
using SkiaSharp.HarfBuzz;
using DialogHostAvalonia;
using File = MobileSheetsPro.File;


namespace MobileSheetsCompanion
{
    public partial class FileImporter : TrackSendListener
    {
        /// <summary>
        /// The PDF handle is used only to read the page count and optional metadata, and is
        /// released before ProcessFileImport. ProcessFileImport gets a fresh File built from the
        /// path, with 1 in the slot where ImportText passes its text type.
        /// </summary>
        private async Task ImportPdf(File file)
        {
            string fileName = file.Name;
            string tPath = file.Path;
            try
            {
                bool encryptedPdfMetadata = false;
                // A negative handle means the load failed. encryptedPdfMetadata is filled in
                // through ref and tells a password-protected file apart from other failures.
                int pdfHandle = PdfLibrary.LoadPdf(tPath, ref encryptedPdfMetadata, "", false);

                if (pdfHandle < 0 && encryptedPdfMetadata)
                {
                    await Dispatcher.UIThread.InvokeAsync(async () =>
                    {
                        await MessageBoxManager.GetMessageBoxStandard($"", StringLoader.Get("ERR_PDF_PASSWORD_PROTECTED"),
                        ButtonEnum.Ok, MsBox.Avalonia.Enums.Icon.None, Avalonia.Controls.WindowStartupLocation.CenterOwner).ShowWindowDialogAsync(BottomView);
                    });
                    // After the password message, the import carries on with the loadedPdfHandle
                    // field. If that field is also negative, control skips the block below and
                    // reaches the error reporting at the end.
                    pdfHandle = loadedPdfHandle;
                }

                if (pdfHandle >= 0)
                {
                    int numPages = PdfLibrary.GetPdfPageCount(pdfHandle);
                    Dictionary<string, string>? metadata = null;
                    if (LibraryConfig.ExtractPdfMetadata)
                    {
                        // If _docMap holds no document for this handle, the PDF is loaded again
                        // with the last argument true and the lookup is tried once more. If it
                        // still fails, tDoc stays null and is passed to GenerateMapFromDocument as
                        // is. pdfHandle now refers to the reload, so ClearDocument below releases
                        // that handle.
                        PdfDocument? tDoc = PdfLibrary._docMap.Get(pdfHandle);
                        if (tDoc == null)
                        {
                            bool reloadEncrypted = false;

                            pdfHandle = PdfLibrary.LoadPdf(tPath, ref reloadEncrypted, "", true);
                            if (pdfHandle >= 0)
                                tDoc = PdfLibrary._docMap.Get(pdfHandle);
                        }

                        metadata = GroupAddList.GenerateMapFromDocument(tDoc);
                        tDoc = null;
                    }
                    PdfLibrary.ClearDocument(pdfHandle);
                    await ProcessFileImport(new List<File>() { new File(tPath) }, numPages, 1, metadata);
                    return;
                }
            }
            catch (Exception)
            {
            }
            // Reached only when the PDF could not be used: a negative handle or any exception. A
            // successful import returns early above. For example, a password-protected file whose
            // loadedPdfHandle is negative ends up here and counts as one failed file.
            StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", fileName));
            StatusBuffer.Append("\n\n");
            //Import/Export actions
            _failedFiles.Add(fileName);
            ErrorCount++;
        }

        /// <summary>
        /// Builds a SongFile carrying the fixed page size and a fresh TextDisplaySettings, works
        /// out the encoding and text direction, and parses the file to count its pages. Only then
        /// does it import the file with a text type that may have been promoted.
        /// </summary>
        private async Task ImportText(File file, int textType)
        {
            int hash = FileUtils.Hash(file.Path);

            SongFile songFile = new SongFile(file.Path, 1, textType, Constant.StorageDirectory.AndroidLocal, file.Length, file.LastModified, 0, hash, TextConfig.FixedPageWidth, TextConfig.FixedPageHeight);

            TextDisplaySettings tDisplaySettings = new TextDisplaySettings(-1);
            songFile.TextDisplaySettings = tDisplaySettings;
            songFile.IsFromTablet = false;
            songFile.LocalPath = file.Path;

            // When no charset is detected, the encoding stays at the TextDisplaySettings default.
            // The RTL check below reads that encoding, so it has to run after this step.
            string? detectedCharset = CommonUtils.DetectCharset(songFile.Path);
            if (detectedCharset != null)
            {
                tDisplaySettings.Encoding = TextConfig.EncodingToEnum(detectedCharset);
            }
            tDisplaySettings.Rtl = TextDocument.IsRtlFile(file.Path, tDisplaySettings.Encoding);

            double tDensity = DisplayConfig.Density;
            // For type 2 the document class is chosen from the file's contents. Any other type
            // always gets a plain ChordProDocument built with false. If the chosen document turns
            // out to be ChordPro, type 2 becomes 3, and that value is what ProcessFileImport
            // receives.
            TextDocument tempDoc = textType == 2 ? ChordProDocument.ChooseDocumentType(songFile.Path, tDisplaySettings.Encoding, tDensity) : new ChordProDocument(tDensity, false);
            if (tempDoc.IsChordPro && textType == 2)
                textType = 3;

            // Font sizing runs on songFile before InitializeTextDocument, so the parsed pages use
            // the computed size.
            if (TextConfig.AutoSizeFont)
                TextDocument.CalculateMaxFontSize(songFile, tDensity);

            // A file that fails to parse shows a message and returns without importing. Unlike
            // ImportPdf, nothing goes into StatusBuffer and ErrorCount does not change.
            if (!TextDocument.InitializeTextDocument(tempDoc, songFile, true))
            {
                await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await MessageBoxManager.GetMessageBoxStandard($"", StringLoader.Get("ERR_COULD_NOT_READ_SONG"),
                    ButtonEnum.Ok, MsBox.Avalonia.Enums.Icon.Error, Avalonia.Controls.WindowStartupLocation.CenterOwner).ShowWindowDialogAsync(BottomView);
                });
                return;
            }

            // currentTextDocument is only set while ProcessFileImport runs. It is cleared
            // afterwards, but if ProcessFileImport throws it is not cleared.
            currentTextDocument = tempDoc;
            int numPages = tempDoc.NumPages;
            songFile.NumOfSourceFilePages = numPages;
            await ProcessFileImport(new List<File>() { file }, numPages, textType, null);

            currentTextDocument = null;
        }

        /// <summary>
        /// For each song, finds the first audio entry whose AndroidPath matches androidPath,
        /// ignoring case. It reads tags from the local path with TagLib and fills in that entry's
        /// title, artist, duration and modification time, then sends only the songs updated without
        /// error.
        /// </summary>
        public async Task ImportMedia(string path, string androidPath, List<Song> songs)
        {
            try
            {
                if (songs.Count == 0)
                    return;

                string fileName = CommonUtils.GetFileName(androidPath);
                List<Song> updatedSongs = new List<Song>();
                foreach (var song in songs)
                {
                    AudioFile? foundAudioFile = null;
                    foreach (var majorFile in song.AudioFiles)
                    {
                        if (majorFile.AndroidPath.Equals(androidPath, StringComparison.OrdinalIgnoreCase))
                        {
                            foundAudioFile = majorFile;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (foundAudioFile != null)
                    {
                        // File creation sits outside the inner try. If it throws, the outer catch
                        // ends the whole loop, so later songs are not processed and nothing is
                        // sent.
                        var audioFile = TagLib.File.Create(path);
                        int duration;
                        string fileTitle;
                        string artist;
                        long lastModified;
                        try
                        {
                            duration = (int)audioFile.Properties.Duration.TotalMilliseconds;
                            // The album artist wins over the track artist. For example, album
                            // artist "A" with title "B" gives the title "A - B". A null Title
                            // still leaves "A - " in place.
                            if (audioFile.Tag.FirstAlbumArtist != null)
                            {
                                fileTitle = audioFile.Tag.FirstAlbumArtist + " - " + audioFile.Tag.Title;
                                artist = audioFile.Tag.FirstAlbumArtist;
                            }
                            else
                            {
                                fileTitle = audioFile.Tag.FirstArtist + " - " + audioFile.Tag.Title;
                                artist = audioFile.Tag.FirstArtist;
                            }
                            lastModified = new File(path).LastModified;
                            foundAudioFile.Title = fileTitle;
                            foundAudioFile.Artist = artist;
                            foundAudioFile.FullDuration = duration;
                            foundAudioFile.LastModified = lastModified;

                            // Only songs whose tags were read in full reach updatedSongs. The
                            // database write that follows runs whether or not the tag read failed.
                            updatedSongs.Add(song);
                        }
                        catch (Exception)
                        {

                        }

                        // Save updated song values to local DB for future if needed
                        Database.Ldm.UpdateSongAudioFiles(song, false, false);
                    }
                }
                // If no song matched or every tag read failed, nothing is sent.
                if (updatedSongs.Count > 0)
                    await transferManager.SendSongUpdate(path, androidPath, updatedSongs);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the incoming stream into NonLocalAppDir and creates that directory if needed. The
        /// target is named after the last part of destination only. The update then pairs that
        /// local path with the full destination.
        /// </summary>
        public async Task ImportMovedFile(string destination, List<Song> songs, long fileLength, FileInputStream inputStream)
        {
            try
            {
                if (songs.Count == 0)
                    return;

                string destinationFileName = CommonUtils.GetFileName(destination);
                string appDir = StorageConfig.NonLocalAppDir;
                if (!Directory.Exists(appDir))
                {
                    Directory.CreateDirectory(appDir);
                }
                string appFilePath = appDir + System.IO.Path.DirectorySeparatorChar + destinationFileName;
                StorageUtils.WriteBytesToFile(_algorithm, fileLength, new File(appFilePath), inputStream);

                await transferManager.SendSongUpdate(appFilePath, destination, songs);
            }
            catch (Exception)
            { }
        }

        public async Task HandleUpdateSongs(string tabletPath, string androidPath, List<Song> songs)
        {
            // pendingSongs is cleared before the empty check, so an empty song list leaves it
            // empty.
            pendingSongs.Clear();
            try
            {
                if (songs.Count == 0)
                    return;

                // Ensure songs have been initialized with their relations before writing to db
                foreach (var song in songs)
                {
                    if (!song.TableValuesInitialized)
                    {
                        Database.Ldm.InitializeSong(song, false);
                    }
                }

                // Songs are queued as pending and sent before the file swap and group merge below,
                // so the update goes out with the songs as they are at this point.
                pendingSongs.AddRange(songs);
                await transferManager.SendSongUpdate(tabletPath, androidPath, songs);
                Window? owner = BottomView;

                // Validations
                foreach (var song in songs)
                {
                    foreach (var file in song.Files)
                    {
                        // Only the first file per song that matches androidPath exactly, case
                        // included, is swapped. Its page count is NumOfSourceFilePages when that
                        // is positive, otherwise NumPages.
                        if (androidPath.Equals(file.AndroidPath))
                        {
                            await StorageUtils.SwapFileForSong(owner, song, Database.Ldm, file, file.NumOfSourceFilePages > 0 ? file.NumOfSourceFilePages : file.NumPages, tabletPath, androidPath, _autoCrop);
                            break;
                        }
                    }
                }

                if (_importListener != null)
                {
                    // When the import listener has a non-empty group list, each song's own
                    // GroupAddList is combined with it one category at a time through
                    // AddNonDuplicates. The song is then rewritten, and every setlist in the group
                    // list that lacks the song gets it added.
                    GroupAddList? validationGroup = _importListener.GetGroupList();
                    if (validationGroup != null && !validationGroup.IsEmpty)
                    {
                        foreach (var song in songs)
                        {
                            GroupAddList addListC = new GroupAddList(song);
                            AddNonDuplicates(validationGroup.Keys, addListC.Keys);
                            AddNonDuplicates(validationGroup.Albums, addListC.Albums);
                            AddNonDuplicates(validationGroup.Artists, addListC.Artists);
                            AddNonDuplicates(validationGroup.Signatures, addListC.Signatures);
                            AddNonDuplicates(validationGroup.Genres, addListC.Genres);
                            AddNonDuplicates(validationGroup.Composers, addListC.Composers);
                            AddNonDuplicates(validationGroup.CustomGroups, addListC.CustomGroups);
                            AddNonDuplicates(validationGroup.Years, addListC.Years);
                            AddNonDuplicates(validationGroup.SourceTypes, addListC.SourceTypes);
                            AddNonDuplicates(validationGroup.Collections, addListC.Collections);
                            AddNonDuplicates(validationGroup.Setlists, addListC.Setlists);
                            Database.Ldm.UpdateSong(song, song, addListC.Albums, addListC.Artists, addListC.Genres, addListC.Composers, addListC.CustomGroups, addListC.Keys, addListC.Signatures, addListC.SourceTypes, addListC.Years, addListC.Collections, false);
                            foreach (var setlist in validationGroup.Setlists)
                            {
                                if (!setlist.Songs.Contains(song))
                                    Database.Ldm.AddSongToGroup(setlist, song);
                            }
                        }
                    }
                }
                // Cached commands are flushed only after all swaps and database writes above have
                // finished. The progress object sets the total to 1.
                TaskProgress progress = new TaskProgress(StringLoader.Get("MSG_PROGRESS_DB_UPDATE"), 1, transferManager.Owner, true);
                await transferManager.SendCachedCommands(progress);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mode always records the option. Options 0 and 2 keep androidPath as ImportedFile. Option
        /// 1 asks for a new name. Options 3 and 4 empty ImportedFile, and only option 3 goes on to
        /// update the songs. Any other value changes Mode alone.
        /// </summary>
        public async Task HandleUpdateSelection(int selectedOption, string tabletPath, string androidPath, List<Song> songs)
        {
            pendingSongs.Clear();
            Mode = selectedOption;
            switch (selectedOption)
            {
                case 0:
                case 2:
                    ImportedFile = androidPath;
                    break;

                case 1:
                    RenameFileDialog renameFileDialog = new RenameFileDialog(StringLoader.Get("MSG_IMPORT_QUESTION_RENAME_TABLET"), androidPath, transferManager);
                    await renameFileDialog.ShowDialog(BottomView);
                    if (renameFileDialog.Result == RenameFileDialog.RenameDialogResult.OK)
                    {
                        // Only the file name of the chosen path is kept, and it is appended to
                        // currentDir.
                        ImportedFile = currentDir + CommonUtils.GetFileName(renameFileDialog.NewPath);
                    }
                    else
                    {
                        // A cancelled rename does not fall back to a default. It asks the user
                        // again through PromptUserForAction with the same paths and songs.
                        await PromptUserForAction(tabletPath, androidPath, songs);
                    }
                    break;

                case 3:
                    ImportedFile = "";
                    await HandleUpdateSongs(tabletPath, androidPath, songs);
                    break;

                case 4:
                    ImportedFile = "";
                    break;
            }
        }
    }
}
