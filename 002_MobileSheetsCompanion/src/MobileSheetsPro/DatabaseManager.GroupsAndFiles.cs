/*
 * Moves song groupings, setlist notes, annotations, file paths and bookmarks between the database
 * held in _db and the in-memory objects and id maps such as SongMapping, KeyMapping and
 * CollectionMapping. The Read methods scan a group table, put each valid row into the caller's
 * list and its id map, and gather blank-named rows into a list that is deleted in one batch after
 * the scan. GetSongsFor* and Get*ForSong both go through link tables, in opposite directions; the
 * second resolves ids through the id maps, so those maps must be filled before it returns
 * anything. RemoveSong removes a song's rows from every related table and from the in-memory
 * groups, and rebuilds the group membership if a step throws. Paths are stored relative to
 * StorageDir and made absolute again on read, and most failures are swallowed, returning false,
 * null or an empty list, sometimes after recording the text in _lastError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using MobileSheetsPro.Annotations;

namespace MobileSheetsPro;

public abstract partial class DatabaseManager
{
    /// <summary>
    /// Loads the per-song notes of one setlist into setlist.SongNotesMap, keyed by song id, and
    /// returns true only when this call performed the load.
    /// </summary>
    public bool ReadSetlistNotes(Setlist setlist)
    {
        // The notes load at most once per setlist: a setlist not yet saved (negative Id) or one
        // whose map already exists returns false at once, so repeated calls cost nothing.
        if (setlist.Id < 0 || setlist.SongNotesMap != null) return false; // Already done
        try
        {
            // The map is assigned before the query runs, so even a failed query leaves an empty,
            // non-null map, and later calls take the early return instead of trying again.
            setlist.SongNotesMap = new SparseArray<SetlistSongNotes>();
            // Only rows whose SONG_IN_SETLIST_ID equals this setlist's id are read, and the column
            // positions noted below are the indexes the GetInt and GetString calls use.
            using var cursor = _db.Query(DbColumnNames.SETLIST_SONG_TABLE, 
                new []
                {
                    DbColumnNames.SONG_ID, // 0
                    DbColumnNames.SONG_IN_SETLIST_ORDER_NUM, // 1
                    DbColumnNames.SETLIST_SONG_HIGHLIGHTED, // 2
                    DbColumnNames.SETLIST_SONG_KEY_ALTERED, // 3
                    DbColumnNames.SETLIST_SONG_NOTES, // 4
                    DbColumnNames.SETLIST_SONG_TXPOSE, // 5
                    DbColumnNames.SETLIST_SONG_HUMAN_ORDER, // 6
                }, DbColumnNames.SONG_IN_SETLIST_ID + "=?", new object[]{setlist.Id}, null, null, null);
            if (cursor.MoveToFirst())
            {
                do
                {
                    try
                    {
                        // The constructor takes columns 0 and 1, then the setlist id, then the
                        // text in column 4, then column 2 turned into a bool (any value above 0 is
                        // true), then columns 3, 5 and 6.
                        var note = new SetlistSongNotes(cursor.GetInt(0), cursor.GetInt(1), setlist.Id, cursor.GetString(4),
                            cursor.GetInt(2) > 0, cursor.GetInt(3), cursor.GetInt(5), cursor.GetInt(6));
                        // A song id that appears in several rows keeps only the note from the last
                        // of them, since each row overwrites the map slot.
                        setlist.SongNotesMap[note.SongId] = note;
                    }
                    catch (Exception e)
                    {
                        // Errors in one row are recorded and that row is skipped, and the loop
                        // goes on, so one bad row does not stop the rest of the setlist from
                        // loading.
                        _lastError = e.ToString();
                    }
                } while (cursor.MoveToNext());
            }
            // True means the load ran, even if some rows were skipped by the inner catch.
            return true;
        }
        catch (Exception e)
        {
            // Query failures land here; the map stays empty, and because it is non-null the load
            // is not retried.
            _lastError = e.ToString();
            return false;
        }
    }
    
    /// <summary>
    /// Builds every Collection from COLLECTION_TABLE, sorted by name, adds each to the list and to
    /// CollectionMapping, and deletes rows whose name is empty.
    /// </summary>
    protected bool ReadCollections(List<Collection> collections)
    {
        List<int> deleteList = null;
        // A null column list selects every column, so the reads below depend on the table's
        // physical column order: id, name, sort-by, ascending flag, creation date, last modified.
        using var cursor = _db.Query(DbColumnNames.COLLECTION_TABLE, null, null, null, null, null,
            DbColumnNames.COLLECTION_FIELD_NAME);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    int id = cursor.GetInt(0);
                    var name = cursor.GetString(1);
                    // Null, empty and _blank names all count as empty records here, while the Key,
                    // Year and Signature readers skip a null value without deleting it.
                    if (string.IsNullOrEmpty(name) || name.Equals(_blank))
                    {
                        // For some reason, there are sometimes records with no name and no content,
                        // so delete them
                        deleteList ??= new List<int>();

                        deleteList.Add(id);
                        // Inside a do-while, continue jumps to the while condition, so MoveToNext
                        // still runs and the scan goes on to the next row.
                        continue;
                    }
                    // Each collection runs one more query for its song ids, so loading N
                    // collections costs N+1 queries.
                    var songs = GetSongsForCollection(id);
                    var collection = new Collection(id, name, songs,
                        SongMapping);
                    collection.SortBy = cursor.GetInt(2);
                    collection.Ascending = cursor.GetInt(3) > 0;
                    collection.CreationDate = cursor.GetLong(4);
                    collection.LastModified = cursor.GetLong(5);
                    collections.Add(collection);
                    // CollectionMapping is filled only for rows that loaded without an exception;
                    // GetCollectionsForSong resolves ids through it.
                    CollectionMapping.Put(id, collection);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        
        // Clean up any empty collections
        if (deleteList != null && deleteList.Count > 0)
        {
            // The deletions are held until the scan has finished and then run together between one
            // BeginTransaction and EndTransaction(true) pair, with both the link table and the
            // group table passed to DeleteGroupById.
            BeginTransaction();
            foreach (int id in deleteList)
            {
                DeleteGroupById(id,
                    DbColumnNames.COLLECTION_SONG_TABLE, 
                    DbColumnNames.COLLECTION_SONG_ID, 
                    DbColumnNames.COLLECTION_TABLE,
                    DbColumnNames.COLLECTION_ID);
            }
            EndTransaction(true);
        }

        // Returns true whenever it gets this far; a row that throws is skipped silently and does
        // not change the result.
        return true;
    }

    /// <summary>
    /// Loads Key rows sorted by value, then links keys and songs in both directions from
    /// KEY_SONG_TABLE. SongMapping must already be filled, or no song links will form.
    /// </summary>
    protected void ReadKeys(List<Key> keys)
    {
        List<int> deleteList = null;
        var cursor = _db.Query(DbColumnNames.KEY_TABLE, 
                new []
                {
                    DbColumnNames.KEY_ID,
                    DbColumnNames.KEY_VALUE,
                    DbColumnNames.KEY_FIELD_SORT_BY,
                    DbColumnNames.KEY_FIELD_IN_ASCENDING_ORDER,
                    DbColumnNames.KEY_CREATION_DATE,
                    DbColumnNames.KEY_LAST_MODIFIED
                }, null, null, null, null, DbColumnNames.KEY_VALUE);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    int id = cursor.GetInt(0);
                    var value = cursor.GetString(1);
                    // A null value is skipped and kept in the table; only an empty or _blank value
                    // is queued for deletion.
                    if (value == null) continue;
                    
                    if (value.Length == 0 || value.Equals(_blank))
                    {
                        // For some reason, there are some records with no name and no content,
                        // so delete them
                        deleteList ??= new List<int>();

                        deleteList.Add(id);
                        continue;
                    }

                    // Unlike collections, years and signatures, a Key starts with no songs; its
                    // songs are attached in the second pass below.
                    var key = new Key(id, value)
                    {
                        SortBy = cursor.GetInt(2),
                        Ascending = cursor.GetInt(3) > 0,
                        CreationDate = cursor.GetLong(4),
                        LastModified = cursor.GetLong(5)
                    };

                    keys.Add(key);
                    KeyMapping.Put(id, key);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        // The cursor is closed by hand here because the variable is reused for the second query.
        cursor.Close();
        
        // Clean up any empty records
        if (deleteList != null && deleteList.Count > 0)
        {
            BeginTransaction();
            foreach (int id in deleteList)
            {
                DeleteGroupById(id,
                    DbColumnNames.KEY_SONG_TABLE, 
                    DbColumnNames.KEY_SONG_KEY_ID, 
                    DbColumnNames.KEY_TABLE,
                    DbColumnNames.KEY_ID);
            }
            EndTransaction(true);
        }
        
        // Maps each key id to the set of song ids already linked to it, so a duplicate row in the
        // link table does not add the same song to a key twice.
        SparseArray<SparseBooleanArray> dupeTracker = new();
        
        // Reads every key-to-song link row, sorted by key id.
        cursor = _db.Query(DbColumnNames.KEY_SONG_TABLE, 
            new []
            {
                DbColumnNames.KEY_SONG_KEY_ID,
                DbColumnNames.KEY_SONG_SONG_ID
            }, null, null, null, null, DbColumnNames.KEY_ID);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    int keyId = cursor.GetInt(0);
                    int songId = cursor.GetInt(1);

                    var key = KeyMapping.Get(keyId);
                    // Get returns null for ids missing from the maps, for example a song that was
                    // never loaded or a key that was skipped or deleted above, and the row is then
                    // ignored.
                    var song = SongMapping.Get(songId);
                    var dupe = dupeTracker.Get(keyId);
                    if (dupe == null)
                    {
                        dupe = new SparseBooleanArray();
                        dupeTracker.Put(keyId, dupe);
                    }
                    
                    // Example: link rows (5,10), (5,10), (5,11) give key 5 songs 10 and 11 once
                    // each, and songs 10 and 11 each get key 5 once, because the second (5,10)
                    // finds 10 already in key 5's tracker.
                    if (key != null && song != null && !dupe.ContainsKey(songId))
                    {
                        key.AddSong(song);
                        song.AddKey(key);
                        dupe[songId] = true;
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        cursor.Close();
    }
    
    /// <summary>
    /// Same pattern as ReadCollections over YEAR_TABLE, sorted by value and filling YearMapping,
    /// except that a null value is skipped rather than deleted.
    /// </summary>
    protected void ReadYears(List<Year> years)
    {
        List<int> deleteList = null;
        
        var cursor = _db.Query(DbColumnNames.YEAR_TABLE, 
            new []
            {
                DbColumnNames.YEAR_ID,
                DbColumnNames.YEAR_VALUE,
                DbColumnNames.YEAR_FIELD_SORT_BY,
                DbColumnNames.YEAR_FIELD_IN_ASCENDING_ORDER,
                DbColumnNames.YEAR_CREATION_DATE,
                DbColumnNames.YEAR_LAST_MODIFIED
            }, null, null, null, null, DbColumnNames.YEAR_VALUE);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    int id = cursor.GetInt(0);
                    var value = cursor.GetString(1);
                    // A null value is skipped and left in the table; only an empty or _blank value
                    // is queued for deletion below.
                    if (value == null) continue;
                    
                    if (value.Length == 0 || value.Equals(_blank))
                    {
                        // For some reason, there are some records with no name and no content,
                        // so delete them
                        deleteList ??= new List<int>();

                        deleteList.Add(id);
                        continue;
                    }

                    // Runs one link-table query per year; the ids are passed to the Year
                    // constructor together with SongMapping.
                    var songs = GetSongsForYear(id);
                    var year = new Year(id, value, songs, SongMapping)
                    {
                        SortBy = cursor.GetInt(2),
                        Ascending = cursor.GetInt(3) > 0,
                        CreationDate = cursor.GetLong(4),
                        LastModified = cursor.GetLong(5)
                    };
                    years.Add(year);
                    YearMapping.Put(id, year);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        cursor.Close();
        
        // Clean up any empty records
        if (deleteList != null && deleteList.Count > 0)
        {
            BeginTransaction();
            foreach (int id in deleteList)
            {
                DeleteGroupById(id,
                    DbColumnNames.YEAR_SONG_TABLE, 
                    DbColumnNames.YEAR_SONG_ID, 
                    DbColumnNames.YEAR_TABLE,
                    DbColumnNames.YEAR_ID);
            }
            EndTransaction(true);
        }
    }
    
    /// <summary>
    /// Same pattern over SIGNATURE_TABLE, sorted by value, filling SignatureMapping and deleting
    /// rows that are empty or _blank after the scan.
    /// </summary>
    protected void ReadSignatures(List<Signature> sigs)
    {
        List<int> deleteList = null;
        
        var cursor = _db.Query(DbColumnNames.SIGNATURE_TABLE, 
            new []
            {
                DbColumnNames.SIGNATURE_ID,
                DbColumnNames.SIGNATURE_VALUE,
                DbColumnNames.SIGNATURE_FIELD_SORT_BY,
                DbColumnNames.SIGNATURE_FIELD_IN_ASCENDING_ORDER,
                DbColumnNames.SIGNATURE_CREATION_DATE,
                DbColumnNames.SIGNATURE_LAST_MODIFIED
            }, null, null, null, null, DbColumnNames.SIGNATURE_VALUE);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    int id = cursor.GetInt(0);
                    var value = cursor.GetString(1);
                    if (value == null) continue;
                    
                    if (value.Length == 0 || value.Equals(_blank))
                    {
                        // For some reason, there are some records with no name and no content,
                        // so delete them
                        deleteList ??= new List<int>();

                        deleteList.Add(id);
                        continue;
                    }

                    var songs = GetSongsForSignature(id);
                    var sig = new Signature(id, value, songs, SongMapping)
                    {
                        SortBy = cursor.GetInt(2),
                        Ascending = cursor.GetInt(3) > 0,
                        CreationDate = cursor.GetLong(4),
                        LastModified = cursor.GetLong(5)
                    };
                    sigs.Add(sig);
                    SignatureMapping.Put(id, sig);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        cursor.Close();
        
        // Clean up any empty records
        if (deleteList != null && deleteList.Count > 0)
        {
            BeginTransaction();
            foreach (int id in deleteList)
            {
                DeleteGroupById(id,
                    DbColumnNames.SIGNATURE_SONG_TABLE, 
                    DbColumnNames.SIGNATURE_SONG_ID, 
                    DbColumnNames.SIGNATURE_TABLE,
                    DbColumnNames.SIGNATURE_ID);
            }
            EndTransaction(true);
        }
    }

    /// <summary>
    /// The GetSongsFor* wrappers differ only in which link table and columns they pass to
    /// GetObjectsInGroup; every one except the setlist one sorts by the link row's id column.
    /// </summary>
    protected List<int> GetSongsForAlbum(int albumId)
    {
        return GetObjectsInGroup(albumId, DbColumnNames.ALBUM_SONG_TABLE,
            DbColumnNames.ALBUM_SONG_SONG_ID,
            DbColumnNames.ALBUM_SONG_ALBUM_ID, DbColumnNames.ALBUM_SONG_ID);
    }

    protected List<int> GetSongsForArtist(int artistId)
    {
        return GetObjectsInGroup(artistId, DbColumnNames.ARTIST_SONG_TABLE,
            DbColumnNames.ARTIST_SONG_SONG_ID,
            DbColumnNames.ARTIST_SONG_ARTIST_ID, DbColumnNames.ARTIST_SONG_ID);
    }

    protected List<int> GetSongsForGenre(int genreId)
    {
        return GetObjectsInGroup(genreId, DbColumnNames.GENRE_SONG_TABLE,
            DbColumnNames.GENRE_SONG_SONG_ID,
            DbColumnNames.GENRE_SONG_GENRE_ID, DbColumnNames.GENRE_SONG_ID);
    }

    protected List<int> GetSongsForSourceType(int sourceTypeId)
    {
        return GetObjectsInGroup(sourceTypeId, DbColumnNames.SOURCE_SONG_TABLE,
            DbColumnNames.SOURCE_SONG_SONG_ID,
            DbColumnNames.SOURCE_SONG_SOURCE_ID, DbColumnNames.SOURCE_SONG_ID);
    }

    protected List<int> GetSongsForCustomGroup(int groupId)
    {
        return GetObjectsInGroup(groupId, DbColumnNames.CUSTOM_SONG_TABLE,
            DbColumnNames.CUSTOM_SONG_SONG_ID,
            DbColumnNames.CUSTOM_SONG_GROUP_ID, DbColumnNames.CUSTOM_SONG_ID);
    }

    protected List<int> GetSongsForComposer(int composerId)
    {
        return GetObjectsInGroup(composerId, DbColumnNames.COMPOSER_SONG_TABLE,
            DbColumnNames.COMPOSER_SONG_SONG_ID,
            DbColumnNames.COMPOSER_SONG_COMPOSER_ID, DbColumnNames.COMPOSER_SONG_ID);
    }

    /// <summary>
    /// Sorted by SONG_IN_SETLIST_ORDER_NUM, so the ids come back in play order, and a song placed
    /// twice in a setlist appears twice.
    /// </summary>
    protected List<int> GetSongsForSetlist(int setlistId)
    {
        return GetObjectsInGroup(setlistId, DbColumnNames.SETLIST_SONG_TABLE,
            DbColumnNames.SONG_ID,
            DbColumnNames.SONG_IN_SETLIST_ID, DbColumnNames.SONG_IN_SETLIST_ORDER_NUM);
    }

    protected List<int> GetSongsForCollection(int collectionId)
    {
        return GetObjectsInGroup(collectionId, DbColumnNames.COLLECTION_SONG_TABLE,
            DbColumnNames.COLLECTION_SONG_SONG_ID,
            DbColumnNames.COLLECTION_SONG_COLLECTION_ID, DbColumnNames.COLLECTION_SONG_ID);
    }

    protected List<int> GetSongsForKey(int keyId)
    {
        return GetObjectsInGroup(keyId, DbColumnNames.KEY_SONG_TABLE,
            DbColumnNames.KEY_SONG_SONG_ID,
            DbColumnNames.KEY_SONG_KEY_ID, DbColumnNames.KEY_SONG_ID);
    }

    protected List<int> GetSongsForYear(int yearId)
    {
        return GetObjectsInGroup(yearId, DbColumnNames.YEAR_SONG_TABLE,
            DbColumnNames.YEAR_SONG_SONG_ID,
            DbColumnNames.YEAR_SONG_YEAR_ID, DbColumnNames.YEAR_SONG_ID);
    }

    protected List<int> GetSongsForSignature(int sigId)
    {
        return GetObjectsInGroup(sigId, DbColumnNames.SIGNATURE_SONG_TABLE,
            DbColumnNames.SIGNATURE_SONG_SONG_ID,
            DbColumnNames.SIGNATURE_SONG_SIGNATURE_ID, DbColumnNames.SIGNATURE_SONG_ID);
    }
    
    /// <summary>
    /// Returns the objectIdFieldName values of every row whose groupIdFieldName equals groupId,
    /// sorted by groupIdName. Duplicates are kept, an unknown group gives an empty list, and query
    /// errors propagate to the caller.
    /// </summary>
    protected List<int> GetObjectsInGroup(int groupId, string tableName, string objectIdFieldName, 
        string groupIdFieldName, string groupIdName)
    {
        using var cursor = _db.Query(tableName, new[] { objectIdFieldName },
                                    groupIdFieldName + "=?", new object[] { groupId }, null, null, groupIdName);
        var ids = new List<int>();
        if (cursor.MoveToFirst())
        {
            do
            {
                ids.Add(cursor.GetInt(0));
            } while (cursor.MoveToNext());
        }
        return ids;
    }
    
    /// <summary>
    /// The Get*ForSong wrappers pass a group's id map and its link table to GetObjectsForSong, so
    /// they return only groups that are already loaded into that map.
    /// </summary>
    public List<SourceType> GetSourceTypesForSong(Song song)
    {
        return GetObjectsForSong(song, SourceMapping, 
            DbColumnNames.SOURCE_SONG_TABLE, DbColumnNames.SOURCE_SONG_SOURCE_ID,
            DbColumnNames.SOURCE_SONG_SONG_ID);
    }
    
    public List<Artist> GetArtistsForSong(Song song)
    {
        return GetObjectsForSong(song, ArtistMapping, 
            DbColumnNames.ARTIST_SONG_TABLE, DbColumnNames.ARTIST_SONG_ARTIST_ID,
            DbColumnNames.ARTIST_SONG_SONG_ID);
    }
    
    public List<Album> GetAlbumsForSong(Song song)
    {
        return GetObjectsForSong(song, AlbumMapping, 
            DbColumnNames.ALBUM_SONG_TABLE, DbColumnNames.ALBUM_SONG_ALBUM_ID,
            DbColumnNames.ALBUM_SONG_SONG_ID);
    }
    
    public List<Genre> GetGenresForSong(Song song)
    {
        return GetObjectsForSong(song, GenreMapping, 
            DbColumnNames.GENRE_SONG_TABLE, DbColumnNames.GENRE_SONG_GENRE_ID,
            DbColumnNames.GENRE_SONG_SONG_ID);
    }
    
    public List<CustomGroup> GetCustomGroupsForSong(Song song)
    {
        return GetObjectsForSong(song, CustomMapping, 
            DbColumnNames.CUSTOM_SONG_TABLE, DbColumnNames.CUSTOM_SONG_GROUP_ID,
            DbColumnNames.CUSTOM_SONG_SONG_ID);
    }
    
    public List<Composer> GetComposersForSong(Song song)
    {
        return GetObjectsForSong(song, ComposerMapping, 
            DbColumnNames.COMPOSER_SONG_TABLE, DbColumnNames.COMPOSER_SONG_COMPOSER_ID,
            DbColumnNames.COMPOSER_SONG_SONG_ID);
    }
    
    public List<Key> GetKeysForSong(Song song)
    {
        return GetObjectsForSong(song, KeyMapping, 
            DbColumnNames.KEY_SONG_TABLE, DbColumnNames.KEY_SONG_KEY_ID,
            DbColumnNames.KEY_SONG_SONG_ID);
    }
    
    public List<Year> GetYearsForSong(Song song)
    {
        return GetObjectsForSong(song, YearMapping, 
            DbColumnNames.YEAR_SONG_TABLE, DbColumnNames.YEAR_SONG_YEAR_ID,
            DbColumnNames.YEAR_SONG_SONG_ID);
    }
    
    public List<Signature> GetSignaturesForSong(Song song)
    {
        return GetObjectsForSong(song, SignatureMapping, 
            DbColumnNames.SIGNATURE_SONG_TABLE, DbColumnNames.SIGNATURE_SONG_SIGNATURE_ID,
            DbColumnNames.SIGNATURE_SONG_SONG_ID);
    }
    
    /// <summary>
    /// Reads setlist membership from SETLIST_SONG_TABLE through its SONG_ID column, and resolves
    /// the ids through SetlistMapping.
    /// </summary>
    public List<Setlist> GetSetlistsForSong(Song song)
    {
        return GetObjectsForSong(song, SetlistMapping, 
            DbColumnNames.SETLIST_SONG_TABLE, DbColumnNames.SETLIST_SONG_SETLIST_ID,
            DbColumnNames.SONG_ID);
    }
    
    public List<Collection> GetCollectionsForSong(Song song)
    {
        return GetObjectsForSong(song, CollectionMapping, 
            DbColumnNames.COLLECTION_SONG_TABLE, DbColumnNames.COLLECTION_SONG_COLLECTION_ID,
            DbColumnNames.COLLECTION_SONG_SONG_ID);
    }

    /// <summary>
    /// Looks up the link rows for song.Id, turns each group id into an object through map, and
    /// returns each distinct object once.
    /// </summary>
    public List<T> GetObjectsForSong<T>(Song song, SparseArray<T> map, string tableName, string objectIdFieldName, 
        string songIdFieldName)
    {
        var list = new List<T>();
        // The HashSet removes the repeats that arise when a song is linked to the same group more
        // than once, for example a song placed twice in a setlist.
        var set = new HashSet<T>();
        try
        {
            // song.Id is read inside the try, so a null song or a failing query ends in the empty
            // catch and returns whatever was gathered, which is an empty list for a null song.
            using var cursor = _db.Query(tableName, new[] { objectIdFieldName }, songIdFieldName + "=?", new object[] { song.Id }, null, null, null);
            if (cursor.MoveToFirst())
            {
                do
                {
                    var obj = map.Get(cursor.GetInt(0));
                    // Ids with no entry in map, meaning groups that were never loaded, are left
                    // out without any error.
                    if (obj != null) set.Add(obj);
                } while (cursor.MoveToNext());
            }
        }
        catch (Exception)
        {
            // Do nothing
        }
        
        // The list follows the HashSet's enumeration order, not the order of the query rows.
        list.AddRange(set);
        return list;
    }
    
    /// <summary>
    /// Deletes a song's rows and links from the database and removes it from its in-memory groups
    /// and setlists, then also deletes its SONG_LIST_POSITION_KEY app setting, whose name is that
    /// key with the song id appended through the SQL || operator. Returns false for a null song or
    /// when any step throws.
    /// </summary>
    protected bool RemoveSong(Song song)
    {
        if (song == null) return false;

        // A snapshot of the song is taken before anything changes, so the catch block can put the
        // song's fields and group lists back.
        var origSong = new Song();
        origSong.Clone(song, false);
        try
        {
            var songId = song.Id;
            var songStr = new object[] { songId };
            // Passing true means DeleteSongAnnotations starts and commits no transaction of its
            // own.
            DeleteSongAnnotations(song, songStr, true);
            // Rows are removed from every table that refers to the song by MAP_TO_SONG_ID;
            // SETLIST_SONG_TABLE is deliberately left out of this list.
            _db.Delete(DbColumnNames.SONG_TABLE, DbColumnNames.SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.ALBUM_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.ARTIST_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.AUDIO_FILE_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.BOOKMARK_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.COLLECTION_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.COMPOSER_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.CUSTOM_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.FILE_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.GENRE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.KEY_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.MIDI_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.SETLIST_INCLUDED_COLLECTIONS_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.SIGNATURE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.SOURCE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            _db.Delete(DbColumnNames.YEAR_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
            
            // All group and setlist updates below share this one timestamp as their LastModified
            // value.
            var timestamp = TimeUtils.GetCurrentTimeAsMillis();
            if (song.Collections != null)
            {
                foreach (var collection in song.Collections)
                {
                    collection.Songs.Remove(song);
                    // The link rows are already gone after the first batch, so this delete matches
                    // no rows; the in-memory removal and the LastModified update are what this
                    // loop adds.
                    _db.Delete(DbColumnNames.COLLECTION_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    collection.LastModified = timestamp;
                    UpdateLastModified(collection, false);
                }
            }
            if (song.Albums != null)
            {
                foreach (var album in song.Albums)
                {
                    album.Songs.Remove(song);
                    _db.Delete(DbColumnNames.ALBUM_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    album.LastModified = timestamp;
                    UpdateLastModified(album, false);
                }
            }
            if (song.Artists != null)
            {
                foreach (var artist in song.Artists)
                {
                    artist.Songs.Remove(song);
                    _db.Delete(DbColumnNames.ARTIST_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    artist.LastModified = timestamp;
                    UpdateLastModified(artist, false);
                }
            }
            if (song.Genres != null)
            {
                foreach (var genre in song.Genres)
                {
                    genre.Songs.Remove(song);
                    _db.Delete(DbColumnNames.GENRE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    genre.LastModified = timestamp;
                    UpdateLastModified(genre, false);
                }
            }
            if (song.CustomGroups != null)
            {
                foreach (var customGroup in song.CustomGroups)
                {
                    customGroup.Songs.Remove(song);
                    _db.Delete(DbColumnNames.CUSTOM_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    customGroup.LastModified = timestamp;
                    UpdateLastModified(customGroup, false);
                }
            }
            if (song.Composers != null)
            {
                foreach (var composer in song.Composers)
                {
                    composer.Songs.Remove(song);
                    _db.Delete(DbColumnNames.COMPOSER_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    composer.LastModified = timestamp;
                    UpdateLastModified(composer, false);
                }
            }
            if (song.SourceTypes != null)
            {
                foreach (var sourceType in song.SourceTypes)
                {
                    sourceType.Songs.Remove(song);
                    _db.Delete(DbColumnNames.SOURCE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    sourceType.LastModified = timestamp;
                    UpdateLastModified(sourceType, false);
                }
            }
            if (song.Keys != null)
            {
                foreach (var key in song.Keys)
                {
                    key.Songs.Remove(song);
                    _db.Delete(DbColumnNames.KEY_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    key.LastModified = timestamp;
                    UpdateLastModified(key, false);
                }
            }
            if (song.Years != null)
            {
                foreach (var year in song.Years)
                {
                    year.Songs.Remove(song);
                    _db.Delete(DbColumnNames.YEAR_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    year.LastModified = timestamp;
                    UpdateLastModified(year, false);
                }
            }
            if (song.Signatures != null)
            {
                foreach (var signature in song.Signatures)
                {
                    signature.Songs.Remove(song);
                    _db.Delete(DbColumnNames.SIGNATURE_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                    signature.LastModified = timestamp;
                    UpdateLastModified(signature, false);
                }
            }
            
            // This must run before the SETLIST_SONG_TABLE rows are deleted below, since it finds
            // the setlists through those same rows; if they were deleted first the setlists would
            // not be found or updated.
            var setlists = GetSetlistsForSong(song);
            foreach (var setlist in setlists)
            {
                while (setlist.RemoveSong(song)) ; // Some may have duplicates
                setlist.SongNotesMap?.Remove(song.Id);
                _db.Delete(DbColumnNames.SETLIST_SONG_TABLE, DbColumnNames.MAP_TO_SONG_ID + "=?", songStr);
                setlist.LastModified = timestamp;
                UpdateLastModified(setlist, false);
            }

            // Other records in APP_SETTINGS_TABLE have a specific name, so need to delete
            // on a case basis. The reading key is in the format SONG_LIST_POSITION_KEY + songId.
            _db.Delete(DbColumnNames.APP_SETTINGS_TABLE, DbColumnNames.APP_SETTING_NAME + " in (\""
                    + Constants.SONG_LIST_POSITION_KEY + "\" || " +
                    "?)", songStr);
            
            // The snapshot is no longer needed once the deletion has succeeded, so its data is
            // cleared.
            origSong.ClearData();
            
            return true;
        }
        catch (Exception)
        {
            // Only the in-memory song is restored from the snapshot; any database rows deleted
            // before the exception stay deleted unless an outer transaction rolls them back.
            song.Clone(origSong, false);
            // The restored group lists are walked so the song is put back into each group's Songs
            // list it had been removed from.
            UpdateMap(song.Collections, song);
            UpdateMap(song.Albums, song);
            UpdateMap(song.Artists, song);
            UpdateMap(song.Genres, song);
            UpdateMap(song.CustomGroups, song);
            UpdateMap(song.Composers, song);
            UpdateMap(song.SourceTypes, song);
            UpdateMap(song.Keys, song);
            UpdateMap(song.Years, song);
            UpdateMap(song.Signatures, song);
            origSong.ClearData();
        }

        return false;
    }

    /// <summary>
    /// Adds song to each group's Songs list where it is missing, so running it again adds no
    /// duplicates; a null list does nothing.
    /// </summary>
    private void UpdateMap<T>(List<T> songGroups, Song song) where T : SongGroup
    {
        if (songGroups != null)
        {
            foreach (var songGroup in songGroups)
            {
                if (!songGroup.Songs.Contains(song)) songGroup.Songs.Add(song);
            }
        }
    }

    /// <summary>
    /// Deletes a song's annotation layer rows by song id, then each page's annotations, colors and
    /// points, leaving their base rows in place. When inTransaction is false it opens and commits
    /// its own transaction.
    /// </summary>
    public void DeleteSongAnnotations(Song song, object[] strId, bool inTransaction)
    {
        if (!inTransaction) _db.BeginTransaction();
        try
        {
            // strId is the song id wrapped as the one query argument, matched against
            // ANNOTATION_LAYER_SONG_ID.
            _db.Delete(DbColumnNames.ANNOTATION_LAYER_TABLE, DbColumnNames.ANNOTATION_LAYER_SONG_ID + "=?", strId);
            foreach (var page in song.Pages)
            {
                if (page.Annotations == null)
                {
                    continue;
                }

                // deleteBase is false, so ANNOTATION_BASE_TABLE rows remain; this overload also
                // removes each page's layers by id and calls Cleanup on each annotation.
                DeleteAnnotations(page.Annotations, false);
            }
        }
        catch (Exception e)
        {
            _lastError = e.ToString();
        }

        // The commit only happens when this method opened the transaction itself and it is still
        // open, so a transaction opened by the caller is left for the caller to end.
        if (!inTransaction && _db.InTransaction) 
        {
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
        }
    }

    /// <summary>
    /// Deletes a whole annotation layer list, base rows included, inside one transaction. Returns
    /// false for null, true at once for an empty list, and otherwise true only if the inner delete
    /// does not throw.
    /// </summary>
    public bool DeleteAnnotations(AnnotationLayerList objList)
    {
        if (objList == null) return false;
        
        // An empty list opens no transaction at all.
        if (objList.Count == 0) return true;
        
        var success = false;
        
        _db.BeginTransaction();
        try
        {
            // deleteBase is true here, so ANNOTATION_BASE_TABLE rows go as well, unlike in
            // DeleteSongAnnotations.
            DeleteAnnotations(objList, true);
            _db.SetTransactionSuccessful();
            success = true;
        }
        catch (Exception e)
        {
            //Do nothing
        }
        // EndTransaction runs on both paths, and SetTransactionSuccessful is reached only when no
        // exception was thrown.
        _db.EndTransaction();
        return success;
    }

    /// <summary>
    /// Delete annotation, annotation points and colors, and optionally, the annotation base
    /// Used only from background thread.
    /// </summary>
    /// <param name="baseIds"></param>
    /// <param name="deleteBase"></param>
    public void DeleteAnnotations(List<int> baseIds, bool deleteBase)
    {
        // One argument array is reused for every id, so its single slot is overwritten before each
        // round of deletes; the method opens no transaction itself and an empty baseIds list does
        // nothing.
        object[] id = new object[1];
        foreach (var baseId in baseIds)
        {
            id[0] = baseId;
            // Ok to delete even if not defined for a particular annotation
            _db.Delete(DbColumnNames.ANNOTATION_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
            _db.Delete(DbColumnNames.ANNOTATION_POINT_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
            _db.Delete(DbColumnNames.ANNOTATION_COLOR_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
            _db.Delete(DbColumnNames.ANNOTATION_GESTURE_ACTION_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
            // With deleteBase false the base row stays, so the same base id can be given new
            // annotation rows later.
            if (deleteBase) _db.Delete(DbColumnNames.ANNOTATION_BASE_TABLE, 
                DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
        }
    }

    /// <summary>
    /// Delete annotation layers, annotation, annotation points and colors, and optionally, the annotation base
    /// Used only from background thread.
    /// </summary>
    /// <param name="objList"></param>
    /// <param name="deleteBase"></param>
    public void DeleteAnnotations(AnnotationLayerList objList, bool deleteBase)
    {
        // Deletes the rows of each annotation by its BaseId, then the layers; the caller handles
        // the transaction, as the overload above does.
        object[] id = new object[1];
        foreach (var layer in objList.Layers)
        {
            foreach (var annotation in layer.Annotations)
            {
                id[0] = annotation.BaseId;
                // Ok to delete even if not defined for a particular annotation
                _db.Delete(DbColumnNames.ANNOTATION_COLOR_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
                _db.Delete(DbColumnNames.ANNOTATION_POINT_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
                _db.Delete(DbColumnNames.ANNOTATION_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
                _db.Delete(DbColumnNames.ANNOTATION_GESTURE_ACTION_TABLE, DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
                if (deleteBase) _db.Delete(DbColumnNames.ANNOTATION_BASE_TABLE,
                    DbColumnNames.ANNOTATION_BASE_ID + "=?", id);
                // Cleanup runs only after that annotation's deletes have gone through; a delete
                // that throws skips it and ends the whole loop.
                annotation.Cleanup();
            }
        }
        // Delete the layer last, as previous deletes refer to them
        DeleteAnnotationLayers(objList);
    }

    /// <summary>
    /// Deletes one ANNOTATION_LAYER_TABLE row per layer that has an id; annotations inside the
    /// layers are not touched here.
    /// </summary>
    public void DeleteAnnotationLayers(AnnotationLayerList layers)
    {
        object[] id = new object[1];
        foreach (var layer in layers.Layers)
        {
            if (layer.Id < 0) continue; // Don't have an actual layer (just a buffer)
            id[0] = layer.Id;
            _db.Delete(DbColumnNames.ANNOTATION_LAYER_TABLE, DbColumnNames.ANNOTATION_LAYER_ID + "=?", id);
        }
    }
    
    /// <summary>
    /// Turns a stored relative path into an absolute one by putting StorageDir in front, but only
    /// while AdjustRelativePaths is set. Example: StorageDir "/data/" and "songs/a.pdf" give
    /// "/data/songs/a.pdf".
    /// </summary>
    public string AddStorageDirToPath(string path) 
    {
		// An empty path is returned unchanged, which also keeps the path[0] check below from going
		// out of range; a null path would throw.
		if (path.Length == 0)
			return path;

        if (AdjustRelativePaths) 
        {
            string storage = StorageDir;
            // The first character of StorageDir decides the path style, so StorageDir must be
            // non-empty here, and it must end in a separator, since the two strings are joined
            // directly.
            if (storage[0] == '/') 
            { 
				if (path[0] != '/' && !CommonUtils.PathIsRooted(path))
					path = storage + path;
            } 
            else if (!CommonUtils.PathIsRooted(path)) 
            {
                // Backslash storage style: stored paths use '/', so they are turned into '\\'
                // first. Example: "C:\\Music\\" and "set/a.pdf" give "C:\\Music\\set\\a.pdf".
                path = storage + path.Replace('/', '\\');
            }
        }
        return path;
    }

    /// <summary>
    /// The reverse of AddStorageDirToPath: strips StorageDir out of an absolute path so it can be
    /// stored relative to storage. Paths outside storage stay absolute.
    /// </summary>
    public string RemoveStorageDirFromPath(string path) 
    {
		if (path.Length == 0)
			return path;

        if (AdjustRelativePaths) 
        {
            string storage = StorageDir;
            if (storage[0] == '/') 
            {
                // String.Replace takes out every ordinal, case-sensitive match of storage, not
                // only the leading one.
                if (path[0] == '/') 
                    path = path.Replace(storage, "");
            } 
            else if (CommonUtils.PathIsRooted(path)) 
			{
				var size = path.Length;
                // Example: storage "C:\\Music\\" turns "C:\\Music\\set\\a.pdf" into "set\\a.pdf",
                // and the line below then gives "set/a.pdf", which AddStorageDirToPath turns back
                // into the original path.
                path = path.Replace(storage, "");
				// The length check shows whether storage was found; a rooted path outside storage
				// keeps its backslashes and stays absolute.
				if (path.Length != size)
                	path = path.Replace('\\', '/');
            }
        }
        return path;
    }

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateNumPagesInFile(SongFile file)
    {
        try
        {
            var values = new ContentValues();
            values.Put(DbColumnNames.NUM_SOURCE_FILE_PAGES, file.NumOfSourceFilePages);
            // Any non-negative Update result counts as success, including 0, so an id that matches
            // no row still returns true; exceptions return false.
            return _db.Update(DbColumnNames.FILE_TABLE, values, 
                DbColumnNames.FILE_ID + "=?", 
                new object[]{file.Id}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateFileHash(SongFile file)
    {
        try
        {
            var values = new ContentValues();
            values.Put(DbColumnNames.FILE_HASH, file.Hash);
            // The hash is written exactly as file.Hash currently holds it; this method does not
            // compute it.
            return _db.Update(DbColumnNames.FILE_TABLE, values, 
                DbColumnNames.FILE_ID + "=?", 
                new object[]{file.Id}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }
    
    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateFileHashAndLastModified(SongFile file, long length, long lastModified)
    {
        try
        {
            file.FileSize = length;
            file.LastModified = lastModified;
            // FileSize and LastModified are set in memory before this check, so a file that is not
            // yet in the database still gets the new values but returns false and writes nothing.
            if (file.Id < 0) return false; // Have only in scanned, not added yet to DB
            var values = new ContentValues();
            values.Put(DbColumnNames.FILE_HASH, file.Hash);
            values.Put(DbColumnNames.FILE_LENGTH, length);
            values.Put(DbColumnNames.FILE_LAST_MODIFIED, lastModified);
            return _db.Update(DbColumnNames.FILE_TABLE, values, 
                DbColumnNames.FILE_ID + "=?", 
                new object[]{file.Id}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }
    
    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateFilePath(SongFile file)
    {
        var values = new ContentValues();
        // Stored relative to storage when possible; unlike its neighbours this method has no try,
        // so exceptions reach the caller.
        values.Put(DbColumnNames.FILE_PATH, RemoveStorageDirFromPath(file.Path));
        return _db.Update(DbColumnNames.FILE_TABLE, values, 
            DbColumnNames.FILE_ID + "=?", 
            new object[]{file.Id}) >= 0;
    }

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdatePageSize(SongFile file)
    {
        try
        {
            var values = new ContentValues();
            values.Put(DbColumnNames.FIXED_WIDTH, file.FixedWidth);
            values.Put(DbColumnNames.FIXED_HEIGHT, file.FixedHeight);
            // Saves only the FIXED_WIDTH and FIXED_HEIGHT columns of the one row matched by
            // FILE_ID.
            return _db.Update(DbColumnNames.FILE_TABLE, values, 
                DbColumnNames.FILE_ID + "=?", 
                new[]{file.Id.ToString()}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateAudioFilePath(AudioFile file)
    {
        var values = new ContentValues();
        // Same as UpdateFilePath, but for AUDIO_FILE_TABLE; exceptions also reach the caller.
        values.Put(DbColumnNames.AUDIO_FILE_PATH, RemoveStorageDirFromPath(file.Path));
        return _db.Update(DbColumnNames.AUDIO_FILE_TABLE, values, 
            DbColumnNames.AUDIO_FILE_ID + "=?", 
            new object[]{file.Id}) >= 0;
    }
    
    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateAudioFileHash(AudioFile file)
    {
        try
        {
            var values = new ContentValues();
            values.Put(DbColumnNames.AUDIO_FILE_HASH, file.Hash);
            return _db.Update(DbColumnNames.AUDIO_FILE_TABLE, values, 
                DbColumnNames.AUDIO_FILE_ID + "=?", 
                new object[]{file.Id}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }
    
    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public bool UpdateAudioFileHashAndLastModified(AudioFile file, long length, long lastModified)
    {
        try
        {
            file.FileSize = length;
            file.LastModified = lastModified;
            // As with song files, the in-memory size and date are updated even when this returns
            // false for an unsaved file.
            if (file.Id < 0) return false; // Have only in scanned, not added yet to DB
            var values = new ContentValues();
            values.Put(DbColumnNames.AUDIO_FILE_HASH, file.Hash);
            values.Put(DbColumnNames.AUDIO_FILE_LENGTH, length);
            values.Put(DbColumnNames.AUDIO_FILE_LAST_MODIFIED, lastModified);
            return _db.Update(DbColumnNames.AUDIO_FILE_TABLE, values, 
                DbColumnNames.AUDIO_FILE_ID + "=?", 
                new object[]{file.Id}) >= 0;
        }
        catch (Exception e)
        {
            return false;
        }
    }

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="files"></param>
    /// <param name="fileIds"></param>
    /// <returns></returns>
    public bool UpdateFilePathsForSong(List<string> files, List<int> fileIds)
    {
        var values = new ContentValues();
        // files and fileIds are parallel lists: files[i] is written to the row whose id is
        // fileIds[i], so fileIds must hold at least files.Count entries or indexing throws.
        int nFile = files.Count();
        bool success = true;
        for (int i = 0; i < nFile; i++)
        {
            string path = files[i];
            var file = new File(path);
            // values is not cleared between iterations, so each update carries only these two
            // columns, and each row is selected by FILE_ID, so only that file row gets this path.
            values.Put(DbColumnNames.FILE_PATH, RemoveStorageDirFromPath(path)); // OpenSong toolset prepends song dir, so remove that
            values.Put(DbColumnNames.FILE_LAST_MODIFIED, file.LastModified);
            // With &= every row is still attempted after a failure, and the result is false if any
            // update returned a negative value.
            success &= _db.Update(DbColumnNames.FILE_TABLE, values, 
                DbColumnNames.FILE_ID + "=?", 
                new object[]{fileIds[i]}) >= 0;
        }
        return success;
    }

    /// <summary>
    /// Returns the absolute paths of a song's audio files, sorted by id, and fills fileIds
    /// alongside them in the same loop; the two lists are shaped for UpdateAudioFilePathsForSong.
    /// </summary>
    public List<string> GetAudioFilesForSong(Song song, List<int> fileIds)
    {
        // fileIds is cleared first so that it holds ids only from this call, even on the early
        // return below.
        fileIds.Clear();
        List<string> ret = new List<string>();
        if (_db == null || song == null)
        {
            return ret;
        }
        // Rows are sorted by AUDIO_FILE_ID, so repeated calls give the same order for both lists.
        using var cursor = _db.Query(DbColumnNames.AUDIO_FILE_TABLE, new[] { DbColumnNames.AUDIO_FILE_PATH, DbColumnNames.AUDIO_FILE_ID },
                                DbColumnNames.MAP_TO_SONG_ID + "=?", new object[] { song.Id }, null, null, DbColumnNames.AUDIO_FILE_ID);
        if (cursor.MoveToFirst())
        {
            do
            {
                try
                {
                    // Stored paths are relative, so each one gets StorageDir put back in front
                    // before it is returned.
                    ret.Add(AddStorageDirToPath(cursor.GetString(0)));
                    fileIds.Add(cursor.GetInt(1));
                }
                catch (Exception e)
                {
                    // Do nothing
                }
            } while (cursor.MoveToNext());
        }
        return ret;
    }   

    /// <summary>
    /// Note that this doesn't change any other record in the DB that may have this page specified
    /// as the current page (like bookmarks).
    /// </summary>
    /// <param name="files"></param>
    /// <param name="fileIds"></param>
    /// <returns></returns>
    public bool UpdateAudioFilePathsForSong(List<string> files, List<int> fileIds)
    {
        // Same parallel-list contract as UpdateFilePathsForSong, for audio file rows.
        var values = new ContentValues();
        int nFile = files.Count();
        bool success = true;
        for (int i = 0; i < nFile; i++)
        {
            string path = files[i];
            var file = new File(path);
            // values is cleared for each file, so each update carries exactly the path and date of
            // that file.
            values.Clear();
            values.Put(DbColumnNames.AUDIO_FILE_PATH, RemoveStorageDirFromPath(path)); // OpenSong toolset prepends song dir, so remove that
            values.Put(DbColumnNames.AUDIO_FILE_LAST_MODIFIED, file.LastModified);
            success &= _db.Update(DbColumnNames.AUDIO_FILE_TABLE, values, 
                DbColumnNames.AUDIO_FILE_ID + "=?", 
                new object[]{fileIds[i]}) >= 0;
        }
        return success;
    }

    /// <summary>
    /// Finds a group by its exact stored value and returns the loaded object from map. Returns null
    /// when there is no matching row, when the id is not in map, or when the query throws.
    /// </summary>
    public SongGroup FindGroup<T>(DbColumnList dbList, string value, SparseArray<T> map) where T : SongGroup
    {
        SongGroup group = null;
        try
        {
            // Only the GROUP_ID column is read, matched by an exact GROUP_VALUE comparison done by
            // the database.
            using var cursor = _db.Query(dbList.GROUP_TABLE, new[] { dbList.GROUP_ID },
                                    dbList.GROUP_VALUE + "=?", new object[] { value }, null, null, null);
            if (cursor.MoveToFirst())
            {
                // When several rows hold the same value, only the first row returned is used.
                int id = cursor.GetInt(0);
                group = map.Get(id);
            }
        }
        catch (Exception)
        {
            // Do nothing
        }
        return group;
    }
    
    /// <summary>
    /// Inserts a new bookmark row for song, sets the bookmark's parent and timestamps, and stores
    /// the new row id in bookmark.Id. Null arguments return false before anything changes.
    /// </summary>
    public bool AddBookmark(Song song, Bookmark bookmark)
    {
        if (bookmark == null || song == null)
            return false;
        
        // The bookmark is linked to song and given its timestamps before the insert, so these stay
        // set even if the insert fails.
        bookmark.ParentSong = song;
        long timestamp = TimeUtils.GetCurrentTimeAsMillis();
        bookmark.CreationDate = timestamp;
        bookmark.LastModified = timestamp;
        
        var values = new ContentValues();
        values.Put(DbColumnNames.MAP_TO_SONG_ID, song.Id);
        values.Put(DbColumnNames.BOOKMARK_NAME, bookmark.Name);
        values.Put(DbColumnNames.BOOKMARK_PAGE_NUM, bookmark.PageNum);
        values.Put(DbColumnNames.BOOKMARK_SHOW_IN_LIBRARY, bookmark.ShowInLibrary ? 1 : 0); // SQLite doesn’t have a native BOOLEAN data type
        values.Put(DbColumnNames.BOOKMARK_CREATION_DATE, bookmark.CreationDate);
        values.Put(DbColumnNames.BOOKMARK_LAST_MODIFIED, bookmark.LastModified);

        // The long row id from Insert is cast to int; a negative value is taken as a failed
        // insert.
        bookmark.Id = (int)_db.Insert(DbColumnNames.BOOKMARK_TABLE, null, values);

        // Success is judged by the id alone, and the bookmark is not added to any in-memory list
        // of the song here.
        return (bookmark.Id >= 0);
    }
}
