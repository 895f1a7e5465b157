/*
 * Keeps an in-memory copy of a music library and mirrors edits into the database inherited from
 * DatabaseManager, so the lists and the tables stay in step. PopulateLibraryObjects fills the
 * public lists of songs, groups, recent entries and MIDI data in one transaction. InitializeSong
 * then loads a song's heavier per-page data the first time it is needed. Most methods change a
 * model object, update or insert rows through _db, and then call UpdateLastModified. Multi-row
 * edits are wrapped in BeginTransaction and EndTransaction unless the caller says it already holds
 * a transaction. Incoming MIDI messages are matched against ListenCommands, which holds lists
 * keyed by command type, and MidiMap links each listening command to its song; many changes and
 * lookups of these take a lock on the manager itself.
 */
using Avalonia;
using Avalonia.Platform.Storage;
using MobileSheetsPro.Annotations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Stream = System.IO.Stream;

namespace MobileSheetsPro
{
    public class LibraryDataManager : DatabaseManager
    {
        /// <summary>
        /// Filled by ReadSongs when the library loads. AddSong appends to it and RemoveSong removes
        /// from it, both under lock(this); RemoveSong also removes the entry from SongMapping, the
        /// id lookup most finders below resolve database rows through.
        /// </summary>
        public List<Song> Songs { get; private set; } = new List<Song> ();
        public List<Setlist> Setlists { get; private set; } = new List<Setlist> ();
        public List<Genre> Genres { get; private set; } = new List<Genre> ();
        public List<Artist> Artists { get; private set; } = new List<Artist> ();
        public List<Album> Albums { get; private set; } = new List<Album> ();
        public List<CustomGroup> CustomGroups { get; private set; } = new List<CustomGroup> ();
        public List<Composer> Composers { get; private set; } = new List<Composer> ();
        public List<Key> Keys { get; private set; } = new List<Key> ();
        public List<Year> Years { get; private set; } = new List<Year> ();
        public List<Signature> Signatures { get; private set; } = new List<Signature> ();
        /// <summary>
        /// The capacity of 3 is only a starting size; the list grows as AddNewSourceType adds
        /// entries and is re-sorted after each addition.
        /// </summary>
        public List<SourceType> SourceTypes { get; private set; } = new List<SourceType> (3);
        /// <summary>
        /// Ordered newest first: AddRecentObjectToDB inserts at index 0 after removing an older
        /// entry for the same song or setlist. Some updates lock on this list object itself.
        /// </summary>
        public List<RecentEntry> Recent { get; private set; } = new List<RecentEntry> ();
        public List<Collection> Collections { get; private set; } = new List<Collection> ();
        /// <summary>
        /// Holds only commands flagged LoadOnRecv, filed under their command type through
        /// ListenCommands.Get(type). ReadMidiListenCommands skips types of 8 and above, so at load
        /// time every command lands in one of the eight lists the constructor creates.
        /// </summary>
        public SparseArray<List<MidiCommand>> ListenCommands { get; private set; } = new SparseArray<List<MidiCommand>>();
        public List<MidiAction> MidiActions { get; private set; } = new List<MidiAction>();
        /// <summary>
        /// Lets a matched incoming message find the song its command belongs to.
        /// RemoveMidiListenCommands and RemoveSong drop an entry here whenever they take its
        /// command out of ListenCommands, so the two stay aligned.
        /// </summary>
        public Dictionary<MidiCommand, Song> MidiMap { get; private set; } = new Dictionary<MidiCommand, Song>();

        /// <summary>
        /// Pre-creates one empty listener list for each type from 0 to 7, so the loaders and the
        /// Find* methods find a list for these types to add to or scan without creating one first.
        /// </summary>
        public LibraryDataManager(int tabletVersion, ProgressListener listener) :
               base(tabletVersion, listener)
        {
            ListenCommands[0] = new List<MidiCommand>();
            ListenCommands[1] = new List<MidiCommand>();
            ListenCommands[2] = new List<MidiCommand>();
            ListenCommands[3] = new List<MidiCommand>();
            ListenCommands[4] = new List<MidiCommand>();
            ListenCommands[5] = new List<MidiCommand>();
            ListenCommands[6] = new List<MidiCommand>();
            ListenCommands[7] = new List<MidiCommand>();
        }

        /// <summary>
        /// Closes first: CloseDB cleans up the annotations of loaded songs and clears their data.
        /// Then it calls ClearData on every song again, swallowing any exception for one song so
        /// the rest are still cleared. Setting _db to null makes later calls that check it, such as
        /// PopulateLibraryObjects, InitializeSong, AddCollection and FindSongGroup, return early
        /// instead of using a closed database.
        /// </summary>
        public void Cleanup()
        {
            CloseDB();
            _db = null;
            foreach (var song in Songs)
            {
                try
                {
                    song.ClearData();
                }
                catch (Exception)
                {
                }
            }
            Songs.Clear();
            Setlists.Clear();
            Genres.Clear();
            Artists.Clear();
            Albums.Clear();
            CustomGroups.Clear();
            Composers.Clear();
            Keys.Clear();
            Years.Clear();
            Signatures.Clear();
            SourceTypes.Clear();
            Recent.Clear();
            Collections.Clear();
            ListenCommands.Clear();
            MidiActions.Clear();
            MidiMap.Clear();
            _listener = null;
        }

