/*
 * Turns a delimited song list that belongs to one PDF into Song objects. InitializeColumns has to
 * see the header line first: it picks the value separator, maps each header field to a column type
 * through NAME_MAP, and builds mColumns in file order. ReadLines then cuts every later row into
 * one value per entry of mColumns, letting quoted values run across line breaks, and hands the
 * values to CreateSong. CreateSong passes each value to a per-type setter, which splits
 * multi-value fields on '|'. Setlist membership is not stored on the song; it is collected in
 * mSetlistMap and read back through SetlistMap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MobileSheetsPro;

public class CsvParser
{
    /// <summary>
    /// Column type for header fields that matched nothing; CreateSong skips any column whose type
    /// is -1.
    /// </summary>
    public const int COLUMN_INVALID = -1;
    /// <summary>
    /// These numbers are column types, not file positions: a type can sit at any index in mColumns,
    /// and NAME_MAP gives several spellings the same type.
    /// </summary>
    public const int COLUMN_TITLE = 0;
    public const int COLUMN_ARTISTS = 1;
    public const int COLUMN_ALBUMS = 2;
    public const int COLUMN_GENRES = 3;
    public const int COLUMN_COMPOSERS = 4;
    public const int COLUMN_SOURCE_TYPES = 5;
    public const int COLUMN_CUSTOM_GROUPS = 6;
    public const int COLUMN_KEYS = 7;
    public const int COLUMN_SIGNATURES = 8;
    public const int COLUMN_CUSTOM = 9;
    public const int COLUMN_CUSTOM_2 = 10;
    public const int COLUMN_TEMPOS = 11;
    public const int COLUMN_DIFFICULTY = 12;
    public const int COLUMN_DURATION = 13;
    public const int COLUMN_RATING = 14;
    public const int COLUMN_YEARS = 15;
    public const int COLUMN_SORT_TITLE = 16;
    public const int COLUMN_AUDIO_FILES = 17;
    public const int COLUMN_PAGES = 18;
    public const int COLUMN_KEYWORDS = 19;
    public const int COLUMN_SETLISTS = 20;
    public const int COLUMN_COLLECTIONS = 21;

    /// <summary>
    /// Header text is trimmed and lower-cased before lookup, so these keys have to stay lowercase
    /// to match.
    /// </summary>
    public const string COLUMN_TITLE_NAME = "title";
    public const string COLUMN_ARTISTS_NAME = "artists";
    public const string COLUMN_ALBUMS_NAME = "albums";
    public const string COLUMN_GENRES_NAME = "genres";
    public const string COLUMN_COMPOSERS_NAME = "composers";
    public const string COLUMN_SOURCE_TYPES_NAME = "source types";
    public const string COLUMN_CUSTOM_GROUPS_NAME = "custom groups";
    public const string COLUMN_KEYS_NAME = "keys";
    public const string COLUMN_SIGNATURES_NAME = "signatures";
    public const string COLUMN_CUSTOM_NAME = "custom";
    public const string COLUMN_CUSTOM2_NAME = "custom2";
    public const string COLUMN_TEMPOS_NAME = "tempos";
    public const string COLUMN_DIFFICULTY_NAME = "difficulty";
    public const string COLUMN_DURATION_NAME = "duration";
    public const string COLUMN_RATING_NAME = "rating";
    public const string COLUMN_YEARS_NAME = "years";
    public const string COLUMN_SORT_TITLE_NAME = "sort title";
    public const string COLUMN_AUDIO_FILES_NAME = "audio files";
    public const string COLUMN_PAGES_NAME = "pages";
    public const string COLUMN_KEYWORDS_NAME = "keywords";
    public const string COLUMN_SETLISTS_NAME = "setlists";
    public const string COLUMN_COLLECTIONS_NAME = "collections";

    //Column Name->Column Number
    static Dictionary<string, int> NAME_MAP = new()
    {
        {COLUMN_TITLE_NAME, COLUMN_TITLE},
        {COLUMN_ARTISTS_NAME, COLUMN_ARTISTS},
        {COLUMN_ALBUMS_NAME, COLUMN_ALBUMS},
        {COLUMN_GENRES_NAME, COLUMN_GENRES},
        {COLUMN_COMPOSERS_NAME, COLUMN_COMPOSERS},
        {COLUMN_SOURCE_TYPES_NAME, COLUMN_SOURCE_TYPES},
        {"source", COLUMN_SOURCE_TYPES},
        {COLUMN_CUSTOM_GROUPS_NAME, COLUMN_CUSTOM_GROUPS},
        {"groups", COLUMN_CUSTOM_GROUPS},
        {LibraryConfig.CustomGroupName.ToLower(), COLUMN_CUSTOM_GROUPS},
        { COLUMN_KEYS_NAME, COLUMN_KEYS},
        { COLUMN_SIGNATURES_NAME, COLUMN_SIGNATURES},
        { COLUMN_CUSTOM_NAME, COLUMN_CUSTOM},
        { COLUMN_CUSTOM2_NAME, COLUMN_CUSTOM_2},
        { COLUMN_TEMPOS_NAME, COLUMN_TEMPOS},
        { COLUMN_DIFFICULTY_NAME, COLUMN_DIFFICULTY},
        { COLUMN_DURATION_NAME, COLUMN_DURATION},
        { COLUMN_RATING_NAME, COLUMN_RATING},
        { COLUMN_YEARS_NAME, COLUMN_YEARS},
        { COLUMN_SORT_TITLE_NAME, COLUMN_SORT_TITLE},
        { "title sort", COLUMN_SORT_TITLE},
        { COLUMN_AUDIO_FILES_NAME, COLUMN_AUDIO_FILES},
        { "audio", COLUMN_AUDIO_FILES},
        { COLUMN_PAGES_NAME, COLUMN_PAGES},
        { COLUMN_KEYWORDS_NAME, COLUMN_KEYWORDS},
        { COLUMN_SETLISTS_NAME, COLUMN_SETLISTS},
        { COLUMN_COLLECTIONS_NAME, COLUMN_COLLECTIONS},
        { "song names", COLUMN_PAGES},
        { "song name", COLUMN_TITLE},
        { LibraryConfig.HideInSearchName.ToLower(), COLUMN_CUSTOM_GROUPS},

    };

    /// <summary>
    /// Set only on InitializeColumns' failure paths and read through GetErrorMsg; it stays null
    /// while setup succeeds.
    /// </summary>
    private string mErrorMsg;
    private string mCSVFile;
    private string mPdfFile;
    /// <summary>
    /// Worked out once at the start of ReadLines and stamped on every SongFile made from that PDF.
    /// </summary>
    private int mPdfHash;
    /// <summary>
    /// One entry per field of the header line, in file order, so entry i decides how value i of
    /// each row is used.
    /// </summary>
    private List<ColumnInfo> mColumns = new List<ColumnInfo>();
    //Maps each song to the setlists it should be in
    private Dictionary<Song, List<Setlist>> mSetlistMap = new Dictionary<Song, List<Setlist>>();
    /// <summary>
    /// Stays ';' unless DetermineDelimiter finds a marker or InitializeColumns switches to comma in
    /// its fallback path.
    /// </summary>
    private char mValueSeparator = ';';
    /// <summary>
    /// Splits several values held in one field, such as "A|B" for two artists, and is separate from
    /// the column separator.
    /// </summary>
    private const char PDF_LIST_SEPARATOR = '|';

    public CsvParser(string csvFile, string pdfFile)
    {
        mCSVFile = csvFile;
        mPdfFile = pdfFile;
    }

    /// <summary>
    /// Finds the title marker in the header, falling back to the name marker, and takes the
    /// character five places past the start of the match as the separator. For a match at index 0,
    /// line[5] becomes the separator. The bounds check needs at least one more character after that
    /// one. On false, mValueSeparator is left as it was.
    /// </summary>
    public bool DetermineDelimiter(string line)
    {
        //Parse the line using a ; or ,
        int index = line.IndexOf(MiscConstants.COLUMN_TITLE, StringComparison.OrdinalIgnoreCase);
        if (index >= 0 && index + 5 < line.Length - 1)
        {
            //Add 5 to potentially skip past some spaces
            mValueSeparator = line[index + 5];
            return true;
        }
        else
        {
            index = line.IndexOf(MiscConstants.COLUMN_NAME, StringComparison.OrdinalIgnoreCase);
            if (index >= 0 && index + 5 < line.Length - 1)
            {
                //Add 5 to potentially skip past some spaces
                mValueSeparator = line[index + 5];
                return true;
            }
        }
        return false;
    }

    public string GetErrorMsg()
    {
        return mErrorMsg;
    }

    public void SetPdfFile(string file)
    {
        mPdfFile = file;
    }

    public bool InitializeColumns(string line)
    {
        // The BIND text is stripped first so that neither the delimiter search nor the split sees
        // it.
        line = line.Replace(MiscConstants.BIND, "");
        DetermineDelimiter(line);
        // Trim comes before Split, so spaces at the edges of the line don't end up in the first or
        // last field.
        string[] lineValues = line.Trim().Split(mValueSeparator);
        if (lineValues.Length == 0)
        {
            return false;
        }

        bool foundTitle = false;
        bool foundPages = false;
        bool haveColumn = false;
        foreach (string columnName in lineValues)
        {
            // Matching ignores case and surrounding spaces, so " Title " and "TITLE" both hit the
            // "title" key.
            string columnLower = columnName.Trim().ToLower();
            int columnNum = CsvParser.COLUMN_INVALID;
            if (!NAME_MAP.TryGetValue(columnLower, out columnNum))
            {
                // Unknown headers still get a placeholder entry so that the later columns keep
                // their positions.
                mColumns.Add(new ColumnInfo(MiscConstants.IGNORE, CsvParser.COLUMN_INVALID));
            }
            else
            {
                if (columnNum == CsvParser.COLUMN_TITLE)
                {
                    foundTitle = true;
                }
                else if (columnNum == CsvParser.COLUMN_PAGES)
                {
                    foundPages = true;
                }
                haveColumn = true;
                mColumns.Add(new ColumnInfo(columnLower, columnNum));
            }
        }
        //If we have no column headers, and there is only one column, then titles might need to be completely parsed in case they
        //contain with a separation char, so don't specify and columns (besides titles, and page nums), and don't support rename from name
        if (!haveColumn && mColumns.Count == 1 && mColumns[0].type == CsvParser.COLUMN_INVALID)
        {
            mColumns.Clear();

            //remove the old invalid column, and specify for the 
            mValueSeparator = ',';
            // Only a line that gave a single value under the first separator is split again on the
            // comma.
            if (lineValues.Length == 1)
            {
                lineValues = line.Trim().Split(mValueSeparator);
            }
            //Go through and find the last column that is a digit, which is start of pages, if not we can't determine
            int pagesColHeaderNameStart = -1;
            for (int i = lineValues.Length - 1; i >= 0; i--)
            {
                string lineVal = lineValues[i];
                int numVal = 0;
                // int.TryParse accepts leading and trailing spaces, so " 5" counts as the pages
                // field.
                if (int.TryParse(lineVal, out numVal))
                {
                    foundPages = true;
                    haveColumn = true;
                    pagesColHeaderNameStart = i;
                    break;
                }
            }
            if (haveColumn)
            {
                foundTitle = true;
                //Any title could own values after the first value (old support not super necessary, but seems like a nice idea),
                //but after that, figure out how many columns we have in the file, and we cannot determine what columns like artist might have been
                mColumns.Add(new ColumnInfo(COLUMN_TITLE_NAME, COLUMN_TITLE));
                // Starts at 1 because index 0 is already the title, and fills each gap up to the
                // pages index with ignored columns.
                for (int i = 1; i < pagesColHeaderNameStart; i++)
                {
                    mColumns.Add(new ColumnInfo(MiscConstants.IGNORE, CsvParser.COLUMN_INVALID));
                }
                mColumns.Add(new ColumnInfo(COLUMN_PAGES_NAME, COLUMN_PAGES));
            }
        }
        // The checks run in order, so a header with no known columns reports NO_COLUMNS and not a
        // missing title. Title and pages are both required before any row is read.
        if (mColumns.Count == 0 || !haveColumn)
        {
            mErrorMsg = MiscConstants.NO_COLUMNS;
            return false;
        }
        else if (!foundTitle)
        {
            mErrorMsg = MiscConstants.NO_TITLE;
            return false;
        }
        else if (!foundPages)
        {
            mErrorMsg = MiscConstants.NO_PAGES;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Expects InitializeColumns to have succeeded, because the field count and the meaning of each
    /// value come from mColumns. Every non-empty record becomes at most one Song appended to songs.
    /// </summary>
    public void ReadLines(TextReader reader, List<Song> songs)
    {
        //Not thrilled about this, but I want to catch errors as early as possible in case it moved or something
        mPdfHash = FileUtils.Hash(mPdfFile);
        string inputLine = reader.ReadLine();
        // The buffer is reused for every row, and each slot is overwritten per row because the
        // loop below visits every column, even after the line runs out.
        string[] songValues = new string[mColumns.Count];
        while (inputLine != null)
        {
            inputLine = inputLine.Trim();
            int length = inputLine.Length;
            // Blank or whitespace-only lines are skipped and never produce a song.
            if (length == 0)
            {
                //Ignore empty lines
                inputLine = reader.ReadLine();
                continue;
            }
            int index = 0;

            // Quote state resets for each record, but it carries across fields and across the
            // extra lines read for one record.
            bool inQuotedString = false;
            for (int i = 0; i < mColumns.Count; i++)
            {
                StringBuilder builder = new StringBuilder(length);
                // When the line runs out before every column is filled, each remaining column gets
                // an empty string.
                while (inputLine != null && index < inputLine.Length)
                {
                    char c = inputLine[index];
                    //special case, skip the delimeter. It's ok if we hit an end quote before a delimeter, though.
                    if (c == mValueSeparator && !inQuotedString)
                    {
                        index++;
                        break;
                    }
                    //tests on quoted strings
                    //"
                    //"""
                    //test""more
                    //"t""es""""t"
                    if (c == '"' && (inQuotedString || index == 0 || inputLine[index - 1] == mValueSeparator))
                    {
                        inQuotedString = !inQuotedString;
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    index++;
                    //This means we are in a string that has a newline in it
                    if (inQuotedString && (index >= length))
                    {
                        inputLine = reader.ReadLine();
                        if (inputLine == null)
                        {
                            // At end of input the value so far is kept, and the rest of the
                            // columns come out empty.
                            break;
                        }
                        length = inputLine.Length;
                        index = 0;
                    }
                }
                // Trimming here drops the spaces around separators, such as the space in "a; b".
                songValues[i] = builder.ToString().Trim();
            }

            // Asked once per record and passed both to a pages-column file and to the default file
            // below.
            int numPages = StorageUtils.GetNumPages(mPdfFile, "");
            Song song = CreateSong(songValues, numPages);
            // Rows whose title value is empty are dropped.
            if (song != null && song.Title.Length > 0)
            {
                // A row with no usable pages value still gets one file that points at the whole
                // PDF with the template layout.
                if (song.Files.Count == 0)
                {
                    SongFile file = new SongFile(mPdfFile, 1, 1, MiscConstants.FILE_FOR_CSV_TEMPLATE, numPages, mPdfHash, -1, -1);
                    song.AddFile(file, false);
                }
                songs.Add(song);
            }
            inputLine = reader.ReadLine();
        }
    }

    /// <summary>
    /// Walks values and mColumns side by side and stops at the shorter of the two, so extra values
    /// or missing trailing values are ignored. Empty values are skipped, so those fields keep
    /// Song's defaults.
    /// </summary>
    public Song CreateSong(string[] values, int numPages)
    {
        if (values.Length == 0)
        {
            return null;
        }
        Song song = new Song();
        int valueSize = mColumns.Count;

        for (int j = 0; j < values.Length && j < valueSize; j++)
        {
            ColumnInfo columInfo = mColumns[j];
            //User skipped this column
            if (columInfo.type == -1)
            {
                continue;
            }

            string songValue = values[j].Trim();
            if (songValue.Length == 0)
            {
                continue;
            }
            switch (columInfo.type)
            {
                default:
                    break;
                case COLUMN_TITLE:
                    // The DELIM_TITLE_FILE text in titles is replaced with DELIM_TITLE_SEP.
                    song.Title = songValue.Replace(MiscConstants.DELIM_TITLE_FILE, MiscConstants.DELIM_TITLE_SEP);
                    break;
                case COLUMN_ARTISTS:
                    SetSongArtists(song, songValue);
                    break;
                case COLUMN_ALBUMS:
                    SetSongAlbums(song, songValue);
                    break;
                case COLUMN_GENRES:
                    SetSongGenres(song, songValue);
                    break;
                case COLUMN_COMPOSERS:
                    SetSongComposers(song, songValue);
                    break;
                case COLUMN_SOURCE_TYPES:
                    SetSongSourceTypes(song, songValue);
                    break;
                case COLUMN_CUSTOM_GROUPS:
                    SetSongCustomGroups(song, songValue);
                    break;
                case COLUMN_KEYS:
                    SetSongKeys(song, songValue);
                    break;
                case COLUMN_SIGNATURES:
                    SetSongSignatures(song, songValue);
                    break;
                case COLUMN_CUSTOM:
                    song.Custom = songValue;
                    break;
                case COLUMN_CUSTOM_2:
                    song.Custom2 = songValue;
                    break;
                case COLUMN_TEMPOS:
                    SetSongTempos(song, songValue);
                    break;
                case COLUMN_DIFFICULTY:
                    // Parsed with fallback 0 and clamped to 0–14: "20" becomes 14 and "-3" becomes
                    // 0.
                    song.Difficulty = CommonUtils.SafeParseInt(songValue, 0);
                    if (song.Difficulty < 0)
                    {
                        song.Difficulty = 0;
                    }
                    else if (song.Difficulty > 14)
                    {
                        song.Difficulty = 14;
                    }
                    break;
                case COLUMN_DURATION:
                    // Only the lower bound is enforced; negative durations become 0.
                    song.Duration = CommonUtils.SafeParseInt(songValue, 0);
                    if (song.Duration < 0)
                    {
                        song.Duration = 0;
                    }
                    break;
                case COLUMN_RATING:
                    // Clamped to 0–5, so "7" becomes 5.
                    song.Rating = CommonUtils.SafeParseInt(songValue, 0);
                    if (song.Rating < 0)
                    {
                        song.Rating = 0;
                    }
                    else if (song.Rating > 5)
                    {
                        song.Rating = 5;
                    }
                    break;
                case COLUMN_YEARS:
                    SetSongYears(song, songValue);
                    break;
                case COLUMN_SORT_TITLE:
                    song.CustomSortTitle = songValue;
                    break;
                case COLUMN_AUDIO_FILES:
                    SetSongAudioFiles(song, songValue);
                    break;
                case COLUMN_PAGES:
                    //This could have song names
                    CustomPageOrder pageOrder = new CustomPageOrder(songValue);
                    if (!pageOrder.IsValid)
                    {
                        //One of the page values was a song name, so just make it default order to be safe
                        songValue = SongFile.DEFAULT_LAYOUT;
                    }
                    SongFile file = new SongFile(mPdfFile, 1, 1, songValue, 0, 0, numPages, mPdfHash, -1, -1);
                    // Each pages column adds its own file, so a song gets as many files as the row
                    // has non-empty pages columns.
                    song.AddFile(file, false);
                    break;
                case COLUMN_KEYWORDS:
                    song.Keywords = songValue;
                    break;
                case COLUMN_SETLISTS:
                    SetSongSetlists(song, songValue);
                    break;
                case COLUMN_COLLECTIONS:
                    SetSongCollections(song, songValue);
                    break;
            }
        }
        return song;
    }

    /// <summary>
    /// Like the other list setters below, this splits on '|', trims each piece, and builds entries
    /// with id -1, replacing the song's whole list.
    /// </summary>
    protected void SetSongArtists(Song song, string value)
    {
        List<Artist> artists = new List<Artist>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            artists.Add(new Artist(-1, str.Trim()));
        }
        song.SetArtists(artists);
    }

    protected void SetSongAlbums(Song song, string value)
    {
        List<Album> albums = new List<Album>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            albums.Add(new Album(-1, str.Trim()));
        }
        song.SetAlbums(albums);
    }

    protected void SetSongGenres(Song song, string value)
    {
        List<Genre> genres = new List<Genre>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            genres.Add(new Genre(-1, str.Trim()));
        }
        song.SetGenres(genres);
    }

    protected void SetSongComposers(Song song, string value)
    {
        List<Composer> composers = new List<Composer>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            composers.Add(new Composer(-1, str.Trim()));
        }
        song.SetComposers(composers);
    }

    protected void SetSongSourceTypes(Song song, string value)
    {
        List<SourceType> types = new List<SourceType>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            types.Add(new SourceType(-1, str.Trim()));
        }
        song.SetSourceTypes(types);
    }

    protected void SetSongCustomGroups(Song song, string value)
    {
        List<CustomGroup> groups = new List<CustomGroup>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            groups.Add(new CustomGroup(-1, str.Trim()));
        }
        song.SetCustomGroups(groups);
    }

    protected void SetSongKeys(Song song, string value)
    {
        List<Key> keys = new List<Key>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            keys.Add(new Key(-1, str.Trim()));
        }
        song.SetKeys(keys);
    }

    protected void SetSongSignatures(Song song, string value)
    {
        List<Signature> signatures = new List<Signature>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            signatures.Add(new Signature(-1, str.Trim()));
        }
        song.SetSignatures(signatures);
    }

    /// <summary>
    /// Only pieces that parse to a positive integer are kept: "120|abc|0|90" gives [120, 90]. If
    /// none survive, song.Tempos is left unchanged.
    /// </summary>
    protected void SetSongTempos(Song song, string value)
    {
        List<int> tempos = new List<int>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            int val = CommonUtils.SafeParseInt(str.Trim(), -1);
            if (val > 0)
            {
                tempos.Add(val);
            }
        }
        if (tempos.Count > 0)
        {
            song.Tempos = tempos;
        }
    }   

    protected void SetSongYears(Song song, string value)
    {
        List<Year> years = new List<Year>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            years.Add(new Year(-1, str.Trim()));
        }
        song.SetYears(years);
    }

    /// <summary>
    /// Paths that do not exist on disk are dropped silently; each kept file is hashed and added to
    /// the song's existing audio list.
    /// </summary>
    protected void SetSongAudioFiles(Song song, string value)
    {
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            string strTrimmed = str.Trim();

            if (System.IO.File.Exists(strTrimmed))
            {
                AudioFile track = new AudioFile(-1, "", strTrimmed, 1, 0, 0, 0, 0, 0, 0.75, "", 0, 1.0, FileUtils.Hash(strTrimmed));
                track.IsFromTablet = false;
                track.LocalPath = strTrimmed;
                song.AudioFiles.Add(track);
            }
        }
    }

    /// <summary>
    /// The names go into mSetlistMap under the song object instead of onto the song. A second
    /// setlists column for the same row replaces the first list.
    /// </summary>
    protected void SetSongSetlists(Song song, string value)
    {
        List<Setlist> setlists = new List<Setlist>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            setlists.Add(new Setlist(str.Trim()));
        }
        mSetlistMap[song] = setlists;
    }

    protected void SetSongCollections(Song song, string value)
    {
        List<Collection> collections = new List<Collection>();
        string[] values = value.Split(PDF_LIST_SEPARATOR);
        foreach (string str in values)
        {
            collections.Add(new Collection(str.Trim()));
        }
        song.SetCollections(collections);
    }

    /// <summary>
    /// Holds entries only for songs whose row had a non-empty setlists value.
    /// </summary>
    public Dictionary<Song, List<Setlist>> SetlistMap
    {
        get
        {
            return mSetlistMap;
        }
    }

    /// <summary>
    /// Pairs the normalised header text with its column type; type -1 marks a column that
    /// CreateSong skips.
    /// </summary>
    private class ColumnInfo
    {
        private string columnName;
        private int columnType;

        public string name
        {
            get => columnName;
            set => columnName = value;
        }
        public int type
        {
            get => columnType;
            set => columnType = value;
        }

        public ColumnInfo(string colName, int colType)
        {
            name = colName;
            type = colType;
        }
    }
}
