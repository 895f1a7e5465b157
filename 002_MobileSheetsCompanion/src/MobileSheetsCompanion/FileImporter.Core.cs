using Avalonia.Controls;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using File = MobileSheetsPro.File;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// The fields, constructor and public steps of an import that the other pieces share: each
    /// file is sorted by its type (FilePath.DetermineFileType) and handed to ImportPdf, ImportText,
    /// ImportFile (ABC) or gathered with the images before it; ProcessFileImport builds the song.
    /// </summary>
    public partial class FileImporter : TrackSendListener
    {
        /// <summary>
        /// The title type that takes the song title from the file's metadata; the others take it
        /// from the file name (0: name without extension, 1: name with extension).
        /// </summary>
        public const int TITLE_METADATA = 2;

        /// <summary>
        /// What one pass over a folder or a file list carries between files: consecutive images
        /// are gathered and become one song when a non-image file or the end of the folder comes.
        /// </summary>
        public class ImportDataHolder
        {
            public bool LastWasImage;
            public List<File> Images = new List<File>();
        }

        private readonly FileImportListener _importListener;
        private readonly MobileSheetsCommonApp Database = MobileSheetsCommonApp.Instance;
        private readonly ConnectionHandler transferManager;
        private readonly Window BottomView;
        private readonly int _titleType;
        private readonly bool _autoCrop;
        private readonly bool _extractMetadata;
        private readonly SinglePageRenderer _pageRenderer = new SinglePageRenderer();
        private readonly AutoResetEvent Semaphore = new AutoResetEvent(false);
        private readonly Dictionary<string, string> _identifierPaths = new Dictionary<string, string>();
        private readonly List<string> _failedFiles = new List<string>();
        private readonly List<Song> pendingSongs = new List<Song>();
        private byte[] _algorithm = new byte[8192];

        public StringBuilder StatusBuffer { get; } = new StringBuilder();
        public List<Song> Songs { get; } = new List<Song>();
        public List<Song> IgnoredSongs { get; } = new List<Song>();
        public List<Song> CurrentSongs { get; } = new List<Song>();
        public bool AvoidDuplicates { get; set; }
        public bool UpdateOnMatch { get; set; }
        public bool IsBatchImport { get; set; }
        public int FileCount => _filesToImport;
        public int ErrorCount { get; private set; }

        /// <summary>The song an MSF update is for; a file it already uses is no conflict.</summary>
        public Song CurrentSong { get; set; }
        public bool IsNewSong { get; set; } = true;

        // Conflict state of the file being processed: Mode is the chosen action (0 use the
        // existing file, 1 rename, 2 overwrite, 3 update the songs using it, 4 skip; -1 ask).
        private int Mode = -1;
        private int ModeDefault = -1;
        private int ActionMsf = -1;
        private bool ProcessAllUserActions;
        private bool FileConflict;
        private bool FileIdentical;
        private bool FileExistResult;
        private bool UpdatingSongs;
        private string ImportedFile = "";
        private string currentDir = "";
        private int _songAction = -1;
        private bool _applyToAll;
        private int _forceOverwrite;
        private bool _useExistingFiles;
        private bool _continueOnFailure = true;
        private string _customTitle;
        private int _cropWindow;
        private int _filesToImport;
        private int loadedPdfHandle = -1;
        private TextDocument currentTextDocument;

        // MSF archive state.
        private int _msfVersion;
        private bool _enablePageText = true;
        private int _importOption;

        public FileImporter(FileImportListener listener, int titleType, bool autoCrop, bool extractMetadata, ConnectionHandler handler, Window owner)
        {
            _importListener = listener;
            _titleType = titleType;
            _autoCrop = autoCrop;
            _extractMetadata = extractMetadata;
            transferManager = handler;
            BottomView = owner;
        }

        public void OnTrackPaths(List<string> paths)
        {
        }

        public void Initialize()
        {
            StatusBuffer.Clear();
            Songs.Clear();
            IgnoredSongs.Clear();
            _failedFiles.Clear();
            _identifierPaths.Clear();
            ErrorCount = 0;
            _filesToImport = 0;
            ProcessAllUserActions = false;
            Mode = ModeDefault;
            ActionMsf = -1;
        }

        public void StartImport()
        {
            if (StorageConfig.StorageDir.Length > 0)
                FileUtils.CreateDirectory(StorageConfig.StorageDir);
        }

        public Task EndImport()
        {
            _pageRenderer.Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs an import of the given paths: each file in turn, then the images left over; the
        /// groups given are added to every song through the listener's GetGroupList.
        /// </summary>
        public async Task<bool> GenerateTask(List<string> paths, GroupAddList groups)
        {
            Initialize();
            StartImport();
            ImportDataHolder holder = new ImportDataHolder();
            foreach (string path in paths)
            {
                if (_importListener.IsCanceled())
                    break;
                await ImportFile(new File(path), holder, groups);
            }
            await EndOfDirectory(holder);
            await EndImport();
            return Songs.Count > 0;
        }

        /// <summary>Imports every file of a folder and its subfolders as songs.</summary>
        public static Task<bool> BatchImportDirectory(string path, ConnectionHandler handler, FileImportListener listener)
        {
            var importer = new FileImporter(listener, 0, false, LibraryConfig.ExtractPdfMetadata, handler, TopLevel.GetTopLevel(listener as Control) as Window);
            var paths = new List<string>(System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories));
            paths.Sort(StringComparer.OrdinalIgnoreCase);
            return importer.GenerateTask(paths, new GroupAddList());
        }

        /// <summary>
        /// Sorts one file by its type and imports it. Consecutive images are held back and become
        /// one song when another type or the end of the folder follows. False when the file could
        /// not be imported.
        /// </summary>
        public async Task<bool> ImportFile(File file, ImportDataHolder holder, GroupAddList groups)
        {
            _filesToImport++;
            _importListener.UpdateProgress(file.Name, _filesToImport);
            int errors = ErrorCount;
            if (!System.IO.File.Exists(file.Path))
            {
                StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", file.Name));
                StatusBuffer.Append("\n");
                _failedFiles.Add(file.Name);
                ErrorCount++;
                return false;
            }
            int type = FilePath.DetermineFileType(file.Path);
            if (type == FilePath.FILE_TYPE_IMAGE)
            {
                holder.LastWasImage = true;
                holder.Images.Add(file);
                return true;
            }
            await FinishPendingImages(holder);
            switch (type)
            {
                case FilePath.FILE_TYPE_PDF:
                    await ImportPdf(file);
                    break;
                case FilePath.FILE_TYPE_TEXT:
                case FilePath.FILE_TYPE_CHORD_PRO:
                    await ImportText(file, type);
                    break;
                case FilePath.FILE_TYPE_ABC:
                    await ImportFile(file);
                    break;
                case FilePath.FILE_TYPE_TIFF:
                    string converted = FileUtils.ConvertToTiff(file.Path);
                    if (converted != null)
                        await ProcessFileImport(new List<File> { new File(converted) }, 1, FilePath.FILE_TYPE_TIFF, null);
                    break;
                default:
                    // No type for this extension: the file is reported, not imported.
                    StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", file.Name));
                    StatusBuffer.Append("\n");
                    _failedFiles.Add(file.Name);
                    ErrorCount++;
                    break;
            }
            return ErrorCount == errors;
        }

        public Task EndOfDirectory(ImportDataHolder holder) => FinishPendingImages(holder);

        /// <summary>
        /// Gathered images become one song of one page each, titled after the first.
        /// </summary>
        private async Task HandleImages(List<File> images, bool continueOnFailure)
        {
            if (images.Count == 0)
                return;
            _continueOnFailure = continueOnFailure;
            await ProcessFileImport(new List<File>(images), 1, FilePath.FILE_TYPE_IMAGE, null);
            images.Clear();
            _continueOnFailure = true;
        }

        /// <summary>Set-list files are the .csv lists a set list is imported from.</summary>
        public static bool IsSetlistFile(string path)
        {
            return CommonUtils.GetExtension(path).Equals("csv", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An MSF archive from the tablet. Its song records are read by AddFileToSong; the song
        /// header layout is not in this program, so the archive is reported as not imported.
        /// </summary>
        public Task ImportMobileSheetsFile(string path, int importOption)
        {
            _importOption = importOption;
            StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", CommonUtils.GetFileName(path)));
            StatusBuffer.Append("\n");
            _failedFiles.Add(CommonUtils.GetFileName(path));
            ErrorCount++;
            return Task.CompletedTask;
        }

        public Task ImportMssFile(string path) => ImportMobileSheetsFile(path, _importOption);

        /// <summary>The title a file's song gets from its name, by the title type chosen.</summary>
        private string GetTitleForFile(string fileName)
        {
            if (_customTitle != null && _customTitle.Length > 0)
                return _customTitle;
            if (_titleType == 1)
                return fileName;
            return CommonUtils.ExtractSongName(fileName, true);
        }

        /// <summary>
        /// With audio association on, audio files named like the song's files (same folder, same
        /// name) are added to the song; fields is left as it is (no tag is read).
        /// </summary>
        private Task<bool> AddSongFilesToSong(List<File> files, string title, Song song, GroupAddList fields, bool audioOnly)
        {
            foreach (File file in files)
            {
                string dir = System.IO.Path.GetDirectoryName(file.Path);
                if (dir == null || !System.IO.Directory.Exists(dir))
                    continue;
                string baseName = System.IO.Path.GetFileNameWithoutExtension(file.Path);
                foreach (string candidate in System.IO.Directory.GetFiles(dir, baseName + ".*"))
                {
                    if (FilePath.DetermineFileType(candidate) != FilePath.FILE_TYPE_AUDIO)
                        continue;
                    if (song.AudioFiles.Exists(a => a.Path == candidate))
                        continue;
                    var info = new System.IO.FileInfo(candidate);
                    song.AudioFiles.Add(new AudioFile(-1, CommonUtils.GetFileName(candidate), candidate, 1, info.Length, new File(candidate).LastModified, 0, 0, 0, 0.75, "", 0, 1.0, FileUtils.Hash(candidate)));
                }
            }
            return Task.FromResult(true);
        }

        private Task PromptUserForAction(string tabletPath, string androidPath, List<Song> songs)
        {
            return InvokeTask(async () =>
            {
                FileConflictDialog dialog = new FileConflictDialog(StringLoader.Get("S2144", CommonUtils.GetFileName(androidPath)), songs.Count > 0);
                bool result = await dialog.ShowDialog<bool>(BottomView);
                if (result)
                {
                    ProcessAllUserActions = dialog.ApplyToAll;
                    await HandleUpdateSelection(dialog.SelectedAction, tabletPath, androidPath, songs);
                }
                else
                {
                    _importListener.Cancel();
                }
            });
        }

        private static Task InvokeTask(Func<Task> action)
        {
            if (Dispatcher.UIThread.CheckAccess())
                return action();
            return Dispatcher.UIThread.InvokeAsync(action);
        }

        /// <summary>True when both files hold the same bytes.</summary>
        private static bool AreFilesIdentical(string first, string second)
        {
            var a = new System.IO.FileInfo(first);
            var b = new System.IO.FileInfo(second);
            if (!a.Exists || !b.Exists || a.Length != b.Length)
                return false;
            return System.IO.File.ReadAllBytes(first).AsSpan().SequenceEqual(System.IO.File.ReadAllBytes(second));
        }

        private static byte[] trimBytes(byte[] bytes, byte[] preamble)
        {
            if (preamble.Length == 0 || bytes.Length < preamble.Length)
                return bytes;
            for (int i = 0; i < preamble.Length; i++)
            {
                if (bytes[i] != preamble[i])
                    return bytes;
            }
            return bytes[preamble.Length..];
        }

        private static void AddNonDuplicates<T>(List<T> source, List<T> target) => CommonUtils.AddNonDuplicates(source, target);

        /// <summary>Reads on until the 4-byte marker has been passed.</summary>
        private static void FindIdentifier(FileInputStream stream, uint identifier)
        {
            uint window = 0;
            while (stream.Position < stream.Length)
            {
                window = (window << 8) | stream.Read();
                if (window == identifier)
                    return;
            }
        }
    }
}
