using Avalonia.Platform.Storage;

namespace MobileSheetsPro
{
    /// <summary>
    /// The core the other parts share: the open database, the id-to-object maps of what has been
    /// loaded, the listener told about creation, upgrade and loading, the version, the names of
    /// the database file and of the tables these parts write by name, and the writers the parts
    /// call to add a song and its groups, files, pages and buttons.
    /// </summary>
    public abstract partial class DatabaseManager
    {
        /// <summary>The schema version; the upgrader steps up to it.</summary>
        public const int DB_VERSION = 61;

        // Database file names and the side files SQLite keeps next to it.
        protected const string _APP_NAME = "Mobilesheets";
        protected const string _DB_NAME = "MobileSheets.db";
        protected const string _DB_SINGLE_NAME = "MobileSheets";
        protected const string _DB_NAME_FILE_EXT = ".db";
        protected const string _ZIP_EXT = ".zip";
        public const string DB_BACKUP = "-Backup";
        public const string DB_BACKUPS = "-Backup";
        protected const string _KOBO_SHM_EXT = "-shm";
        protected const string _KOBO_WAL_EXT = "-wal";
        protected const string _KOBO_WRITE_EXT = "-journal";

        // Table and column names DatabaseManager.LinksNotesAndBackups writes (the schema is hidden;
        // each is spelled like its name, the id, song id and page columns share the values the code
        // uses literally).
        protected const string _SINGLE_IS_FILTER = "=?";
        protected const string _COLUMN_NAME_PAGE_NUM = "pageNum";
        public const string Id = "_id";
        public const string LastModified = "LastModified";
        protected const string NotesId = "_id";
        protected const string SongsTableName = "SongTable";
        protected const string SongNotesTableName = "SongNotesTable";
        protected const string BookmarkTableName = "BookmarkTable";
        protected const string LinkTableName = "LinkTable";
        protected const string TextStampTableName = "TextStampTable";
        protected const string BookmarkIdColumnName = "_id", BookmarkSongIdColumnName = "song_id", BookmarkNameColumnName = "BookmarkName",
            BookmarkShowInLibraryColumnName = "BookmarkShowInLibrary";
        protected const string LinkIdColumnName = "_id", LinkSongIdColumnName = "song_id", LinkStartPageColumnName = "LinkStartPage",
            LinkStartXColumnName = "LinkStartX", LinkStartYColumnName = "LinkStartY", LinkEndPageColumnName = "LinkEndPage",
            LinkEndXColumnName = "LinkEndX", LinkEndYColumnName = "LinkEndY", LinkStartZoomXColumnName = "LinkStartZoomX",
            LinkStartZoomYColumnName = "LinkStartZoomY", LinkEndZoomXColumnName = "LinkEndZoomX", LinkEndZoomYColumnName = "LinkEndZoomY",
            LinkRadiusColumnName = "LinkRadius", LinkVersionColumnName = "LinkVersion";
        protected const string NoteDisplayTimeColumnName = "NoteDisplayTime", NoteNoteColumnName = "NoteNote",
            NoteTextSizeColumnName = "NoteTextSize", NoteTextAlignmentColumnName = "NoteTextAlignment", NoteSongIdColumnName = "song_id";
        protected const string PageNumColumnName = "pageNum", PagePathColumnName = "PagePath";

        // WHERE fragments and names DatabaseManager.Reads and .LinksNotesAndBackups use.
        protected const string WhereIdEquals = "_id=?", WhereSongIdEquals = "song_id=?", WhereCommandParentIdEquals = "CommandParentId=?",
            WherePenIdEquals = "PenId=?", WhereShapeIdEquals = "ShapeId=?", WhereTextIdEquals = "TextId=?",
            WhereStampIdEquals = "StampId=?", WhereAnnotationIdEquals = "AnnotationId=?";
        protected const string NotesShowOnLoad = "NotesShowOnLoad";
        /// <summary>Marks a stamp image path stored in full rather than relative to the stamps folder.</summary>
        protected const string DATABASE_FILEPATH = "DATABASE_FILEPATH";
        /// <summary>The name of the layer made for a page that has none.</summary>
        protected const string LayerStr = "Layer";

