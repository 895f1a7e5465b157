/*
 * Holds app-wide state in one shared object: the library data manager, filter manager, title and
 * caption formatters, bitmap memory manager, crop targets and start-up selections. LoadDatabase
 * cleans up any previous manager, may first restore the database file from its "-Backup0" copy,
 * then creates a new LibraryDataManager. It opens the database, starts the bitmap and music font
 * singletons, populates library objects, builds the FilterManager, and finally notifies the
 * progress listener. Reset frees those resources and returns the fields to their defaults, so a
 * later LoadDatabase starts afresh. Most properties are plain get/set with no locking, even though
 * loading can run on a thread-pool task.
 */
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using MobileSheetsCompanion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    public class MobileSheetsCommonApp
    {
        private LibraryDataManager _Ldm;
        private FilterManager _FilterManager = null;
        private SongFormatter _TitleFormatter = new SongFormatter();
        private SongFormatter _CaptionFormatter = new SongFormatter();
        private BitmapMemoryManager _MemoryManager = new BitmapMemoryManager();
        private Setlist _SetlistToCrop = null;
        private Song _SongToCrop = null;
        private DocumentDeltaSettings _MetadataDelta = null;
        /// <summary>
        /// The constructor and Reset both set this and the two start-up ids below to -1.
        /// </summary>
        private int _LastSongEditIndex;
        private int _SongIdToLoadAtStart;
        private int _SetlistIdToLoadAtStart;
        private bool _IsSongVisibleAtStart;
        private bool _WaitingForGenos; // waiting for genos in default nav mode
        private bool _RestoreDatabase;
        private PrimaryWindow _PrimaryWindow;
        private int _CurrentViewId = -1;

        /// <summary>
        /// Created when the type is first used; the constructor is public, so other instances can
        /// exist but would not share this state.
        /// </summary>
        public static MobileSheetsCommonApp Instance { get; } = new MobileSheetsCommonApp();


        public MobileSheetsCommonApp()
        {
            _SongIdToLoadAtStart = -1;
            _SetlistIdToLoadAtStart = -1;
            _LastSongEditIndex = -1;
        }

        /// <summary>
        /// The page adapter type songs open in (DisplayEngine.ADAPTER_TYPE_*).
        /// </summary>
        public int SongDisplayMode { get; set; } = DisplayEngine.ADAPTER_TYPE_SINGLE_PAGE;

        /// <summary>
        /// Returns as soon as the work is posted, so the caller can't await the action. The posted
        /// lambda is async void, so an exception from action is raised on the UI thread rather than
        /// returned.
        /// </summary>
        public void RunOnUIThread(Func<Task> action)
        {
            Avalonia.Threading.Dispatcher.UIThread.Post(async () => await action());
        }

        public LibraryDataManager Ldm
        {
            get { return _Ldm; }
            set { _Ldm = value; }
        }

        public FilterManager FilterManager
        {
            get { return _FilterManager; }
            set { _FilterManager = value; }
        }

        public SongFormatter TitleFormatter
        {
            get { return _TitleFormatter; }
            set { _TitleFormatter = value; }
        }

        public SongFormatter CaptionFormatter
        {
            get { return _CaptionFormatter; }
            set { _CaptionFormatter = value; }
        }



        public BitmapMemoryManager MemoryManager
        {
            get { return _MemoryManager; }
            set { _MemoryManager = value; }
        }

        public Setlist SetlistToCrop
        {
            get { return _SetlistToCrop; }
            set { _SetlistToCrop = value; }
        }

        public Song SongToCrop
        {
            get { return _SongToCrop; }
            set { _SongToCrop = value; }
        }

        public DocumentDeltaSettings MetadataDelta
        {
            get { return _MetadataDelta; }
            set { _MetadataDelta = value; }
        }

        public int LastSongEditIndex
        {
            get { return _LastSongEditIndex; }
            set { _LastSongEditIndex = value; }
        }

        public int SongIdToLoadAtStart
        {
            get { return _SongIdToLoadAtStart; }
            set { _SongIdToLoadAtStart = value; }
        }

        public int SetlistIdToLoadAtStart
        {
            get { return _SetlistIdToLoadAtStart; }
            set { _SetlistIdToLoadAtStart = value; }
        }

        public bool IsSongVisibleAtStart
        {
            get { return _IsSongVisibleAtStart; }
            set { _IsSongVisibleAtStart = value; }
        }

        public bool WaitingForGenos
        {
            get { return _WaitingForGenos; }
            set { _WaitingForGenos = value; }
        }

        public bool RestoreDatabase
        {
            get { return _RestoreDatabase; }
            set { _RestoreDatabase = value; }
        }

        /// <summary>
        /// Finds the library database files beside the library database and reports the one the library opens
        /// (null when it doesn't exist yet).
        /// </summary>
        public void GetAllAvailableLibraryDBPaths(Action<string?> onFinished)
        {
            string path = DatabaseManager.GetDatabasePath();
            // Only the single path from DatabaseManager is checked, and the callback runs
            // synchronously before this method returns.
            onFinished(System.IO.File.Exists(path) ? path : null);
        }

        public PrimaryWindow MainWindow
        {
            get { return _PrimaryWindow; }
            set { _PrimaryWindow = value; }
        }

        public int CurrentViewId
        {
            get { return _CurrentViewId; }
            set { _CurrentViewId = value; }
        }

        public IStorageProvider StorageProvider
        {
            // Reads through MainWindow, so MainWindow must be assigned first; while it is null
            // this getter throws NullReferenceException.
            get { return MainWindow.StorageProvider; }
        }

        /// <summary>
        /// The finally block resets the fields even when a cleanup call throws, and that exception
        /// still reaches the caller. MainWindow, CurrentViewId, WaitingForGenos, RestoreDatabase,
        /// MetadataDelta and SongDisplayMode are left unchanged.
        /// </summary>
        public void Reset()
        {
            try
            {
                Ldm?.Cleanup();
                FilterManager?.Cleanup();
                BitmapManager.FreeSingleton();
                MusicFontManager.FreeSingleton();
                TypefaceUtils.FreeResources();
            }
            finally
            {
                Ldm = null;
                FilterManager = null;
                TitleFormatter = new SongFormatter();
                CaptionFormatter = new SongFormatter();
                SetlistToCrop = null;
                SongToCrop = null;
                LastSongEditIndex = -1;
                SongIdToLoadAtStart = -1;
                SetlistIdToLoadAtStart = -1;
                IsSongVisibleAtStart = false;
                MemoryManager?.Clear();
            }
        }

        public async Task LoadDatabase(DatabaseManager.ProgressListener listener)
        {
            // Passing a null backup list means that, with a non-null listener, loading runs in the
            // background and the returned task finishes before the database is loaded.
            await LoadDatabase(listener, null, 0);
        }

        public async Task LoadDatabase(DatabaseManager.ProgressListener listener, List<string> dbBackupFiles, int currentIndex)
        {
            // Cleans up the old manager before it is replaced, so its resources are released
            // before the database file may be overwritten below.
            if(Ldm != null)
            {
                Ldm.Cleanup();
            }

            if (RestoreDatabase)
            {
                try
                {
                    string path = DatabaseManager.GetDatabasePath();
                    // Overwrites the live database with its "-Backup0" copy. RestoreDatabase is
                    // not cleared here, so each load made while it is set copies again.
                    System.IO.File.Copy(path + "-Backup0", path, true);
                }
                catch(Exception e)
                {
                    // After a failed copy the user is told, and loading continues with whatever
                    // file is already at the path.
                    await CommonUtils.PostMessageBox(Dispatcher.UIThread, "Restoring database failed...");
                }
            }
            Ldm = new LibraryDataManager(TabletConfig.TabletVersion, listener);
            // Only whether dbBackupFiles is null is checked; its contents aren't read. On the
            // background path, exceptions go to ExceptionHandler instead of the caller. In the
            // awaited path, they propagate to the caller.
            if(dbBackupFiles == null && listener != null)
            {
                Task task = Task.Run(async () =>
                {
                    try
                    {
                        await LoadDatabase(listener, currentIndex, true).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.HandleException(ex);
                    }
                });
            }
            else
            {
                await LoadDatabase(listener, currentIndex, true).ConfigureAwait(false);
            }            
        }

        // Load Database
        private async Task LoadDatabase(DatabaseManager.ProgressListener listener, int currentVersion, bool reload)
        {
            Ldm.DbProgressListener = listener;
            // Uses the same path as the restore step and GetAllAvailableLibraryDBPaths. The
            // database is opened before the bitmap and font singletons start and before library
            // objects are populated.
            await Ldm.OpenOrCreateDatabase(DatabaseManager.GetDatabasePath()).ConfigureAwait(false);
            BitmapManager.InitializeSingleton();
            await MusicFontManager.InitializeSingleton();

            // Populate
            if (Ldm.PopulateLibraryObjects(false) == false)
            {
                // A failed populate only shows a message. Loading goes on, so the filter manager
                // is still built and the listener is still told loading finished.
                await CommonUtils.PostMessageBox(Dispatcher.UIThread, StringLoader.Get("library_load_failed")).ConfigureAwait(false);
            }

            // show songs
            if (_FilterManager == null)
            {
                // The formats are applied before the formatters are handed to the FilterManager
                // constructor.
                TitleFormatter.SetFormat(LibraryConfig.SongTitleFormat);
                CaptionFormatter.SetFormat(LibraryConfig.SongCaptionFormat);
                _FilterManager = new FilterManager(TitleFormatter, CaptionFormatter);
            }

            if (listener != null)
            {
                // This runs last on both the awaited and background paths. With a null listener,
                // no completion signal is sent.
                await listener.LoadingFinished();
            }
        }

    }
}
