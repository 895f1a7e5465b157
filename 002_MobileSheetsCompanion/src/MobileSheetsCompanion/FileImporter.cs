/*
 * Asks the user how to resolve import conflicts and turns one or more imported files into a single
 * song record. Three prompt methods show a dialog through InvokeTask and either cancel the import
 * listener or store the answer in fields shared with the rest of the importer (_forceOverwrite,
 * _songAction, _applyToAll, ProcessAllUserActions). ProcessFileImport runs each file through
 * ProcessFile and drops the ones that are skipped or duplicated, keeping three index-aligned lists
 * in step. It then builds the song's file entries, optionally adds audio, metadata fields and
 * auto-crop bounds, and hands the song to the listener for storage.
 */
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using System.Collections.Generic;
using System.Threading.Tasks;
using File = MobileSheetsPro.File;

namespace MobileSheetsCompanion
{
    public partial class FileImporter : TrackSendListener
    {
        /// <summary>
        /// The second dialog argument is true only when the songs list is non-empty. On
        /// confirmation every argument is passed unchanged to HandleMsfUserAction; on dismissal the
        /// import is cancelled and nothing else is stored.
        /// </summary>
        private Task PromptUserForMsfAction(string title, File msfFile, List<Song> songs, bool force, long length, FileInputStream inputStream)
        {
            return InvokeTask(async () =>
            {
                FileConflictDialog dialog = new FileConflictDialog(StringLoader.Get("S2144", msfFile.Name), songs.Count > 0);
                bool result = await dialog.ShowDialog<bool>(BottomView);
                if (result)
                {
                    // ApplyToAll is stored before HandleMsfUserAction is awaited, so the flag is
                    // already set while that action runs.
                    ProcessAllUserActions = dialog.ApplyToAll;
                    await HandleMsfUserAction(dialog.SelectedAction, title, msfFile, songs, force, length, inputStream);
                }
                else
                {
                    _importListener.Cancel();
                }
            });
        }

        /// <summary>
        /// The choice is stored in _forceOverwrite: 1 for the positive button, 0 for the neutral
        /// button, and -1 for the negative button, which also cancels the import.
        /// </summary>
        private Task PromptUserForOverwriteAction(string title)
        {
            return InvokeTask(async () =>
            {
                // Prompt; the buttons store the chosen action
                var jazz = MessageBoxEx.Create(StringLoader.Get(""), StringLoader.Get("S2144", title));
                jazz.SetPositiveButton(StringLoader.Get("S2201"), () =>
                {
                    _forceOverwrite = 1;
                    return Task.CompletedTask;
                });
                jazz.SetNeutralButton(StringLoader.Get("S2216"), () =>
                {
                    _forceOverwrite = 0;
                    return Task.CompletedTask;
                });
                jazz.SetNegativeButton(StringLoader.Get("S68"), () =>
                {
                    _importListener.Cancel();
                    _forceOverwrite = -1;
                    return Task.CompletedTask;
                });

                bool resp = await jazz.ShowDialog<bool>(BottomView);
                // A false dialog result is handled like the negative button: the import is
                // cancelled and _forceOverwrite becomes -1.
                if (!resp)
                {
                    _importListener.Cancel();
                    _forceOverwrite = -1;
                }
            });
        }

        /// <summary>
        /// On cancel, _songAction becomes -1 and _applyToAll is left as it was. Otherwise both
        /// fields take the dialog's selection.
        /// </summary>
        private Task PromptUserForSongConflictAction(string title)
        {
            return InvokeTask(async () =>
            {
                SongConflictDialog dialog = new SongConflictDialog(title);

                bool result = await dialog.ShowDialog<bool>(BottomView);
                if (!result)
                {
                    _importListener.Cancel();
                    _songAction = -1;
                }
                else
                {
                    _songAction = dialog.SelectedAction;
                    _applyToAll = dialog.ApplyToAll;
                }
            });
        }

