/*
 * Stores bookmark, link and song-note rows through the shared _db handle, keeps each song's
 * LastModified stamp current, and manages database files on disk. Link edits for a song are saved
 * by UpdateLinks, which replaces all of that song's link rows inside one transaction by calling
 * AddLink for each link and then UpdateLastModified on the song. BeginTransaction and
 * EndTransaction let callers group several of these calls, and EndTransaction commits only when
 * told the work succeeded. The static helpers do not use _db: they work through the app's Avalonia
 * storage provider to delete a database with its side files and backups, or to list manual backup
 * archives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Platform.Storage;

namespace MobileSheetsPro
{
    /**
     * Provides facilities for managing the database. Adding/Removing/Updating songs, bookmarks, setlists, linking, etc...
     */
    public abstract partial class DatabaseManager
    {
        /// <summary>
        /// Deletes the bookmark row by id, then clears the Bookmark on the matching page of the
        /// cached song in SongMapping and of the passed song. A null song skips the page cleanup,
        /// but the row is still deleted.
        /// </summary>
        public bool RemoveBookmark(Song song, Bookmark bookmark)
        {
            if (bookmark is null) return false;

            // Any positive count clears the cached page bookmark, but the method reports success
            // only when exactly one row was removed.
            // Here and below the WHERE is the column and "=?", as in DeleteGroupById.
            var removed = _db.Delete(BookmarkTableName, BookmarkIdColumnName + _SINGLE_IS_FILTER, [bookmark.Id]);
            if (removed > 0 && song != null)
            {
                var songFromDb = SongMapping.Get(song.Id);

                if (songFromDb != null)
                {
                    var pageInfoFromDb = songFromDb.GetPageInfo(bookmark.PageNum);

                    if (pageInfoFromDb != null)
                    {
                        pageInfoFromDb.Bookmark = null;
                    }
                }

                // This is a reference comparison: when the caller's Song is a different instance
                // from the cached one, its page is cleared as well, so neither copy still shows
                // the deleted bookmark.
                if (song != songFromDb)
                {
                    var pageInfo = song.GetPageInfo(bookmark.PageNum);

                    if (pageInfo != null)
                    {
                        pageInfo.Bookmark = null;
                    }
                }
            }
            return removed == 1;
        }

        /// <summary>
        /// The new timestamp is written to the Bookmark object before the update, so it changes in
        /// memory even when no row matches. The song id column is rewritten too, so passing a
        /// different song moves the bookmark to it.
        /// </summary>
        public bool UpdateBookmark(Song song, Bookmark bookmark)
        {
            ContentValues values = new ContentValues();
            bookmark.LastModified = TimeUtils.GetCurrentTimeAsMillis();

            values.Put(BookmarkSongIdColumnName, song.Id);
            values.Put(BookmarkNameColumnName, bookmark.Name);
            values.Put(_COLUMN_NAME_PAGE_NUM, bookmark.PageNum);
            values.Put(BookmarkShowInLibraryColumnName, bookmark.ShowInLibrary ? 1 : 0);
            values.Put(DatabaseManager.LastModified, bookmark.LastModified);

            var updated = _db.Update(BookmarkTableName, values, BookmarkIdColumnName + _SINGLE_IS_FILTER, [bookmark.Id]);
            return updated == 1;
        }

        /// <summary>
        /// No id column is written, so the database assigns a fresh row id, which replaces
        /// newLink.Id whether or not the insert succeeded. Owner must be set, because its Id
        /// becomes the link's song id.
        /// </summary>
        public bool AddLink(Link newLink)
        {
            ContentValues values = new ContentValues();

            values.Put(LinkSongIdColumnName, newLink.Owner.Id);
            values.Put(LinkStartPageColumnName, newLink.StartPage);
            values.Put(LinkStartXColumnName, newLink.StartX);
            values.Put(LinkStartYColumnName, newLink.StartY);
            values.Put(LinkEndPageColumnName, newLink.EndPage);
            values.Put(LinkEndXColumnName, newLink.EndX);
            values.Put(LinkEndYColumnName, newLink.EndY);
            values.Put(LinkStartZoomXColumnName, newLink.StartZoomX);
            values.Put(LinkStartZoomYColumnName, newLink.StartZoomY);
            values.Put(LinkEndZoomXColumnName, newLink.EndZoomX);
            values.Put(LinkEndZoomYColumnName, newLink.EndZoomY);
            values.Put(LinkRadiusColumnName, newLink.Radius);
            values.Put(LinkVersionColumnName, newLink.Version);

            // Insert returns a long, and the value is narrowed to int to fit Link.Id.
            int rowId = (int)_db.Insert(LinkTableName, null, values);
            newLink.Id = rowId;
            return rowId >= 0;
        }

        public bool RemoveLink(Link link)
        {
            // A negative Id marks a link with no stored row, which is what AddLink leaves after a
            // failed insert.
            if (link is null || link.Id < 0) return false;
            var removed = _db.Delete(LinkTableName, LinkIdColumnName + _SINGLE_IS_FILTER, [link.Id]);
            return removed == 1;
        }


        /// <summary>
        /// Replaces every link row of the song with the current contents of song.Links. Each link
        /// gets a new Id from AddLink. Any failure aborts the whole replacement.
        /// </summary>
        public bool UpdateLinks(Song song)
        {
            try
            {
                _db.BeginTransaction();
                _db.Delete(LinkTableName, LinkSongIdColumnName + _SINGLE_IS_FILTER, [song.Id]);

                foreach (var link in song.Links)
                {
                    // Throwing here skips SetTransactionSuccessful, so the catch block ends the
                    // transaction without marking it successful, and the earlier delete is not
                    // committed along with the partial inserts.
                    if (!AddLink(link))
                    {
                        throw new InvalidOperationException();
                    }
                }
                
                UpdateLastModified(song);
                _db.SetTransactionSuccessful();
                _db.EndTransaction();

                return true;
            }
            catch (Exception)
            {
                // The check is needed because the exception may come from BeginTransaction itself,
                // before any transaction is open.
                if (_db.InTransaction)
                {
                    _db.EndTransaction();
                }
                return false;
            }
        }

        /// <summary>
        /// Writes only the radius column. Success means at least one row matched. After a
        /// successful write, the owning song's LastModified is refreshed.
        /// </summary>
        public bool UpdateLinkRadius(Link link)
        {
            if (link is null || link.Id < 0) return false;

            ContentValues values = new ContentValues();
            values.Put(LinkRadiusColumnName, link.Radius);

            bool result = _db.Update(LinkTableName, values, LinkIdColumnName + _SINGLE_IS_FILTER, [link.Id]) > 0;

            // Update last modified of the owning song
            if (result && link.Owner is not null)
            {
               UpdateLastModified(link.Owner);
            }
            return result;
        }

        /// <summary>
        /// Runs UpdateLinkRadius for every link of every song in the setlist inside one
        /// transaction. The per-link results are not checked, so any non-null setlist returns true.
        /// Each link also triggers UpdateLastModified on its owner, so a song with three links has
        /// its timestamp written three times.
        /// </summary>
        public bool UpdateSetlistLinkRadius(Setlist setlist)
        {
            if (setlist is null) return false;

            // Start a transaction for better performance
            _db.BeginTransaction();

            foreach (var song in setlist.Songs)
            {
                foreach (var link in song.Links)
                {
                    UpdateLinkRadius(link);
                }
            }

            _db.SetTransactionSuccessful();
            _db.EndTransaction();

            return true;
        }

        /// <summary>
        /// Has three outcomes. With no Notes object, nothing is written and the method returns
        /// false. With empty note text, any stored row is deleted and song.Notes is set to null.
        /// Otherwise the row is updated or inserted.
        /// </summary>
        public bool SetSongNotes(Song song)
        {
            // No notes to save
            if (song.Notes is null)
            {
                return false;
            }
            // Remove the notes field in DB
            else if (song.Notes.Notes.Length == 0)
            {
                if (song.Notes.Id >= 0)
                {
                    _db.Delete(SongNotesTableName, NotesId + _SINGLE_IS_FILTER, [song.Notes.Id]);
                }
                song.Notes = null;
                return true;
            }

            // Add or update the song notes.
            ContentValues values = new ContentValues();

            values.Put(NotesShowOnLoad, song.Notes.ShowOnLoad ? 1 : 0);
            values.Put(NoteDisplayTimeColumnName, song.Notes.DisplayTime);
            values.Put(NoteNoteColumnName, song.Notes.Notes);
            values.Put(NoteTextSizeColumnName, song.Notes.TextSize);
            values.Put(NoteTextAlignmentColumnName, song.Notes.TextAlignment);
            values.Put(NoteSongIdColumnName, song.Id);

            try
            {
                // Update if it exists
                if (song.Notes.Id >= 0 && _db.Update(SongNotesTableName, values, NotesId + _SINGLE_IS_FILTER, [song.Notes.Id]) > 0)
                {
                    return true;
                }

                // or insert new notes
               
                long rowId = _db.Insert(SongNotesTableName, null, values);
                song.Notes.Id = (int)rowId;
                return rowId >= 0;
               
            }
            catch (Exception e)
            {
                // The error text is kept in _lastError so callers can read it after getting false.
                _lastError = e.ToString();
            }

            return false;
        }

        /// <summary>
        /// Deletes the rows in songsTableName whose songsIdColName equals id, then the row in
        /// tableName with that id, using one shared argument array. It returns true even when
        /// neither delete matched anything; it returns false only for a negative id or an
        /// exception.
        /// </summary>
        protected bool DeleteGroupById(int id, string songsTableName, string songsIdColName, string tableName, string idColName)
        {
            if (id < 0) return false;

            try
            {
                object[] args = [id];
                _db.Delete(songsTableName, songsIdColName + _SINGLE_IS_FILTER, args);
                _db.Delete(tableName, idColName + _SINGLE_IS_FILTER, args);
            }
            catch (Exception) { return false; }

            return true;
        }

        public bool InTransaction
        {
            get
            {
                return _db.InTransaction;
            }
            
        }

        /// <summary>
        /// Pair each call with EndTransaction(bool), which decides whether the work is marked
        /// successful.
        /// </summary>
        public void BeginTransaction()
        {
            _db.BeginTransaction();
        }

        /// <summary>
        /// Does nothing when no transaction is open. Passing false ends the transaction without
        /// marking it successful.
        /// </summary>
        public void EndTransaction(bool successful)
        {
            if (_db.InTransaction)
            {
                if(successful)
                {
                    _db.SetTransactionSuccessful();
                }
                _db.EndTransaction();
            }
        }

        /// <summary>
        /// song.LastModified is set before the write, so the in-memory value changes even when the
        /// update matches no row. The method returns true only if at least one songs row was
        /// updated.
        /// </summary>
        public bool UpdateLastModified(Song song)
        {
            try
            {
                var currentTime = TimeUtils.GetCurrentTimeAsMillis();

                ContentValues values = new ContentValues();

                song.LastModified = currentTime;
                values.Put(DatabaseManager.LastModified, song.LastModified);
                return _db.Update(SongsTableName, values, Id + _SINGLE_IS_FILTER, [song.Id]) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Counts the text-stamp rows whose page path equals path by walking the cursor, fetching
        /// only the page-number column. For three rows, MoveToFirst gives 1 and two MoveToNext
        /// calls bring the count to 3. Any error returns 0, the same result as a file with no
        /// stamps.
        /// </summary>
        public int FindNumberOfStampsForFile(string path)
        {
            try
            {
                using var c = _db.Query(TextStampTableName, [PageNumColumnName],
                PagePathColumnName + "=?", new[] { path }, null, null, null);
                int counter = 0;
                if (c.MoveToFirst())
                {
                    counter++;
                    while (c.MoveToNext())
                    {
                        counter++;
                    }
                }
                return counter;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Notifies the optional listener before and after DatabaseCreator.Create builds the schema
        /// on the given db. On failure, it closes any transaction the creator left open on that db
        /// and reports false to the listener.
        /// </summary>
        public async Task OnCreate(SQLiteDatabase db)
        {
            try
            {
                if (_listener is not null)
                {
                    await _listener.CreateStarted();
                }

                DatabaseCreator.Create(db);

                if (_listener is not null)
                {
                    await _listener.CreateFinished(true);
                }
            }
            catch (Exception)
            {
                if (db.IsOpen && db.InTransaction)
                {
                    db.EndTransaction();
                }

                if (_listener is not null)
                {
                    await _listener.CreateFinished(false);
                }
            }
        }



        /// <summary>
        /// On Linux the name embeds Counter as it stood when this initializer ran; later changes to
        /// Counter do not change this value. Other platforms use _DB_NAME.
        /// </summary>
        private static string _dbFileName = OperatingSystem.IsLinux() ? $"{_DB_SINGLE_NAME}{Counter}{_DB_NAME_FILE_EXT}" : _DB_NAME;

        public static int Counter = 1;

        /// <summary>
        /// A null item counts as already deleted. The result reflects only whether the main file is
        /// gone from its local path. Side files and backups are removed on a best-effort basis, and
        /// if there is no parent folder they are skipped.
        /// </summary>
        public static async Task<bool> DeleteDatabaseAsync(IStorageItem db)
        {
            if (db is null) return true;

            await db.SafeDeleteAsync();
            bool deleted = !System.IO.File.Exists(CommonUtils.LocalPath(db));

            var folder = await db.GetParentAsync();
            if (folder is null) return deleted;

            // Extra db files
            var provider = MobileSheetsCommonApp.Instance.StorageProvider;
            // If the folder has no local path, each side-file lookup path begins with the
            // separator alone.
            string folderPath = folder.TryGetLocalPath() ?? "";
            IStorageFile? dbExtraFile = await provider.TryGetFileFromPathAsync(folderPath + Path.DirectorySeparatorChar + db.Name + _KOBO_SHM_EXT);
            if (dbExtraFile is not null)
            {
                await dbExtraFile.SafeDeleteAsync();
            }
            dbExtraFile = await provider.TryGetFileFromPathAsync(folderPath + Path.DirectorySeparatorChar + db.Name + _KOBO_WAL_EXT);
            if (dbExtraFile is not null)
            {
                await dbExtraFile.SafeDeleteAsync();
            }
            dbExtraFile = await provider.TryGetFileFromPathAsync(folderPath + Path.DirectorySeparatorChar + db.Name + _KOBO_WRITE_EXT);
            if (dbExtraFile is not null)
            {
                await dbExtraFile.SafeDeleteAsync();
            }
            
            // Backups
            string nameHead = db.Name + DB_BACKUPS;

            // Get iterator
            var enumerator = folder.GetItemsAsync().GetAsyncEnumerator();
            if (enumerator is not null)
            {
                IStorageItem? backup = enumerator.Current;

                // When no item is held, the loop advances before reading one. It deletes each item
                // whose name matches and stops as soon as MoveNextAsync reports no further item.
                do
                {
                    if (backup is null)
                    {
                        if (!await enumerator.MoveNextAsync()) break;
                        backup = enumerator.Current;
                    }

                    if (backup is not null)
                    {
                        if (backup.Name.StartsWith(nameHead, StringComparison.OrdinalIgnoreCase))
                        {
                            await backup.SafeDeleteAsync();
                        }

                        // Next
                        if (!await enumerator.MoveNextAsync()) break;
                        backup = enumerator.Current;
                    }
                } while (backup is not null);
            }

            return deleted;
        }

        /// <summary>
        /// Searches the local application data folder, falling back to the app folder when that
        /// path is empty; it does not search the folder of dbFilePath. Only the base name of
        /// dbFilePath is used. Errors return whatever was collected so far.
        /// </summary>
        public static async Task<List<IStorageItem>> GetManualBackupsAsync(string dbFilePath)
        {
            List<IStorageItem> backups = [];

            try
            {
                var dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                if(dbPath.Length == 0)
                {
                    dbPath = FileUtils.GetAppFolder(_APP_NAME);
                }

                var provider = MobileSheetsCommonApp.Instance.StorageProvider;  
                var dbFolder = await provider.TryGetFolderFromPathAsync(dbPath);

                var items = dbFolder?.GetItemsAsync();

                if (items is not null)
                {
                    string? dbFilename = CommonUtils.GetFileNameWithoutExtension(dbFilePath);

                    string? name;

                    await foreach (IStorageItem item in items)
                    {
                        name = item.Name;
                        try
                        {

                            // An item is kept when its name ends with _ZIP_EXT and contains both
                            // the database base name and DB_BACKUP. If the base name is null,
                            // Contains throws, and the inner catch skips that item.
                            if (name.EndsWith(_ZIP_EXT) && name.Contains(dbFilename) && name.Contains(DB_BACKUP))
                            {
                                backups.Add(item);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) { }
            
         
            return backups;
        }
    }
}
