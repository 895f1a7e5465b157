/*
 * Reads and writes song data and song-group links through _db. AddNewGroupType inserts group rows,
 * and the new groups are cached in KeyMapping, YearMapping and SignatureMapping. Songs are linked
 * to groups through the table names supplied by each group's DbList, and tempos, display settings
 * and metronome settings are stored per song. ReadSongs builds every Song by first loading files,
 * audio files and tempos into maps keyed by song id, then walking the song cursor and attaching
 * each song's lists from those maps. The other Read methods fill in details of one song, several
 * of them by looking up each row's page through Song.GetPageInfo and skipping rows whose page it
 * does not return. Most methods swallow exceptions and return false, -1, null or a partial result,
 * some recording the message in _lastError; without _forcePaid or CoreConfig.IsPaid, the song,
 * bookmark and link readers stop after a fixed count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MobileSheetsPro
{
    public abstract partial class DatabaseManager
    {
        /**
        * Creates a new key.
        *
        * @param name
        * name of the new key.
        * @return the created key.
        */
        public virtual Key AddNewKey(String name)
        {
            // An empty name returns null before anything is written. Creation and modification
            // times share one timestamp, so a new Key starts with both equal. A negative id from
            // AddNewGroupType leaves KeyMapping untouched and returns null; that happens for an
            // empty value, a failed insert or an exception.
            if (name.Length == 0)
                return null;
            //call another function to avoid duplicating some of the behavior.
            long currentTime = TimeUtils.GetCurrentTimeAsMillis();
            // Per AddNewGroupType's parameters, the first argument is where the row is inserted
            // and the second is the field that receives the name.
            int newId = AddNewGroupType(global::j.a(52074), global::j.a(50960), name, currentTime);
            if (newId >= 0)
            {
                Key key = new Key(newId, name);
                key.CreationDate = currentTime;
                key.LastModified = currentTime;
                // KeyMapping is keyed by the same row id that became the Key's id, so a later
                // lookup by that id finds this object.
                KeyMapping.Put(newId, key);
                return key;
            }

            return null;
        }

        /**
        * Creates a new year.
        *
        * @param name
        * name of the new year.
        * @return the created year.
        */
        public virtual Year AddNewYear(String name)
        {
            // Same steps as AddNewKey, but the result is a Year cached in YearMapping. An empty
            // name or a negative id from AddNewGroupType gives null.
            if (name.Length == 0)
                return null;
            //call another function to avoid duplicating some of the behavior.
            long currentTime = TimeUtils.GetCurrentTimeAsMillis();
            int newId = AddNewGroupType(global::j.a(50955), global::j.a(50949), name, currentTime);
            if (newId >= 0)
            {
                Year year = new Year(newId, name);
                year.CreationDate = currentTime;
                year.LastModified = currentTime;
                YearMapping.Put(newId, year);
                return year;
            }
            return null;
        }

        /**
        * Creates a new signature.
        *
        * @param name
        * name of the new signature.
        * @return the created signature.
        */
        public virtual Signature AddNewSignature(String name)
        {
            // Same steps as AddNewKey, but the result is a Signature cached in SignatureMapping.
            // An empty name or a negative id from AddNewGroupType gives null.
            if (name.Length == 0)
                return null;
            //call another function to avoid duplicating some of the behavior.
            long currentTime = TimeUtils.GetCurrentTimeAsMillis();
            int newId = AddNewGroupType(global::j.a(50944), global::j.a(50998), name, currentTime);
            if (newId >= 0)
            {
                Signature sig = new Signature(newId, name);
                sig.CreationDate = currentTime;
                sig.LastModified = currentTime;
                SignatureMapping.Put(newId, sig);
                return sig;
            }
            return null;
        }

        /*
        * Add a new tempo to the song.
        */
        public bool AddTempoForSong(int tempo, int tempoIndex, Song song)
        {
            // Writes one row holding the song id, the tempo and its position in the song's list; a
            // null song writes nothing and returns false. The song's in-memory Tempos list is not
            // changed here, so a caller keeping both in step must update the list itself.
            if (song == null)
                return false;

            var values = new ContentValues();
            values.Put(global::j.a(50993), song.Id);
            values.Put(global::j.a(50986), tempo);
            values.Put(global::j.a(51161), tempoIndex);

            return _db.Insert(global::j.a(51150), null, values) >= 0;
        }

        /*
        * Update tempos for the song.
        */
        public bool UpdateTempos(Song song)
        {
            // Replaces the song's stored tempos with its in-memory list. Rows are deleted with the
            // song id as the only selection argument, then each tempo is re-added with its list
            // position as index. For example, a list [120, 90] is written as (120, 0) and (90, 1).
            // The result of each AddTempoForSong call is ignored, so the method returns true even
            // if an insert failed.
            if (song == null)
                return false;

            _db.Delete(global::j.a(51143), global::j.a(51136), new string[] { song.Id.ToString() });
            for (int i = 0; i < song.Tempos.Count; i++)
            {
                AddTempoForSong(song.Tempos[i], i, song);
            }
            return true;
        }

        /*
        * Add a new group using the table name, column name, column value and time information. 
        *
        * @param tableNameField
        * table name to add to and column name of name field
        * @param strField
        * column name of string field
        * @param fieldValue
        * value to set of string field
        * @param currentTime
        * current time in milliseconds
        * @return row ID of the group or -1
        */
        protected int AddNewGroupType(String tableNameField, String strField, String fieldValue, long currentTime)
        {
            // Shared insert behind AddNewKey, AddNewYear and AddNewSignature. The value goes into
            // strField, two more columns both receive currentTime, and one column is set to 1. The
            // insert result is cast to int and returned as the row id. An empty value returns -1
            // without touching the database, and any exception also gives -1, so callers treat
            // every negative result as failure.
            try
            {
                if (fieldValue.Length == 0)
                    return -1;

                var values = new ContentValues();
                values.Put(strField, fieldValue);
                values.Put(global::j.a(51189), currentTime);
                values.Put(global::j.a(51177), currentTime);
                values.Put(global::j.a(51100), 1);
                return (int)_db.Insert(tableNameField, null, values);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Links many songs to one group inside a single transaction. One ContentValues object is
        /// reused: the group id is put once and the song id is overwritten for each song, so each
        /// insert writes a (group, song) pair. Because success is combined with &amp;=, every
        /// insert is still attempted after a failure. Only when all inserts succeed are the songs
        /// appended to group.Songs and the transaction marked successful. Unlike AddSongToGroup,
        /// this method makes no duplicate check and does not update LastModified.
        /// </summary>
        public bool AddSongsToGroup(SongGroup group, List<Song> songs)
        {
            // Null arguments return before BeginTransaction, so there is no open transaction that
            // would need an EndTransaction.
            if (songs == null || group == null)
                return false;

            try
            {
                _db.BeginTransaction();

                // DbList supplies the link table and column names for this group's kind, so the
                // same code serves every group type.
                var colList = group.DbList;
                var values = new ContentValues();
                var success = true;

                //make both ids constant.
                values.Put(colList.GROUP_SONGS_GROUP_ID, group.Id);
                foreach (var song in songs)
                {
                    values.Put(colList.GROUP_SONGS_SONG_ID, song.Id);
                    success &= _db.Insert(colList.GROUP_SONGS_TABLE, null, values) >= 0;
                }

                if (success)
                {
                    // AddRange appends every song, including songs the group already holds, and it
                    // runs only after all link rows were inserted.
                    group.Songs.AddRange(songs);
                    _db.SetTransactionSuccessful();
                    _db.EndTransaction();
                    return true;
                }

                // Some insert failed: the transaction ends without the success mark and the
                // in-memory group is left as it was.
                _db.EndTransaction();
                return false;
            }
            catch (Exception)
            {
                // On an exception the transaction is ended without the success mark and false is
                // returned, so a caller cannot tell a thrown error from a failed insert.
                _db.EndTransaction();
                return false;
            }
        }

        /// <summary>
        /// Convenience overload that both adds the song to the in-memory group and stamps the
        /// group's last-modified time.
        /// </summary>
        public bool AddSongToGroup(SongGroup group, Song song)
        {
            return AddSongToGroup(group, song, true, true);
        }

        /// <summary>
        /// The link row is inserted first. The in-memory list and the timestamp change only when
        /// that insert returns a non-negative result. Null arguments and exceptions both give
        /// false.
        /// </summary>
        public bool AddSongToGroup(SongGroup group, Song song, bool addToGroup, bool updateLastModified)
        {
            if (song == null || group == null)
                return false;
            try
            {
                var colList = group.DbList;
                var values = new ContentValues();
                //make both ids constant.
                values.Put(colList.GROUP_SONGS_GROUP_ID, group.Id);
                values.Put(colList.GROUP_SONGS_SONG_ID, song.Id);
                if (_db.Insert(colList.GROUP_SONGS_TABLE, null, values) >= 0)
                {
                    //also add the group to the song's list of groups if
                    //its not already there and not checked.
                    if (addToGroup && (group.AllowsDuplicateSongs || !group.Songs.Contains(song)))
                    {
                        // This runs when addToGroup is set and the group either allows duplicate
                        // songs or does not yet contain this one. The link row above was inserted
                        // regardless, so a song already in a group that disallows duplicates still
                        // gets another row.
                        group.AddSong(song);
                    }
                    if (updateLastModified)
                    {
                        // Passing true stamps the current time on the group before it is written,
                        // so the stored and in-memory LastModified values match.
                        UpdateLastModified(group, true);
                    }
                    return true;
                }
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Matches groups by their ToString text, not by reference or id, so two distinct groups
        /// whose text is identical count as the same. A null list returns false, and so does an
        /// empty one.
        /// </summary>
        private bool ContainsGroup<T>(List<T> groups, SongGroup group) where T : SongGroup
        {
            if (groups == null)
                return false;

            var groupString = group.ToString();
            foreach (var key in groups)
            {
                if (key.ToString().Equals(groupString))
                {
                    return true;
                }
            }
            return false;
        }

        public bool SongContainsGroup(Song song, SongGroup group)
        {
            // Picks the song's list for the group's GroupId and searches it with ContainsGroup.
            // For example, a group whose GroupId is GROUP_ID_KEY is looked up in song.Keys. A
            // GroupId not listed here returns false.
            switch (group.GroupId)
            {
                case SongGroup.GROUP_ID_ALBUM:
                    return ContainsGroup(song.Albums, group);
                case SongGroup.GROUP_ID_ARTIST:
                    return ContainsGroup(song.Artists, group);
                case SongGroup.GROUP_ID_COMPOSER:
                    return ContainsGroup(song.Composers, group);
                case SongGroup.GROUP_ID_CUSTOM_GROUP:
                    return ContainsGroup(song.CustomGroups, group);
                case SongGroup.GROUP_ID_GENRE:
                    return ContainsGroup(song.Genres, group);
                case SongGroup.GROUP_ID_KEY:
                    return ContainsGroup(song.Keys, group);
                case SongGroup.GROUP_ID_SIGNATURE:
                    return ContainsGroup(song.Signatures, group);
                case SongGroup.GROUP_ID_SRC_TYPE:
                    return ContainsGroup(song.SourceTypes, group);
                case SongGroup.GROUP_ID_YEAR:
                    return ContainsGroup(song.Years, group);
                case SongGroup.GROUP_ID_COLLECTION:
                    return ContainsGroup(song.Collections, group);
                default:
                    return false;
            }
        }

        public void AddGroupToSong(SongGroup group, Song song, bool updateLastModified)
        {
            // Casts the group to the concrete type implied by its GroupId and hands it to the
            // matching Song adder. A group whose runtime type does not fit its GroupId throws
            // InvalidCastException. An unknown GroupId adds nothing, but the song's last-modified
            // time is still updated when asked.
            switch (group.GroupId)
            {
                case SongGroup.GROUP_ID_ALBUM:
                    song.AddAlbum((Album)group);
                    break;
                case SongGroup.GROUP_ID_ARTIST:
                    song.AddArtist((Artist)group);
                    break;
                case SongGroup.GROUP_ID_COMPOSER:
                    song.AddComposer((Composer)group);
                    break;
                case SongGroup.GROUP_ID_CUSTOM_GROUP:
                    song.AddCustomGroup((CustomGroup)group);
                    break;
                case SongGroup.GROUP_ID_GENRE:
                    song.AddGenre((Genre)group);
                    break;
                case SongGroup.GROUP_ID_KEY:
                    song.AddKey((Key)group);
                    break;
                case SongGroup.GROUP_ID_SIGNATURE:
                    song.AddSignature((Signature)group);
                    break;
                case SongGroup.GROUP_ID_SRC_TYPE:
                    song.AddSourceType((SourceType)group);
                    break;
                case SongGroup.GROUP_ID_YEAR:
                    song.AddYear((Year)group);
                    break;
                case SongGroup.GROUP_ID_COLLECTION:
                    song.AddCollection((Collection)group);
                    break;
            }
            if (updateLastModified) { UpdateLastModified(song); }
        }

        /**
        * Sets the last modified time of the group to the current time.
        *
        * @param group
        * group to set
        * @return True if success, false otherwise.
        */
        public bool UpdateLastModified(SongGroup group, bool setTime)
        {
            // When setTime is false, the group's existing LastModified is written unchanged, which
            // persists a time the caller set itself. The where clause is DbList's GROUP_ID name
            // joined with a further string, with the group id as its only argument. The result is
            // true only if at least one row was updated; any exception is stored in _lastError and
            // gives false.
            try
            {
                if (setTime)
                {
                    group.LastModified = TimeUtils.GetCurrentTimeAsMillis();
                }
                var selectArgs = new object[] { group.Id };
                var colList = group.DbList;
                var values = new ContentValues();
                values.Put(global::j.a(51090), group.LastModified);
                return _db.Update(colList.GROUP_TABLE, values, colList.GROUP_ID + global::j.a(51077), selectArgs) > 0;
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
                return false;
            }
        }

        /**
        * Reads settings file and populates the global song array with songs retrieved from the
        * database.
        *
        * @return true if the songs were retrieved. false if not.
        */
        protected bool ReadSongs(List<Song> songs)
        {
            // The storage directory is computed only when neither the cached _storageDir nor
            // StorageConfig.StorageDir holds a value. This happens before ReadAllFiles and
            // CreateAudioFileMap, which both pass every stored path through AddStorageDirToPath.
            if (_storageDir == null && (StorageConfig.StorageDir == null || StorageConfig.StorageDir.Length == 0))
            {
                CalculateStorageDir();
            }

            // The three maps are each built once and keyed by song id, so each song below needs a
            // lookup instead of its own query. Failures while building the audio or tempo map fall
            // back to an empty map, so songs still load without that data.
            SparseArray<List<SongFile>> all_files = ReadAllFiles(); //gets all the files and maps them.
            SparseArray<List<AudioFile>> all_audio_files;
            try
            {
                all_audio_files = CreateAudioFileMap(); //gets all the audio files and maps them.
            }
            catch (Exception)
            {
                all_audio_files = new SparseArray<List<AudioFile>>();
            }
            SparseArray<List<int>> all_song_tempos;
            try
            {
                all_song_tempos = CreateTempoMap(); //gets all the song tempos and maps them.
            }
            catch (Exception)
            {
                all_song_tempos = new SparseArray<List<int>>();
            }
            using (var productCursor = _db.Query(global::j.a(51072), new string[] { global::j.a(49522), global::j.a(49519), global::j.a(49513),
                global::j.a(49439), global::j.a(49428), global::j.a(49419), global::j.a(49412), global::j.a(49468), global::j.a(49462), global::j.a(49449), global::j.a(49628),
                global::j.a(49619), global::j.a(49610), global::j.a(49659) }, null, null, null, null, global::j.a(49519))) //order by KEY_SONG_ID
            {
                // Without _forcePaid or CoreConfig.IsPaid, the loop stops once songs holds eight
                // entries. That count includes any songs the caller put in the list beforehand,
                // and a row skipped by continue or an exception does not add to it.
                var limit = !_forcePaid && !CoreConfig.IsPaid;
                if (productCursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            // Thus we can retrieve song information from the indexes returned.
                            int index = productCursor.GetInt(0);
                            // Negative ids are skipped. A continue inside a do-while still
                            // evaluates the while condition, so the cursor moves on to the next
                            // row.
                            if (index < 0)
                                continue;
                            string title = productCursor.GetString(1);
                            // Only a zero-length title is replaced with _blank. A null title
                            // throws at Length, and the catch below drops that row.
                            if (title.Length == 0)
                                title = _blank;
                            // Columns 0 to 11 and column 13 go to the constructor in that order,
                            // while column 12 is read separately as AutoStartAudio, which is true
                            // for any positive value.
                            Song newSong = new Song(index, title, productCursor.GetString(2),
                                    productCursor.GetInt(3), productCursor.GetString(4), productCursor.GetString(5),
                                    productCursor.GetString(6), productCursor.GetInt(7), productCursor.GetLong(8),
                                    productCursor.GetLong(9), productCursor.GetInt(10), productCursor.GetInt(11),
                                    productCursor.GetInt(13));
                            newSong.AutoStartAudio = productCursor.GetInt(12) > 0;
                            // Map entries are assigned by reference, so the song shares the list
                            // object held in the map. A song without an entry keeps whatever the
                            // constructor gave it.
                            var sound_files = all_audio_files.Get(index);
                            if (sound_files != null)
                            {
                                newSong.AudioFiles = sound_files;
                            }
                            var files = all_files.Get(index);
                            if (files != null)
                            {
                                foreach (var file in files)
                                {
                                    // Files are added one at a time through AddFile, with false as
                                    // the second argument, in the order ReadAllFiles collected
                                    // them.
                                    newSong.AddFile(file, false);
                                }
                            }
                            var tempos = all_song_tempos.Get(index);
                            if (tempos != null)
                            {
                                newSong.Tempos = tempos;
                            }
                            // GenerateSortableValue runs after files, audio and tempos are
                            // attached and before the song is added to songs and SongMapping.
                            newSong.GenerateSortableValue();
                            songs.Add(newSong);

                            // SongMapping is keyed by song id, so a later row with the same id
                            // replaces the earlier entry here, while both stay in songs.
                            SongMapping.Put(newSong.Id, newSong);
                        }
                        catch (Exception e)
                        { /*do nothing.*/ }
                    } while (productCursor.MoveToNext() && (!limit || songs.Count() < 8));
                }
            }
            // The result is always true; rows that failed are simply missing from songs.
            return true;
        }

        /// <summary>
        /// Loads a song's bookmarks using strId as the selection arguments. Column 0 is the
        /// bookmark id and columns 2 to 4 supply the remaining values; column 1 is not read.
        /// Without _forcePaid or CoreConfig.IsPaid, only two rows are visited. Because count grows
        /// even for a row whose bookmark failed to build, a failed row still uses up one of the
        /// two.
        /// </summary>
        public void ReadBookmarks(Song obj, object[] strId)
        {
            using (var cursor = _db.Query(global::j.a(49556), null, global::j.a(49546),
                    strId, null, null, global::j.a(49599)))
            {
                var limit = !_forcePaid && !CoreConfig.IsPaid;
                var count = 0;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var b = new Bookmark(cursor.GetInt(0), cursor.GetString(2), cursor.GetInt(3), cursor.GetInt(4), obj);
                            obj.AddBookmark(b);
                        }
                        catch (Exception e) { }
                        count++;
                    } while (cursor.MoveToNext() && (!limit || count < 2));
                }
            }
        }
        /// <summary>
        /// Appends links to song.Links, reading column 0 and columns 2 to 13 (column 1 is skipped)
        /// and passing the song itself into each Link. The unpaid limit compares against the size
        /// of song.Links, so links already present count toward the ten. The first row is added
        /// before the condition is checked, so a list already holding ten or more links still
        /// receives one.
        /// </summary>
        public void ReadLinks(Song song, object[] strId)
        {
            using (var cursor = _db.Query(global::j.a(49591), null, global::j.a(49585),
                strId, null, null, global::j.a(49574)))
            {
                var limit = !_forcePaid && !CoreConfig.IsPaid;
                var links = song.Links;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            Link link = new Link(cursor.GetInt(0), cursor.GetDouble(2), cursor.GetDouble(3), cursor.GetDouble(4),
                                cursor.GetDouble(5), cursor.GetInt(6), cursor.GetInt(7), cursor.GetDouble(8), cursor.GetDouble(9), cursor.GetDouble(10), cursor.GetDouble(11), song, cursor.GetInt(12), cursor.GetInt(13));
                            links.Add(link);
                        }
                        catch (Exception e) { }
                    } while (cursor.MoveToNext() && (!limit || links.Count() < 10));
                }
            }
        }

        /// <summary>
        /// Appends smart buttons to song.SmartButtons from one query, using songId as the selection
        /// arguments. A button whose action is 0 also gets its MIDI commands loaded through
        /// ReadSmartButtonsMidi. A row that fails to build is skipped, and its error is stored in
        /// _lastError.
        /// </summary>
        public void ReadSmartButtons(Song song, object[] songId, bool first = true)
        {
            try
            {
                var cursor = _db.Query(global::j.a(49757), new string[] {
                    global::j.a(64758), global::j.a(64755), global::j.a(64749), global::j.a(64744), global::j.a(64739),
                global::j.a(64670), global::j.a(64664), global::j.a(64658), global::j.a(64651), global::j.a(64645),
                global::j.a(64702), global::j.a(64697), global::j.a(64692) }, global::j.a(64684), songId, null, null, global::j.a(64758));

                var smartButtons = song.SmartButtons;
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            //id, title, x, y, page, w, h, action, color, jump_page, data,release_time, new_ui
                            var action = cursor.GetInt(7);
                            var s = cursor.GetString(10);
                            // For these two actions the data column is passed through
                            // AddStorageDirToPath, the same treatment file paths get; every other
                            // action keeps the stored text as it is.
                            if (action == 13 || action == 9)
                            {
                                //midi file or midi setlist file
                                s = AddStorageDirToPath(s);
                            }
                            var smartButton = new SmartButton(cursor.GetInt(0), cursor.GetString(1), cursor.GetFloat(2),
                                cursor.GetFloat(3), cursor.GetInt(4), cursor.GetFloat(5), cursor.GetFloat(6),
                                action, cursor.GetInt(8), cursor.GetInt(9), s, cursor.GetInt(11), song, cursor.GetInt(12));
                            // Action 0 is the only case that loads MIDI commands; for any other
                            // action, MidiCmds is not touched here.
                            if(smartButton.Action == 0)
                            {
                                ReadSmartButtonsMidi(smartButton);
                            }
                            smartButtons.Add(smartButton);
                        }
                        catch (Exception e)
                        {
                            _lastError = e.ToString();
                        }
                    } while (cursor.MoveToNext());
                }
                cursor.Close();
            }
            catch (Exception newUiEx)
            {
                // Only a first failure whose text contains the checked string gets a retry.
                // ExecSQL runs one statement, then the method calls itself with first set to
                // false, so a second failure ends without another attempt. Errors during the retry
                // are swallowed.
                if (first && newUiEx.ToString().Contains(global::j.a(64673)))
                {
                    //somehow this table didnt exist. recreate it and try again.
                    try
                    {
                        _db.ExecSQL(global::j.a(64841));
                        ReadSmartButtons(song, songId, false);
                    }
                    catch (Exception e) { }
                }
            }
        }

        /// <summary>
        /// Replaces button.MidiCmds with a fresh list before querying, so the button ends up with
        /// only the commands read now, or with an empty list if the query fails. Rows are selected
        /// by the button id.
        /// </summary>
        public void ReadSmartButtonsMidi(SmartButton button)
        {
            try
            {
                button.MidiCmds = new List<MidiCommand>();
                var q = _db.Query(global::j.a(64779), new string[] { global::j.a(64814),
                        global::j.a(65150), global::j.a(65138), global::j.a(65132), global::j.a(65124), global::j.a(65120), global::j.a(65052), global::j.a(65046), global::j.a(65034),
                        global::j.a(65026), global::j.a(65082), global::j.a(65072), global::j.a(65061)
                }, global::j.a(65247), new object[] { button.Id }, null, null, null);
                if (q.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            // Columns 0 and 1 hold the command id and type. Non-SysEx rows pass
                            // columns 0 to 10 straight through, with columns 8 to 10 read as flags
                            // that are true when positive. Column 12 is the first constructor
                            // argument and column 11 the last.
                            var cmdId = q.GetInt(0);
                            var type = q.GetInt(1);
                            // SysEx commands take their data from a separate query. A SysEx
                            // command is dropped when GetSmartMidiSysex returns null.
                            if (type == MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE)
                            {
                                //sysex
                                var sysex = GetSmartMidiSysex(cmdId);
                                if (sysex != null)
                                {
                                    // SysEx rows read only columns 2, 3, 11 and 12 besides the id;
                                    // the payload comes from GetSmartMidiSysex instead of columns
                                    // 4 to 10.
                                    button.MidiCmds.Add(new MidiCommand(q.GetString(12), cmdId, q.GetInt(2), q.GetInt(3),
                                        sysex, false, false, "", q.GetString(11)));
                                }
                            }
                            else
                            {
                                //normal midi command
                                button.MidiCmds.Add(new MidiCommand(q.GetString(12), q.GetInt(0), q.GetInt(1), q.GetInt(2), q.GetInt(3), q.GetInt(4), q.GetInt(5), 
                                    q.GetInt(6), q.GetInt(7), false, false, q.GetInt(8) > 0, q.GetInt(9) > 0, q.GetInt(10) > 0, "", q.GetString(11)));
                            }
                        }
                        catch (Exception e)
                        {
                            _lastError = e.ToString();
                        }
                    } while (q.MoveToNext());
                }
                q.Close();
            }
            catch (Exception e) { }
        }

        /**
        * Reads all song files from the database and maps them by song id.
        * @return the map of song id to its files, or null if there is no database.
        */
        public SparseArray<List<SongFile>> ReadAllFiles()
        {
            // Returns null when _db is null. Otherwise it returns a map, which is empty rather
            // than null when the query fails. Each row becomes a SongFile whose path goes through
            // AddStorageDirToPath, with its id taken from column 6 and its password from column 7.
            // Files are grouped by the song id in column 8; a list is created the first time its
            // id appears, and within a list files keep the cursor's order.
            if (_db == null)
                return null;

            var sparse_array = new SparseArray<List<SongFile>>();
            try
            {
                using (var productCursor = _db.Query(global::j.a(65218), new string[] { global::j.a(63571), global::j.a(63566),
                    global::j.a(63559), global::j.a(63554), global::j.a(63608), global::j.a(63599), global::j.a(63586), global::j.a(63519), global::j.a(63510), global::j.a(63503),
                    global::j.a(63547), global::j.a(63538), global::j.a(63532)}, null, null, null, null, global::j.a(63586))) //order by KEY_FILE_ID
                {
                    if (productCursor.MoveToFirst())
                    {
                        do
                        {
                            try
                            {
                                var file = new SongFile(AddStorageDirToPath(productCursor.GetString(0)), productCursor.GetInt(1),
                                               productCursor.GetInt(2), productCursor.GetString(3), productCursor.GetLong(4),
                                               productCursor.GetLong(5), productCursor.GetInt(9), productCursor.GetInt(10),
                                               productCursor.GetInt(11), productCursor.GetInt(12))
                                {
                                    Id = productCursor.GetInt(6),
                                    Password = productCursor.GetString(7)
                                };
                                // A null password becomes an empty string, so Password is never
                                // null after this read.
                                if (file.Password == null)
                                    file.Password = "";
                                var song_id = productCursor.GetInt(8);
                                var list_to_add_to = sparse_array.Get(song_id);
                                if (list_to_add_to == null)
                                {
                                    list_to_add_to = new List<SongFile>();
                                    sparse_array.Put(song_id, list_to_add_to);
                                }
                                list_to_add_to.Add(file);
                            }
                            catch (Exception e)
                            {
                                _lastError = e.ToString();
                            }
                        } while (productCursor.MoveToNext());
                    }
                }
            }
            catch (Exception e) { }
            return sparse_array;
        }

        /// <summary>
        /// Reads at most one display-settings row, selected by song id. If no row exists,
        /// song.DisplaySettings is left as it was. Columns 1 and 4 become booleans that are true
        /// when positive, and a parse error is stored in _lastError.
        /// </summary>
        public void ReadSongDisplaySettings(Song song)
        {
            using (var cursor = _db.Query(global::j.a(63525), new string[] { global::j.a(63697), global::j.a(63694), global::j.a(63740), global::j.a(63720),
                global::j.a(63635), global::j.a(63679), global::j.a(63661)}, global::j.a(63834), new object[] {song.Id}, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    try
                    {
                        song.DisplaySettings = new SongDisplaySettings(cursor.GetInt(0), cursor.GetInt(1) > 0, cursor.GetInt(2), cursor.GetInt(3),
                            cursor.GetInt(4) > 0, cursor.GetInt(5), cursor.GetInt(6));
                    }
                    catch (Exception e)
                    {
                        _lastError = e.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes song.DisplaySettings either as a new row or as an update of an existing one. A
        /// negative settings Id means there is no row yet: the insert result becomes the new Id,
        /// and a negative result reports failure. Otherwise the row with that Id is updated, and
        /// the call succeeds only if a row changed. Booleans are stored as 1 or 0. Exceptions go to
        /// _lastError and return false.
        /// </summary>
        public bool UpdateSongDisplaySettings(Song song)
        {
            if (song == null || song.DisplaySettings == null)
                return false;

            try
            {
                var settings = song.DisplaySettings;

                var values = new ContentValues();
                values.Put(global::j.a(63823), song.Id);
                values.Put(global::j.a(62808), settings.UseDefaultDisplayModes ? 1 : 0);
                values.Put(global::j.a(62841), settings.PortraitAdapterType);
                values.Put(global::j.a(62821), settings.LandscapeAdapterType);
                values.Put(global::j.a(62736), settings.UseDefaultScaleModes ? 1 : 0);
                values.Put(global::j.a(62780), settings.PortraitScaleMode);
                values.Put(global::j.a(62762), settings.LandscapeScaleMode);

                if (song.DisplaySettings.Id < 0)
                {
                    // Storing the insert result means that a later call for the same song updates
                    // the row instead of inserting again, as long as this insert succeeded.
                    song.DisplaySettings.Id = (int)_db.Insert(global::j.a(62935), null, values);
                    return song.DisplaySettings.Id >= 0;
                }
                else
                {
                    if (_db.Update(global::j.a(62935), values, global::j.a(62915), new object[] { song.DisplaySettings.Id }) > 0)
                        return true;
                }
            }
            catch (Exception e)
            {
                _lastError = e.ToString();
            }

            return false;
        }

        /// <summary>
        /// Only settings with a non-negative Id lead to a delete, and song.Id is the delete's
        /// selection argument. DisplaySettings is cleared even when no row was removed; the result
        /// reports whether any row was.
        /// </summary>
        public bool RemoveSongDisplaySettings(Song song)
        {
            if (song == null || song.DisplaySettings == null || song.DisplaySettings.Id < 0)
                return false;
            var r = _db.Delete(global::j.a(62972),    //table to delete from.
                        global::j.a(62952),    //select by id.
                        new object[] { song.Id }) > 0;
            song.DisplaySettings = null;
            return r;
        }

        public void ReadTextDisplaySettings(Song song)
        {
            // Only the first file is considered, and only when it is a text or ChordPro file. A
            // song with no files, or whose first file is neither, returns without querying.
            var f = song.Files.Count() == 0 ? null : song.Files[0];//should only ever be one text file.
            if (f == null || (!f.IsText && !f.IsChordPro)) //dont read text data if this isnt a text file.
                return;
            using (var cursor = _db.Query(global::j.a(62877), new string[] { global::j.a(62857), global::j.a(62854), global::j.a(62907),
                global::j.a(62897), global::j.a(62888), global::j.a(63069), global::j.a(63058), global::j.a(63045), global::j.a(63097), global::j.a(63082), global::j.a(63007),
                global::j.a(62996), global::j.a(62981), global::j.a(63031), global::j.a(63021), global::j.a(63008), global::j.a(63195), global::j.a(63182), global::j.a(63172),
                global::j.a(63227), global::j.a(63216), global::j.a(63205), global::j.a(63131), global::j.a(63116), global::j.a(63105), global::j.a(63160), global::j.a(63150),
                global::j.a(63146), global::j.a(63137), global::j.a(63321), global::j.a(63310), global::j.a(63306)}, global::j.a(63296), new object[] { f.Id }, null,
                null, global::j.a(62857)))
            {
                // The settings row is selected by file id. When a row is found, columns 0 to 31
                // fill a TextDisplaySettings in order.
                if (cursor.MoveToFirst())
                {
                    try
                    {
                        // The settings object is attached to the file before its fields are read,
                        // so an exception partway through leaves the file with partly filled
                        // settings rather than none.
                        var d = new TextDisplaySettings(cursor.GetInt(0));
                        f.TextDisplaySettings = d;
                        d.FileId = f.Id;
                        d.FontFamily = cursor.GetInt(1);
                        d.TitleSize = cursor.GetInt(2);
                        d.MetaSize = cursor.GetInt(3);
                        d.LyricsSize = cursor.GetInt(4);
                        d.ChordsSize = cursor.GetInt(5);
                        d.GridTextSize = cursor.GetInt(6);
                        d.LineSpacing = cursor.GetDouble(7);
                        d.ChordHighlight = cursor.GetInt(8);
                        d.ChordColor = cursor.GetInt(9);
                        d.ChordStyle = cursor.GetInt(10);
                        d.GridChordColor = cursor.GetInt(11);
                        d.GridLineColor = cursor.GetInt(12);
                        d.TransposeSteps = cursor.GetInt(13);
                        d.TransposeKey = cursor.GetInt(14);
                        d.Capo = cursor.GetInt(15);
                        d.NumberOfChords = cursor.GetInt(16);
                        // Flags in this table count as true only when the value is exactly 1,
                        // unlike the positive-value tests used by other readers in this class.
                        d.ShowTitle = cursor.GetInt(17) == 1;
                        d.ShowMeta = cursor.GetInt(18) == 1;
                        d.ShowLyrics = cursor.GetInt(19) == 1;
                        d.ShowChords = cursor.GetInt(20) == 1;
                        d.ShowGrids = cursor.GetInt(21) == 1;
                        d.EnableTranspose = cursor.GetInt(22) == 1;
                        d.EnableCapo = cursor.GetInt(23) == 1;
                        d.ShowTabs = cursor.GetInt(24) == 1;
                        d.Structure = cursor.GetString(25);
                        // Version follows Structure: a null or empty Structure gives 0, and
                        // otherwise CommonUtils.SafeParseInt parses the Structure text with 1 as
                        // its second argument.
                        if (d.Structure == null)
                            d.Structure = "";
                        if (d.Structure.Length == 0)
                            d.Version = 0;
                        else
                            d.Version = CommonUtils.SafeParseInt(d.Structure, 1);
                        d.DocKey = new Text.Key(cursor.GetInt(26));
                        d.Encoding = cursor.GetInt(27);
                        d.TabSize = cursor.GetInt(28);
                        d.ChorusSize = cursor.GetInt(29);
                        d.Rtl = cursor.GetInt(30) == 1;
                        d.UseSharps = cursor.GetInt(31);
                    }
                    catch (Exception e) { }
                }
                else
                {
                    // An Id of -1 marks settings that have no stored row, the same negative-id
                    // convention that UpdateSongDisplaySettings treats as not yet inserted.
                    f.TextDisplaySettings = new TextDisplaySettings(-1); //doesnt exist yet.
                }
            }
        }

        /// <summary>
        /// Applies stored zoom and pan values to the song's pages. Column 0 picks the page through
        /// GetPageInfo, columns 1 to 6 set portrait and landscape zoom and pan, and columns 7 and 8
        /// set the two half-page Y offsets. Rows for pages that GetPageInfo does not return are
        /// ignored, as are rows that throw.
        /// </summary>
        protected void ReadZooms(Song song, object[] songId)
        {
            using (var cursor = _db.Query(global::j.a(63349), new string[] { global::j.a(63337), global::j.a(63332), global::j.a(63263),
                global::j.a(63254), global::j.a(63245), global::j.a(63236), global::j.a(63291), global::j.a(63282), global::j.a(63271)}, global::j.a(63451), songId,
                        null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var p = song.GetPageInfo(cursor.GetInt(0));
                            if (p != null)
                            {
                                p.PortraitZoom = cursor.GetDouble(1);
                                p.PortraitPanX = cursor.GetDouble(2);
                                p.PortraitPanY = cursor.GetDouble(3);
                                p.LandscapeZoom = cursor.GetDouble(4);
                                p.LandscapePanX = cursor.GetDouble(5);
                                p.LandscapePanY = cursor.GetDouble(6);
                                p.FirstHalfOffsetY = cursor.GetInt(7);
                                p.SecondHalfOffsetY = cursor.GetInt(8);
                            }
                        }
                        catch (Exception e) { }
                    } while (cursor.MoveToNext());
                }
            }
        }

        /// <summary>
        /// Sets each page's Bounds from columns 1 to 4 and its Rotation from column 5, with column
        /// 0 choosing the page through GetPageInfo. Rows for pages it does not return, or rows that
        /// throw, are skipped.
        /// </summary>
        protected void ReadCrops(Song song, object[] songId)
        {
            using (var cursor = _db.Query(global::j.a(63440), new string[] { global::j.a(63435), global::j.a(63430), global::j.a(63425), global::j.a(63485),
                global::j.a(63479), global::j.a(63472)}, global::j.a(63463), songId, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var p = song.GetPageInfo(cursor.GetInt(0));
                            if (p != null)
                            {
                                p.Bounds = new NRect(cursor.GetInt(1), cursor.GetInt(2),
                                    cursor.GetInt(3), cursor.GetInt(4));
                                p.Rotation = cursor.GetInt(5);
                            }
                        }
                        catch (Exception e) { }
                    } while (cursor.MoveToNext());
                }
            }
        }

        /// <summary>
        /// In this table the page index is column 1, not column 0. Column 0, read as a long, and
        /// column 2, read as a float, build the page's HalfPagePos.
        /// </summary>
        protected void ReadHalfPagePositions(Song song, object[] songId)
        {
            using (var cursor = _db.Query(global::j.a(63388), new string[] { global::j.a(63376), global::j.a(63373), global::j.a(63368) }, global::j.a(63423), songId,
                null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var p = song.GetPageInfo(cursor.GetInt(1));
                            if (p != null)
                            {
                                p.HalfPagePos = new HalfPagePos(cursor.GetLong(0), cursor.GetFloat(2));
                            }
                        }
                        catch (Exception e) { }
                    } while (cursor.MoveToNext());
                }
            }
        }

        /// <summary>
        /// Groups audio files by the song id in column 12. The list for a song is created before
        /// its path is checked, so a song whose rows all have empty paths still maps to an empty
        /// list, and ReadSongs then assigns that empty list to the song. Rows that throw are
        /// skipped, and a failed query returns whatever was collected so far.
        /// </summary>
        public SparseArray<List<AudioFile>> CreateAudioFileMap()
        {
            var sparse_array = new SparseArray<List<AudioFile>>();
            try
            {
                using (var productCursor = _db.Query(global::j.a(63412), new string[] { global::j.a(63401), global::j.a(63398), global::j.a(63392),
                    global::j.a(61531),global::j.a(61520),global::j.a(61511),global::j.a(61562),global::j.a(61553),global::j.a(61546),global::j.a(61536),global::j.a(61462),global::j.a(61452),
                        global::j.a(61503),global::j.a(61496),global::j.a(61489),global::j.a(61482),global::j.a(61663),global::j.a(61652)}, null, null, null, null, global::j.a(63401))) //order by KEY_FILE_ID
                {
                    if (productCursor.MoveToFirst())
                    {
                        do
                        {
                            try
                            {
                                var song_id = productCursor.GetInt(12);
                                var list_to_add_to = sparse_array.Get(song_id);
                                if (list_to_add_to == null)
                                {
                                    list_to_add_to = new List<AudioFile>();
                                    sparse_array.Put(song_id, list_to_add_to);
                                }
                                var path = AddStorageDirToPath(productCursor.GetString(2));
                                // The emptiness check applies to the path after
                                // AddStorageDirToPath, not to the stored text.
                                if (path.Length > 0)
                                {
                                    // Column 10 becomes a flag that is true only for 1. The
                                    // remaining columns go to the constructor in order, skipping
                                    // column 12, which holds the song id.
                                    list_to_add_to.Add(new AudioFile(productCursor.GetInt(0),
                                        productCursor.GetString(1), path,
                                        productCursor.GetInt(3), productCursor.GetLong(4),
                                        productCursor.GetLong(5), productCursor.GetInt(6),
                                        productCursor.GetInt(7), productCursor.GetInt(8),
                                        productCursor.GetInt(9), productCursor.GetInt(10) == 1,
                                        productCursor.GetInt(11), productCursor.GetFloat(13),
                                        productCursor.GetString(14), productCursor.GetInt(15),
                                        productCursor.GetFloat(16), productCursor.GetInt(17)));
                                }
                            }
                            catch (Exception e) { }
                        } while (productCursor.MoveToNext());
                    }
                }
            }
            catch (Exception e) { }
            return sparse_array;
        }
        /// <summary>
        /// Builds a map from song id to tempo list, with column 1 as the song id and column 0 as
        /// the tempo. Tempos are appended in cursor order, so position i in a list holds the tempo
        /// that UpdateTempos stored with index i, which it writes from 0 without gaps. Rows that
        /// throw are skipped.
        /// </summary>
        public SparseArray<List<int>> CreateTempoMap()
        {
            var sparse_array = new SparseArray<List<int>>();
            try
            {
                using (var productCursor = _db.Query(global::j.a(61638),
                    new string[] { global::j.a(61695), global::j.a(61689) }, null, null, null, null, global::j.a(61682))) //order by song_id, and then tempo_index
                {
                    if (productCursor.MoveToFirst())
                    {
                        do
                        {
                            try
                            {
                                var song_id = productCursor.GetInt(1);
                                var list_to_add_to = sparse_array.Get(song_id);
                                if (list_to_add_to == null)
                                {
                                    list_to_add_to = new List<int>();
                                    sparse_array.Put(song_id, list_to_add_to);
                                }
                                list_to_add_to.Add(productCursor.GetInt(0));
                            }
                            catch (Exception e) { }
                        } while (productCursor.MoveToNext());
                    }
                }
            }
            catch (Exception e) { }
            return sparse_array;
        }

        /// <summary>
        /// Writes AutoStartAudio as 1 or 0 to the row selected by song id; the result is true only
        /// if a row was updated.
        /// </summary>
        public bool SetAutoStartAudio(Song song)
        {
            var values = new ContentValues();
            values.Put(global::j.a(61671), song.AutoStartAudio ? 1 : 0);
            return _db.Update(global::j.a(61583), values, global::j.a(61577),
                    new object[] { song.Id }) > 0;
        }

        /// <summary>
        /// Loads the song's metronome settings row, then its per-page beat counts, both selected by
        /// songId. When no settings row exists, CreateMetronomeSettings inserts the defaults of the
        /// fresh MetronomeSettings, so a later read finds a row if that insert succeeded.
        /// </summary>
        public void ReadMetronomeSettings(Song song, object[] songId)
        {
            bool foundSettings = false;
            using (var cursor = _db.Query(global::j.a(61570),
                    new string[] { global::j.a(61616), global::j.a(61613), global::j.a(61608), global::j.a(61603), global::j.a(61783), global::j.a(61775),
                        global::j.a(61763), global::j.a(61817), global::j.a(61809), global::j.a(61797)
            }, global::j.a(61724), songId, null, null, global::j.a(61616)))
            {
                song.MetronomeSettings = new MetronomeSettings();
                //temporarily set metronome tempos to list of current song tempos.
                //this way if user doesnt update metronome tempos, its the same as the song's current
                //tempo list.
                song.MetronomeSettings.Tempos = song.Tempos;
                if (cursor.MoveToFirst())
                {
                    // foundSettings is set before the fields are read. A row that throws while
                    // parsing still counts as found, so no default row is inserted, and the
                    // settings keep whatever fields were set before the exception.
                    foundSettings = true;
                    try
                    {
                        //mId, sig1, sig2, subDiv, soundFx, accFirst, autoStart, countIn, measureCount, autoTurn);
                        song.MetronomeSettings.Id = cursor.GetInt(0);
                        song.MetronomeSettings.Sig1 = cursor.GetInt(1);
                        song.MetronomeSettings.Sig2 = cursor.GetInt(2);
                        song.MetronomeSettings.SubDiv = cursor.GetInt(3);
                        song.MetronomeSettings.SoundFx = cursor.GetInt(4);
                        song.MetronomeSettings.AccentFirst = (cursor.GetInt(5) == 1);
                        song.MetronomeSettings.AutoStart = (cursor.GetInt(6) == 1);
                        song.MetronomeSettings.CountIn = (cursor.GetInt(7) == 1);
                        song.MetronomeSettings.MeasureCount = cursor.GetInt(8);
                        song.MetronomeSettings.AutoTurn = (cursor.GetInt(9) == 1);
                    }
                    catch (Exception)
                    { }
                }
            }
            if (!foundSettings)
            {
                CreateMetronomeSettings(song);
            }

            // The second query sets BeatsPerPage per page. Column 0 is the page index passed to
            // GetPageInfo and column 1 is the beat count; pages it does not return are skipped.
            using (var cursor = _db.Query(global::j.a(61713), new string[] { global::j.a(61755), global::j.a(61750) },
                    global::j.a(61724), songId, null, null, null))
            {
                if (cursor.MoveToFirst())
                {
                    do
                    {
                        try
                        {
                            var index = cursor.GetInt(0);
                            var beats = cursor.GetInt(1);
                            var page = song.GetPageInfo(index);
                            if (page != null)
                            {
                                page.BeatsPerPage = beats;
                            }
                        }
                        catch (Exception e) { }
                    } while (cursor.MoveToNext());
                }
            }
        }

        /// <summary>
        /// Inserts a row built from song.MetronomeSettings, with booleans stored as 1 or 0.
        /// song.MetronomeSettings must already be set, since its fields are read without a null
        /// check. The Tempos list is not written here.
        /// </summary>
        public bool CreateMetronomeSettings(Song song)
        {
            var m = song.MetronomeSettings;
            var values = new ContentValues();
            values.Put(global::j.a(61737), song.Id);
            values.Put(global::j.a(61730), m.Sig1);
            values.Put(global::j.a(61917), m.Sig2);
            values.Put(global::j.a(61912), m.SubDiv);
            values.Put(global::j.a(61900), m.SoundFx);
            values.Put(global::j.a(61892), m.AccentFirst ? 1 : 0);
            values.Put(global::j.a(61944), m.AutoStart ? 1 : 0);
            values.Put(global::j.a(61934), m.CountIn ? 1 : 0);
            values.Put(global::j.a(61926), m.MeasureCount);
            values.Put(global::j.a(61850), m.AutoTurn ? 1 : 0);
            // The insert result becomes the settings Id, so a failed insert leaves a negative Id
            // and the method returns false.
            m.Id = (int)_db.Insert(global::j.a(61841), null, values);
            return m.Id >= 0;
        }
    }
}