        // The imported files are combined into a single song.
        private async Task<bool> ProcessFileImport(List<File> files, int pageCount, int fileType, Dictionary<string, string> metadataMap)
        {
            // The first file supplies both the guessed title and the name reported during
            // cropping, so an empty list throws here.
            string sourceName = files[0].Name;

            // Guess a title
            string songTitle = GetTitleForFile(sourceName);

            // The metadata title replaces the guess only if a map exists, both extraction settings
            // are on, no custom title is set, and the stored value is non-empty.
            if (metadataMap != null && _extractMetadata && LibraryConfig.ExtractPdfMetadata && (_customTitle == null || _customTitle.Length == 0))
            {
                string docTitle = null;
                // check for existing Fields, don't overwrite
                if (metadataMap.TryGetValue("Music Archivist Title", out docTitle))
                {
                    if (docTitle.Length > 0)
                        songTitle = docTitle;
                }
            }

            // files, msFiles and undestructiveExports stay index-aligned. Each removal below takes
            // the same index from all three and decrements i, so the element that shifts into slot
            // i is visited next. For example, removing index 1 of three files sets i to 0, and the
            // loop then visits the former third file at index 1.
            List<bool> undestructiveExports = new List<bool>(); // specify wether we can delete any of the files we are working with (MSF).
            List<File> msFiles = new List<File>(files);

            for (int i = 0; i < files.Count; i++)
            {
                File file = files[i];
                string filePath = file.Path;
                string outPath = await ProcessFile(songTitle, filePath, false, false, false);
                undestructiveExports.Add(true);
                if (_importListener.IsCanceled())
                {
                    return false;
                }

                // With a conflict in Mode 4 the file is dropped entirely and the expected import
                // count shrinks by one.
                if (FileConflict && Mode == 4)
                {
                    files.RemoveAt(i);
                    msFiles.RemoveAt(i);
                    undestructiveExports.RemoveAt(i);
                    i--;
                    _filesToImport--;
                    continue;
                }

                // When files are not managed and duplicates are avoided, an output path already
                // used by a song sets Mode to 3 and clears outPath, which sends the file to the
                // removal branch further down.
                if (!StorageConfig.ManageFiles && AvoidDuplicates)
                {
                    if (Database.Ldm.GetSongFileCount(outPath) > 0)
                    {
                        Mode = 3;
                        outPath = "";
                    }
                }

                // This branch keeps the existing file. Marking the entry false makes the loop
                // after AddSongToDatabase flag that file IsFromTablet and point its LocalPath at
                // AndroidPath.
                if ((FileConflict && Mode == 0) || _useExistingFiles)
                {
                    undestructiveExports[i] = false;
                    msFiles[i] = new File(outPath);
                    continue;
                }

                if (outPath.Length > 0)
                {
                    msFiles[i] = new File(outPath);
                    continue;
                }

                // An empty path outside Mode 3 ends the whole import. The return value is
                // _continueOnFailure, and the count drops only when continuing.
                if (Mode != 3)
                {
                    if (_continueOnFailure) _filesToImport--;
                    return _continueOnFailure;
                }

                // The status line and the count decrement at 164 use the same condition.
                if (!FileConflict && (AvoidDuplicates || UpdateOnMatch))
                {
                    StatusBuffer.Append(StringLoader.Get("", file.Name));
                    StatusBuffer.AppendLine();
                }
                files.RemoveAt(i);
                msFiles.RemoveAt(i);
                undestructiveExports.RemoveAt(i);
                i--;
                if (!FileConflict && (AvoidDuplicates || UpdateOnMatch))
                {
                    _filesToImport--;
                }

                // Before the loop moves on, the dropped file is offered as audio to every current
                // song. The database is updated only when that song's audio count actually
                // changed, and a failed add aborts with false.
                if (LibraryConfig.AssociateAudioAutomatically)
                {
                    // A copy of CurrentSongs is iterated, so changes to that list made while
                    // adding audio cannot disturb the loop.
                    foreach (Song matchingSong in new List<Song>(CurrentSongs))
                    {
                        List<File> audioFiles = new List<File>(1) { file };
                        int audioCount = matchingSong.AudioFiles.Count;
                        if (!await AddSongFilesToSong(audioFiles, songTitle, matchingSong, null, true))
                        {
                            return false;
                        }
                        if (matchingSong.AudioFiles.Count != audioCount)
                        {
                            Database.Ldm.UpdateSongAudioFiles(matchingSong, false, false);
                        }
                    }
                }
            }

            // If every file was dropped or the import was cancelled, no song is built and true is
            // returned, so this case is not counted as a failure.
            if (files.Count == 0 || _importListener.IsCanceled())
            {
                return true;
            }

            Song song = new Song();
            song.Title = songTitle;
            NPointF scale = new NPointF();
            for (int i = 0; i < files.Count; i++)
            {
                string path = files[i].Path;
                File sourceFile = new File(path);
                // Images always record 1 as the last page. Other types use pageCount, which is
                // passed as a string.
                int lastPage = fileType == FilePath.FILE_TYPE_IMAGE ? 1 : pageCount;
                int hash = FileUtils.Hash(sourceFile.Path);
                int width = -1;
                int height = -1;
                // The fixed dimensions apply only to text, ChordPro and ABC files, and only when
                // both are positive; otherwise width and height stay -1.
                if ((fileType == FilePath.FILE_TYPE_TEXT || fileType == FilePath.FILE_TYPE_CHORD_PRO || fileType == FilePath.FILE_TYPE_ABC) && TextConfig.FixedPageWidth > 0 && TextConfig.FixedPageHeight > 0)
                {
                    width = TextConfig.FixedPageWidth;
                    height = TextConfig.FixedPageHeight;
                }
                // The stored path comes from msFiles (the processed output), while size,
                // modification time and hash come from the source path in files.
                SongFile songFile = new SongFile(msFiles[i].Path, 1, fileType, "" + lastPage, sourceFile.Length, sourceFile.LastModified, pageCount, hash, width, height);
                songFile.IsFromTablet = false;
                songFile.LocalPath = path;
                // Display settings are copied from currentTextDocument. The charset is detected
                // first because the RTL check reads the file using the chosen encoding.
                if (fileType == FilePath.FILE_TYPE_TEXT || fileType == FilePath.FILE_TYPE_CHORD_PRO)
                {
                    songFile.TextDisplaySettings = new TextDisplaySettings(-1);
                    songFile.TextDisplaySettings.Set(currentTextDocument.Settings.DisplaySettings);
                    string charset = CommonUtils.DetectCharset(path);
                    if (charset != null)
                    {
                        songFile.TextDisplaySettings.Encoding = TextConfig.EncodingToEnum(charset);
                    }
                    songFile.TextDisplaySettings.Rtl = TextDocument.IsRtlFile(songFile.Path, songFile.TextDisplaySettings.Encoding);
                    if (TextConfig.AutoSizeFont)
                    {
                        TextDocument.CalculateMaxFontSize(songFile, DisplayConfig.Density);
                    }
                }
                song.AddFile(songFile, false);
            }

            // audioFields stays null unless UseAudioForFields is on, so audio can be attached
            // without producing fields.
            GroupAddList audioFields = null;
            if (LibraryConfig.AssociateAudioAutomatically)
            {
                if (LibraryConfig.UseAudioForFields)
                {
                    audioFields = new GroupAddList();
                }
                if (!await AddSongFilesToSong(files, songTitle, song, audioFields, false))
                {
                    return false;
                }
            }

            GroupAddList metadataFields = null;
            if (metadataMap != null && metadataMap.Count > 0)
            {
                metadataFields = new GroupAddList();
                metadataFields.AddFieldsFromMap(Database.Ldm, song, metadataMap, true);
            }

            if (_autoCrop)
            {
                if (_importListener != null)
                {
                    _importListener.OnCropping(sourceName, _cropWindow);
                }
                // The threshold is density times 10, truncated; a density of 2.0 gives 20.
                int threshold = (int)(DisplayConfig.Density * 10d);
                int numPages = song.Pages.Count;
                for (int i = 0; i < numPages; i++)
                {
                    if (_importListener.IsCanceled())
                    {
                        break;
                    }
                    PageInfo page = song.Pages[i];
                    if (!page.File.IsTextBased)
                    {
                        // The renderer reports the scale it used through the out parameter. All
                        // four bounds are then divided by scale.X, so a left edge of 300 at a
                        // scale of 1.5 becomes 200.
                        BitmapData bitmap = _pageRenderer.RenderPage(song, page.File, i, out scale);
                        page.Bounds = ImageProcessor.CalculateAutoCropBounds(bitmap.RawData, bitmap.Width, bitmap.Height, threshold);
                        page.Bounds.Left = (int)(page.Bounds.Left / scale.X);
                        page.Bounds.Top = (int)(page.Bounds.Top / scale.X);
                        page.Bounds.Right = (int)(page.Bounds.Right / scale.X);
                        page.Bounds.Bottom = (int)(page.Bounds.Bottom / scale.X);
                    }
                }
                // The renderer is cleared after the loop, including when a cancel breaks out
                // early.
                _pageRenderer.Clear();
            }

            Song addedSong = _importListener.AddSongToDatabase(song, currentTextDocument, audioFields, metadataFields);
            // A null result counts as failure: every remaining file is reported, added to
            // _failedFiles and counted in ErrorCount.
            if (addedSong == null)
            {
                foreach (File file in files)
                {
                    string name = file.Name;
                    StatusBuffer.Append(StringLoader.Get("", name));
                    StatusBuffer.Append("");
                    _failedFiles.Add(name);
                    ErrorCount++;
                }
                return false;
            }

            Songs.Add(addedSong);
            // This loop assumes addedSong.Files keeps the same order as the files list, so index i
            // refers to the same file in both.
            for (int i = 0; i < undestructiveExports.Count; i++)
            {
                if (!undestructiveExports[i])
                {
                    addedSong.Files[i].IsFromTablet = true;
                    addedSong.Files[i].LocalPath = addedSong.Files[i].AndroidPath;
                }
            }
            return true;
        }
    }
}