        /// <summary>
        /// Matches a stored path against a pattern argument: LIKE, where a (char)1 in the pattern (the prefix
        /// FindSongsUsingFile gives) stands for any leading text.
        /// </summary>
        protected const string RegexLike = " LIKE replace(?, char(1), '%')";

        protected SQLiteDatabase _db;
        protected ProgressListener _listener;
        protected string _lastError = "";
        /// <summary>The name given to groups and setlists stored without one.</summary>
        protected string _blank = "";
        protected bool _forcePaid;
        protected string _storageDir;
        protected double[] _pointHolder = new double[256];
        protected readonly int _tabletVersion;

        public SparseArray<Song> SongMapping { get; } = new SparseArray<Song>();
        public SparseArray<Setlist> SetlistMapping { get; } = new SparseArray<Setlist>();
        public SparseArray<Collection> CollectionMapping { get; } = new SparseArray<Collection>();
        public SparseArray<Album> AlbumMapping { get; } = new SparseArray<Album>();
        public SparseArray<Artist> ArtistMapping { get; } = new SparseArray<Artist>();
        public SparseArray<Genre> GenreMapping { get; } = new SparseArray<Genre>();
        public SparseArray<Key> KeyMapping { get; } = new SparseArray<Key>();
        public SparseArray<Year> YearMapping { get; } = new SparseArray<Year>();
        public SparseArray<Signature> SignatureMapping { get; } = new SparseArray<Signature>();
        public SparseArray<SourceType> SourceMapping { get; } = new SparseArray<SourceType>();
        public SparseArray<CustomGroup> CustomMapping { get; } = new SparseArray<CustomGroup>();
        public SparseArray<Composer> ComposerMapping { get; } = new SparseArray<Composer>();

        /// <summary>The version the file had when it was opened, before any upgrade.</summary>
        public int OriginalVersion { get; protected set; }

        /// <summary>Whether a file of another version may be opened (and upgraded).</summary>
        public bool AllowUpgradeOrDowngrade { get; set; } = true;

        public bool ForcePaid
        {
            get => _forcePaid;
            set => _forcePaid = value;
        }

        /// <summary>Whether stored file paths are relative to StorageDir.</summary>
        public bool AdjustRelativePaths { get; set; } = true;

        public string StorageDir
        {
            get
            {
                if (_storageDir == null)
                    CalculateStorageDir();
                return _storageDir;
            }
            set => _storageDir = value;
        }

        protected DatabaseManager(int tabletVersion, ProgressListener listener)
        {
            _tabletVersion = tabletVersion;
            _listener = listener;
            _db = new SQLiteDatabase();
        }

        /// <summary>The listener told about creation, upgrade and loading.</summary>
        public ProgressListener DbProgressListener
        {
            get => _listener;
            set => _listener = value;
        }

        public SQLiteDatabase GetDatabase() => _db;

        public bool HasCachedCommands => _db != null && _db.CachedCommands.Count > 0;

        /// <summary>The library database file in the user's local data folder.</summary>
        public static string GetDatabasePath()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (folder.Length == 0)
                folder = FileUtils.GetAppFolder(_APP_NAME);
            return Path.Combine(folder, _dbFileName);
        }

        protected void CalculateStorageDir()
        {
            _storageDir = StorageConfig.StorageDir != null && StorageConfig.StorageDir.Length > 0 ? StorageConfig.StorageDir : StorageConfig.AppDir;
        }

        public virtual void CloseDB()
        {
            _db?.Close();
        }

        /// <summary>The database's backup copies next to it (name + DB_BACKUPS + n).</summary>
        protected static async Task<List<IStorageItem>> GetBackupFiles(string dbName)
        {
            var result = new List<IStorageItem>();
            var folder = Path.GetDirectoryName(GetDatabasePath());
            if (folder == null || !Directory.Exists(folder))
                return result;
            var provider = MobileSheetsCommonApp.Instance.StorageProvider;
            foreach (var path in Directory.GetFiles(folder, Path.GetFileName(dbName) + DB_BACKUPS + "*"))
            {
                var file = await provider.TryGetFileFromPathAsync(path);
                if (file != null)
                    result.Add(file);
            }
            return result;
        }

