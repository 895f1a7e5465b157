/*
 * Reads one file record of a song from an MSF import stream and attaches the resulting SongFile to
 * the song. The header fields are read in a fixed order, and some are present only from a given
 * _msfVersion onward. _identifierPaths maps a file identifier to its output path. The first record
 * with a given identifier processes and writes the file bytes; later records reuse the stored
 * path. For text formats 2 and 3, a display-settings block can follow the record. The nested
 * FileImportListener interface declares progress, cancel, group-list and song-adding callbacks.
 */
using MobileSheetsPro;
using MobileSheetsPro.Text;
using System;
using System.Threading.Tasks;
using File = MobileSheetsPro.File;
using Key = MobileSheetsPro.Text.Key;

namespace MobileSheetsCompanion
{
    public partial class FileImporter : TrackSendListener
    {
        /// <summary>
        /// Callbacks an import host implements to report progress and cropping, add a finished song
        /// with its groups to the database, and signal or query cancellation.
        /// </summary>
        public interface FileImportListener
        {
            void UpdateProgress(string fileName, int totalSum);
            void UpdateMsfProgress(string message);
            void OnCropping(String fileName, int totalSum);
            Song AddSongToDatabase(Song song, TextDocument doc, GroupAddList list, GroupAddList pdfGroups);
            void Cancel();
            bool IsCanceled();
            GroupAddList GetGroupList();
        }