        /// <summary>
        /// Only songs whose table values were loaded get their annotations cleaned up and their
        /// data cleared; songs that were never initialized are skipped. Both catch blocks swallow
        /// everything, so an exception part-way through only ends the loop early, and the base
        /// close below still runs.
        /// </summary>
        public override void CloseDB()
        {
            try
            {
                try
                {
                    foreach (var song in Songs)
                    {
                        if (!(song.TableValuesInitialized))continue;
                        // Every annotation on every layer of every page gets Cleanup; pages
                        // without an annotation list are skipped.
                        foreach (var info in song.Pages)
                        {
                            if (info.Annotations != null)
                            {
                                foreach (var layer in info.Annotations.Layers)
                                {
                                    foreach (var annotation in layer.Annotations)
                                    {
                                        annotation.Cleanup();
                                    }
                                }
                            }
                        }
                        song.ClearData();
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            // Reached whether or not the loop above threw, so the database is closed in every
            // case.
            base.CloseDB();
        }

        /// <summary>
        /// Returns false when no database is open. Only a failure in ReadSongs is caught here: it
        /// ends the transaction unsuccessfully and stops before any group is read. Songs are read
        /// before everything else. ReadMidiListenCommands, for one, looks each command's song up in
        /// SongMapping and skips rows whose song id it cannot resolve.
        /// </summary>
        public bool PopulateLibraryObjects(bool forcePaid)
        {
            if (_db == null) return false;
            // Stored before reading so the readers below can see it.
            ForcePaid = forcePaid;
            _listener?.LoadingSongs();
            BeginTransaction();

            try
            {
                ReadSongs(Songs);
            }
            catch (Exception)
            {
                EndTransaction(false);
                return false;
            }
            // The group readers run in this order inside the same transaction; a failure in any of
            // them is not caught here.
            ReadAlbums(Albums);
            ReadArtists(Artists);
            ReadGenres(Genres);
            ReadCustomGroups(CustomGroups);
            ReadComposers(Composers);
            ReadSourceTypes(SourceTypes);
            ReadKeys(Keys);
            ReadYears(Years);
            ReadSignatures(Signatures);
            ReadSetlists(Setlists);
            ReadRecent(Recent);
            ReadCollections(Collections);
            ReadMidiListenCommands();
            ReadMidiActions();
            // Reached only when every reader returned, so the transaction is ended as successful.
            EndTransaction(true);
            return true;
        }

        public int GetNumberOfSongs() => Songs.Count;

        /// <summary>
        /// Returns null for an index at or past the end of Songs, so a caller holding a stale count
        /// gets null instead of an exception.
        /// </summary>
        public Song GetSongByIndex(int index)
        {
            if (index >= Songs.Count) return null;
            return Songs[index];
        }

        /// <summary>The song with the ID, or null (IDs outside the library's, like the editor's temporary negative ones, find none).</summary>
        public Song? Get(long id) => id > 0 && id <= int.MaxValue ? SongMapping.Get((int)id) : null;

        /// <summary>
        /// A direct SongMapping lookup by database id, not a scan of Songs; it gives null when no
        /// song has that id.
        /// </summary>
        public Song GetSong(int id)
        {
            return SongMapping.Get(id);
        }

        /// <summary>
        /// Loads the per-song detail tables once. The guards skip null songs, songs already loaded,
        /// a closed database and songs with a negative id, which have no rows to read. It opens its
        /// own transaction unless the caller already holds one. TableValuesInitialized is set only
        /// after every reader has returned, so if a reader throws, the flag stays false and a later
        /// call tries again.
        /// </summary>
        public void InitializeSong(Song song, bool inTransaction)
        {
            if (song == null) return;
            if (song.TableValuesInitialized) return;
            if (_db == null) return;
            if (song.Id < 0) return;
            if (!inTransaction) BeginTransaction();
            // One argument array is shared by all the readers below; each one queries by the
            // song's database id.
            var songId = new object[] { song.Id };
            ReadSongData(song, songId);
            ReadZooms(song, songId);
            ReadCrops(song, songId);
            ReadHalfPagePositions(song, songId);
            ReadBookmarks(song, songId);
            ReadLinks(song, songId);
            // The song's smart buttons are read together with the other page data.
            ReadSmartButtons(song, songId, true);
            ReadAnnotations(song, songId, MusicFontManager.Instance);
            ReadScrollSettings(song, songId);
            ReadMetronomeSettings(song, songId);
            ReadMidiCommands(song, songId);
            ReadSongDisplaySettings(song);
            ReadTextDisplaySettings(song);
            // Notes are read only if none are set yet; GetSongNotes assigns song.Notes itself, so
            // its return value is not needed here.
            if (song.Notes == null) GetSongNotes(song);
            // Set before EndTransaction, so any later call returns at the second guard without
            // touching the database.
            song.TableValuesInitialized = true;
            if (!inTransaction) EndTransaction(true);
        }

        /// <summary>
        /// Reads four columns by position: 0 duration, 1 auto-scroll speed as a float, 2 sharpen
        /// stored as the integer 1 for true, and 3 sharpen level. When no row matches, the song
        /// keeps its current values. A failure while reading the row is swallowed, leaving the song
        /// unchanged.
        /// </summary>
        public void ReadSongData(Song song, object[] strId)
        {
            using (var cursor = _db.Query(
                SongTable.Table,
                new[] { SongTable.Duration, SongTable.AutoScrollSpeed, SongTable.Sharpen, SongTable.SharpenLevel },
                "_id=?",
                strId, null, null, null)
            )
            {
                if (cursor.MoveToFirst())
                {
                    try
                    {
                        song.SetSongData(
                            cursor.GetInt(0),
                            cursor.GetFloat(1),
                            cursor.GetInt(2) == 1,
                            cursor.GetInt(3)
                        );
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The model is updated before the database, so song.Sharpen stays changed even when the
        /// update throws and false is returned. Update returns the number of rows it changed. The
        /// test is &gt;= 0, so a song with no row still reports true and is marked modified.
        /// </summary>
        public bool SetSharpenSong(Song song, bool sharpen)
        {
            if (song == null) return false;
            song.Sharpen = sharpen;
            var values = new ContentValues();
            values.Put(SongTable.Sharpen, (sharpen) ? 1 : 0);
            try
            {
                var b = _db.Update(SongTable.Table, values, "_id=?", new object[] { song.Id }) >= 0;
                if (b) UpdateLastModified(song);
                return b;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same order as SetSharpenSong: SharpenLevel is set in memory first, the column is
        /// written, and the song is marked modified whenever the update runs without throwing, even
        /// if it matched zero rows.
        /// </summary>
        public bool SetSharpenLevel(Song song, int level)
        {
            if (song == null) return false;
            song.SharpenLevel = level;
            var values = new ContentValues();
            values.Put(SongTable.SharpenLevel, level);
            try
            {
                var b = _db.Update(SongTable.Table, values, "_id=?", new object[] { song.Id }) >= 0;
                if (b) UpdateLastModified(song);
                return b;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// The database key is the song id or the setlist id together with the entry type. The old
        /// row for that key is deleted before the insert, so each item keeps at most one row. The
        /// new row id is written back to the entry. Any exception, such as an entry whose Song or
        /// Setlist is null, makes the method return false.
        /// </summary>
        public bool AddRecentObjectToDB(RecentEntry recent)
        {
            try
            {
                // Songs and setlists share the entryId column, told apart by the type column.
                int id = (recent.Type == RecentEntry.RECENT_TYPE_SONG) ? recent.Song.Id : recent.Setlist.Id;
                _db.Delete(RecentTable.Table, "entryId=? AND type=?", new object[] { id, recent.Type });

                ContentValues values = new ContentValues();
                values.Put(RecentTable.EntryId, id);
                values.Put(RecentTable.Type, recent.Type);

                int lastId = (int)_db.Insert(RecentTable.Table, null, values);
                if (lastId >= 0)
                    recent.Id = lastId;

                // lock here so an iteration over the list won't fail 
                lock (Recent)
                {
                    // Removes the first older entry for the same item: songs are compared by
                    // reference, setlists by id. Example: Recent [A, B, C] plus a new entry for B
                    // becomes [B, A, C].
                    for (int i = 0; i < Recent.Count; i++)
                    {
                        RecentEntry cur = Recent[i];
                        if ((recent.Type == RecentEntry.RECENT_TYPE_SONG && cur.Type == RecentEntry.RECENT_TYPE_SONG && cur.Song == recent.Song) ||
                                (recent.Type == RecentEntry.RECENT_TYPE_SETLIST && cur.Type == RecentEntry.RECENT_TYPE_SETLIST && cur.Setlist.Id == recent.Setlist.Id))
                        {
                            Recent.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                    // The new entry goes to the front even when no older entry was found, so the
                    // list grows by one in that case.
                    Recent.Insert(0, recent);
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the first in-memory entry with this EntryId and type without locking the list.
        /// The return value reports only whether a row was deleted, so the in-memory entry can be
        /// gone even when false is returned.
        /// </summary>
        public bool RemoveRecentEntry(int entryId, int entryType)
        {
            try
            {
                for (int i = 0; i < Recent.Count; i++)
                {
                    if (Recent[i].EntryId == entryId && Recent[i].Type == entryType)
                    {
                        Recent.RemoveAt(i);
                        break;
                    }
                }
                return _db.Delete(RecentTable.Table, "entryId=? AND type=?",
                    new object[] { entryId, entryType }) > 0;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// A delete with a null where clause removes every recent row. The in-memory list is
        /// cleared under the same lock AddRecentObjectToDB uses.
        /// </summary>
        public bool ClearRecentList()
        {
            try
            {
                _db.Delete(RecentTable.Table, null, null);
                lock (Recent) Recent.Clear();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a song that already carries its files, audio files and pages. All group lists are
        /// passed as null, so no group links are written by this path. Returns null when the insert
        /// fails.
        /// </summary>
        public Song AddSong(Song song)
        {
            return AddSong(null, null, null, null, null, null, song.Files, song.AudioFiles, song.Pages, null, null, null, null, song);
        }

        /// <summary>
        /// The base class writes the rows. The song is appended to Songs only when the base returns
        /// one, under the same lock RemoveSong uses. Any exception, from the base or the add, makes
        /// the result null, so callers test for null rather than catching.
        /// </summary>
        public override Song AddSong(List<Album> albums, List<Artist> artists, List<Genre> genres,
                            List<SourceType> sourceTypes, List<Composer> composers, List<CustomGroup> customGroups,
                            List<SongFile> files, List<AudioFile> audioFiles, List<PageInfo> pages,
                            List<Key> keys, List<Signature> sigs, List<Year> years, List<Collection> collections, Song curSong)
        {
            try
            {
                var song = base.AddSong(albums, artists, genres, sourceTypes, composers, customGroups, files, audioFiles, pages, keys,
                    sigs, years, collections, curSong);
                if (song != null)
                {
                    lock (this)
                        Songs.Add(song);
                }
                return song;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The base inserts the row. On success the new type is appended and the list re-sorted, so
        /// SourceTypes stays ordered for display. On failure the list is left untouched and null is
        /// returned.
        /// </summary>
        public override SourceType AddNewSourceType(string name)
        {
            var srcType = base.AddNewSourceType(name);
            if (srcType != null)
            {
                SourceTypes.Add(srcType);
                CommonUtils.SafeSort(SourceTypes);
            }
            return srcType;
        }

        /// <summary>
        /// Same pattern as AddNewSourceType: the base creates the album, and only a non-null result
        /// is added to Albums, which is then re-sorted.
        /// </summary>
        public override Album AddNewAlbum(string title)
        {
            var album = base.AddNewAlbum(title);
            if (album != null)
            {
                Albums.Add(album);
                CommonUtils.SafeSort(Albums);
            }
            return album;
        }

        /// <summary>
        /// Same pattern: a created artist is appended to Artists and the list is re-sorted with
        /// SafeSort.
        /// </summary>
        public override Artist AddNewArtist(string name)
        {
            var artist = base.AddNewArtist(name);
            if (artist != null)
            {
                Artists.Add(artist);
                CommonUtils.SafeSort(Artists);
            }
            return artist;
        }

        /// <summary>
        /// Same pattern for genres: null from the base means nothing is added.
        /// </summary>
        public override Genre AddNewGenre(string name)
        {
            var genre = base.AddNewGenre(name);
            if (genre != null)
            {
                Genres.Add(genre);
                CommonUtils.SafeSort(Genres);
            }
            return genre;
        }

        /// <summary>
        /// Same pattern for custom groups.
        /// </summary>
        public override CustomGroup AddNewCustomGroup(string name)
        {
            var custom = base.AddNewCustomGroup(name);
            if (custom != null)
            {
                CustomGroups.Add(custom);
                CommonUtils.SafeSort(CustomGroups);
            }
            return custom;
        }

        /// <summary>
        /// Same pattern for composers.
        /// </summary>
        public override Composer AddNewComposer(string name)
        {
            var composer = base.AddNewComposer(name);
            if (composer != null)
            {
                Composers.Add(composer);
                CommonUtils.SafeSort(Composers);
            }
            return composer;
        }

        /// <summary>
        /// Same pattern for keys: Keys is re-sorted after each addition.
        /// </summary>
        public override Key AddNewKey(string name)
        {
            var key = base.AddNewKey(name);
            if (key != null)
            {
                Keys.Add(key);
                CommonUtils.SafeSort(Keys);
            }
            return key;
        }

        /// <summary>
        /// Same pattern for years.
        /// </summary>
        public override Year AddNewYear(string name)
        {
            var year = base.AddNewYear(name);
            if (year != null)
            {
                Years.Add(year);
                CommonUtils.SafeSort(Years);
            }
            return year;
        }

        /// <summary>
        /// Same pattern for signatures.
        /// </summary>
        public override Signature AddNewSignature(string name)
        {
            var sig = base.AddNewSignature(name);
            if (sig != null)
            {
                Signatures.Add(sig);
                CommonUtils.SafeSort(Signatures);
            }
            return sig;
        }

        /// <summary>
        /// Dispatches on the group type to the matching creator and returns null for a type it does
        /// not know. Setlists and collections go through AddSetlist and AddCollection, which also
        /// register the new group in SetlistMapping or CollectionMapping.
        /// </summary>
        public SongGroup AddNewGroup(string name, int groupType)
        {
            if (groupType == SongGroup.GROUP_ID_ALBUM)
                return AddNewAlbum(name);
            if (groupType == SongGroup.GROUP_ID_ARTIST)
                return AddNewArtist(name);
            if (groupType == SongGroup.GROUP_ID_COMPOSER)
                return AddNewComposer(name);
            if (groupType == SongGroup.GROUP_ID_CUSTOM_GROUP)
                return AddNewCustomGroup(name);
            if (groupType == SongGroup.GROUP_ID_GENRE)
                return AddNewGenre(name);
            if (groupType == SongGroup.GROUP_ID_KEY)
                return AddNewKey(name);
            if (groupType == SongGroup.GROUP_ID_SIGNATURE)
                return AddNewSignature(name);
            if (groupType == SongGroup.GROUP_ID_SRC_TYPE)
                return AddNewSourceType(name);
            if (groupType == SongGroup.GROUP_ID_SETLIST)
                return AddSetlist(name);
            if (groupType == SongGroup.GROUP_ID_COLLECTION)
                return AddCollection(name);
            if (groupType == SongGroup.GROUP_ID_YEAR)
                return AddNewYear(name);
            return null;
        }

        /// <summary>
        /// Looks the id up in the mapping for the given type. An unknown type, or an exception
        /// during lookup, gives null.
        /// </summary>
        public SongGroup GetGroup(int groupType, int id)
        {
            try
            {
                if (groupType == SongGroup.GROUP_ID_ALBUM)
                    return AlbumMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_ARTIST)
                    return ArtistMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_COMPOSER)
                    return ComposerMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_CUSTOM_GROUP)
                    return CustomMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_GENRE)
                    return GenreMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_KEY)
                    return KeyMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_SIGNATURE)
                    return SignatureMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_SRC_TYPE)
                    return SourceMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_SETLIST)
                    return SetlistMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_COLLECTION)
                    return CollectionMapping.Get(id);
                if (groupType == SongGroup.GROUP_ID_YEAR)
                    return YearMapping.Get(id);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Used for copying complete objects from TransferData
        /// </summary>
        public SongGroup AddNewGroup(SongGroup group, bool addSetlistNotes)
        {
            // Creates the group by name and type, then copies sort order, direction and both dates
            // from the source. Those values are written back to the row because the creators store
            // their own defaults. The whole copy runs in one transaction.
            if (group == null) return null;
            BeginTransaction();
            var newGroup = AddNewGroup(group.ToString(), group.GroupId);
            newGroup.SortBy = group.SortBy;
            newGroup.Ascending = group.Ascending;
            newGroup.CreationDate = group.CreationDate;
            newGroup.LastModified = group.LastModified;
            // Setlists also carry the last page and last song positions, so their row is rewritten
            // with those as well.
            if (newGroup.GroupId == SongGroup.GROUP_ID_SETLIST)
            {
                Setlist newSet = (Setlist)newGroup;
                Setlist other = (Setlist)group;
                newSet.LastPage = other.LastPage;
                newSet.LastSong = other.LastSong;
                ContentValues values = new ContentValues();
                values.Put(SetlistTable.SortBy, newSet.SortBy);
                values.Put(SetlistTable.LastPage, newSet.LastPage);
                values.Put(SetlistTable.LastSong, newSet.LastSong);
                values.Put(SetlistTable.CreationDate, newSet.CreationDate);
                values.Put(SetlistTable.LastModified, newSet.LastModified);
                values.Put(SetlistTable.Ascending, (newSet.Ascending) ? 1 : 0);
                _db.Update(SetlistTable.Table, values, "_id=?", new object[] { newSet.Id });
                // The notes map is copied, then each entry with text is written.
                // SetSetlistSongNotes deletes an entry whose text is empty, so empty notes are
                // left out here.
                if (addSetlistNotes && other.SongNotesMap != null)
                {
                    newSet.SongNotesMap = new SparseArray<SetlistSongNotes>(other.SongNotesMap);
                    int num = newSet.SongNotesMap.Count;
                    List<SetlistSongNotes> list = new List<SetlistSongNotes>(newSet.SongNotesMap.Values);
                    foreach (SetlistSongNotes notes in list)
                    {
                        if (notes.Notes.Length > 0)
                        {
                            SetSetlistSongNotes(newSet, notes);
                        }
                    }
                }
            }
            else
            {
                ContentValues values = new ContentValues();
                values.Put(SetlistTable.SortBy, newGroup.SortBy);
                values.Put(SetlistTable.CreationDate, newGroup.CreationDate);
                values.Put(SetlistTable.LastModified, newGroup.LastModified);
                values.Put(SetlistTable.Ascending, (newGroup.Ascending) ? 1 : 0);
                // Other group types are updated in the table described by the source group's
                // DbList, keyed by the new group's id.
                _db.Update(group.DbList.GROUP_TABLE, values, group.DbList.GROUP_ID + "=?", new object[] { newGroup.Id });
            }
            EndTransaction(true);
            return newGroup;
        }

        /// <summary>
        /// Deletes the song's rows from the four MIDI-related tables, then drops its listening
        /// commands under the manager lock. It uses its own transaction only when the caller has
        /// none. On an exception that transaction is ended without being marked successful, and
        /// false is returned.
        /// </summary>
        public bool RemoveMidiCommands(Song song, bool inTransaction)
        {
            if (!inTransaction)
                _db.BeginTransaction();
            try
            {
                var songIdArgs = new object[] { song.Id };
                _db.Delete(ChannelTable.Table, "song_id=?", songIdArgs);
                _db.Delete(ControlTable.Table, "song_id=?", songIdArgs);
                _db.Delete(MidiStringTable.Table, "song_id=?", songIdArgs); // StringTable is the hidden-string class
                _db.Delete(CustomTable.Table, "song_id=?", songIdArgs);
                lock (this)
                    RemoveMidiListenCommands(song);
            }
            catch (Exception)
            {
                if (!inTransaction)
                    _db.EndTransaction();
                return false;
            }

            if (!inTransaction)
            {
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Makes sure the song's detail tables are loaded, so Files, AudioFiles and MidiCommands
        /// are filled. It then flags files for deletion, removes the song's rows, MIDI listeners
        /// and group links, and clears the song. The flags only mark files; nothing on disk is
        /// deleted by this method.
        /// </summary>
        public bool RemoveSong(Song song, bool deleteFiles, bool deleteAudioFiles, bool inTransaction)
        {
            if (!song.TableValuesInitialized)
            {
                InitializeSong(song, false);
            }

            // delete the files if necessary
            if (deleteFiles)
            {
                foreach (SongFile file in song.Files)
                {
                    // Blank and invalid entries are never flagged.
                    if (file.IsBlank || file.IsInvalid) continue;
                    // On an Android tablet, an internal file whose path has no delimiter is
                    // flagged directly, without checking whether other songs use it.
                    if (file.IsInternal && TabletConfig.IsAndroidTablet && !file.AndroidPath.Contains(TabletConfig.PathDelimiter))
                    {
                        file.FlaggedForDeletion = true;
                        continue;
                    }
                    // A file listed by more than one song row is kept. Example: a PDF shared by
                    // two songs counts 2 and is not flagged.
                    if (GetSongFileCount(file.AndroidPath) > 1)
                        continue;
                    file.FlaggedForDeletion = true;
                }
            }
            if (deleteAudioFiles)
            {
                foreach (AudioFile audioFile in song.AudioFiles)
                {
                    // Audio files follow the same rule, with "/" as the path test.
                    if (audioFile.IsInternal && !audioFile.AndroidPath.Contains("/"))
                    {
                        audioFile.FlaggedForDeletion = true;
                        continue;
                    }
                    if (GetSongAudioFileCount(audioFile.AndroidPath) > 1)
                        continue;
                    audioFile.FlaggedForDeletion = true;
                }
            }

            if (!inTransaction)
                _db.BeginTransaction();
            // The single-argument overload removes the song's main rows. Everything below runs
            // only when it succeeds.
            if (RemoveSong(song))
            {
                // remove the song from the lists
                lock (this)
                {
                    Songs.Remove(song);
                    SongMapping.Remove(song.Id);
                }

                // delete the rest of the song data
                var songIdArgs = new object[] { song.Id };
                // A failure deleting the metronome rows is swallowed, so the rest of the cleanup
                // still runs.
                try
                {
                    _db.Delete(MetronomeTable.Table, "song_id=?", songIdArgs);
                    _db.Delete(MetronomeTempoTable.Table, "song_id=?", songIdArgs);
                }
                catch (Exception)
                {
                }
                // remove MIDI data
                lock (this)
                {
                    // Matches are collected first and removed afterwards, because removing from a
                    // list while a foreach walks it throws an InvalidOperationException. Each
                    // match is paired with its list by index in the two lists.
                    List<List<MidiCommand>> outListCmds = new List<List<MidiCommand>>();
                    List<MidiCommand> outCmds = new List<MidiCommand>();
                    foreach (var cmd in song.MidiCommands)
                    {
                        for (var i = 0; i < ListenCommands.Count; ++i)
                        {
                            foreach (var list in ListenCommands.Values)
                            {
                                foreach (var _ in list)
                                {
                                    if (cmd.Id != _.Id) continue;
                                    outListCmds.Add(list);
                                    outCmds.Add(_);
                                    MidiMap.Remove(_);
                                }
                            }
                        }
                    }
                    // The i-th command is removed from the i-th recorded list; MidiMap entries
                    // were already removed during the scan.
                    for (int i = 0; i < outCmds.Count; ++i)
                    {
                        outListCmds[i].Remove(outCmds[i]);
                    }
                }
                _db.Delete(MidiCommandTable.Table, "song_id=?", songIdArgs);
                // remove custom groups
                _db.Delete(AlbumSongsTable.Table, "song_id=?", songIdArgs);
                _db.Delete(CustomTable.Table, "song_id=?", songIdArgs);
                _db.Delete(ArtistTable.Table, "song_id=?", songIdArgs);
                _db.Delete(GenreTable.Table, "song_id=?", songIdArgs);
                if (!inTransaction)
                {
                    _db.SetTransactionSuccessful();
                    _db.EndTransaction();
                }

                // remove song from recent list
                for (int i = 0; i < Recent.Count; ++i)
                {
                    if (ReferenceEquals(Recent[i].Song, song))
                    {
                        Recent.RemoveAt(i);
                        --i;
                    }
                }

                // The song's in-memory data is released only on the success path.
                song.ClearData();
                return true;
            }

            // Reached when the base removal failed: an owned transaction is ended without being
            // marked successful.
            if (!inTransaction)
                _db.EndTransaction();
            return false;
        }

        /// <summary>
        /// Finds and returns the number of songs using the specified file
        /// </summary>
        public int GetSongFileCount(string file)
        {
            // Counts matching rows, not distinct songs, so a song that lists the same file twice
            // counts twice. The name is reduced by RemoveStorageDirFromPath first, so it is
            // compared in the same stored form.
            int ret = 0;
            var shortName = RemoveStorageDirFromPath(file);
            using (var cursor = _db.Query(
                SongFileTable.Table,
                new[] { SongFileTable.SongId },
                SongFileTable.FileName + "=?",
                new object[] { shortName }, null, null, null)
            )
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        ret++;
                    } while (cursor.MoveToNext());
                }
            }
            return ret;
        }

        public int GetSongAudioFileCount(string file)
        {
            // Same row count as GetSongFileCount, run against the audio file table.
            int ret = 0;
            string shortName = RemoveStorageDirFromPath(file);
            using (Cursor cursor = _db.Query(
                    SongAudioFileTable.Table,
                    new[] { SongAudioFileTable.SongId },
                    SongAudioFileTable.FileName + "=?",
                    new object[] { shortName }, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        ret++;
                    } while (cursor.MoveToNext());
                }
            }
            return ret;
        }

        /// <summary>
        /// Lays out the text document of a song file (plain text or ChordPro, as its contents
        /// say) and hands it to the callback; null when it cannot be built.
        /// </summary>
        public async Task<TextDocument> LoadTextFile(Song song, SongFile file, Func<TextDocument, Task<bool>> onLoaded)
        {
            // LocalPath is preferred when it is set; otherwise the file's own Path is used.
            string path = string.IsNullOrEmpty(file.LocalPath) ? file.Path : file.LocalPath;
            TextDocument doc = ChordProDocument.ChooseDocumentType(path, file.TextDisplaySettings.Encoding, DisplayConfig.Density);
            // Returns null, without calling the callback, when no document type can be chosen or
            // initialization fails.
            if (doc == null || !TextDocument.InitializeTextDocument(doc, file, true))
                return null;
            // The callback is awaited before the document is returned; its bool result is not
            // checked.
            if (onLoaded != null)
                await onLoaded(doc);
            return doc;
        }

        /// <summary>
        /// Lays out a text file that belongs to no song and hands it to the callback.
        /// </summary>
        public async Task LoadTextFile(System.IO.FileInfo info, Func<TextDocument, Task> onLoaded)
        {
            // The file exists only for this load: it has no song and is given a fresh
            // TextDisplaySettings, so its Encoding can be read on the next line.
            var file = new SongFile(info.FullName, 0, FilePath.FILE_TYPE_TEXT, "1", 1, 0, 0, 0) { TextDisplaySettings = new TextDisplaySettings(-1) };
            TextDocument doc = ChordProDocument.ChooseDocumentType(info.FullName, file.TextDisplaySettings.Encoding, DisplayConfig.Density);
            // Nothing is returned here: the callback is the only way the document leaves this
            // method, and it runs only when the document was built.
            if (doc != null && TextDocument.InitializeTextDocument(doc, file, true) && onLoaded != null)
                await onLoaded(doc);
        }

        /// <summary>
        /// Removes the text display settings stored for the song's files (the song no longer has
        /// a text file of its own).
        /// </summary>
        public void DeleteTextDisplaySettings(Song song)
        {
            // One delete runs per file, keyed by the file's id. An exception for one file is
            // swallowed, so the others are still tried.
            foreach (SongFile file in song.Files)
            {
                try
                {
                    _db.Delete(global::j.a(62877), global::j.a(63296), new object[] { file.Id });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Stores the key of the file's text display settings (the column ReadTextDisplaySettings
        /// reads it from).
        /// </summary>
        public bool UpdateTextDisplaySettingsKey(SongFile file)
        {
            try
            {
                // Returns true when the update runs, even if it matched no row (>= 0). Any
                // exception, such as a file with no display settings, gives false.
                var values = new ContentValues();
                values.Put(global::j.a(63150), file.TextDisplaySettings.DocKey.TotalKey);
                return _db.Update(global::j.a(62877), values, global::j.a(63296), new object[] { file.Id }) >= 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes only the zoom and pan of the orientation being changed, keyed by song and page
        /// number. Unlike the sharpen setters, it needs at least one matching row to return true,
        /// and it does not mark the song modified.
        /// </summary>
        public bool UpdatePosition(Song song, int page, PageInfo info, bool landscape)
        {
            var values = new ContentValues();
            if (landscape)
            {
                values.Put(SongPageTable.LandscapeZoom, info.LandscapeZoom);
                values.Put(SongPageTable.LandscapePanX, info.LandscapePanX);
                values.Put(SongPageTable.LandscapePanY, info.LandscapePanY);
            }
            else
            {
                values.Put(SongPageTable.PortraitZoom, info.PortraitZoom);
                values.Put(SongPageTable.PortraitPanX, info.PortraitPanX);
                values.Put(SongPageTable.PortraitPanY, info.PortraitPanY);
            }
            return _db.Update(SongPageTable.Table, values, "song_id=? AND pageNum=?", new object[] { song.Id, page }) >= 1;
        }

        /// <summary>
        /// This is meant to be used when exiting cropping mode without an apply.
        /// It restores all pages to their original positions.
        /// </summary>
        public bool UpdatePositionAll(Song song, bool inTransaction, HashSet<PageInfo> set)
        {
            // Writes both orientations for every page in the set. The result is ANDed, so one page
            // without a row makes it false while the other pages are still written. The song is
            // not marked modified.
            var ret = true;
            if (!inTransaction)
                _db.BeginTransaction();
            try
            {
                // The argument array is reused; only its second slot, the page number, changes for
                // each page.
                var args = new object[] { song.Id, 0 };
                var values = new ContentValues();
                foreach (var info in set)
                {
                    values.Clear();
                    values.Put(SongPageTable.LandscapeZoom, info.LandscapeZoom);
                    values.Put(SongPageTable.LandscapePanX, info.LandscapePanX);
                    values.Put(SongPageTable.LandscapePanY, info.LandscapePanY);
                    values.Put(SongPageTable.PortraitZoom, info.PortraitZoom);
                    values.Put(SongPageTable.PortraitPanX, info.PortraitPanX);
                    values.Put(SongPageTable.PortraitPanY, info.PortraitPanY);
                    args[1] = info.AbsolutePage;
                    ret &= _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                        SongPageTable.PageNum + "=?", args) >= 1;
                }
                if (!inTransaction)
                {
                    _db.SetTransactionSuccessful();
                    _db.EndTransaction();
                }
                return ret;
            }
            catch (Exception)
            {
            }
            // After an exception, an owned transaction is ended only if it is still open, and
            // false is returned.
            if (!inTransaction && _db.InTransaction)
                _db.EndTransaction();
            return false;
        }

        /// <summary>
        /// Resets the portrait and landscape positions of all pages of the setlist's songs.
        /// </summary>
        public bool ResetPositionAll(Setlist setlist)
        {
            // Sets zoom to 100 and both pans to 0 in both orientations, for every page row of each
            // song (PageNum >= 0), all in one transaction.
            var ret = true;
            _db.BeginTransaction();
            try
            {
                var values = new ContentValues();
                foreach (var song in setlist.Songs)
                {
                    values.Clear();
                    values.Put(SongPageTable.LandscapeZoom, 100f);
                    values.Put(SongPageTable.LandscapePanX, 0f);
                    values.Put(SongPageTable.LandscapePanY, 0f);
                    values.Put(SongPageTable.PortraitZoom, 100f);
                    values.Put(SongPageTable.PortraitPanX, 0f);
                    values.Put(SongPageTable.PortraitPanY, 0f);
                    ret &= _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                        SongPageTable.PageNum + " >= 0", new object[] { song.Id }) >= 1;
                    // Once one song matches no rows, ret stays false, so later songs are still
                    // reset but no longer marked modified. Example: with songs A, B, C and no rows
                    // for B, C is updated but C's last-modified is not changed.
                    if (ret) UpdateLastModified(song);
                }
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                return ret;
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return false;
        }

        /// <summary>
        /// Updates the portrait or landscape positions of all pages applying a crop.
        /// </summary>
        public bool UpdatePositionAll(Song song, HashSet<PageInfo> set, bool landscape)
        {
            // Unlike the overload above, it writes only the chosen orientation and always opens
            // its own transaction. The page number is bound as a string.
            var ret = true;
            _db.BeginTransaction();
            try
            {
                var args = new object[] { song.Id, "" };
                var values = new ContentValues();
                foreach (var info in set)
                {
                    values.Clear();
                    if (landscape)
                    {
                        values.Put(SongPageTable.LandscapeZoom, info.LandscapeZoom);
                        values.Put(SongPageTable.LandscapePanX, info.LandscapePanX);
                        values.Put(SongPageTable.LandscapePanY, info.LandscapePanY);
                    }
                    else
                    {
                        values.Put(SongPageTable.PortraitZoom, info.PortraitZoom);
                        values.Put(SongPageTable.PortraitPanX, info.PortraitPanX);
                        values.Put(SongPageTable.PortraitPanY, info.PortraitPanY);
                    }
                    args[1] = info.AbsolutePage.ToString();
                    ret &= _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                        SongPageTable.PageNum + "=?", args) >= 1;
                }
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                // The song is marked modified once, after commit, whether or not every page
                // matched.
                UpdateLastModified(song);
                return ret;
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return false;
        }


        public bool UpdatePan(Song song, HashSet<PageInfo> set, bool landscape)
        {
            // Writes only the pan values of one orientation, keeping zoom. The song id is bound as
            // a string. The song is not marked modified.
            var ret = true;
            _db.BeginTransaction();
            string sSongId = song.Id.ToString();
            try
            {
                var values = new ContentValues();
                foreach (var info in set)
                {
                    values.Clear();
                    if (landscape)
                    {
                        values.Put(SongPageTable.LandscapePanX, info.LandscapePanX);
                        values.Put(SongPageTable.LandscapePanY, info.LandscapePanY);
                    }
                    else
                    {
                        values.Put(SongPageTable.PortraitPanX, info.PortraitPanX);
                        values.Put(SongPageTable.PortraitPanY, info.PortraitPanY);
                    }
                    var args = new object[] { sSongId, info.AbsolutePage };
                    ret &= _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                        SongPageTable.PageNum + "=?", args) >= 1;
                }
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                return ret;
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return false;
        }

        public bool UpdateHalfPagePositions(Song song, PageInfo info)
        {
            // Both half-page offsets for one page are written in a single update.
            var values = new ContentValues();
            values.Put(SongPageTable.FirstHalfOffsetY, info.FirstHalfOffsetY);
            values.Put(SongPageTable.SecondHalfOffsetY, info.SecondHalfOffsetY);
            _db.BeginTransaction();
            var b = _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                SongPageTable.PageNum + "=?", new object[] { song.Id, info.AbsolutePage }) >= 1;
            // The transaction is marked successful even when no row matched, so it commits in
            // every non-throwing case.
            if (b) UpdateLastModified(song);
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
            return b;
        }

        /// <summary>
        /// A single-column update with no transaction; the song is marked modified only when a row
        /// changed.
        /// </summary>
        public bool UpdateVerticalZoom(Song song, double zoom)
        {
            var values = new ContentValues();
            values.Put(SongTable.VerticalScrollZoom, zoom);
            var b = _db.Update(SongTable.Table, values, "_id=?", new object[] { song.Id }) >= 1;
            if (b) UpdateLastModified(song);
            return b;
        }

        public bool ResetVerticalZoom(Setlist setlist)
        {
            // Writes a zoom of 1 for every song in the setlist. Every song is marked modified
            // whatever its update returned. The result is false if any song had no row.
            _db.BeginTransaction();
            var values = new ContentValues();
            values.Put(SongTable.VerticalScrollZoom, 1d);
            var status = true;
            foreach (var song in setlist.Songs)
            {
                status &= _db.Update(SongTable.Table, values, "_id=?", new object[] { song.Id }) >= 1;
                UpdateLastModified(song);
            }
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
            return status;
        }

        public bool UpdateTempo(Song song, int tempoIndex)
        {
            // Returns false without touching the database when the index is past the end of
            // Tempos. The stored row is found by song id and tempo index.
            if (tempoIndex >= song.Tempos.Count) return false;
            var values = new ContentValues();
            values.Put(MetronomeTempoTable.Tempo, song.Tempos[tempoIndex]);
            var status = _db.Update(MetronomeTempoTable.Table, values, MetronomeTempoTable.SongId + "=? AND " +
                MetronomeTempoTable.Index + "=?", new object[] { song.Id, tempoIndex }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateSig1(Song song)
        {
            // This and the next four setters each write one metronome field from
            // song.MetronomeSettings. They return false when there are no settings, and mark the
            // song modified whenever the update runs, even on zero rows.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.Sig1, song.MetronomeSettings.Sig1);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateSig2(Song song)
        {
            // Writes the second signature value only; the first is written by UpdateSig1.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.Sig2, song.MetronomeSettings.Sig2);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateSubdivision(Song song)
        {
            // The subdivision value comes from SubDiv in the settings.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.Subdivisions, song.MetronomeSettings.SubDiv);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateAccentFirst(Song song)
        {
            // Stored as 1 or 0.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.AccentFirst, (song.MetronomeSettings.AccentFirst) ? 1 : 0);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateSoundFx(Song song)
        {
            // Same single-field pattern for the sound effect choice.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.SoundFx, song.MetronomeSettings.SoundFx);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status) UpdateLastModified(song);
            return status;
        }

        public bool UpdateMetronomePlaybackSettings(Song song, PageInfo info)
        {
            // Two updates: the metronome row first, then the beats-per-page value for one page.
            // The page write runs only if the first update ran, and the result reflects the page
            // write.
            if (song == null || song.MetronomeSettings == null) return false;
            var values = new ContentValues();
            values.Put(MetronomeTable.AutoStart, (song.MetronomeSettings.AutoStart) ? 1 : 0);
            values.Put(MetronomeTable.CountIn, (song.MetronomeSettings.CountIn) ? 1 : 0);
            values.Put(MetronomeTable.MeasureCount, song.MetronomeSettings.MeasureCount);
            values.Put(MetronomeTable.AutoTurn, (song.MetronomeSettings.AutoTurn) ? 1 : 0);
            var status = _db.Update(MetronomeTable.Table, values,
                MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
            if (status)
            {
                UpdateLastModified(song);
                values.Clear();
                values.Put(SongPageTable.Beats, info.BeatsPerPage);
                status = _db.Update(SongPageTable.Table, values, SongPageTable.SongId + "=? AND " +
                    SongPageTable.PageNum + "=?", new object[] { song.Id, info.AbsolutePage }) >= 0;
            }
            return status;
        }

        public bool UpdateMetronomePlaybackSettings(List<Song> songs)
        {
            // Songs without metronome settings are skipped. Once one update fails, status stays
            // false and later songs are written but no longer marked modified. The transaction is
            // committed in every case.
            if (songs == null) return false;
            _db.BeginTransaction();
            bool status = true;
            foreach (var song in songs)
            {
                if (song.MetronomeSettings == null) continue;
                var values = new ContentValues();
                values.Put(MetronomeTable.AutoStart, (song.MetronomeSettings.AutoStart) ? 1 : 0);
                values.Put(MetronomeTable.CountIn, (song.MetronomeSettings.CountIn) ? 1 : 0);
                values.Put(MetronomeTable.MeasureCount, song.MetronomeSettings.MeasureCount);
                values.Put(MetronomeTable.AutoTurn, (song.MetronomeSettings.AutoTurn) ? 1 : 0);
                status &= _db.Update(MetronomeTable.Table, values,
                    MetronomeTable.SongId + "=?", new object[] { song.Id }) >= 0;
                if (status) UpdateLastModified(song);
            }
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
            return status;
        }

        public bool UpdateAllLinkRadius(Link link)
        {
            // The given link's radius is copied to every link of every loaded song. Songs whose
            // links changed are marked modified. A single update with a null where clause then
            // sets Radius on every link row. It needs a saved link (Id >= 0).
            if (link == null || link.Id < 0) return false;
            _db.BeginTransaction();
            foreach (Song song in Songs)
            {
                var status = false;
                foreach (Link songLink in song.Links)
                {
                    if (songLink.Radius != link.Radius)
                    {
                        songLink.Radius = link.Radius;
                        status = true;
                    }
                }
                if (status)
                    UpdateLastModified(song);
            }
            var values = new ContentValues();
            values.Put(LinkTable.Radius, link.Radius);
            _db.Update(LinkTable.Table, values, null, null);
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
            return true;
        }

        // If song is in the DB it will update the song. Otherwise it simply returns false.
        public bool UpdateSong(Song curSong, Song originalSong, List<Album> albums,
            List<Artist> artists, List<Genre> genres, List<Composer> composers,
            List<CustomGroup> customGroups, List<Key> keys, List<Signature> sigs,
            List<SourceType> sourceTypes, List<Year> years, List<Collection> collections,
            bool inTransaction)
        {
            // curSong holds the edited values and originalSong is the library instance. The steps
            // are: the song row, group membership deltas, the group lists on curSong, tempos,
            // metronome settings, and then UpdateSongData for pages, files, links, buttons and
            // MIDI. Everything shares one transaction unless the caller already holds one.
            if (!inTransaction)
                _db.BeginTransaction();
            // song table
            var currentTime = TimeUtils.GetCurrentTimeAsMillis();
            var values = new ContentValues();
            values.Put(SongTable.Title, curSong.Title);
            values.Put(SongTable.CustomSortTitle, curSong.CustomSortTitle);
            values.Put(SongTable.Difficulty, curSong.Difficulty);
            values.Put(SongTable.Keywords, curSong.Keywords);
            values.Put(SongTable.CustomText1, curSong.Custom);
            values.Put(SongTable.CustomText2, curSong.Custom2);
            values.Put(SongTable.VerticalScrollZoom, curSong.VerticalScrollZoom);
            values.Put(SongTable.OrientationLock, curSong.OrientationLock);
            values.Put(SongTable.Sharpen, curSong.Sharpen);
            values.Put(SongTable.SharpenLevel, curSong.SharpenLevel);
            values.Put(SongTable.Duration, curSong.Duration);
            values.Put(SongTable.Rating, curSong.Rating);
            values.Put(SongTable.AutoStartAudio, curSong.AutoStartAudio ? 1 : 0);
            values.Put(SongTable.SongId, curSong.SongId);
            // The new timestamp is stored both on curSong and in the row.
            curSong.LastModified = currentTime;
            values.Put(SongTable.LastModified, curSong.LastModified);

            // A changed custom sort title invalidates the cached sort value, so it is rebuilt from
            // the new title.
            if (!curSong.CustomSortTitle.Equals(originalSong.CustomSortTitle))
                curSong.ResetSortableValue();
            
            try
            {
                // curSong takes the original's id before the update, so every later write targets
                // the existing rows.
                curSong.Id = originalSong.Id;
                // No row with that id means the song is not in the database, and false is
                // returned.
                if (_db.Update(SongTable.Table, values, "_id=?", new object[] { curSong.Id }) <= 0)
                {
                    _db.EndTransaction();
                    return false;
                }

                // Custom groups.
                var songIdArgs = new object[] { originalSong.Id };
                // Each ResolveDelta call is passed true, so it joins this transaction instead of
                // opening its own.
                ResolveDelta(albums, originalSong.Albums, curSong, originalSong, true);
                ResolveDelta(artists, originalSong.Artists, curSong, originalSong, true);
                ResolveDelta(genres, originalSong.Genres, curSong, originalSong, true);
                ResolveDelta(composers, originalSong.Composers, curSong, originalSong, true);
                ResolveDelta(customGroups, originalSong.CustomGroups, curSong, originalSong, true);
                ResolveDelta(keys, originalSong.Keys, curSong, originalSong, true);
                ResolveDelta(sigs, originalSong.Signatures, curSong, originalSong, true);
                ResolveDelta(sourceTypes, originalSong.SourceTypes, curSong, originalSong, true);
                ResolveDelta(years, originalSong.Years, curSong, originalSong, true);
                ResolveDelta(collections, originalSong.Collections, curSong, originalSong, true);

                // The in-memory group lists are replaced only after the membership rows have been
                // reconciled.
                curSong.SetAlbums(albums);
                curSong.SetArtists(artists);
                curSong.SetGenres(genres);
                curSong.SetComposers(composers);
                curSong.SetSourceTypes(sourceTypes);
                curSong.SetCustomGroups(customGroups);
                curSong.SetKeys(keys);
                curSong.SetSignatures(sigs);
                curSong.SetYears(years);
                curSong.SetCollections(collections);


                // metronome
                _db.Delete(MetronomeTempoTable.Table, "song_id=?", songIdArgs);
                // Tempos are deleted and re-inserted by position, so the order in Tempos becomes
                // the stored index.
                for (int i = 0; i < curSong.Tempos.Count; i++)
                {
                    AddTempoForSong(curSong.Tempos[i], i, curSong);
                }
                // recreate metronome settings if they did not previously exist
                if (curSong.MetronomeSettings == null)
                {
                    // Settings rows are created for a song that had none, so the metronome
                    // updaters above find a row.
                    curSong.MetronomeSettings = new MetronomeSettings();
                    CreateMetronomeSettings(curSong);
                }
                curSong.MetronomeSettings.Tempos = curSong.Tempos;

                // UpdateSongData is also passed true; only its result decides commit or failure
                // here.
                if (UpdateSongData(curSong, originalSong, true))
                {
                    if (!curSong.CustomSortTitle.Equals(originalSong.CustomSortTitle))
                        originalSong.LastNonSortableValue = "";
                    if (!inTransaction)
                    {
                        _db.SetTransactionSuccessful();
                        _db.EndTransaction();
                    }
                    return true;
                }
                if (!inTransaction)
                    _db.EndTransaction();
                return false;
            }
            catch (Exception)
            {
                // An exception ends an owned transaction only if the database is open and still in
                // a transaction.
                if (!inTransaction)
                {
                    if (_db.IsOpen && _db.InTransaction)
                        _db.EndTransaction();
                }
                return false;
            }
        }

        /// <summary>
        /// Rewrites a song's files and page rows, for example after its text pages change. The
        /// page, scroll, half-page, auto-scroll and annotation rows are deleted, and each page is
        /// re-added with false as AddPage's third argument. It always uses its own transaction; any
        /// exception ends it and returns false.
        /// </summary>
        public bool UpdateTextPages(Song song)
        {
            try
            {
                var songIdArgs = new object[] { song.Id };
                _db.BeginTransaction();
                UpdateSongFiles(song, false, true);
                _db.Delete(SongPageTable.Table, "song_id=?", songIdArgs);
                _db.Delete(ScrollSettingsTable.Table, "song_id=?", songIdArgs);
                _db.Delete(HalfPagePosTable.Table, "song_id=?", songIdArgs);
                _db.Delete(AutoScrollTable.Table, "song_id=?", songIdArgs);
                _db.Delete(AnnotationTable.Table, "song_id=?", songIdArgs);
                foreach (var info in song.Pages)
                {
                    AddPage(song, info, false);
                }
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                return true;
            }
            catch (Exception)
            {
                if (_db.InTransaction)
                    _db.EndTransaction();
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the song's dependent tables by delete-and-reinsert: files, pages, scroll data,
        /// crops, audio files, links, bookmarks, smart buttons and MIDI commands. It returns true
        /// on success, including when running inside a caller's transaction, and false after an
        /// exception.
        /// </summary>
        public bool UpdateSongData(Song song, Song originalSong, bool inTransaction)
        {
            try
            {
                if (!inTransaction)
                    _db.BeginTransaction();

                var songIdArgs = new object[] { song.Id };
                UpdateSongFiles(song, false, true);
                _db.Delete(SongPageTable.Table, "song_id=?", songIdArgs);
                _db.Delete(ScrollSettingsTable.Table, "song_id=?", songIdArgs);
                _db.Delete(HalfPagePosTable.Table, "song_id=?", songIdArgs);
                _db.Delete(AutoScrollTable.Table, "song_id=?", songIdArgs);
                _db.Delete(CropTable.Table, "song_id=?", songIdArgs);
                // Auto-scroll settings are written back right after their old rows are deleted.
                SetAutoScrollSettings(song);
                // When the edited song is a separate object, the original's page annotations are
                // deleted. The new pages are then added with true as AddPage's third argument.
                if (!ReferenceEquals(originalSong, song))
                {
                    foreach (var info in originalSong.Pages)
                    {
                        if (info.Annotations != null && info.Annotations.Count > 0)
                        {
                            DeleteAnnotations(info.Annotations, true);
                        }
                    }
                }

                foreach (var info in song.Pages)
                    AddPage(song, info, !ReferenceEquals(originalSong, song));

                UpdateSongAudioFiles(song, false, true);

                // links
                _db.Delete(LinkTable.Table, "song_id=?", songIdArgs);
                foreach (var link in song.Links)
                    AddLink(link);
                // Bookmark rows and their mapping rows are deleted. Only smart buttons are
                // re-added below, through AddSmartButton.
                _db.Delete(BookmarkTable.Table, "song_id=?", songIdArgs);
                _db.Delete(BookmarkMidiActionIDMap.Table, "song_id=?", songIdArgs);
                _db.Delete(BookmarkMidiCommandIDMap.Table, "song_id=?", songIdArgs);
                _db.Delete(BookmarkTags.Table, "song_id=?", songIdArgs);
                _db.Delete(SmartButtonTable.Table, "song_id=?", songIdArgs);
                _db.Delete(SbButtonTable.Table, "song_id=?", songIdArgs);
                _db.Delete(MidiCommandTable.Table, "song_id=?", songIdArgs);
                foreach (var button in song.SmartButtons)
                    AddSmartButton(song, button);

                // The original's listeners are removed before the new commands are added, so a
                // command kept through the edit is not listed twice.
                lock (this)
                {
                    if (originalSong != null)
                        RemoveMidiListenCommands(originalSong);
                }
                // Commands are registered against originalSong, so MidiMap links any listener to
                // the library instance rather than the edited copy.
                foreach (var cmd in song.MidiCommands)
                    AddMidiCommand(cmd, originalSong);

                if (!inTransaction)
                {
                    _db.SetTransactionSuccessful();
                    _db.EndTransaction();
                    return true;
                }
            }
            catch (Exception)
            {
                if (!inTransaction && _db.InTransaction)
                    _db.EndTransaction();
                return false;
            }

            // Reached when the caller holds the transaction: nothing is committed here, and true
            // is returned.
            if (!inTransaction && _db.InTransaction)
                _db.EndTransaction();
            return true;
        }

        /// <summary>
        /// Writes only the title column. It does not mark the song modified, and it returns true
        /// only when a row changed.
        /// </summary>
        public bool UpdateSongTitle(Song song)
        {
            try
            {
                var values = new ContentValues();
                values.Put(SongTable.Title, song.Title);
                return _db.Update(SongTable.Table, values, "_id=?", new object[] { song.Id }) > 0;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes every listener whose id matches one of the song's commands, across all lists,
        /// and drops its MidiMap entry. Taking the manager lock again inside a caller's lock is
        /// allowed, because Monitor locks are re-entrant.
        /// </summary>
        protected void RemoveMidiListenCommands(Song song)
        {
            // this needs to be locked so the iterator doesn't get corrupted
            lock (this)
            {
                for (int i = 0, commandsCount = song.MidiCommands.Count; i < commandsCount; ++i)
                {
                    MidiCommand song_cmd = song.MidiCommands[i];
                    // Lists are indexed 0 to Count-1, which matches the keys the constructor
                    // creates.
                    for (int j = 0, listsCount = ListenCommands.Count; j < listsCount; ++j)
                    {
                        List<MidiCommand> cmds = ListenCommands[j];
                        int commandsSize = cmds.Count;
                        // Walking backwards keeps indexes valid after RemoveAt. Example: removing
                        // index 3 of 5 leaves indexes 0 to 2, which are still unvisited,
                        // unchanged.
                        for (int k = commandsSize-1; k >= 0; k--)
                        {
                            MidiCommand cmd = cmds[k];
                            if (song_cmd.Id != cmd.Id) continue;
                            cmds.RemoveAt(k);
                            MidiMap.Remove(cmd);
                        }
                    }
                }
            }
        }

        public void ReadMidiListenCommands()
        {
            // Loads only commands flagged LoadOnRecv. Columns are read by position in this array:
            // 0 id, 1 type, 2 MSB, 3 LSB, 4 change mode, 5 channel, 6 string, 7 contents, 8 song
            // id, 9 Korg filter, 10 custom field, 11 load-on-receive, 12 input port, 13 label. Any
            // change to the array must keep these indexes in step.
            using (var cursor = _db.Query(
                MidiCommandTable.Table,
                new[] { MidiCommandTable.Id, MidiCommandTable.CommandType, MidiCommandTable.MSB,
                    MidiCommandTable.LSB, MidiCommandTable.ChangeMode, MidiCommandTable.Channel,
                    MidiCommandTable.String, MidiCommandTable.Contents, MidiCommandTable.SongId,
                    MidiCommandTable.KorgFilter, MidiCommandTable.CustomField, MidiCommandTable.LoadOnRecv,
                    MidiCommandTable.InputPort, MidiCommandTable.Label },
                MidiCommandTable.LoadOnRecv + "=1",
                null,
                null,
                null,
                null)
                )
            {
                if (cursor == null) return;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var songId = cursor.GetInt(8);
                            Song song = SongMapping.Get(songId);
                            // A continue inside a do-while jumps to the while test, so the cursor
                            // still advances past a skipped row.
                            if (song == null) continue;
                            var cmdId = cursor.GetInt(0);
                            var type = cursor.GetInt(1);
                            String label = cursor.GetString(13);
                            // Types of 8 and above are skipped, keeping every loaded command in
                            // one of the eight constructor lists.
                            if (type >= 8)
                                continue;
                            MidiCommand command;
                            // Three constructor forms: special commands need their stored
                            // system-exclusive bytes and are skipped when none exist, batch
                            // commands load their sub-commands, and every other type is built from
                            // the plain columns.
                            if (type == ControlTable.SPECIAL)
                            {
                                byte[] systemExclusive = GetMidiSysex(cursor.GetInt(0));
                                if (systemExclusive != null)
                                {
                                    command = new MidiCommand(label, cmdId, cursor.GetInt(2), cursor.GetInt(5),
                                            systemExclusive, false, true, cursor.GetString(12), "");
                                }
                                else continue;
                            }
                            else if (type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND)
                            {
                                var commands = GetBatchCommands(cmdId);
                                command = new MidiCommand(label, cmdId, cursor.GetInt(2), cursor.GetInt(5),
                                        commands, false, true, cursor.GetString(12), "");
                            }
                            else
                            {
                                command = new MidiCommand(label, cmdId, type, cursor.GetInt(2), cursor.GetInt(5), cursor.GetInt(4),
                                        cursor.GetInt(3), cursor.GetInt(6), cursor.GetInt(7), false,
                                        true, cursor.GetInt(9) > 0, cursor.GetInt(10) > 0,
                                        cursor.GetInt(11) > 0, cursor.GetString(12), "");
                            }
                            // Each command is filed under its own type and linked to its song. A
                            // failure on one row is swallowed so the rest still load.
                            ListenCommands.Get(command.Type).Add(command);
                            MidiMap[command] = song;
                        }
                        catch (Exception)
                        {
                        }
                    } while (cursor.MoveToNext());
                }
            }
        }

        /// <summary>
        /// The base stores the command. Only commands flagged LoadOnRecv become listeners. The lock
        /// covers both steps, so a lookup never sees a listener without its MidiMap entry.
        /// </summary>
        public override bool AddMidiCommand(MidiCommand cmd, Song song)
        {
            // lock so we don't get concurrency issues with ListenCommands
            lock (this)
            {
                if (base.AddMidiCommand(cmd, song))
                {
                    if (cmd.LoadOnRecv)
                    {
                        ListenCommands.Get(cmd.Type).Add(cmd);
                        MidiMap[cmd] = song;
                    }
                    return true;
                }
                return false;
            }
        }

        public void ReadMidiActions()
        {
            // Actions are read in ascending id order. Each action's commands come from
            // ReadMidiActionCommands. A row that fails is recorded in _lastError and skipped.
            var cursor = _db.Query(MidiActionsTable.Table, new[] {
                MidiActionsTable.ActionId, MidiActionsTable.Action },
                    null, null, null, null, MidiActionsTable.ActionId);
            if (cursor.MoveToFirst())
            {
                do
                {
                    try
                    {
                        var id = cursor.GetInt(0);
                        var action = cursor.GetInt(1);
                        var commands = ReadMidiActionCommands(id);
                        MidiActions.Add(new MidiAction(id, action, commands));
                    }
                    catch (Exception e)
                    {
                        _lastError = e.ToString();
                    }

                } while (cursor.MoveToNext());
            }
            // The cursor is closed explicitly here rather than with a using block.
            cursor.Close();
        }

        public List<MidiCommand> ReadMidiActionCommands(int actionId)
        {
            // Columns by position: 0 command id, 1 type, 2 MSB, 3 LSB, 4 change mode, 5 channel, 6
            // string, 7 contents, 8 Korg filter, 9 custom field, 10 send value, 11 input port, 12
            // label. The method returns the commands read so far, possibly none, rather than null
            // when anything fails.
            var commands = new List<MidiCommand>();
            try
            {
                var cursor = _db.Query(MidiActionsCommandsTable.Table, new string[] {
                    MidiActionsCommandsTable.CommandId, MidiActionsCommandsTable.CommandType,
                    MidiActionsCommandsTable.MSB, MidiActionsCommandsTable.LSB,
                    MidiActionsCommandsTable.ChangeMode, MidiActionsCommandsTable.Channel,
                    MidiActionsCommandsTable.String, MidiActionsCommandsTable.Contents,
                    MidiActionsCommandsTable.KorgFilter, MidiActionsCommandsTable.CustomField,
                    MidiActionsCommandsTable.SendValue, MidiActionsCommandsTable.InputPort, MidiActionsCommandsTable.Label },
                        MidiActionsCommandsTable.ActionId + "=?", new object[] { actionId },null, null, null);

                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var id = cursor.GetInt(0);
                            var type = cursor.GetInt(1);
                            String label = cursor.GetString(12);
                            // A special command with no stored system-exclusive bytes is left out
                            // of the list.
                            if (type == ControlTable.SPECIAL)
                            {
                                byte[] systemExclusive = GetMidiActionSysex(id);
                                if (systemExclusive != null)
                                    commands.Add(new MidiCommand(label, id, cursor.GetInt(2), cursor.GetInt(3), systemExclusive,
                                            false, false, cursor.GetString(11), ""));
                            }
                            else
                                commands.Add(new MidiCommand(label, cursor.GetInt(0), cursor.GetInt(1), cursor.GetInt(2), cursor.GetInt(3),
                                        cursor.GetInt(4), cursor.GetInt(5), cursor.GetInt(6), cursor.GetInt(7),
                                        false, false, cursor.GetInt(8) > 0, cursor.GetInt(9) > 0,
                                        cursor.GetInt(10) > 0, cursor.GetString(11), ""));
                        }
                        catch (Exception e)
                        {
                            _lastError = e.ToString();
                        }

                    } while (cursor.MoveToNext());
                }
                cursor.Close();
            }
            catch (Exception)
            {
            }
            return commands;
        }

        public bool AddMidiAction(MidiAction action)
        {
            // Inserts the action row and takes its id, then its commands. The transaction is
            // marked successful only when every command row was inserted. The finally block ends
            // it on every path, including the early return.
            _db.BeginTransaction();
            try
            {
                var values = new ContentValues();
                values.Put(MidiActionsTable.Action, action.Action);
                action.Id = (int)_db.Insert(MidiActionsTable.Table, null, values);
                if (!AddMidiActionCommands(action))
                    return false;
                _db.SetTransactionSuccessful();
            }
            finally
            {
                _db.EndTransaction();
            }
            // The action joins MidiActions only after a successful path with a valid id. The early
            // return on a command failure skips this step.
            if (action.Id >= 0)
            {
                MidiActions.Add(action);
            }
            return action.Id >= 0;
        }

        /// <summary>
        /// Writes one row per command and stores each new id on the command. It opens no
        /// transaction of its own, so callers wrap it. If one insert fails, status becomes false
        /// but the remaining commands are still written. An exception is recorded in _lastError and
        /// gives false.
        /// </summary>
        public bool AddMidiActionCommands(MidiAction action)
        {
            try
            {
                bool status = true;
                foreach (var cmd in action.Commands)
                {
                    var values = new ContentValues();
                    values.Put(MidiActionsCommandsTable.ActionId, action.Id);
                    values.Put(MidiActionsCommandsTable.CommandType, cmd.Type);
                    values.Put(MidiActionsCommandsTable.Cable, cmd.Cable);
                    values.Put(MidiActionsCommandsTable.Channel, cmd.Channel);
                    values.Put(MidiActionsCommandsTable.MSB, cmd.MSB);
                    values.Put(MidiActionsCommandsTable.LSB, cmd.LSB);
                    values.Put(MidiActionsCommandsTable.Value, cmd.Value);
                    values.Put(MidiActionsCommandsTable.CustomField, cmd.CustomField);
                    values.Put(MidiActionsCommandsTable.KorgFilter, cmd.SendMsb);
                    values.Put(MidiActionsCommandsTable.SendMsb, cmd.SendLsb);
                    values.Put(MidiActionsCommandsTable.SendValue, cmd.SendValue);
                    values.Put(MidiActionsCommandsTable.InputPort, cmd.InputPort);
                    values.Put(MidiActionsCommandsTable.Label, cmd.Label);
                    cmd.Id = (int)_db.Insert(MidiActionsCommandsTable.Table, null, values);
                    status &= cmd.Id >= 0;
                    // Special commands also get a row of system-exclusive bytes keyed by the new
                    // command id.
                    if (cmd.Id >= 0 && cmd.Type == ControlTable.SPECIAL)
                    {
                        values.Clear();
                        values.Put(MidiActionCommandsSysexTable.CommandId, cmd.Id);
                        byte[] sysExBytes = cmd.SysBytes;
                        // Null bytes become an empty array, stored on the command as well, so the
                        // row and the command agree.
                        if (sysExBytes == null)
                        {
                            sysExBytes = new byte[] { };
                            cmd.SysBytes = sysExBytes;
                        }
                        values.Put(MidiActionCommandsSysexTable.Sysex, sysExBytes);
                        _db.Insert(MidiActionCommandsSysexTable.Table, null, values);
                    }
                }

                return status;
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
            }
            return false;
        }

        public bool UpdateMidiAction(MidiAction action)
        {
            // Updates the action value and re-inserts its commands in one transaction. Old command
            // rows are deleted only when the new list has commands. Example: an empty Commands
            // list leaves the old rows in place and inserts nothing. Returns true even if the
            // action row matched nothing.
            _db.BeginTransaction();
            try
            {
                var values = new ContentValues();
                values.Put(MidiActionsTable.Action, action.Action);
                var midiActionIdArgs = new object[] { action.Id };
                if (action.Commands.Count > 0)
                    _db.Delete(MidiActionsCommandsTable.Table,
                        MidiActionsCommandsTable.ActionId + "=?", midiActionIdArgs);
                _db.Update(MidiActionsTable.Table, values,
                    MidiActionsTable.ActionId + "=?", midiActionIdArgs);
                if (!AddMidiActionCommands(action))
                    return false;
                _db.SetTransactionSuccessful();
            }
            finally
            {
                _db.EndTransaction();
            }
            return true;
        }

        public bool DeleteMidiAction(MidiAction action)
        {
            // Runs without a transaction. System-exclusive rows go by action id, command rows are
            // deleted here only for special commands, and the result reports whether the action
            // row itself was deleted.
            var midiActionIdArg = new object[] { action.Id };
            if (action.Commands.Count > 0)
            {
                _db.Delete(MidiActionCommandsSysexTable.Table,
                        MidiActionCommandsSysexTable.ActionId + "=?", midiActionIdArg);
                foreach (var cmd in action.Commands)
                    if (cmd.Type == ControlTable.SPECIAL)
                        _db.Delete(MidiActionsCommandsTable.Table,
                            MidiActionsCommandsTable.CommandId + "=?", new object[] { cmd.Id });
            }
            return _db.Delete(MidiActionsTable.Table, MidiActionsTable.ActionId + "=?", midiActionIdArg) > 0;
        }

        public bool DeleteActionMidiCommand(MidiCommand cmd)
        {
            // The system-exclusive row, if any, is deleted before the command row. The result
            // reports the command row delete.
            var midiCmdIdArg = new object[] { cmd.Id };
            if (cmd.Type == ControlTable.SPECIAL)
            {
                _db.Delete(MidiActionCommandsSysexTable.Table,
                        MidiActionCommandsSysexTable.CommandId + "=?", midiCmdIdArg);
            }
            return _db.Delete(MidiActionsCommandsTable.Table,
                MidiActionsCommandsTable.CommandId + "=?", midiCmdIdArg) > 0;
        }

        public bool UpdatePassword(SongFile file, string password)
        {
            // The password is set in memory first; true only when a row changed.
            file.Password = password;
            var values = new ContentValues();
            values.Put(SongFileTable.Password, password);
            return _db.Update(SongFileTable.Table, values, SongFileTable.SongFileId + "=?", new object[] { file.Id }) > 0;
        }

        public Setlist AddSetlist(string name)
        {
            // Inserts a new setlist with last page, last song and sort order all 0. On success it
            // is registered in Setlists and SetlistMapping. Its sortable value is built before the
            // list is sorted. On a failed insert, null is returned and nothing is registered.
            var setlist = new Setlist(name);
            setlist.SetDateCreated();
            var values = new ContentValues();
            values.Put(SetlistTable.Name, name);
            values.Put(SetlistTable.LastPage, 0);
            values.Put(SetlistTable.LastSong, 0);
            values.Put(SetlistTable.SortBy, 0);
            values.Put(SetlistTable.CreationDate, setlist.CreationDate);
            values.Put(SetlistTable.LastModified, setlist.LastModified);
            values.Put(CustomTable.Ascending, (setlist.Ascending) ? 1 : 0);
            var setlistId = (int)_db.Insert(SetlistTable.Table, null, values);
            if (setlistId >= 0)
            {
                setlist.Id = setlistId;
                Setlists.Add(setlist);
                SetlistMapping.Put(setlist.Id, setlist);
                setlist.GenerateSortableValue();
                CommonUtils.SafeSort(Setlists);
                return setlist;
            }
            return null;
        }

        public bool AddSetlist(Setlist setlist)
        {
            // Like the name overload, but it also writes one membership row per song in list
            // order, so repeated songs get repeated rows. The transaction is committed even when
            // some song rows failed; the result then is false.
            setlist.SetDateCreated();
            var values = new ContentValues();
            values.Put(SetlistTable.Name, setlist.Name);
            values.Put(SetlistTable.LastPage, 0);
            values.Put(SetlistTable.LastSong, 0);
            values.Put(SetlistTable.SortBy, 0);
            values.Put(SetlistTable.CreationDate, setlist.CreationDate);
            values.Put(SetlistTable.LastModified, setlist.LastModified);
            values.Put(CustomTable.Ascending, (setlist.Ascending) ? 1 : 0);
            _db.BeginTransaction();
            var setlistId = (int)_db.Insert(SetlistTable.Table, null, values);
            if (setlistId >= 0)
            {
                setlist.Id = setlistId;
                Setlists.Add(setlist);
                SetlistMapping[setlist.Id] = setlist;
                setlist.GenerateSortableValue();
                CommonUtils.SafeSort(Setlists);
                // add the songs
                bool status = true;
                foreach (var song in setlist.Songs)
                {
                    ContentValues cvValues = new ContentValues();
                    cvValues.Put(SetlistTable.Table + DbTable.Id, setlist.Id);
                    cvValues.Put(SetlistSongsTable.SongId, song.Id);
                    status &= _db.Insert(SetlistSongsTable.Table, null, cvValues) >= 0;
                }
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                return status;
            }
            _db.EndTransaction();
            return false;
        }

        public bool UpdateSetlist(Setlist setlist)
        {
            // set
            var values = new ContentValues();
            // The timestamp is set in memory first and then written with the other columns.
            setlist.LastModified = TimeUtils.GetCurrentTimeAsMillis();
            values.Put(SetlistTable.Name, setlist.Name);
            values.Put(SetlistTable.LastPage, setlist.LastPage);
            values.Put(SetlistTable.LastSong, setlist.LastSong);
            values.Put(SetlistTable.SortBy, setlist.SortBy);
            values.Put(SetlistTable.Ascending, (setlist.Ascending) ? 1 :0);
            values.Put(SetlistTable.LastModified, setlist.LastModified);
            var updateArgs = new object[] { setlist.Id };
            var rowsModified = _db.Update(SetlistTable.Table, values, SetlistTable.Id + "=?", updateArgs);
            if (rowsModified > 0)
            {
                // Notes are read from the database first if they were never loaded. Otherwise the
                // delete on the next line would lose them.
                if (setlist.SongNotesMap == null) ReadSetlistNotes(setlist);
                // Deletes every note row but keeps the map. The old note ids now point at deleted
                // rows, so SetSetlistSongNotes's update matches nothing and falls through to an
                // insert that assigns new ids.
                ClearSetlistSongNotes(setlist, false);
                if (setlist.SongNotesMap != null && setlist.SongNotesMap.Count > 0)
                {
                    foreach (var notes in setlist.SongNotesMap.Values)
                    {
                        if (notes.Notes == null || notes.Notes.Length <= 0) continue;
                        SetSetlistSongNotes(setlist, notes);
                    }
                }
            }
            // UpdateGroupSongs runs first in this expression, so the membership is rewritten even
            // when the setlist row did not change.
            return UpdateGroupSongs(setlist) && rowsModified > 0;
        }

        public bool UpdateGroupSort(SongGroup group, DbColumnList dbList)
        {
            // Writes the sort column named by the group's DbList and the ascending flag as 1 or 0.
            // True whenever the update runs.
            var cv = new ContentValues();
            cv.Put(dbList.SORT_BY, group.SortBy);
            cv.Put(CustomTable.Ascending, (group.Ascending) ? 1 : 0);
            var updateArgs = new object[] { group.Id };
            return _db.Update(dbList.GROUP_TABLE, cv,
                                               dbList.GROUP_ID + "=?", updateArgs) >= 0;
        }

        public bool UpdateGroupSongs(SongGroup group)
        {
            return UpdateGroupSongs(group, false);
        }

        public bool UpdateGroupSongs(SongGroup group, bool inTransaction)
        {
            // Replaces the group's membership rows with one row per entry in group.Songs, keeping
            // order and duplicates, then touches the group's last-modified time. An unsaved group
            // (Id < 0) skips the delete. An exception makes the result false, and an owned
            // transaction is then ended without being marked successful.
            if (!inTransaction)
                _db.BeginTransaction();
            var status = true;
            try
            {
                DbColumnList dbList = group.DbList;
                if (group.Id >= 0)
                    _db.Delete(dbList.GROUP_SONGS_TABLE,
                               dbList.GROUP_SONGS_GROUP_ID + "=?", new object[] { group.Id });
                foreach (var song in group.Songs)
                {
                    ContentValues values = new ContentValues();
                    values.Put(dbList.GROUP_SONGS_GROUP_ID, group.Id);
                    values.Put(dbList.GROUP_SONGS_SONG_ID, song.Id);
                    status &= _db.Insert(dbList.GROUP_SONGS_TABLE, null, values) >= 0;
                }
                status &= UpdateLastModified(group, true);
                if (!inTransaction)
                    _db.SetTransactionSuccessful();
            }
            catch (Exception)
            {
                status = false;
            }
            if (!inTransaction)
                _db.EndTransaction();
            return status;
        }

        public void RemoveGroupFromSong(SongGroup group, Song song, bool updateLastModified)
        {
            // Removes the group from the song's own list for its type. There is no case for
            // setlists, so for a setlist only the last-modified step below runs.
            switch (group.GroupId)
            {
                case SongGroup.GROUP_ID_ALBUM:
                    song.RemoveAlbum((Album)group);
                    break;
                case SongGroup.GROUP_ID_ARTIST:
                    song.RemoveArtist((Artist)group);
                    break;
                case SongGroup.GROUP_ID_COMPOSER:
                    song.RemoveComposer((Composer)group);
                    break;
                case SongGroup.GROUP_ID_CUSTOM_GROUP:
                    song.RemoveCustomGroup((CustomGroup)group);
                    break;
                case SongGroup.GROUP_ID_GENRE:
                    song.RemoveGenre((Genre)group);
                    break;
                case SongGroup.GROUP_ID_KEY:
                    song.RemoveKey((Key)group);
                    break;
                case SongGroup.GROUP_ID_SIGNATURE:
                    song.RemoveSignature((Signature)group);
                    break;
                case SongGroup.GROUP_ID_SRC_TYPE:
                    song.RemoveSourceType((SourceType)group);
                    break;
                case SongGroup.GROUP_ID_YEAR:
                    song.RemoveYear((Year)group);
                    break;
                case SongGroup.GROUP_ID_COLLECTION:
                    song.RemoveCollection((Collection)group);
                    break;
            }
            if (updateLastModified) UpdateLastModified(song);
        }


        public void ResolveDelta<T>(List<T> list, List<T> originalList, Song newSong, Song originalSong, bool inTransaction) where T : SongGroup
        {
            // Reconciles one group type after an edit. Groups the original had but the new list
            // lacks are detached; groups in the new list the original lacked are attached.
            // Example: original [Rock, Jazz] and new [Jazz, Blues]: Rock is detached, Blues
            // attached, and Jazz is left alone.
            if (!inTransaction)
                _db.BeginTransaction();
            // remove elements from the original list
            if (originalList != null && originalList.Count > 0)
            {
                foreach (T group in originalList)
                {
                    // Membership is tested with Contains here, but with ReferenceEquals in the
                    // adding pass below.
                    if (group == null || list.Contains(group)) continue;
                    // remove this group from the song
                    while (group.RemoveSong(originalSong)) {
                        // do nothing - keep removing whether or not it should only remove once (shouldn't happen)
                    }
                    // An index of -1 tells RemoveSongFromGroup not to remove by position again,
                    // since the loop above already removed every copy from the group's list.
                    RemoveSongFromGroup(group, originalSong, -1, true);
                }
            }
            foreach (T group in list)
            {
                var exists = false;
                if (originalList != null)
                {
                    foreach (T curGroup in originalList)
                    {
                        if (ReferenceEquals(curGroup, group))
                        {
                            exists = true;
                            break;
                        }
                    }
                }
                if (!exists)
                {
                    // The original song is attached when there is one; the new song is used only
                    // when originalSong is null.
                    AddSongToGroup(group, originalSong ?? newSong, true, true);
                }
            }
            if (!inTransaction)
            {
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
            }
        }

        public bool RemoveSongFromGroup(SongGroup group, Song song, int index, bool inTransaction)
        {
            // Rejects null arguments, unsaved groups and an index past the song count. An index of
            // -1 means the group's in-memory list is not changed here.
            if (group == null || group.Id < 0 || song == null || index > group.Songs.Count) return false;
            // remove the song from the group database
            DbColumnList dbList = group.DbList;
            if (!inTransaction)
                _db.BeginTransaction();

            // With duplicates not allowed, or no copy of the song left in the group, every row
            // pairing the group and song is deleted. A setlist also loses its notes for that song.
            if (!group.AllowsDuplicateSongs || group.NumInstances(song, true) == 0)
            {
                // just remove one instance of the group from the song
                if (_db.Delete(dbList.GROUP_SONGS_TABLE, dbList.GROUP_SONGS_GROUP_ID + "=? AND " +
                    dbList.GROUP_SONGS_SONG_ID + "=?", new object[] { group.Id, song.Id }) > 0)
                {
                    if (group.GroupId == SongGroup.GROUP_ID_SETLIST)
                    {
                        RemoveSetlistSongNotes((Setlist)group, song);
                    }
                    if (index >= 0)
                        group.RemoveSong(index);
                    RemoveGroupFromSong(group, song, true);
                    UpdateLastModified(group, true);
                    if (!inTransaction)
                    {
                        _db.SetTransactionSuccessful();
                        _db.EndTransaction();
                    }
                    return true;
                }
                if (!inTransaction)
                    _db.EndTransaction();
                // No row was deleted, so nothing in memory was changed.
                return false;
            }
            // add all the songs to the table
            else
            {
                // Here the group allows duplicates and still holds the song. Every membership row
                // is deleted, the entry at the index is removed, and a row is re-inserted for each
                // remaining song. Example: [A, B, A] with index 2 becomes [A, B], with rows A and
                // B written back.
                if (_db.Delete(dbList.GROUP_SONGS_TABLE, dbList.GROUP_SONGS_GROUP_ID + "=?",
                            new object[] { group.Id }) > 0)
                {
                    if (index >= 0)
                        group.RemoveSong(index);
                    RemoveGroupFromSong(group, song, true);
                    var songs = new List<Song>(group.Songs);
                    ContentValues values = new ContentValues();
                    values.Put(dbList.GROUP_SONGS_GROUP_ID, group.Id);
                    // values is reused; each Put replaces the song id while the group id stays the
                    // same.
                    foreach (Song _ in songs)
                    {
                        values.Put(dbList.GROUP_SONGS_SONG_ID, _.Id);
                        _db.Insert(dbList.GROUP_SONGS_TABLE, null, values);
                    }
                    // Notes are dropped only when no copy of the song remains. In the example
                    // above, A stays, so its notes are kept.
                    if (!songs.Contains(song))
                    {
                        if (group.GroupId == SongGroup.GROUP_ID_SETLIST)
                        {
                            RemoveSetlistSongNotes((Setlist)group, song);
                        }
                    }

                    UpdateLastModified(group, true);
                    if (!inTransaction)
                    {
                        _db.SetTransactionSuccessful();
                        _db.EndTransaction();
                    }
                    return true;
                }
                if (!inTransaction)
                    _db.EndTransaction();
                return false;
            }
        }

        public bool RemoveSetlistSongNotes(Setlist setlist, Song song)
        {
            // With the map loaded, the text is blanked and passed to SetSetlistSongNotes, which
            // deletes the row and the map entry for empty text. Returns false when the map has no
            // entry for the song.
            if (setlist.SongNotesMap != null)
            {
                SetlistSongNotes notes = setlist.SongNotesMap.Get(song.Id);
                if (notes != null)
                {
                    notes.Notes = "";
                    SetSetlistSongNotes(setlist, notes);
                    return true;
                }
            }
            else
            {
                // Without a loaded map, the row is deleted directly by setlist and song id.
                return _db.Delete(SetlistSongNotesTable.Table,
                        SetlistSongNotesTable.SetlistId + "=? AND " +
                        SetlistSongNotesTable.SongId + "=?",
                        new object[] { setlist.Id, song.Id }) > 0;
            }
            return false;
        }

        public bool UpdateGroupValue(SongGroup group, string value)
        {
            // Writes the new value and a fresh last-modified time to the group's row. The group's
            // in-memory value is left as it is, unlike RenameGroup, which calls SetGroupValue.
            DbColumnList dbList = group.DbList;
            var values = new ContentValues();
            values.Put(dbList.GROUP_VALUE, value);
            group.LastModified = TimeUtils.GetCurrentTimeAsMillis();
            values.Put(SetlistTable.LastModified, group.LastModified);
            var updateArgs = new object[] { group.Id };
            return _db.Update(
                dbList.GROUP_TABLE, values,
                dbList.GROUP_ID + "=?", updateArgs) > 0;
        }

        public bool ClearSongsFromGroup(SongGroup group)
        {
            // Deletes every membership row for the group, then empties its song list.
            if (group == null) return false;
            _db.BeginTransaction();
            var groupId = new object[] { group.Id };
            DbColumnList dbList = group.DbList;
            _db.Delete(dbList.GROUP_SONGS_TABLE, dbList.GROUP_SONGS_GROUP_ID + "=?", groupId);
            // Groups other than setlists are also removed from each song's own lists. An exception
            // there is swallowed, so the clear below still happens.
            if (group.GroupId != SongGroup.GROUP_ID_SETLIST)
            {
                try
                {
                    foreach (var song in group.Songs)
                        RemoveGroupFromSong(group, song, true);
                }
                catch (Exception)
                {
                }
            }
            group.Songs.Clear();
            UpdateLastModified(group, true);
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
            // Returns true whenever the group is non-null and no database call throws.
            return true;
        }

        public bool UpdateLastSongPage(Song song, int page)
        {
            var success = false;
            // Waits at most 100 ms for the manager lock. If the lock stays busy, nothing is
            // written and false is returned.
            if (Monitor.TryEnter(this, 100))
            {
                try
                {
                    _db.BeginTransaction();
                    try
                    {
                        var songIdArgs = new object[] { song.Id };
                        var values = new ContentValues();
                        values.Put(SongTable.LastPage, page);
                        // The update's row count is not checked; success means only that nothing
                        // threw.
                        _db.Update(SongTable.Table, values, SongTable.Id + "=?", songIdArgs);
                        _db.SetTransactionSuccessful();
                        success = true;
                    }
                    catch (Exception)
                    {
                    }
                    _db.EndTransaction();
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            return success;
        }

        public bool UpdateLastSetlistPage(Setlist setlist, int songIndex, int page)
        {
            // Rejects a null setlist or a song index past its end before taking the lock.
            if (setlist == null || songIndex >= setlist.Songs.Count) return false;
            var success = false;
            // Same 100 ms wait as UpdateLastSongPage. A setlist with a negative id skips the write
            // but still reports success.
            if (Monitor.TryEnter(this, 100))
            {
                try
                {
                    _db.BeginTransaction();
                    try
                    {
                        if (setlist.Id >= 0)
                        {
                            var values = new ContentValues();
                            values.Put(SetlistTable.LastPage, page);
                            values.Put(SetlistTable.LastSong, songIndex);
                            _db.Update(SetlistTable.Table, values, SetlistTable.Id + "=?",
                                    new object[] { setlist.Id });
                        }
                        _db.SetTransactionSuccessful();
                        success = true;
                    }
                    catch (Exception)
                    {
                    }
                    _db.EndTransaction();
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            return success;
        }

        public Collection AddCollection(string name)
        {
            // Returns null when no database is open. Otherwise it follows AddSetlist(string):
            // insert, then register in Collections and CollectionMapping and re-sort. Here the
            // sortable value is built before the collection is added to the list.
            if (_db == null) return null;
            var collection = new Collection(name);
            collection.SetDateCreated();
            var values = new ContentValues();
            values.Put(CollectionsTable.Name, name);
            values.Put(CollectionsTable.CreationDate, collection.CreationDate);
            values.Put(CollectionsTable.LastModified, collection.LastModified);
            values.Put(CollectionsTable.Ascending, (collection.Ascending) ? 1 : 0);
            var collectionId = (int)_db.Insert(CollectionsTable.Table, null, values);
            if (collectionId >= 0)
            {
                collection.Id = collectionId;
                collection.GenerateSortableValue();
                Collections.Add(collection);
                CollectionMapping.Put(collection.Id, collection);
                CommonUtils.SafeSort(Collections);
                return collection;
            }
            return null;
        }

        public bool AddCollection(Collection collection)
        {
            // Inserts the collection, registers it, then writes one membership row per song. The
            // transaction is committed even if some song rows failed; the result then is false. A
            // failed insert or an exception ends the transaction and returns false.
            _db.BeginTransaction();
            try
            {
                var values = new ContentValues();
                collection.SetDateCreated();
                values.Put(CollectionsTable.Name, collection.Name);
                var collectionId = (int)_db.Insert(CollectionsTable.Table, null, values);
                values.Put(CollectionsTable.CreationDate, collection.CreationDate);
                values.Put(CollectionsTable.LastModified, collection.LastModified);
                values.Put(CollectionsTable.Ascending, (collection.Ascending) ? 1 : 0);
                if (collectionId >= 0)
                {
                    collection.Id = collectionId;
                    collection.GenerateSortableValue();
                    Collections.Add(collection);
                    CollectionMapping.Put(collection.Id, collection);
                    CommonUtils.SafeSort(Collections);
                    bool status = true;
                    foreach (Song song in collection.Songs)
                    {
                        ContentValues songValues = new ContentValues();
                        songValues.Put(CollectionSongTable.CollectionId, collection.Id);
                        songValues.Put(CollectionSongTable.SongId, song.Id);
                        status &= _db.Insert(CollectionSongTable.Table, null, songValues) >= 0;
                    }
                    _db.SetTransactionSuccessful();
                    _db.EndTransaction();
                    return status;
                }
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return false;
        }

        public bool UpdateCollection(Collection collection)
        {
            // Renames the collection and rewrites its membership rows in one transaction. The
            // result is true only when the collection row was updated and every song row was
            // inserted. An exception is swallowed and the transaction is still ended.
            _db.BeginTransaction();
            bool status = true;
            var rows = 0;
            try
            {
                var values = new ContentValues();
                values.Put(CollectionsTable.Name, collection.Name);
                var collectionIdArgs = new object[] { collection.Id };
                rows = _db.Update(CollectionsTable.Table, values, CollectionsTable.Id + "=?", collectionIdArgs);
                _db.Delete(CollectionSongTable.Table,
                        CollectionSongTable.CollectionId + "=?", collectionIdArgs);
                foreach (var song in collection.Songs)
                {
                    var songValues = new ContentValues();
                    songValues.Put(CollectionSongTable.CollectionId, collection.Id);
                    songValues.Put(CollectionSongTable.SongId, song.Id);
                    status &= _db.Insert(CollectionSongTable.Table, null, songValues) >= 0;
                }
                _db.SetTransactionSuccessful();
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return status && rows > 0;
        }

        /// <summary>
        /// The filter's transfer to the database: the songs the list shows that the library does not hold yet
        /// (no id) are added to it; the list is then rebuilt.
        /// </summary>
        public async Task TransferAllFilterToDBBackTask(SongDataAdapter songs, FilterState state, MobileSheetsCompanion.MainWindow window)
        {
            // The songs to add are picked on the calling thread, before any work moves off it.
            List<Song> unsaved = songs.GetDisplayedData().FindAll(song => song.Id < 0);
            // Inserting runs on the thread pool. AddSong takes the manager lock for each song it
            // appends.
            await Task.Run(() =>
            {
                foreach (Song song in unsaved)
                    AddSong(song);
            });
            state.LocalData = 0;
            // The list is refreshed on the UI thread, since Avalonia controls must be touched from
            // that thread.
            await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => window.RefreshList());
        }

        /// <summary>The first song whose files include this file (FindSongsUsingFile on its path), or null.</summary>
        public Song? FindSongUsingFilePath(SongFile file)
        {
            // Uses the file's Path, not its LocalPath.
            List<Song> songs = FindSongsUsingFile(file.Path);
            return songs.Count > 0 ? songs[0] : null;
        }

        public List<Song> FindSongsUsingFile(string fileName)
        {
            // Matches stored file names with the RegexLike operator against a pattern built from
            // the path. Rows are then filtered so a bare file name must equal the stored name
            // exactly, while a rooted path accepts every matching row. Rows whose song id
            // SongMapping doesn't resolve are skipped, and a song that lists the file twice
            // appears twice.
            var matchingSongs = new List<Song>();
            // include the dir so there isn't a potential match issue, use underscores instead of forward slashes
            string shortName = RemoveStorageDirFromPath(fileName);
            // Both slash kinds become underscores. Example: a remainder of Scores\Bach/prelude.pdf
            // becomes Scores_Bach_prelude.pdf.
            shortName = shortName.Replace('\\', '_').Replace('/', '_');
            object[] whereArgs = new object[] { ((char)1) + shortName };
            using (Cursor cursor = _db.Query(
                    SongTable.Table + "," + SongFileTable.Table,
                    new[] { SongFileTable.SongId, SongFileTable.Name },
                    SongFileTable.SongId + "=" + SongTable.Id + " AND " + SongFileTable.FileName + RegexLike,
                    whereArgs, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            // could have set of docs starting with "temp." or something
                            if (CommonUtils.IsPathRooted(fileName)
                                || fileName.Equals(CommonUtils.GetFileName(cursor.GetString(1))))
                            {
                                Song song = SongMapping.Get(cursor.GetInt(0));
                                if (song != null) matchingSongs.Add(song);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    } while (cursor.MoveToNext());
                }
                return matchingSongs;
            }
        }

        public Song FindSongForFile(string name, int hash)
        {
            try
            {
                // Scans the in-memory songs and returns the first one with a file of both this
                // hash and this name. An exception during the scan gives null.
                foreach (var song in Songs)
                {
                    foreach (var file in song.Files)
                    {
                        if (file.Hash == hash && file.Name.Equals(name))
                        {
                            return song;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public List<Song> FindSongsUsingAudioFile(string fileName)
        {
            // The same search as FindSongsUsingFile, run against the audio file table.
            var matchingSongs = new List<Song>();
            // include the dir so there isn't a potential match issue, use underscores instead of forward slashes
            string shortName = RemoveStorageDirFromPath(fileName);
            shortName = shortName.Replace('\\', '_').Replace('/', '_');
            object[] whereArgs = new object[] { ((char)1) + shortName };
            using (Cursor cursor = _db.Query(
                    SongTable.Table + "," + SongAudioFileTable.Table,
                    new[] { SongAudioFileTable.SongId, SongAudioFileTable.Name },
                    SongAudioFileTable.SongId + "=" + SongTable.Id + " AND " + SongAudioFileTable.FileName + RegexLike,
                    whereArgs, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            // could have set of docs starting with "temp." or something
                            if (CommonUtils.IsPathRooted(fileName) ||
                                    fileName.Equals(CommonUtils.GetFileName(cursor.GetString(1))))
                            {
                                Song song = SongMapping.Get(cursor.GetInt(0));
                                if (song != null) matchingSongs.Add(song);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    } while (cursor.MoveToNext());
                }
                return matchingSongs;
            }
        }


        public Song FindSongForAudioFile(string name, int hash)
        {
            try
            {
                // The audio counterpart of FindSongForFile: the first song with an audio file
                // matching both hash and name.
                foreach (var song in Songs)
                {
                    foreach (var file in song.AudioFiles)
                    {
                        if (file.Hash == hash && file.Name.Equals(name))
                        {
                            return song;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public Song FindSongByTitle(string title)
        {
            // Exact title match. Every row is visited and each one overwrites song, so the last
            // row wins. If the last row's id is not in SongMapping, the result is null.
            var titleArgs = new object[] { title };
            using (Cursor cursor = _db.Query(
                    SongTable.Table,
                    new[] { SongTable.Id },
                    SongTable.Title + "=?",
                    titleArgs, null, null, null))
            {
                Song song = null;

                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            song = SongMapping.Get(cursor.GetInt(0));
                        }
                        catch (Exception)
                        {
                        }
                    } while (cursor.MoveToNext());
                }
                return song;
            }
        }

        public List<Song> FindSongsByField(string value, string fieldName, bool performLikeComparison)
        {
            // The value is bound as a parameter, but the field name is joined into the where
            // clause as text, so it must be a real column name. Rows whose id is not in
            // SongMapping are skipped.
            var titleArgs = new object[] { value };
            var whereClause = fieldName + (performLikeComparison ? RegexLike : "=?");
            using (Cursor cursor = _db.Query(
                    SongTable.Table,
                    new[] { SongTable.Id },
                    whereClause,
                    titleArgs, null, null, null))
            {
                var list = new List<Song>();

                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            Song song = SongMapping.Get(cursor.GetInt(0));
                            if (song != null)
                                list.Add(song);
                        }
                        catch (Exception e)
                        {
                            _lastError = e.ToString();
                        }
                    } while (cursor.MoveToNext());
                }
                return list;
            }
        }

        /// <summary>
        /// Uses the RegexLike comparison rather than exact equality.
        /// </summary>
        public List<Song> FindSongsByTitle(string title)
        {
            return FindSongsByField(title, SongTable.Title, true);
        }

        public List<Song> FindSongsByCustomTitle(string title)
        {
            return FindSongsByField(title, SongTable.CustomSortTitle, true);
        }

        /// <summary>
        /// Exact match on the song number column, bound as a string.
        /// </summary>
        public List<Song> FindSongsBySongId(int songId)
        {
            return FindSongsByField(songId.ToString(), SongTable.SongId, false);
        }

        public List<Song> FindSongsByCustom(string custom)
        {
            // When the text parses as an integer, the field is matched exactly; any other text
            // uses the RegexLike comparison. Example: "12" is an exact match, "12b" a pattern
            // match.
            bool isString = true;
            try
            {
                int.Parse(custom);
            }
            catch (Exception)
            {
                isString = false;
            }
            return FindSongsByField(custom, SongTable.CustomText1, !isString);
        }

        public List<Song> FindSongsByCustom2(string custom)
        {
            // Same rule as FindSongsByCustom, applied to the second custom text column.
            bool isString = true;
            try
            {
                int.Parse(custom);
            }
            catch (Exception)
            {
                isString = false;
            }
            return FindSongsByField(custom, SongTable.CustomText2, !isString);
        }

        public Setlist FindSetlistByTitle(string title)
        {
            // Unlike FindSongByTitle, the loop stops at the first row that resolves to a loaded
            // setlist.
            var titleArgs = new object[] { title };
            using (Cursor cursor = _db.Query(SetlistTable.Table,
                    new[] { SetlistTable.Id },
                    SetlistTable.Name + "=?",
                    titleArgs, null, null, null))
            {
                Setlist ret = null;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            ret = SetlistMapping.Get(cursor.GetInt(0));
                        }
                        catch (Exception)
                        {
                        }
                    } while (ret == null && cursor.MoveToNext());
                }
                return ret;
            }
        }

        public bool SetOrientationLock(Song song, int orientation)
        {
            // The model is changed first. The song is marked modified only when a row changed.
            song.OrientationLock = orientation;
            var songIdArgs = new object[] { song.Id };
            var values = new ContentValues();
            values.Put(SongTable.OrientationLock, orientation);
            var success = _db.Update(SongTable.Table, values,
                        SongTable.Id + "=?", songIdArgs) > 0;
            if (success) UpdateLastModified(song);
            return success;
        }

        /// <summary>
        /// Retrieves notes for the passed song - general notes not setlist specific.
        /// </summary>
        public SongNotes GetSongNotes(Song song)
        {
            if (song == null) return null;
            SongNotes notes = null;
            var songIdArgs = new object[] { song.Id };
            using (Cursor cursor = _db.Query(SongNotesTable.Table,
                    new[] { SongNotesTable.Id, SongNotesTable.Show, SongNotesTable.TextAlignment, SongNotesTable.Notes,
                        SongNotesTable.TextSize, SongNotesTable.DisplayTime},
                                                   SongNotesTable.SongId + "=?",
                                                   songIdArgs, null, null, null))
            {
                try
                {
                    // Columns by position: 0 id, 1 show flag, 2 alignment, 3 text, 4 text size, 5
                    // display time. The first row that builds a SongNotes wins; a row that fails
                    // is recorded in _lastError and the next one is tried.
                    if (cursor.MoveToFirst())
                    {
                        do
                        {
                            try
                            {
                                notes = new SongNotes(cursor.GetInt(0), song.Id,
                                        cursor.GetString(3), (cursor.GetInt(1) > 0),
                                                   cursor.GetInt(2), cursor.GetInt(4), cursor.GetInt(5));
                            }
                            catch (Exception e)
                            {
                                _lastError = e.ToString();
                            }
                        } while (notes == null && cursor.MoveToNext());
                    }
                }
                catch (Exception)
                {
                }
                // Assigned even when null, so a song without notes has any earlier notes cleared.
                song.Notes = notes;
                return notes;
            }
        }

        public bool SetSongNotesTextSize(Song song, SongNotes notes)
        {
            // Only notes with a stored id are updated. The song is marked modified only when a row
            // changed, and it may be null.
            if (notes == null) return false;
            ContentValues values = new ContentValues();
            values.Put(SongNotesTable.TextSize, notes.TextSize);
            values.Put(SongNotesTable.TextAlignment, notes.TextAlignment);
            try
            {
                if (notes.Id >= 0 &&
                _db.Update(SongNotesTable.Table, values, SongNotesTable.Id + "=?",
                    new object[] { notes.Id }) > 0)
                {
                    if (song != null) UpdateLastModified(song);
                    return true;
                }
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
            }
            return false;
        }

        public void SetAllNotesTextSize(int size, int alignment)
        {
            // Applies one text size and alignment to every song note row and every setlist note
            // row. Songs and setlists with notes loaded are marked modified. The transaction is
            // committed even if an update failed.
            _db.BeginTransaction();
            var values = new ContentValues();
            values.Put(SongNotesTable.TextSize, size);
            values.Put(SongNotesTable.TextAlignment, alignment);
            try
            {
                _db.Update(SongNotesTable.Table, values, null, null);
            }
            catch (Exception)
            {
            }
            values = new ContentValues();
            values.Put(SongNotesTable.TextSize, size);
            values.Put(SongNotesTable.TextAlignment, alignment);
            try
            {
                _db.Update(SetlistSongNotesTable.Table, values, null, null);
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
            }

            // need to mark songs as dirty so it gets reloaded
            foreach (Song song in Songs)
            {
                if (song.Notes != null)
                {
                    UpdateLastModified(song);
                }
            }
            foreach (Setlist setlist in Setlists)
            {
                if (setlist.SongNotesMap != null && setlist.SongNotesMap.Count > 0)
                    UpdateLastModified(setlist, true);
            }
            _db.SetTransactionSuccessful();
            _db.EndTransaction();
        }

        public bool ClearSetlistSongNotes(Setlist setlist, bool clearMap)
        {
            // Deletes every note row of the setlist. The in-memory map is cleared only when
            // clearMap is set.
            var ret = _db.Delete(SetlistSongNotesTable.Table, SetlistSongNotesTable.SetlistId + "=?",
                                   new object[] { setlist.Id }) >= 0;
            if (clearMap)
                setlist.SongNotesMap?.Clear();
            return ret;
        }

        /// <summary>
        /// This removes all notes if mNotes is empty. That is why it is important not to do
        /// that when assigning songs to the setlist notes map.
        /// </summary>
        public bool SetSetlistSongNotes(Setlist setlist, SetlistSongNotes notes)
        {
            // With text, an existing row is updated by id. When there is no id, or the update
            // matches nothing, a new row is inserted and its id stored on the notes. With empty
            // text, the row is deleted by id and the map entry removed.
            if (setlist == null || notes == null) return false;
            if (notes.Notes.Length == 0)
            {
                // delete this entry if the map already had entries
                if (notes.Id >= 0)
                    _db.Delete(SetlistSongNotesTable.Table, SetlistSongNotesTable.Id + "=?",
                            new object[] { notes.Id });

                setlist.SongNotesMap?.Remove(notes.SongId);
                return true;
            }
            else
            {
                var values = new ContentValues();
                values.Put(SetlistSongNotesTable.Show, notes.ShowOnLoad ? 1 : 0);
                values.Put(SetlistSongNotesTable.DisplayTime, notes.DisplayTime);
                values.Put(SetlistSongNotesTable.Notes, notes.Notes);
                values.Put(SetlistSongNotesTable.TextSize, notes.TextSize);
                values.Put(SetlistSongNotesTable.SongId, notes.SongId);
                values.Put(SetlistSongNotesTable.TextAlignment, notes.TextAlignment);
                values.Put(SetlistSongNotesTable.SetlistId, setlist.Id);
                try
                {
                    if (notes.Id >= 0 &&
                        _db.Update(SetlistSongNotesTable.Table, values, SetlistSongNotesTable.Id + "=?",
                            new object[] { notes.Id }) > 0)
                    {
                        return true;
                    }
                    var lastId = _db.Insert(SetlistSongNotesTable.Table, null, values);
                    notes.Id = (int)lastId;
                    return lastId >= 0;

                }
                catch (Exception e)
                {
                    _lastError = e.ToString();
                }
            }
            return false;
        }

        public bool SetSetlistNotesTextSize(Setlist setlist, SongNotes notes)
        {
            // Same as SetSongNotesTextSize, but for setlist note rows; the setlist, if given, is
            // marked modified.
            if (notes == null) return false;
            var values = new ContentValues();
            values.Put(SetlistSongNotesTable.TextSize, notes.TextSize);
            values.Put(SetlistSongNotesTable.TextAlignment, notes.TextAlignment);
            try
            {
                if (notes.Id >= 0 &&
                    _db.Update(SetlistSongNotesTable.Table, values, SetlistSongNotesTable.Id + "=?",
                            new object[] { notes.Id }) > 0)
                {
                    if (setlist != null) UpdateLastModified(setlist, true);
                    return true;
                }
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
            }
            return false;
        }

        public bool DeleteSetlist(Setlist setlist)
        {
            // RemoveGroup deletes the membership rows and the setlist row and drops it from
            // Setlists and SetlistMapping.
            if (setlist == null) return false;
            var status = RemoveGroup(setlist, Setlists, SetlistMapping, SetlistSongsTable.Table, SetlistSongsTable.SetlistId,
                    SetlistTable.Table, SetlistTable.Id);

            // remove recent objects that pointed to this list. The problem is when the recent entries
            // are removed the last song also should be changed to the end of the list. Since this only
            // works when the setlist hasn't been deleted yet I can't just remove them all at the end.
            int num = Recent.Count;
            // Walks backwards so RemoveAt doesn't shift entries that have not been visited yet.
            for (int i = num - 1; i >= 0; --i)
            {
                var entry = Recent[i];
                if (entry.Type != RecentEntry.RECENT_TYPE_SETLIST || entry.Setlist != setlist) continue;
                Recent.RemoveAt(i);
                _db.Delete(RecentTable.Table, "entryId=? AND type=?", new object[] { entry.Id, entry.Type });
            }

            // The setlist's note rows are deleted whether or not RemoveGroup succeeded.
            _db.Delete(SetlistSongNotesTable.Table, SetlistSongNotesTable.SetlistId +
                    "=?", new object[] { setlist.Id });
            if (status)
                setlist.Deleted = true;
            return status;
        }

        public bool DeleteCollection(Collection collection)
        {
            // After RemoveGroup succeeds, each member song drops the collection from its own list.
            // The same pattern is used by the other Delete methods below.
            if (collection == null) return false;
            if (RemoveGroup(collection, Collections, CollectionMapping, CollectionSongTable.Table,
                    CollectionSongTable.CollectionId, CollectionsTable.Table, CollectionsTable.Id))
            {
                foreach (var song in collection.Songs)
                    song.RemoveCollection(collection);
                return true;
            }
            return false;
        }

        public bool DeleteArtist(Artist artist)
        {
            // Artist rows are removed through RemoveGroup, then each song of the artist drops it.
            if (artist == null) return false;
            if (RemoveGroup(artist, Artists, ArtistMapping, ArtistTable.Table, ArtistTable.SongId,
                    ArtistTable.Table, ArtistTable.Id))
            {
                foreach (var song in artist.Songs)
                    song.RemoveArtist(artist);
                return true;
            }
            return false;
        }

        public bool DeleteAlbum(Album album)
        {
            // Same pattern for albums.
            if (album == null) return false;
            if (RemoveGroup(album, Albums, AlbumMapping, AlbumSongsTable.Table, AlbumSongsTable.SongId,
                    AlbumTable.Table, AlbumTable.Id))
            {
                foreach (var song in album.Songs)
                    song.RemoveAlbum(album);
                return true;
            }
            return false;
        }

        public bool DeleteGenre(Genre genre)
        {
            // Same pattern for genres.
            if (genre == null) return false;
            if (RemoveGroup(genre, Genres, GenreMapping, GenreTable.Table,
                    GenreTable.SongId, GenreTable.Table, GenreTable.Id))
            {
                foreach (var song in genre.Songs)
                    song.RemoveGenre(genre);
                return true;
            }
            return false;
        }

        public bool DeleteSourceType(SourceType srcType)
        {
            // Same pattern for source types.
            if (srcType == null) return false;
            if (RemoveGroup(srcType, SourceTypes, SourceMapping, SourceTable.Table,
                    SourceTable.SongId, SourceTable.Table, SourceTable.Id))
            {
                foreach (var song in srcType.Songs)
                    song.RemoveSourceType(srcType);
                return true;
            }
            return false;
        }

        public bool DeleteKey(Key key)
        {
            // Same pattern for keys.
            if (key == null) return false;
            if (RemoveGroup(key, Keys, KeyMapping, KeyTable.Table, KeyTable.SongId, KeyTable.Table,
                    KeyTable.Id))
            {
                foreach (var song in key.Songs)
                    song.RemoveKey(key);
                return true;
            }
            return false;
        }

        public bool DeleteComposer(Composer composer)
        {
            // Same pattern for composers.
            if (composer == null) return false;
            if (RemoveGroup(composer, Composers, ComposerMapping, ComposerTable.Table, ComposerTable.SongId,
                    ComposerTable.Table, ComposerTable.Id))
            {
                foreach (var song in composer.Songs)
                    song.RemoveComposer(composer);
                return true;
            }
            return false;
        }

        public bool DeleteCustomGroup(CustomGroup customGroup)
        {
            // Same pattern for custom groups.
            if (customGroup == null) return false;
            if (RemoveGroup(customGroup, CustomGroups, CustomMapping, CustomTable.Table, CustomTable.SongId,
                    CustomTable.Table, CustomTable.Id))
            {
                foreach (var song in customGroup.Songs)
                    song.RemoveCustomGroup(customGroup);
                return true;
            }
            return false;
        }

        public bool DeleteYear(Year year)
        {
            // Same pattern for years.
            if (year == null) return false;
            if (RemoveGroup(year, Years, YearMapping, YearTable.Table, YearTable.SongId,
                YearTable.Table, YearTable.Id))
            {
                foreach (var song in year.Songs)
                    song.RemoveYear(year);
                return true;
            }
            return false;
        }

        public bool DeleteSignature(Signature signature)
        {
            // Same pattern for signatures.
            if (signature == null) return false;
            if (RemoveGroup(signature, Signatures, SignatureMapping, SignatureTable.Table, SignatureTable.SongId,
                    SignatureTable.Table, SignatureTable.Id))
            {
                foreach (var song in signature.Songs)
                    song.RemoveSignature(signature);
                return true;
            }
            return false;
        }

        protected bool RemoveGroup<T>(T group, List<T> list, SparseArray<T> map,
                        string songsTableName, string songsIdColName,
                        string tableName, string idColName) where T : SongGroup
        {
            // Deletes the membership rows, then the group row, both keyed by the group id, then
            // removes the group from the mapping and the list and flags it Deleted. It runs no
            // transaction of its own. An exception returns false after any deletes already done.
            if (group == null) return false;
            try
            {
                var groupArgs = new object[] { group.Id };
                _db.Delete(songsTableName, songsIdColName + "=?", groupArgs);
                _db.Delete(tableName, idColName + "=?", groupArgs);
                map.Remove(group.Id);
                list.Remove(group);
                group.Deleted = true;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool CombineGroups(SongGroup srcGroup, SongGroup dstGroup)
        {
            // Merges srcGroup into dstGroup. Each source song not already in the destination is
            // added. Example: src [A, B] and dst [B, C] add only A. The source group is then
            // deleted, and each of its songs links to the destination. Everything runs in one
            // transaction; any exception ends it and returns false.
            if (srcGroup == null || dstGroup == null) return false;
            try
            {
                var values = new ContentValues();
                _db.BeginTransaction();
                foreach (var song in srcGroup.Songs)
                {
                    if (dstGroup.Songs.Contains(song))
                        continue;
                    AddSongToGroup(dstGroup, song, true, false);
                    // move notes if both are setlists
                    if (srcGroup.GroupId == SongGroup.GROUP_ID_SETLIST && dstGroup.GroupId == SongGroup.GROUP_ID_SETLIST)
                    {
                        var src = (Setlist)srcGroup;
                        var dst = (Setlist)dstGroup;
                        // Both notes maps are loaded before use, so notes are moved rather than
                        // lost.
                        if (src.SongNotesMap == null)
                            ReadSetlistNotes(src);
                        if (dst.SongNotesMap == null)
                            ReadSetlistNotes(dst);
                        SetlistSongNotes notes = src.SongNotesMap.Get(song.Id);
                        if (notes != null)
                        {
                            // Moving a note only changes its setlist id. values is reused and
                            // always holds the destination id.
                            dst.SongNotesMap.Put(song.Id, notes);
                            notes.SetlistId = dst.Id;
                            values.Put(SetlistSongNotesTable.SetlistId, dst.Id);
                            try
                            {
                                if (notes.Id >= 0)
                                    _db.Update(SetlistSongNotesTable.Table, values,
                                            SetlistSongNotesTable.Id + "=?", new object[] { notes.Id.ToString() });
                            }
                            catch (Exception e)
                            {
                                _lastError = e.ToString();
                            }
                        }
                    }
                }
                // Only the source's in-memory map is cleared; its rows now belong to the
                // destination.
                if (srcGroup.GroupId == SongGroup.GROUP_ID_SETLIST)
                {
                    // clear notes without affecting db
                    ((Setlist)srcGroup).SongNotesMap.Clear();
                }
                DbColumnList dbList = srcGroup.DbList;
                var groupArgs = new object[] { srcGroup.Id };
                _db.Delete(dbList.GROUP_SONGS_TABLE, dbList.GROUP_SONGS_GROUP_ID + "=?", groupArgs);
                _db.Delete(dbList.GROUP_TABLE, dbList.GROUP_ID + "=?", groupArgs);
                // The source rows were deleted just above. DeleteSongGroup also removes the source
                // from its list and mapping.
                DeleteSongGroup(srcGroup);
                // Runs after the source is deleted, so each former member of the source also lists
                // the destination group.
                foreach (Song song in srcGroup.Songs)
                    AddGroupToSong(dstGroup, song, true);
                UpdateLastModified(dstGroup, true);
                _db.SetTransactionSuccessful();
                _db.EndTransaction();
                return true;
            }
            catch (Exception)
            {
            }
            _db.EndTransaction();
            return false;
        }

        public bool RenameGroup(SongGroup group, string value)
        {
            // The in-memory value changes only after the row update succeeds. Otherwise the
            // transaction is ended without being marked successful.
            if (group == null) return false;
            bool status = true;
            _db.BeginTransaction();
            try
            {
                var values = new ContentValues();
                DbColumnList dbList = group.DbList;
                values.Put(dbList.GROUP_VALUE, value);
                group.LastModified = TimeUtils.GetCurrentTimeAsMillis();
                values.Put(SetlistTable.LastModified, group.LastModified);
                status = _db.Update(dbList.GROUP_TABLE, values,
                                         dbList.GROUP_ID + "=?", new object[] { group.Id }) > 0;
            }
            catch (Exception)
            {
                status = false;
            }
            if (status)
            {
                group.SetGroupValue(value);
                _db.SetTransactionSuccessful();
            }
            _db.EndTransaction();
            return status;
        }

        public void CheckNewGroup<T>(DbColumnList dbList, string name,
                int groupType, List<T> list) where T : SongGroup
        {
            // Looks the name up in the database. If it is not found, a new group is created and
            // added to the list. A group that is found is added only if the list does not already
            // hold it.
            SongGroup group = FindSongGroup(dbList, name, groupType);
            if (group == null)
            {
                group = AddNewGroup(name, groupType);
                list.Add((T)group);
            }
            else if (!list.Contains((T)group))
                list.Add((T)group);
        }

        public SongGroup FindSongGroup(string value, int groupType)
        {
            // Picks the table description for the group type; an unknown type gives null.
            switch (groupType)
            {
                case SongGroup.GROUP_ID_ALBUM:
                    return FindSongGroup(Album._dbList, value, groupType);
                case SongGroup.GROUP_ID_ARTIST:
                    return FindSongGroup(Artist._dbList, value, groupType);
                case SongGroup.GROUP_ID_COLLECTION:
                    return FindSongGroup(Collection._dbList, value, groupType);
                case SongGroup.GROUP_ID_COMPOSER:
                    return FindSongGroup(Composer._dbList, value, groupType);
                case SongGroup.GROUP_ID_CUSTOM_GROUP:
                    return FindSongGroup(CustomGroup._dbList, value, groupType);
                case SongGroup.GROUP_ID_GENRE:
                    return FindSongGroup(Genre._dbList, value, groupType);
                case SongGroup.GROUP_ID_KEY:
                    return FindSongGroup(Key._dbList, value, groupType);
                case SongGroup.GROUP_ID_SETLIST:
                    return FindSongGroup(Setlist._dbList, value, groupType);
                case SongGroup.GROUP_ID_SIGNATURE:
                    return FindSongGroup(Signature._dbList, value, groupType);
                case SongGroup.GROUP_ID_SRC_TYPE:
                    return FindSongGroup(SourceType._dbList, value, groupType);
                case SongGroup.GROUP_ID_YEAR:
                    return FindSongGroup(Year._dbList, value, groupType);
            }
            return null;
        }

        /// <summary>
        /// Finds the songGroup from the database for each value in the list.
        /// if createIfNotExists is true, it will create it if it doesn't exist.
        /// </summary>
        public List<T> FindOrCreateGroups<T>(List<string> values, int groupId,
                bool createIfNotExists) where T : SongGroup
        {
            // The result keeps the order of values. Empty strings never create a group. Names that
            // are neither found nor created are left out.
            var ret = new List<T>();
            if (values != null)
            {
                foreach (var value in values)
                {
                    var g = FindSongGroup(value, groupId) as T;
                    if (g != null)
                        ret.Add(g);
                    else if (createIfNotExists && value.Length > 0)
                    {
                        SongGroup group = null;
                        switch (groupId)
                        {
                            case SongGroup.GROUP_ID_ALBUM:
                                group = AddNewAlbum(value);
                                break;
                            case SongGroup.GROUP_ID_ARTIST:
                                group = AddNewArtist(value);
                                break;
                            case SongGroup.GROUP_ID_COLLECTION:
                                group = AddCollection(value);
                                break;
                            case SongGroup.GROUP_ID_COMPOSER:
                                group = AddNewComposer(value);
                                break;
                            case SongGroup.GROUP_ID_CUSTOM_GROUP:
                                group = AddNewCustomGroup(value);
                                break;
                            case SongGroup.GROUP_ID_GENRE:
                                group = AddNewGenre(value);
                                break;
                            case SongGroup.GROUP_ID_KEY:
                                group = AddNewKey(value);
                                break;
                            case SongGroup.GROUP_ID_SETLIST:
                                group = AddSetlist(value);
                                break;
                            case SongGroup.GROUP_ID_SIGNATURE:
                                group = AddNewSignature(value);
                                break;
                            case SongGroup.GROUP_ID_SRC_TYPE:
                                group = AddNewSourceType(value);
                                break;
                            case SongGroup.GROUP_ID_YEAR:
                                group = AddNewYear(value);
                                break;
                        }
                        if (group != null)
                            ret.Add((T)group);
                    }
                }
            }
            return ret;
        }

        public bool DeleteSongGroup(SongGroup group)
        {
            // Dispatches to the Delete method for the type. An unknown type, or an exception,
            // gives false.
            try
            {
                switch (group.GroupId)
                {
                    case SongGroup.GROUP_ID_ALBUM:
                        return DeleteAlbum((Album)group);
                    case SongGroup.GROUP_ID_ARTIST:
                        return DeleteArtist((Artist)group);
                    case SongGroup.GROUP_ID_COLLECTION:
                        return DeleteCollection((Collection)group);
                    case SongGroup.GROUP_ID_COMPOSER:
                        return DeleteComposer((Composer)group);
                    case SongGroup.GROUP_ID_CUSTOM_GROUP:
                        return DeleteCustomGroup((CustomGroup)group);
                    case SongGroup.GROUP_ID_GENRE:
                        return DeleteGenre((Genre)group);
                    case SongGroup.GROUP_ID_KEY:
                        return DeleteKey((Key)group);
                    case SongGroup.GROUP_ID_SETLIST:
                        return DeleteSetlist((Setlist)group);
                    case SongGroup.GROUP_ID_SIGNATURE:
                        return DeleteSignature((Signature)group);
                    case SongGroup.GROUP_ID_SRC_TYPE:
                        return DeleteSourceType((SourceType)group);
                    case SongGroup.GROUP_ID_YEAR:
                        return DeleteYear((Year)group);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public SongGroup FindSongGroup(DbColumnList dbList, string value, int groupType)
        {
            // Finds rows whose value equals the text, then resolves each id through the mapping
            // for the type. The first row that resolves wins. An unknown type returns null at
            // once.
            if (_db == null || dbList == null)
                return null;
            using (Cursor cursor = _db.Query(dbList.GROUP_TABLE,
                    new[] { dbList.GROUP_ID },
                    dbList.GROUP_VALUE + "=?",
                    new object[] { value },
                    null, null, null))
            {
                SongGroup group = null;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            if (groupType == SongGroup.GROUP_ID_ALBUM)
                                group = AlbumMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_ARTIST)
                                group = ArtistMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_COMPOSER)
                                group = ComposerMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_CUSTOM_GROUP)
                                group = CustomMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_GENRE)
                                group = GenreMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_KEY)
                                group = KeyMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_SIGNATURE)
                                group = SignatureMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_SRC_TYPE)
                                group = SourceMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_SETLIST)
                                group = SetlistMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_COLLECTION)
                                group = CollectionMapping.Get(cursor.GetInt(0));
                            else if (groupType == SongGroup.GROUP_ID_YEAR)
                                group = YearMapping.Get(cursor.GetInt(0));
                            else
                                return null;
                        }
                        catch (Exception)
                        {
                        }
                    } while (group == null && cursor.MoveToNext());
                }
                return group;
            }
        }

        public override bool AddSongAnnotations(Song song, AnnotationLayerList agl, int page)
        {
            // A negative page is treated as page 0. values is reused by every insert; the writers
            // below clear it first.
            var values = new ContentValues();
            if (page < 0) page = 0;
            var info = song.GetPageInfo(page);
            // Layer rows are written from the song's current page annotations, and each layer
            // takes its new id.
            foreach (var layer in info.Annotations.Layers)
            {
                values.Put(AnnotationLayerTable.SongId, song.Id);
                values.Put(AnnotationLayerTable.PageNum, page);
                values.Put(AnnotationLayerTable.Index, layer.Index);
                values.Put(AnnotationLayerTable.Name, layer.Name);
                values.Put(AnnotationLayerTable.Visible, (layer.IsVisible) ? 1 : 0);
                layer.Id = (int)_db.Insert(AnnotationLayerTable.Table, null, values);
            }
            // The annotations themselves come from agl. Embedded ones are skipped. The first
            // failed write stops the method with false, leaving earlier rows in place.
            foreach (var layer in agl.Layers)
            {
                foreach (var a in layer.Annotations)
                {
                    if (a.IsEmbedded) continue;
                    if (!WriteBaseAnnotationData(song, a, page, values)) return false;
                    if (!WriteAnnotationData(a, values)) return false;
                }
            }
            return true;
        }

        private bool WriteBaseAnnotationData(Song song, Annotation annotation, int page, ContentValues values) 
        {
            // Writes the fields common to every annotation. The new row id becomes BaseId, which
            // the point data and type-specific rows below are keyed by.
            values.Clear();
            values.Put(AnnotationTable.SongId, song.Id);
            values.Put(AnnotationTable.PageNum, page);
            values.Put(AnnotationTable.AnnotationType, annotation.Type);
            values.Put(AnnotationTable.Opacity, annotation.Opacity);
            values.Put(AnnotationTable.ZoomX, annotation.ZoomX);
            values.Put(AnnotationTable.ZoomY, annotation.ZoomY);
            values.Put(AnnotationTable.Version, annotation.Version);
            values.Put(AnnotationTable.Layer, annotation.Layer);
            values.Put(AnnotationTable.SourcePageWidth, annotation.SourcePageWidth);
            values.Put(AnnotationTable.SourcePageHeight, annotation.SourcePageHeight);
            var id = _db.Insert(AnnotationTable.Table, null, values);
            if (id >= 0)
            {
                annotation.BaseId = (int)id;
                return true;
            }
            return false;
        }

        public bool UpdateAnnotationSourcePage(Annotation ann)
        {
            // Only the two source-page dimensions are written, keyed by BaseId; true when a row
            // changed.
            var values = new ContentValues();
            values.Put(AnnotationTable.SourcePageWidth, ann.SourcePageWidth);
            values.Put(AnnotationTable.SourcePageHeight, ann.SourcePageHeight);
            return _db.Update(AnnotationTable.Table, values, AnnotationTable.Id + "=?",
                    new object[] { ann.BaseId }) > 0;
        }

        private bool WriteAnnotationData(Annotation annotation, ContentValues values)
        {
            // Scribbles and lines keep their own pen mode. An eraser uses its pen mode only for
            // the bitmap, curve and original draw types, and 0 otherwise. Any other type returns
            // false, which aborts AddSongAnnotations.
            var type = annotation.Type;
            if (type == AnnotationType.SCRIBBLE ||
                   type == AnnotationType.LINE) 
            {
                return WriteDrawAnnotation(annotation, values, ((DrawAnnotation)annotation).PenMode);
            }
            if (type == AnnotationType.STAMP)
            {
                return WriteStampAnnotation((Stamp)annotation, values);
            }
            if (type == AnnotationType.TEXT_BOX)
            {
                return WriteTextBoxAnnotation((TextBox)annotation, values);
            }
            if (type == AnnotationType.ERASER)
            {
                var mode = 0;
                var drawType = annotation.DrawType;
                if (drawType == DrawAnnotation.DRAW_TYPE_BITMAP ||
                    drawType == DrawAnnotation.DRAW_TYPE_CURVE ||
                    drawType == DrawAnnotation.DRAW_TYPE_ORIGINAL)
                {
                    mode = ((DrawAnnotation)annotation).PenMode;
                }
                return WriteDrawAnnotation(annotation, values, mode);
            }
            return false;
        }

        private bool WriteDrawAnnotation(Annotation annotation, ContentValues values, int mode)
        {
            // _pointHolder is a shared buffer reused across calls. It is replaced with PointCount
            // + 32 slots when it is missing or too small. Example: 100 points and a 120-slot
            // buffer give a new 132-slot buffer.
            var pointCount = annotation.PointCount;
            if (_pointHolder == null || pointCount + 32 > _pointHolder.Length)
                _pointHolder = new double[pointCount + 32];
            for (int i = 0; i < 128 && i < _pointHolder.Length; ++i)
            {
                _pointHolder[i] = 0;
            }
            // FillPointBuf returns how many slots it used; only that many are stored.
            int count = annotation.FillPointBuf(_pointHolder);
            if (!WriteRawPointData(annotation.BaseId, _pointHolder, count, values)) return false;
            values.Clear();
            values.Put(AnnotationDrawTable.BaseId, annotation.BaseId);
            values.Put(AnnotationDrawTable.Color, annotation.ForeColor);
            values.Put(AnnotationDrawTable.FillColor, annotation.FillColor);
            values.Put(AnnotationDrawTable.LineWidth, annotation.LineWidth);
            values.Put(AnnotationDrawTable.DrawType, annotation.DrawType);
            values.Put(AnnotationDrawTable.PenMode, mode);
            // Every new draw row starts with MidiSent 0.
            values.Put(AnnotationDrawTable.MidiSent, 0);
            var id = _db.Insert(AnnotationDrawTable.Table, null, values);
            if (id >= 0)
            {
                annotation.Id = (int)id;
                return true;
            }
            return false;
        }

        private bool WriteRawPointData(int baseId, double[] pointData, int count, ContentValues values)
        {
            values.Clear();
            values.Put(AnnotationRawPointTable.BaseId, baseId);
            // Each double takes 8 bytes, so count 6 gives a 48-byte blob. The writer is disposed
            // before ToArray, so all its bytes have reached the stream. MemoryStream.ToArray still
            // works after the stream is closed.
            using (var ms = new MemoryStream(count * 8))
            {
                using (var writer = new BinaryWriter(ms))
                {
                    for (int i = 0; i < count; ++i)
                    {
                        writer.Write(pointData[i]);
                    }
                }
                var bytes = ms.ToArray();
                values.Put(AnnotationRawPointTable.PointData, bytes);
                values.Put(AnnotationRawPointTable.PointCount, count);
                if (_db.Insert(AnnotationRawPointTable.Table, null, values) < 0) return false;
            }
            return true;
        }

        private bool WriteStampAnnotation(Stamp annotation, ContentValues values)
        {
            // Unlike WriteDrawAnnotation, the buffer grows to exactly PointCount with no spare
            // slots.
            var pointCount = annotation.PointCount;
            if (_pointHolder == null || pointCount > _pointHolder.Length)
                _pointHolder = new double[pointCount];
            int count = annotation.FillPointBuf(_pointHolder);
            if (!WriteRawPointData(annotation.BaseId, _pointHolder, count, values)) return false;
            values.Clear();
            StampImage image = annotation.Image;
            values.Put(AnnotationStampTable.BaseId, annotation.BaseId);
            values.Put(AnnotationStampTable.ImageType, image.Type);
            values.Put(AnnotationStampTable.ImageSize, image.Size);
            // Font stamps store an empty file name. Other stamps store only the file name, without
            // its directory.
            if (image.Type != StampImage.IMAGE_TYPE_FONT)
                values.Put(AnnotationStampTable.FileName, CommonUtils.GetFileName(image.FilePath));
            else
                values.Put(AnnotationStampTable.FileName, "");
            values.Put(AnnotationStampTable.ImageColor, annotation.ForeColor);
            values.Put(AnnotationStampTable.FontIndex, image.FontIndex);
            values.Put(AnnotationStampTable.SymbolChar, image.SymbolChar);
            var id = _db.Insert(AnnotationStampTable.Table, null, values);
            if (id >= 0)
            {
                annotation.Id = (int)id;
                return true;
            }
            return false;
        }

        private bool WriteTextBoxAnnotation(TextBox annotation, ContentValues values)
        {
            // The same point handling as WriteStampAnnotation, followed by one row of text box
            // styling.
            var pointCount = annotation.PointCount;
            if (_pointHolder == null || pointCount > _pointHolder.Length)
                _pointHolder = new double[pointCount];
            int count = annotation.FillPointBuf(_pointHolder);
            if (!WriteRawPointData(annotation.BaseId, _pointHolder, count, values)) return false;
            values.Clear();
            values.Put(AnnotationTextBoxTable.BaseId, annotation.BaseId);
            values.Put(AnnotationTextBoxTable.TextColor, annotation.TextColor);
            values.Put(AnnotationTextBoxTable.Text, annotation.Text);
            values.Put(AnnotationTextBoxTable.FontFamily, annotation.FontFamily);
            values.Put(AnnotationTextBoxTable.FontSize, annotation.FontSize);
            values.Put(AnnotationTextBoxTable.FontStyle, annotation.FontStyle);
            values.Put(AnnotationTextBoxTable.FillColor, annotation.FillColor);
            values.Put(AnnotationTextBoxTable.BorderColor, annotation.BorderColor);
            values.Put(AnnotationTextBoxTable.TextAlign, annotation.TextAlign);
            values.Put(AnnotationTextBoxTable.HasBorder, annotation.HasBorder ? 1 : 0);
            values.Put(AnnotationTextBoxTable.BorderWidth, annotation.BorderWidth);
            values.Put(AnnotationTextBoxTable.IsAutosizing, annotation.IsAutosizing ? 1 : 0);
            values.Put(AnnotationTextBoxTable.LineSpacing, annotation.LineSpacing);
            var id = _db.Insert(AnnotationTextBoxTable.Table, null, values);
            if (id >= 0)
            {
                annotation.Id = (int)id;
                return true;
            }
            return false;
        }

        public bool WriteSongAnnotations(Song song, int page, List<int> oldAnnotationsIds, AnnotationLayerList annotations)
        {
            // Runs under the manager lock. It deletes the annotations named in oldAnnotationsIds
            // and every saved annotation now on the page (BaseId >= 0). It then deletes all layer
            // and base rows for this song and page and rewrites them through AddSongAnnotations.
            // False on an exception or a failed write.
            lock (this)
            {
                if (song == null) return false;
                try
                {
                    DeleteAnnotations(oldAnnotationsIds, false);
                    var newIds = new List<int>();
                    PageInfo info = song.GetPageInfo(page);
                    if (info != null)
                    {
                        foreach (var layer in info.Annotations.Layers)
                        {
                            foreach (var ann in layer.Annotations)
                            {
                                if (ann.BaseId < 0) continue;
                                newIds.Add(ann.BaseId);
                            }
                        }
                        DeleteAnnotations(newIds, false);
                    }
                    var whereArray = new object[] { song.Id, page };
                    _db.Delete(AnnotationLayerTable.Table, AnnotationLayerTable.SongId + "=? AND " +
                        AnnotationLayerTable.PageNum + "=?", whereArray);
                    _db.Delete(AnnotationTable.Table, AnnotationTable.SongId + "=? AND " +
                        AnnotationTable.PageNum + "=?", whereArray);
                    if (AddSongAnnotations(song, annotations, page)) return true;
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        public static async Task<bool> ClearDatabaseFiles(string dbName)
        {
            // Deletes the database file and then its backups. The result reflects only the
            // database file deletion; errors while deleting backups are swallowed.
            bool ret = true;
            // delete the db
            try
            {
                var path = GetDatabasePath();
                if (System.IO.File.Exists(path)) // System.IO: File here is the model class
                    System.IO.File.Delete(path);
            }
            catch (Exception)
            {
                ret = false;
            }
            try
            {
                // backup files
                List<IStorageItem> list = await GetBackupFiles(dbName);
                if (list != null)
                {
                    foreach (var file in list)
                        await file.SafeDeleteAsync();
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Finds and returns the number of setlists using the song.
        /// </summary>
        public int GetNumSetlistsUsingSong(Song song)
        {
            int num = 0;
            using (Cursor cursor = _db.Query(
                    SetlistSongsTable.Table,
                    new[] { SetlistSongsTable.SetlistId },
                    SetlistSongsTable.SongId + "=?",
                    new object[] { song.Id }, null, null, null))
            {
                // A song can appear several times in one setlist, so each setlist id is counted
                // once. Example: rows for setlists 4, 4 and 9 give 2.
                var found = new SparseBooleanArray();
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var setlistId = cursor.GetInt(0);
                            if (!found.Get(setlistId))
                            {
                                num++;
                                found.Put(setlistId, true);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    } while (cursor.MoveToNext());
                }
                return num;
            }
        }

        public int GetNumSetlistsUsingSongs(List<Song> songs)
        {
            int numSets = 0;
            // found is shared across all songs, so a setlist holding two of the songs still counts
            // once.
            var found = new SparseBooleanArray();
            foreach (Song song in songs)
            {
                using (Cursor cursor = _db.Query(
                        SetlistSongsTable.Table,
                        new[] { SetlistSongsTable.SetlistId },
                        SetlistSongsTable.SongId + "=?",
                        new object[] { song.Id }, null, null, null))
                {
                    if (cursor.MoveToFirst())
                    {
                        do
                        {
                            try
                            {
                                var setlistId = cursor.GetInt(0);
                                if (!found.Get(setlistId))
                                {
                                    numSets++;
                                    found.Put(setlistId, true);
                                }
                            }
                            catch (Exception e)
                            {
                                _lastError = e.ToString();
                            }
                        } while (cursor.MoveToNext());
                    }
                }
            }
            return numSets;
        }


        public bool UpdateTrack(Song song, AudioFile track)
        {
            // Writes the A/B loop, crop positions and playback values for one track. The song is
            // marked modified only when a row changed.
            if (track == null) return false;
            var values = new ContentValues();
            values.Put(SongAudioFileTable.ATrackPos, track.APos);
            values.Put(SongAudioFileTable.ABLoopEnabled, (track.ABLoopEnabled) ? 1 : 0);
            values.Put(SongAudioFileTable.BTrackPos, track.BPos);
            values.Put(SongAudioFileTable.EndCropPos, track.EndPos);
            values.Put(SongAudioFileTable.StartCropPos, track.StartPos);
            values.Put(SongAudioFileTable.AudioBalance, track.PitchShift);
            values.Put(SongAudioFileTable.PlaybackSpeed, track.TempoSpeed);
            try
            {
                var b = _db.Update(SongAudioFileTable.Table, values, SongAudioFileTable.ID + "=?",
                            new object[] { track.Id }) > 0;
                if (b) UpdateLastModified(song);
                return b;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool UpdateLastModified(SongFile file, long length, long lastModified)
        {
            // Size and time are set in memory even for an unsaved file (Id < 0), which then
            // returns false without touching the database.
            file.FileSize = length;
            file.LastModified = lastModified;
            if (file.Id < 0) return false;
            var values = new ContentValues();
            values.Put(SongFileTable.FileSize, length);
            values.Put(SongFileTable.LastModified, lastModified);
            try
            {
                return _db.Update(SongFileTable.Table, values, SongFileTable.SongFileId + "=?",
                        new object[] { file.Id }) > 0;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool UpdateLastModified(AudioFile file, long length, long lastModified)
        {
            // Same as the SongFile overload, for the audio file table.
            file.FileSize = length;
            file.LastModified = lastModified;
            if (file.Id < 0) return false;
            var values = new ContentValues();
            values.Put(SongAudioFileTable.FileSize, length);
            values.Put(SongAudioFileTable.LastModified, lastModified);
            try
            {
                return _db.Update(SongAudioFileTable.Table, values, SongAudioFileTable.ID + "=?",
                        new object[] { file.Id }) > 0;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool UpdateCreationDate(Song song)
        {
            // Writes only the creation date; true when a row changed.
            var values = new ContentValues();
            values.Put(SongTable.DateCreated, song.DateCreated);
            try
            {
                return _db.Update(SongTable.Table, values, SongTable.Id + "=?",
                        new object[] { song.Id }) > 0;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public void FindMidiControlChange(int function, int value,
                                          List<MidiCommand> matchingCommands, string portName)
        {
            lock (this)
            {
                // The caller's list is cleared first, so it can be reused between calls. Commands
                // match on MSB as the controller number and on Value.
                matchingCommands.Clear();
                var list = ListenCommands.Get(ControlTable.CONTROL_CHANGE);
                foreach (var cmd in list)
                {
                    if (cmd.MSB != function || cmd.Value != value) continue;
                    // The port filter applies only when both the message port and the command port
                    // are non-empty. An empty port on either side matches any port.
                    if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                        continue;
                    matchingCommands.Add(cmd);
                }
            }
        }

        public void FindKorgNumber(int number, List<MidiCommand> matchingCommands,
                                   string portName)
        {
            lock (this)
            {
                matchingCommands.Clear();
                var list = ListenCommands.Get(ControlTable.KORG_COMMAND);
                foreach (var cmd in list)
                {
                    // Korg commands match on CustomField alone, plus the same port rule.
                    if (cmd.CustomField != number) continue;
                    if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                        continue;
                    matchingCommands.Add(cmd);
                }
            }
        }

        public void FindMidiPatchSelect(int msb, int lsb, int program,
                                        List<MidiCommand> matchingCommands, bool lastWasCC,
                                        string portName)
        {
            lock (this)
            {
                matchingCommands.Clear();
                var list = ListenCommands.Get(ControlTable.PATCH_SELECT);
                foreach (var cmd in list)
                {
                    // Each part is checked only if the command sends it. MSB and LSB must have
                    // arrived through a preceding control change (lastWasCC). Example: a command
                    // sending only value 5 matches program 5 whatever lastWasCC is.
                    if ((!cmd.SendMsb || lastWasCC && cmd.MSB == msb) &&
                            (!cmd.SendLsb || lastWasCC && cmd.LSB == lsb) &&
                            (!cmd.SendValue || cmd.Value == program))
                    {
                        if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                            continue;
                        matchingCommands.Add(cmd);
                    }
                }
            }
        }

        public void FindProgramChange(int program, List<MidiCommand> matchingCommands,
                                      string portName)
        {
            lock (this)
            {
                matchingCommands.Clear();
                var list = ListenCommands.Get(ControlTable.PROGRAM_CHANGE);
                // program change listeners can only be triggered by program changes
                foreach (var cmd in list)
                {
                    // Program change listeners match on Value as the program number.
                    if (cmd.Type != ControlTable.PROGRAM_CHANGE) continue;
                    if (cmd.Value != program) continue;
                    if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                        continue;
                    matchingCommands.Add(cmd);
                }
                // patch selects can be triggered by control change messages or program changes
                list = ListenCommands.Get(ControlTable.PATCH_SELECT);
                foreach (var cmd in list)
                {
                    // A patch select matches a bare program change only if it sends the value
                    // alone, with no MSB or LSB, and that value equals the program.
                    if ((cmd.SendMsb || cmd.SendLsb || !cmd.SendValue) || cmd.Value != program) continue;
                    if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                        continue;
                    matchingCommands.Add(cmd);
                }
            }
        }

        public void FindSystemExclusive(byte[] systemExclusive, int hash,
                                        List<MidiCommand> matchingCommands, string portName)
        {
            // Unlike the lookups above, this one does not take the manager lock. Each special
            // command is compared by SysExIsEqual, which is given both the bytes and their hash.
            matchingCommands.Clear();
            var list = ListenCommands[ControlTable.SPECIAL];
            for (int i = 0; i < list.Count; ++i)
            {
                MidiCommand cmd = list[i];
                if (cmd.Type != ControlTable.SPECIAL) continue;
                if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                    continue;
                if (cmd.SysExIsEqual(systemExclusive, hash))
                {
                    matchingCommands.Add(cmd);
                }
            }
        }

        public void FindNoteOff(int note, List<MidiCommand> matchingCommands, string portName)
        {
            matchingCommands.Clear();
            // Value holds the note number. This lookup also runs without the lock.
            var list = ListenCommands[ControlTable.NOTE_OFF];
            foreach (var cmd in list)
            {
                if (cmd.Type != ControlTable.NOTE_OFF) continue;
                if (cmd.Value != note) continue;
                if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                    continue;
                matchingCommands.Add(cmd);
            }
        }

        public void FindNoteOn(int note, List<MidiCommand> matchingCommands, string portName)
        {
            matchingCommands.Clear();
            // Same as FindNoteOff, for note-on listeners.
            var list = ListenCommands[ControlTable.NOTE_ON];
            foreach (var cmd in list)
            {
                if (cmd.Type != ControlTable.NOTE_ON) continue;
                if (cmd.Value != note) continue;
                if (portName.Length > 0 && cmd.InputPort.Length > 0 && !portName.Equals(cmd.InputPort))
                    continue;
                matchingCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Reads only the first row of the query, which is ordered by song number descending, so
        /// the value is the maximum over all rows. Returns 1 when the table is empty or the value
        /// is null.
        /// </summary>
        public int GetNextSongId()
        {
            using (Cursor cursor = _db.Query(
                    SongTable.Table,
                    new[] { SongTable.SongId },
                    null,
                    null, null, null, SongTable.SongId + " DESC"))
            {
                // Example: a highest stored song number of 41 gives 42.
                var maxNum = 1;
                if (cursor.MoveToFirst())
                {
                    if (!cursor.IsColumnNull(0))
                        maxNum = cursor.GetInt(0) + 1;
                }
                return maxNum;
            }
        }

        /// <summary>
        /// Clear every sortable's sortable values
        /// </summary>
        protected void ClearSortables<T>(List<T> list) where T : Sortable
        {
            foreach (var sortable in list)
            {
                sortable.ClearSortableValue();
            }
        }

        public void ClearSortableValues()
        {
            // Clears the cached sort values of the twelve sortable lists; Recent and the MIDI
            // collections are not included.
            ClearSortables(Songs);
            ClearSortables(Setlists);
            ClearSortables(Genres);
            ClearSortables(Artists);
            ClearSortables(Albums);
            ClearSortables(CustomGroups);
            ClearSortables(Composers);
            ClearSortables(Keys);
            ClearSortables(Years);
            ClearSortables(Signatures);
            ClearSortables(SourceTypes);
            ClearSortables(Collections);
        }
    }
}