        private T AddNewGroup<T>(DbColumnList list, string name, Func<int, T> create, SparseArray<T> mapping) where T : SongGroup
        {
            if (name.Length == 0)
                return null;
            long currentTime = TimeUtils.GetCurrentTimeAsMillis();
            int newId = AddNewGroupType(list.GROUP_TABLE, list.GROUP_VALUE, name, currentTime);
            if (newId < 0)
                return null;
            T group = create(newId);
            group.CreationDate = currentTime;
            group.LastModified = currentTime;
            mapping.Put(newId, group);
            return group;
        }

        public virtual SourceType AddNewSourceType(string name) => AddNewGroup(SourceType._dbList, name, id => new SourceType(id, name), SourceMapping);
        public virtual Album AddNewAlbum(string title) => AddNewGroup(Album._dbList, title, id => new Album(id, title), AlbumMapping);
        public virtual Artist AddNewArtist(string name) => AddNewGroup(Artist._dbList, name, id => new Artist(id, name), ArtistMapping);
        public virtual Genre AddNewGenre(string name) => AddNewGroup(Genre._dbList, name, id => new Genre(id, name), GenreMapping);
        public virtual CustomGroup AddNewCustomGroup(string name) => AddNewGroup(CustomGroup._dbList, name, id => new CustomGroup(id, name), CustomMapping);
        public virtual Composer AddNewComposer(string name) => AddNewGroup(Composer._dbList, name, id => new Composer(id, name), ComposerMapping);

        /// <summary>
        /// Stores a new song with its files, audio files and pages and links it to the given
        /// groups (a null list leaves that kind of group out). Returns the song, with its new id,
        /// or null when the song row could not be stored.
        /// </summary>
        public virtual Song AddSong(List<Album> albums, List<Artist> artists, List<Genre> genres,
            List<SourceType> sourceTypes, List<Composer> composers, List<CustomGroup> customGroups,
            List<SongFile> files, List<AudioFile> audioFiles, List<PageInfo> pages,
            List<Key> keys, List<Signature> sigs, List<Year> years, List<Collection> collections, Song song)
        {
            long currentTime = TimeUtils.GetCurrentTimeAsMillis();
            var values = new ContentValues();
            values.Put(SongTable.Title, song.Title);
            values.Put(SongTable.CustomSortTitle, song.CustomSortTitle);
            values.Put(SongTable.Difficulty, song.Difficulty);
            values.Put(SongTable.Keywords, song.Keywords);
            values.Put(SongTable.CustomText1, song.Custom);
            values.Put(SongTable.CustomText2, song.Custom2);
            values.Put(SongTable.Rating, song.Rating);
            values.Put(SongTable.Duration, song.Duration);
            values.Put(SongTable.SongId, song.SongId);
            values.Put(SongTable.DateCreated, currentTime);
            values.Put(SongTable.LastModified, currentTime);
            _db.BeginTransaction();
            try
            {
                int id = (int)_db.Insert(SongTable.Table, null, values);
                if (id < 0)
                    return null;
                song.Id = id;
                song.DateCreated = currentTime;
                song.LastModified = currentTime;
                if (files != null && !ReferenceEquals(files, song.Files))
                    song.Files = files;
                if (audioFiles != null && !ReferenceEquals(audioFiles, song.AudioFiles))
                    song.AudioFiles = audioFiles;
                UpdateSongFiles(song, true, false);
                UpdateSongAudioFiles(song, true, false);
                foreach (var info in pages ?? new List<PageInfo>())
                    AddPage(song, info, true);
                foreach (var group in new IEnumerable<SongGroup>[] { albums, artists, genres, sourceTypes, composers, customGroups, keys, sigs, years, collections }
                             .Where(l => l != null).SelectMany(l => l))
                {
                    AddSongToGroup(group, song);
                }
                song.GenerateSortableValue();
                SongMapping.Put(id, song);
                _db.SetTransactionSuccessful();
                return song;
            }
            finally
            {
                _db.EndTransaction();
            }
        }