        /* Reads a file entry from the input stream and adds it to the song. */
        private async Task AddFileToSong(FileInputStream stream, Song song)
        {
            // The read order must match the writer exactly, because every later read depends on
            // the stream position.
            int type = stream.ReadInt();
            int format = stream.ReadInt();
            string docIdentifier = stream.ReadUTF();
            string fileName = stream.ReadUTF();
            string pw = stream.ReadUTF();

            int encoding = 0, hash = 0;
            // Fields added in later format versions stay at their defaults here: encoding 0, hash
            // 0, width and height -1.
            if (_msfVersion >= 18) encoding = stream.ReadInt();
            if (_msfVersion >= 23) hash = stream.ReadInt();

            int width = -1, height = -1;
            if (_msfVersion >= 24)
            {
                width = stream.ReadInt();
                height = stream.ReadInt();
            }

            long length = stream.ReadLong();
            string identifier = stream.ReadUTF();

            // A format 5 record has no path of its own and gets the current time and hash 0. It
            // returns before the identifier lookup, so no file bytes are read or written for it.
            if (format == 5)
            {
                var songFile = new SongFile(
                    "", type, format, docIdentifier, length, TimeUtils.CurrentTime, encoding, 0,
                    width, height);
                song.Files.Add(songFile);

                return;
            }

            //Find the correct output path by identifier if we haven't already fetched it
            _identifierPaths.TryGetValue(identifier, out string? outputPath);
            bool isNewFile = outputPath == null;
            if (isNewFile)
            {
                // ProcessMsfFile receives the length and the stream and decides the output path.
                // The import branches below on whether that path is empty.
                outputPath = await ProcessMsfFile(song.Title, fileName, false, length, stream);
            }

            if (outputPath.Length > 0)
            {
                File? file = new File(outputPath);

                string? appDir = StorageConfig.NonLocalAppDir;
                if (!System.IO.Directory.Exists(appDir))
                    System.IO.Directory.CreateDirectory(appDir);
                // The local copy is the application directory joined with only the last component
                // of the stored file name.
                appDir = appDir + "/" + System.IO.Path.GetFileName(fileName);

                if (isNewFile)
                {
                    //Only write the file the first time its identifier is seen
                    StorageUtils.WriteBytesToFile(_algorithm, length, new File(appDir), stream);
                    _identifierPaths[identifier] = outputPath;
                }
                // The header hash wins when it is present. Otherwise, as for versions below 23 or
                // a stored 0, a non-empty file is hashed from the local copy.
                if (length > 0 && hash == 0 && file != null)
                    hash = FileUtils.Hash(appDir);

                var songFile = new SongFile(outputPath, type, format, docIdentifier, length,
                    new File(appDir).LastModified, encoding, hash, width, height);
                // Only the record that actually wrote the file gets the local path and
                // IsFromTablet set to false.
                if (isNewFile)
                {
                    songFile.LocalPath = appDir;
                    songFile.IsFromTablet = false;
                }
                songFile.Password = pw;
                song.Files.Add(songFile);

                if (format == 2 || format == 3)
                {
                    //Append text from our text read-in
                    if (_enablePageText)
                    {
                        // A one-byte flag: 1 means a settings block follows, and any other value
                        // leaves songFile without text settings.
                        int type2 = stream.Read();
                        if (type2 == 1) //null == no text, so nothing to do
                        {
                            // The settings block is bracketed by two marker values; FindIdentifier
                            // is called at the start marker here and at the end marker after the
                            // last field.
                            FindIdentifier(stream, 0xFFFF0502u);
                            TextDisplaySettings settings = new TextDisplaySettings(-1);
                            settings.FontFamily = stream.Read();
                            settings.TitleSize = stream.ReadShort();
                            settings.MetaSize = stream.ReadShort();
                            settings.LyricsSize = stream.ReadShort();
                            settings.ChordsSize = stream.ReadShort();
                            settings.LineSpacing = stream.ReadFloat();
                            settings.ChordHighlight = stream.ReadInt();
                            settings.ChordColor = stream.ReadInt();
                            settings.ChordStyle = stream.ReadInt();
                            // From version 17 the transpose values are ints. Before that they are
                            // single bytes, and below version 3 no key is stored, so it defaults
                            // to 0.
                            if (_msfVersion >= 17)
                            {
                                settings.TransposeSteps = stream.ReadInt();
                                settings.TransposeKey = stream.ReadInt();
                            }
                            else
                            {
                                settings.TransposeSteps = stream.Read();
                                if (_msfVersion >= 3)
                                {
                                    settings.TransposeKey = stream.Read();

                                }
                                else
                                {
                                    settings.TransposeKey = 0;
                                }
                            }
                            // Grid colours and size, and the ShowChords and ShowGrids flags, exist
                            // only from version 25.
                            if (_msfVersion >= 25)
                            {
                                settings.GridLineColor = stream.ReadInt();
                                settings.GridChordColor = stream.ReadInt();
                                settings.GridTextSize = stream.ReadInt();
                            }

                            settings.Capo = stream.Read();
                            settings.NumberOfChords = stream.Read();
                            settings.Structure = stream.ReadUTF();
                            settings.DocKey = new Key((int)stream.Read());
                            settings.ShowTitle = stream.Read() > 0;
                            settings.ShowMeta = stream.Read() > 0;
                            settings.ShowLyrics = stream.Read() > 0;
                            if (_msfVersion >= 25)
                            {
                                settings.ShowChords = stream.Read() > 0;
                                settings.ShowGrids = stream.Read() > 0;
                            }
                            settings.EnableTranspose = stream.Read() > 0;
                            settings.EnableCapo = stream.Read() > 0;
                            settings.ShowTabs = stream.Read() > 0;
                            settings.Encoding = stream.Read();
                            if (_msfVersion >= 14) settings.Rtl = stream.Read() > 0;
                            if (_msfVersion >= 16) settings.UseSharps = stream.Read();
                            if (_msfVersion >= 22)
                            {
                                settings.ChorusSize = stream.ReadInt();
                                settings.TabSize = stream.ReadInt();
                            }
                            FindIdentifier(stream, 0xFFFF0519u);
                            //We want the text settings from the InStream to be the stored, since they were custom song settings
                            songFile.TextDisplaySettings = settings;
                        }
                    }
                    else
                    {
                        // When page text is disabled, the file gets default settings created with
                        // -1, and no settings block is read.
                        songFile.TextDisplaySettings = new TextDisplaySettings(-1);
                    }
                }
                file = null;
                appDir = null;
                songFile = null;
            }
            else
            {
                // An empty output path means the file is not imported. Its bytes are skipped so
                // the next record starts at the right position, except when _importOption is 3,
                // where nothing is skipped.
                if (_importOption != 3)
                {
                    stream.SkipBytes((int)length);
                }
            }
        }
    }
}