        /// <summary>Rewrites the song's file rows from song.Files.</summary>
        public void UpdateSongFiles(Song song, bool inTransaction, bool deleteOld)
        {
            if (deleteOld)
                _db.Delete(SongFileTable.Table, "song_id=?", new object[] { song.Id });
            foreach (var file in song.Files)
            {
                var values = new ContentValues();
                values.Put(SongFileTable.SongId, song.Id);
                values.Put(SongFileTable.FileName, RemoveStorageDirFromPath(file.Path));
                values.Put(SongFileTable.Name, file.Name);
                values.Put(SongFileTable.FileSize, file.FileSize);
                values.Put(SongFileTable.LastModified, file.LastModified);
                values.Put(SongFileTable.Password, file.Password ?? "");
                file.Id = (int)_db.Insert(SongFileTable.Table, null, values);
            }
        }

        /// <summary>Rewrites the song's audio file rows from song.AudioFiles.</summary>
        public void UpdateSongAudioFiles(Song song, bool inTransaction, bool deleteOld)
        {
            if (deleteOld)
                _db.Delete(SongAudioFileTable.Table, "song_id=?", new object[] { song.Id });
            foreach (var file in song.AudioFiles)
            {
                var values = new ContentValues();
                values.Put(SongAudioFileTable.SongId, song.Id);
                values.Put(SongAudioFileTable.FileName, RemoveStorageDirFromPath(file.Path));
                values.Put(SongAudioFileTable.Name, file.Title);
                values.Put(SongAudioFileTable.FileSize, file.FileSize);
                values.Put(SongAudioFileTable.LastModified, file.LastModified);
                _db.Insert(SongAudioFileTable.Table, null, values);
            }
        }

        /// <summary>Stores a page's zoom and pan, and its annotations when addAnnotations is set.</summary>
        protected void AddPage(Song song, PageInfo info, bool addAnnotations)
        {
            var values = new ContentValues();
            values.Put(SongPageTable.SongId, song.Id);
            values.Put(SongPageTable.PageNum, info.RelativePage);
            values.Put(SongPageTable.LandscapeZoom, info.LandscapeZoom);
            values.Put(SongPageTable.LandscapePanX, info.LandscapePanX);
            values.Put(SongPageTable.LandscapePanY, info.LandscapePanY);
            values.Put(SongPageTable.PortraitZoom, info.PortraitZoom);
            values.Put(SongPageTable.PortraitPanX, info.PortraitPanX);
            values.Put(SongPageTable.PortraitPanY, info.PortraitPanY);
            _db.Insert(SongPageTable.Table, null, values);
            if (addAnnotations && info.Annotations != null)
                AddSongAnnotations(song, info.Annotations, info.RelativePage);
        }

        public virtual bool AddSongAnnotations(Song song, AnnotationLayerList agl, int page) => false;

        /// <summary>
        /// Stores a MIDI command of the song under the columns ReadMidiListenCommands reads (its
        /// system-exclusive bytes in their own table, a batch's commands in theirs) and takes the
        /// new row's id.
        /// </summary>
        public virtual bool AddMidiCommand(MidiCommand cmd, Song song)
        {
            var values = new ContentValues();
            values.Put(MidiCommandTable.SongId, song.Id);
            values.Put(MidiCommandTable.CommandType, cmd.Type);
            values.Put(MidiCommandTable.MSB, cmd.Cable);
            values.Put(MidiCommandTable.LSB, cmd.LSB);
            values.Put(MidiCommandTable.ChangeMode, cmd.MSB);
            values.Put(MidiCommandTable.Channel, cmd.Channel);
            values.Put(MidiCommandTable.String, cmd.Value);
            values.Put(MidiCommandTable.Contents, cmd.CustomField);
            values.Put(MidiCommandTable.KorgFilter, cmd.SendMsb ? 1 : 0);
            values.Put(MidiCommandTable.CustomField, cmd.SendLsb ? 1 : 0);
            values.Put(MidiCommandTable.LoadOnRecv, cmd.LoadOnRecv ? 1 : 0);
            values.Put(MidiCommandTable.InputPort, cmd.InputPort);
            values.Put(MidiCommandTable.Label, cmd.Label);
            long id = _db.Insert(MidiCommandTable.Table, null, values);
            if (id < 0)
                return false;
            cmd.Id = (int)id;
            if (cmd.SysBytes != null)
            {
                var sysex = new ContentValues();
                sysex.Put("CommandParentId", cmd.Id);
                sysex.Put("Data", cmd.SysBytes);
                _db.Insert(TableNames.MidiSysex, null, sysex);
            }
            if (cmd.Commands != null)
            {
                foreach (MidiCommand sub in cmd.Commands)
                {
                    var batch = new ContentValues();
                    batch.Put("CommandParentId", cmd.Id);
                    batch.Put("Type", sub.Type);
                    batch.Put("Value1", sub.Cable);
                    batch.Put("Value2", sub.Channel);
                    batch.Put("CC1SelectedOption", sub.MSB);
                    batch.Put("CC2SelectedOption", sub.LSB);
                    batch.Put("CC3SelectedOption", sub.Value);
                    batch.Put("CC4SelectedOption", sub.CustomField);
                    batch.Put("ScrollData", sub.SendMsb ? 1 : 0);
                    batch.Put("UseSmartMidi", sub.SendLsb ? 1 : 0);
                    batch.Put("MidiSongName", sub.SendValue ? 1 : 0);
                    batch.Put("MidiSortType", sub.Label);
                    _db.Insert(TableNames.BatchMidiCommands, null, batch);
                }
            }
            return true;
        }

        /// <summary>Stores a smart button of the song.</summary>
        protected void AddSmartButton(Song song, SmartButton button)
        {
            var values = new ContentValues();
            values.Put(SmartButtonTable.SongId, song.Id);
            values.Put(SmartButtonTable.Label, button.Label);
            values.Put(SmartButtonTable.Page, button.Page);
            values.Put(SmartButtonTable.Action, button.Action);
            values.Put(SmartButtonTable.Value, button.Value);
            values.Put(SmartButtonTable.X, button.X);
            values.Put(SmartButtonTable.Y, button.Y);
            button.Id = (int)_db.Insert(SmartButtonTable.Table, null, values);
        }

        /// <summary>
        /// Stores the song's auto-scroll settings, giving it the default settings when it has none.
        /// </summary>
        public void SetAutoScrollSettings(Song song)
        {
            song.ScrollSettings ??= new AutoScrollSettings();
            var s = song.ScrollSettings;
            var values = new ContentValues();
            values.Put(ScrollSettingsTable.SongId, song.Id);
            values.Put(ScrollSettingsTable.Behavior, s.Behavior);
            values.Put(ScrollSettingsTable.PauseDuration, s.PauseDuration);
            values.Put(ScrollSettingsTable.Speed, s.Speed);
            values.Put(ScrollSettingsTable.FixedDuration, s.FixedDuration);
            values.Put(ScrollSettingsTable.PagePercent, s.PagePercent);
            values.Put(ScrollSettingsTable.ScrollOnLoad, s.ScrollOnLoad ? 1 : 0);
            values.Put(ScrollSettingsTable.TimeBeforeScroll, s.TimeBeforeScroll);
            if (_db.Update(ScrollSettingsTable.Table, values, "song_id=?", new object[] { song.Id }) <= 0)
                _db.Insert(ScrollSettingsTable.Table, null, values);
        }
    }

    /// <summary>Names of a song's group links, as DatabaseManager.Reads names their columns.</summary>
    public class SongInfo
    {
        public int Id { get; set; }
        public int AlbumId { get; set; }
        public int ArtistId { get; set; }
        public int GenreId { get; set; }
        public int CustomGroupId { get; set; }
        public int ComposerId { get; set; }
        public int SourceId { get; set; }
    }
}
