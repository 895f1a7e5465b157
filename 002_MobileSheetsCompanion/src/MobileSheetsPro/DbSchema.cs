/*
 * Static classes of string constants that name the tables and columns the database code builds its
 * ContentValues and filters from; nothing here opens or changes a database. DatabaseManager's
 * writers use a class's Table as the insert, update or delete target and its other members as
 * column keys. AddSong fills SongTable. UpdateSongFiles and UpdateSongAudioFiles fill
 * SongFileTable and SongAudioFileTable. AddPage fills SongPageTable, AddMidiCommand fills
 * MidiCommandTable and two TableNames tables, and AddSmartButton and SetAutoScrollSettings fill
 * SmartButtonTable and ScrollSettingsTable. Renaming a member changes nothing stored, but changing
 * a value moves every read and write that names it.
 */
namespace MobileSheetsPro;

// Table and column names the database code names. The schema itself is hidden (DatabaseCreator),
// so each value is spelled like its name; the columns the code also writes literally
// ("_id=?", "song_id=?", "entryId=? AND type=?", "song_id=? AND pageNum=?") share those values.

public static class AlbumSongsTable
{
    /// <summary>
    /// The literal "song_id=?" filters in DatabaseManager are separate strings, so changing this
    /// value would not change them; the two would then name different columns.
    /// </summary>
    public const string SongId = "song_id";
    public const string Table = "AlbumSongs";
}

public static class AlbumTable
{
    /// <summary>
    /// Every Id in these classes, DatabaseManager.Id and DbTable.Id are all "_id", so a query that
    /// joins two of these tables has to qualify _id with its table name to avoid an ambiguous
    /// column.
    /// </summary>
    public const string Id = "_id";
    public const string Table = "Album";
}

/// <summary>
/// BaseId is the one column name this table shares with AnnotationRawPointTable,
/// AnnotationStampTable and AnnotationTextBoxTable; the other columns describe the drawn stroke or
/// shape.
/// </summary>
public static class AnnotationDrawTable
{
    public const string BaseId = "BaseId";
    public const string Color = "Color";
    public const string DrawType = "DrawType";
    public const string FillColor = "FillColor";
    public const string LineWidth = "LineWidth";
    public const string MidiSent = "MidiSent";
    public const string PenMode = "PenMode";
    public const string Table = "AnnotationDraw";
}

/// <summary>
/// PageNum and SongId hold "pageNum" and "song_id", the same text as DatabaseManager's
/// PageNumColumnName and _COLUMN_NAME_PAGE_NUM, so a "song_id=? AND pageNum=?" filter selects one
/// page of one song in this table.
/// </summary>
public static class AnnotationLayerTable
{
    public const string Index = "Index";
    public const string Name = "Name";
    public const string PageNum = "pageNum";
    public const string SongId = "song_id";
    public const string Table = "AnnotationLayer";
    public const string Visible = "Visible";
}

public static class AnnotationRawPointTable
{
    public const string BaseId = "BaseId";
    public const string PointCount = "PointCount";
    public const string PointData = "PointData";
    public const string Table = "AnnotationRawPoint";
}

public static class AnnotationStampTable
{
    public const string BaseId = "BaseId";
    public const string FileName = "FileName";
    public const string FontIndex = "FontIndex";
    public const string ImageColor = "ImageColor";
    public const string ImageSize = "ImageSize";
    public const string ImageType = "ImageType";
    public const string SymbolChar = "SymbolChar";
    public const string Table = "AnnotationStamp";
}

/// <summary>
/// Layer is the column name "Layer", the same text as DatabaseManager.LayerStr, the name given to a
/// new layer; they are separate constants, so changing one leaves the other as it is.
/// </summary>
public static class AnnotationTable
{
    public const string AnnotationType = "AnnotationType";
    public const string Id = "_id";
    public const string Layer = "Layer";
    public const string Opacity = "Opacity";
    /// <summary>
    /// Like AnnotationLayerTable, this table carries both SongId and PageNum, so one song page's
    /// annotations can be picked with the same two-column filter.
    /// </summary>
    public const string PageNum = "pageNum";
    public const string SongId = "song_id";
    public const string SourcePageHeight = "SourcePageHeight";
    public const string SourcePageWidth = "SourcePageWidth";
    public const string Table = "Annotation";
    public const string Version = "Version";
    public const string ZoomX = "ZoomX";
    public const string ZoomY = "ZoomY";
}

public static class AnnotationTextBoxTable
{
    public const string BaseId = "BaseId";
    public const string BorderColor = "BorderColor";
    public const string BorderWidth = "BorderWidth";
    public const string FillColor = "FillColor";
    public const string FontFamily = "FontFamily";
    public const string FontSize = "FontSize";
    public const string FontStyle = "FontStyle";
    public const string HasBorder = "HasBorder";
    public const string IsAutosizing = "IsAutosizing";
    public const string LineSpacing = "LineSpacing";
    public const string Table = "AnnotationTextBox";
    public const string Text = "Text";
    public const string TextAlign = "TextAlign";
    public const string TextColor = "TextColor";
}

public static class ArtistTable
{
    public const string Id = "_id";
    public const string SongId = "song_id";
    public const string Table = "Artist";
}

public static class AutoScrollTable
{
    public const string Table = "AutoScroll";
}

public static class BookmarkMidiActionIDMap
{
    public const string Table = "BookmarkMidiActionIDMap";
}

public static class BookmarkMidiCommandIDMap
{
    public const string Table = "BookmarkMidiCommandIDMap";
}

public static class BookmarkTable
{
    public const string Table = "Bookmark";
}

public static class BookmarkTags
{
    public const string Table = "BookmarkTags";
}

public static class ChannelTable
{
    public const string Table = "Channel";
}

/// <summary>
/// The group column is named CollectionId here, while ComposerSongsTable, CustomSongsTable and
/// KeySongsTable call theirs GroupId and AlbumSongsTable lists only its song column.
/// </summary>
public static class CollectionSongTable
{
    public const string CollectionId = "CollectionId";
    public const string SongId = "song_id";
    public const string Table = "CollectionSong";
}

/// <summary>
/// Ascending, CreationDate, LastModified and Name have the same values in SetlistTable, and
/// CustomTable shares Ascending and Name, so these column names are the same across those tables.
/// </summary>
public static class CollectionsTable
{
    public const string Ascending = "Ascending";
    public const string CreationDate = "CreationDate";
    public const string Id = "_id";
    public const string LastModified = "LastModified";
    public const string Name = "Name";
    public const string Table = "Collections";
}

public static class ComposerSongsTable
{
    public const string GroupId = "GroupId";
    public const string SongId = "song_id";
    public const string Table = "ComposerSongs";
}

public static class ComposerTable
{
    public const string Id = "_id";
    public const string Name = "Name";
    public const string SongId = "song_id";
    public const string Table = "Composer";
}

public static class ControlTable
{
    // MIDI command types, as MidiCommand numbers them; Table is the table's name.
    public const int CONTROL_CHANGE = MidiCommand.COMMAND_TYPE_CONTROL_CHANGE;
    /// <summary>
    /// Each value is taken from the MidiCommand constant it names, so these numbers always equal
    /// MidiCommand's own numbering, whatever that numbering is.
    /// </summary>
    public const int KORG_COMMAND = MidiCommand.COMMAND_TYPE_KORG;
    public const int NOTE_OFF = MidiCommand.COMMAND_TYPE_NOTE_OFF;
    public const int NOTE_ON = MidiCommand.COMMAND_TYPE_NOTE_ON;
    public const int PATCH_SELECT = MidiCommand.COMMAND_TYPE_PATCH_SELECT;
    public const int PROGRAM_CHANGE = MidiCommand.COMMAND_TYPE_PROGRAM_CHANGE;
    /// <summary>
    /// SPECIAL is the system-exclusive type. AddMidiCommand stores sysex bytes in a separate
    /// TableNames.MidiSysex row whenever cmd.SysBytes is set, whatever the command's type.
    /// </summary>
    public const int SPECIAL = MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE;
    public const string Table = "Control";
}

public static class CropTable
{
    public const string Table = "Crop";
}

public static class CustomSongsTable
{
    public const string GroupId = "GroupId";
    public const string SongId = "song_id";
    public const string Table = "CustomSongs";
}

public static class CustomTable
{
    public const string Ascending = "Ascending";
    public const string Id = "_id";
    public const string Name = "Name";
    public const string SongId = "song_id";
    public const string Table = "Custom";
}

/// <summary>
/// "_id" here also equals DatabaseManager.Id, NotesId and the column in WhereIdEquals, so an
/// "_id=?" filter built from any of them matches the same column.
/// </summary>
public static class DbTable
{
    public const string Id = "_id";
}

public static class GenreTable
{
    public const string Id = "_id";
    public const string SongId = "song_id";
    public const string Table = "Genre";
}

public static class HalfPagePosTable
{
    public const string Table = "HalfPagePos";
}

public static class KeySongsTable
{
    public const string GroupId = "GroupId";
    public const string SongId = "song_id";
    public const string Table = "KeySongs";
}

public static class KeyTable
{
    public const string Id = "_id";
    public const string Name = "Name";
    public const string SongId = "song_id";
    public const string Table = "Key";
}

public static class LinkTable
{
    public const string Radius = "Radius";
    public const string Table = "Link";
}

public static class MetronomeTable
{
    public const string AccentFirst = "AccentFirst";
    public const string AutoStart = "AutoStart";
    public const string AutoTurn = "AutoTurn";
    public const string CountIn = "CountIn";
    public const string MeasureCount = "MeasureCount";
    public const string Sig1 = "Sig1";
    public const string Sig2 = "Sig2";
    public const string SongId = "song_id";
    public const string SoundFx = "SoundFx";
    public const string Subdivisions = "Subdivisions";
    public const string Table = "Metronome";
}

/// <summary>
/// Index holds "Index", the same text as AnnotationLayerTable.Index; tempo rows are tied to a song
/// through SongId.
/// </summary>
public static class MetronomeTempoTable
{
    public const string Index = "Index";
    public const string SongId = "song_id";
    public const string Table = "MetronomeTempo";
    public const string Tempo = "Tempo";
}

public static class MidiActionCommandsSysexTable
{
    public const string ActionId = "ActionId";
    public const string CommandId = "CommandId";
    public const string Sysex = "Sysex";
    public const string Table = "MidiActionCommandsSysex";
}

/// <summary>
/// Most of MidiCommandTable's column names appear again here. ActionId, CommandId, Cable, SendMsb,
/// SendValue and Value exist only here, and MidiCommandTable's Id, SongId and LoadOnRecv do not
/// appear.
/// </summary>
public static class MidiActionsCommandsTable
{
    public const string ActionId = "ActionId";
    public const string Cable = "Cable";
    public const string ChangeMode = "ChangeMode";
    public const string Channel = "Channel";
    public const string CommandId = "CommandId";
    public const string CommandType = "CommandType";
    public const string Contents = "Contents";
    public const string CustomField = "CustomField";
    public const string InputPort = "InputPort";
    public const string KorgFilter = "KorgFilter";
    public const string LSB = "LSB";
    public const string Label = "Label";
    public const string MSB = "MSB";
    public const string SendMsb = "SendMsb";
    public const string SendValue = "SendValue";
    public const string String = "String";
    public const string Table = "MidiActionsCommands";
    public const string Value = "Value";
}

public static class MidiActionsTable
{
    public const string Action = "Action";
    public const string ActionId = "ActionId";
    public const string Table = "MidiActions";
}

/// <summary>
/// AddMidiCommand writes every column here except Id; the insert's returned row id becomes cmd.Id.
/// KorgFilter, CustomField and LoadOnRecv receive 1 or 0 from booleans. A negative insert result
/// makes the method return false before any sysex or batch row is written.
/// </summary>
public static class MidiCommandTable
{
    public const string ChangeMode = "ChangeMode";
    public const string Channel = "Channel";
    public const string CommandType = "CommandType";
    public const string Contents = "Contents";
    public const string CustomField = "CustomField";
    public const string Id = "_id";
    public const string InputPort = "InputPort";
    public const string KorgFilter = "KorgFilter";
    public const string LSB = "LSB";
    public const string Label = "Label";
    public const string LoadOnRecv = "LoadOnRecv";
    public const string MSB = "MSB";
    /// <summary>
    /// This is the column DatabaseManager's literal "song_id=?" filter names, so the song's
    /// commands can be selected by song id.
    /// </summary>
    public const string SongId = "song_id";
    public const string String = "String";
    public const string Table = "MidiCommand";
}

/// <summary>
/// EntryId and Type are lower case ("entryId", "type"), unlike most names here. A literal filter
/// such as "entryId=? AND type=?" has to keep that spelling to match these columns.
/// </summary>
public static class RecentTable
{
    public const string EntryId = "entryId";
    public const string Table = "Recent";
    public const string Type = "type";
}

public static class SbButtonTable
{
    public const string Table = "SbButton";
}

/// <summary>
/// SetAutoScrollSettings keeps at most one row per song through this path. It first updates where
/// song_id matches, and inserts only when the update touched no row. It writes ScrollOnLoad as 1 or
/// 0 and creates default settings when the song has none.
/// </summary>
public static class ScrollSettingsTable
{
    public const string Behavior = "Behavior";
    public const string FixedDuration = "FixedDuration";
    public const string PagePercent = "PagePercent";
    public const string PauseDuration = "PauseDuration";
    public const string ScrollOnLoad = "ScrollOnLoad";
    /// <summary>
    /// Example: for song 7 with no settings row, the update returns 0, so a row with song_id 7 is
    /// inserted. A second call finds that row and updates it instead of adding another one.
    /// </summary>
    public const string SongId = "song_id";
    public const string Speed = "Speed";
    public const string Table = "ScrollSettings";
    public const string TimeBeforeScroll = "TimeBeforeScroll";
}

/// <summary>
/// Same column names and values as SongNotesTable, plus SetlistId.
/// </summary>
public static class SetlistSongNotesTable
{
    public const string DisplayTime = "DisplayTime";
    public const string Id = "_id";
    public const string Notes = "Notes";
    public const string SetlistId = "SetlistId";
    public const string Show = "Show";
    public const string SongId = "song_id";
    public const string Table = "SetlistSongNotes";
    public const string TextAlignment = "TextAlignment";
    public const string TextSize = "TextSize";
}

public static class SetlistSongsTable
{
    public const string SetlistId = "SetlistId";
    public const string SongId = "song_id";
    public const string Table = "SetlistSongs";
}

public static class SetlistTable
{
    public const string Ascending = "Ascending";
    public const string CreationDate = "CreationDate";
    public const string Id = "_id";
    public const string LastModified = "LastModified";
    public const string LastPage = "LastPage";
    public const string LastSong = "LastSong";
    public const string Name = "Name";
    public const string SortBy = "SortBy";
    public const string Table = "Setlist";
}

public static class SignatureTable
{
    public const string Id = "_id";
    public const string SongId = "song_id";
    public const string Table = "Signature";
}

/// <summary>
/// AddSmartButton writes every column here from the song and the button, and sets button.Id from
/// the insert's returned row id.
/// </summary>
public static class SmartButtonTable
{
    public const string Action = "Action";
    public const string Label = "Label";
    public const string Page = "Page";
    public const string SongId = "song_id";
    public const string Table = "SmartButton";
    public const string Value = "Value";
    public const string X = "X";
    public const string Y = "Y";
}

/// <summary>
/// UpdateSongAudioFiles writes only SongId, FileName (the path passed through
/// RemoveStorageDirFromPath), Name (from the file's Title), FileSize and LastModified. The loop,
/// crop, balance and speed columns are not set by that insert.
/// </summary>
public static class SongAudioFileTable
{
    public const string ABLoopEnabled = "ABLoopEnabled";
    public const string ATrackPos = "ATrackPos";
    public const string AudioBalance = "AudioBalance";
    public const string BTrackPos = "BTrackPos";
    public const string EndCropPos = "EndCropPos";
    public const string FileName = "FileName";
    public const string FileSize = "FileSize";
    /// <summary>
    /// Spelled ID here, while the other tables use Id; the value is still "_id".
    /// </summary>
    public const string ID = "_id";
    public const string LastModified = "LastModified";
    public const string Name = "Name";
    public const string PlaybackSpeed = "PlaybackSpeed";
    public const string SongId = "song_id";
    public const string StartCropPos = "StartCropPos";
    public const string Table = "SongAudioFile";
}

/// <summary>
/// UpdateSongFiles writes SongId, FileName, Name, FileSize, LastModified and Password, with a null
/// password stored as "". With deleteOld it first deletes every row of the song, so calling it
/// twice without deleteOld adds a second set of rows.
/// </summary>
public static class SongFileTable
{
    public const string FileName = "FileName";
    public const string FileSize = "FileSize";
    public const string LastModified = "LastModified";
    public const string Name = "Name";
    public const string Password = "Password";
    public const string SongFileId = "SongFileId";
    public const string SongId = "song_id";
    public const string Table = "SongFile";
}

public static class SongNotesTable
{
    public const string DisplayTime = "DisplayTime";
    public const string Id = "_id";
    public const string Notes = "Notes";
    public const string Show = "Show";
    public const string SongId = "song_id";
    public const string Table = "SongNotes";
    public const string TextAlignment = "TextAlignment";
    public const string TextSize = "TextSize";
}

/// <summary>
/// AddPage writes SongId, PageNum (from the page's RelativePage) and the six landscape and portrait
/// zoom and pan values. It then passes that same page number to AddSongAnnotations. Beats and the
/// half-page offsets are not written there.
/// </summary>
public static class SongPageTable
{
    public const string Beats = "Beats";
    public const string FirstHalfOffsetY = "FirstHalfOffsetY";
    public const string LandscapePanX = "LandscapePanX";
    public const string LandscapePanY = "LandscapePanY";
    public const string LandscapeZoom = "LandscapeZoom";
    public const string PageNum = "pageNum";
    public const string PortraitPanX = "PortraitPanX";
    public const string PortraitPanY = "PortraitPanY";
    public const string PortraitZoom = "PortraitZoom";
    public const string SecondHalfOffsetY = "SecondHalfOffsetY";
    public const string SongId = "song_id";
    public const string Table = "SongPage";
}

/// <summary>
/// AddSong writes Title, CustomSortTitle, Difficulty, Keywords, CustomText1, CustomText2, Rating,
/// Duration, SongId, DateCreated and LastModified inside one transaction. DateCreated and
/// LastModified get the same millisecond time, so a new song's two dates are equal.
/// </summary>
public static class SongTable
{
    public const string AutoScrollSpeed = "AutoScrollSpeed";
    public const string AutoStartAudio = "AutoStartAudio";
    public const string CustomSortTitle = "CustomSortTitle";
    public const string CustomText1 = "CustomText1";
    public const string CustomText2 = "CustomText2";
    public const string DateCreated = "DateCreated";
    public const string Difficulty = "Difficulty";
    public const string Duration = "Duration";
    /// <summary>
    /// The id the insert returns for this column becomes song.Id and the SongMapping key. For
    /// example, an insert returning 12 gives song.Id 12 and SongMapping[12]; a negative result
    /// makes AddSong return null.
    /// </summary>
    public const string Id = "_id";
    public const string Keywords = "Keywords";
    public const string LastModified = "LastModified";
    public const string LastPage = "LastPage";
    public const string OrientationLock = "OrientationLock";
    public const string Rating = "Rating";
    public const string Sharpen = "Sharpen";
    public const string SharpenLevel = "SharpenLevel";
    /// <summary>
    /// In this table SongId holds "song_id" and receives song.SongId, a value of its own; it is not
    /// the row id, which is Id ("_id").
    /// </summary>
    public const string SongId = "song_id";
    public const string Table = "Song";
    public const string Title = "Title";
    public const string VerticalScrollZoom = "VerticalScrollZoom";
}

public static class SourceTable
{
    public const string Id = "_id";
    public const string SongId = "song_id";
    public const string Table = "Source";
}

public static class YearTable
{
    public const string Id = "_id";
    public const string SongId = "song_id";
    public const string Table = "Year";
}
public static class MidiStringTable
{
    public const string Table = "StringTable";
}

/// <summary>
/// AddMidiCommand uses MidiSysex for a command's sysex bytes and BatchMidiCommands for each
/// sub-command, and ties each of those rows to the new command's row id through CommandParentId.
/// For example, command row 40 with three sub-commands yields three BatchMidiCommands rows with
/// CommandParentId 40.
/// </summary>
public static class TableNames
{
    public const string Albums = "Albums";
    public const string AnottData = "AnottData";
    public const string AnottLayer = "AnottLayer";
    public const string AnottLink = "AnottLink";
    public const string Artists = "Artists";
    public const string BatchMidiCommands = "BatchMidiCommands";
    public const string BatchMidiSysex = "BatchMidiSysex";
    public const string Bookmarks = "Bookmarks";
    /// <summary>
    /// Composer is "Composer", the same string as ComposerTable.Table, and Custom and Metronome
    /// likewise equal CustomTable.Table and MetronomeTable.Table, so each pair names one table.
    /// </summary>
    public const string Composer = "Composer";
    public const string Custom = "Custom";
    public const string DrawData = "DrawData";
    public const string Genres = "Genres";
    public const string Info = "Info";
    public const string JmShapeData = "JmShapeData";
    public const string JmSmartMidiActionSysex = "JmSmartMidiActionSysex";
    public const string JmSmartMidiSysex = "JmSmartMidiSysex";
    public const string Metronome = "Metronome";
    public const string MidiCommands = "MidiCommands";
    public const string MidiSysex = "MidiSysex";
    public const string RecentSongs = "RecentSongs";
    public const string Scroll = "Scroll";
    public const string Setlists = "Setlists";
    public const string SourceType = "SourceType";
    public const string Stamps = "Stamps";
    public const string TextBox = "TextBox";
}

/// <summary>
/// Upper-case names whose values mostly repeat their names. Every id column here is "_id" and every
/// link table's song column is "song_id", so pairs such as ALBUM_SONG_ID and ALBUM_SONG_SONG_ID
/// name the same column.
/// </summary>
public static class DbColumnNames
{
    /// <summary>
    /// Each link table's group column is named after its group, as in ARTIST_SONG_ARTIST_ID and
    /// GENRE_SONG_GENRE_ID, while CUSTOM_SONG_GROUP_ID is the one that says GROUP.
    /// </summary>
    public const string ALBUM_SONG_ALBUM_ID = "ALBUM_SONG_ALBUM_ID";
    public const string ALBUM_SONG_ID = "song_id";
    public const string ALBUM_SONG_SONG_ID = "song_id";
    public const string ALBUM_SONG_TABLE = "ALBUM_SONG";
    public const string ANNOTATION_BASE_ID = "_id";
    public const string ANNOTATION_BASE_TABLE = "ANNOTATION_BASE";
    public const string ANNOTATION_COLOR_TABLE = "ANNOTATION_COLOR";
    public const string ANNOTATION_GESTURE_ACTION_TABLE = "ANNOTATION_GESTURE_ACTION";
    public const string ANNOTATION_LAYER_ID = "_id";
    public const string ANNOTATION_LAYER_SONG_ID = "song_id";
    public const string ANNOTATION_LAYER_TABLE = "ANNOTATION_LAYER";
    public const string ANNOTATION_POINT_TABLE = "ANNOTATION_POINT";
    public const string ANNOTATION_TABLE = "ANNOTATION";
    public const string APP_SETTINGS_TABLE = "APP_SETTINGS";
    public const string APP_SETTING_NAME = "APP_SETTING_NAME";
    public const string ARTIST_SONG_ARTIST_ID = "ARTIST_SONG_ARTIST_ID";
    public const string ARTIST_SONG_ID = "song_id";
    public const string ARTIST_SONG_SONG_ID = "song_id";
    public const string ARTIST_SONG_TABLE = "ARTIST_SONG";
    public const string AUDIO_FILE_HASH = "AUDIO_FILE_HASH";
    public const string AUDIO_FILE_ID = "_id";
    public const string AUDIO_FILE_LAST_MODIFIED = "AUDIO_FILE_LAST_MODIFIED";
    public const string AUDIO_FILE_LENGTH = "AUDIO_FILE_LENGTH";
    public const string AUDIO_FILE_PATH = "AUDIO_FILE_PATH";
    public const string AUDIO_FILE_TABLE = "AUDIO_FILE";
    public const string BOOKMARK_CREATION_DATE = "BOOKMARK_CREATION_DATE";
    public const string BOOKMARK_LAST_MODIFIED = "BOOKMARK_LAST_MODIFIED";
    public const string BOOKMARK_NAME = "BOOKMARK_NAME";
    public const string BOOKMARK_PAGE_NUM = "BOOKMARK_PAGE_NUM";
    public const string BOOKMARK_SHOW_IN_LIBRARY = "BOOKMARK_SHOW_IN_LIBRARY";
    public const string BOOKMARK_TABLE = "BOOKMARK";
    public const string COLLECTION_FIELD_NAME = "COLLECTION_FIELD_NAME";
    public const string COLLECTION_ID = "_id";
    public const string COLLECTION_SONG_COLLECTION_ID = "COLLECTION_SONG_COLLECTION_ID";
    public const string COLLECTION_SONG_ID = "song_id";
    public const string COLLECTION_SONG_SONG_ID = "song_id";
    public const string COLLECTION_SONG_TABLE = "COLLECTION_SONG";
    public const string COLLECTION_TABLE = "COLLECTION";
    public const string COMPOSER_SONG_COMPOSER_ID = "COMPOSER_SONG_COMPOSER_ID";
    public const string COMPOSER_SONG_ID = "song_id";
    public const string COMPOSER_SONG_SONG_ID = "song_id";
    public const string COMPOSER_SONG_TABLE = "COMPOSER_SONG";
    public const string CUSTOM_SONG_GROUP_ID = "CUSTOM_SONG_GROUP_ID";
    public const string CUSTOM_SONG_ID = "song_id";
    public const string CUSTOM_SONG_SONG_ID = "song_id";
    public const string CUSTOM_SONG_TABLE = "CUSTOM_SONG";
    public const string FILE_HASH = "FILE_HASH";
    public const string FILE_ID = "_id";
    public const string FILE_LAST_MODIFIED = "FILE_LAST_MODIFIED";
    public const string FILE_LENGTH = "FILE_LENGTH";
    public const string FILE_PATH = "FILE_PATH";
    public const string FILE_TABLE = "FILE";
    public const string FIXED_HEIGHT = "FIXED_HEIGHT";
    public const string FIXED_WIDTH = "FIXED_WIDTH";
    public const string GENRE_SONG_GENRE_ID = "GENRE_SONG_GENRE_ID";
    public const string GENRE_SONG_ID = "song_id";
    public const string GENRE_SONG_SONG_ID = "song_id";
    public const string GENRE_SONG_TABLE = "GENRE_SONG";
    public const string KEY_CREATION_DATE = "KEY_CREATION_DATE";
    public const string KEY_FIELD_IN_ASCENDING_ORDER = "KEY_FIELD_IN_ASCENDING_ORDER";
    public const string KEY_FIELD_SORT_BY = "KEY_FIELD_SORT_BY";
    public const string KEY_ID = "_id";
    public const string KEY_LAST_MODIFIED = "KEY_LAST_MODIFIED";
    public const string KEY_SONG_ID = "song_id";
    public const string KEY_SONG_KEY_ID = "KEY_SONG_KEY_ID";
    public const string KEY_SONG_SONG_ID = "song_id";
    public const string KEY_SONG_TABLE = "KEY_SONG";
    public const string KEY_TABLE = "KEY";
    public const string KEY_VALUE = "KEY_VALUE";
    /// <summary>
    /// MAP_TO_SONG_ID is "song_id", the same as every *_SONG_ID and *_SONG_SONG_ID member here.
    /// </summary>
    public const string MAP_TO_SONG_ID = "song_id";
    public const string MIDI_TABLE = "MIDI";
    public const string NUM_SOURCE_FILE_PAGES = "NUM_SOURCE_FILE_PAGES";
    public const string SETLIST_INCLUDED_COLLECTIONS_TABLE = "SETLIST_INCLUDED_COLLECTIONS";
    public const string SETLIST_SONG_HIGHLIGHTED = "SETLIST_SONG_HIGHLIGHTED";
    public const string SETLIST_SONG_HUMAN_ORDER = "SETLIST_SONG_HUMAN_ORDER";
    public const string SETLIST_SONG_KEY_ALTERED = "SETLIST_SONG_KEY_ALTERED";
    public const string SETLIST_SONG_NOTES = "SETLIST_SONG_NOTES";
    public const string SETLIST_SONG_SETLIST_ID = "SETLIST_SONG_SETLIST_ID";
    public const string SETLIST_SONG_TABLE = "SETLIST_SONG";
    public const string SETLIST_SONG_TXPOSE = "SETLIST_SONG_TXPOSE";
    public const string SIGNATURE_CREATION_DATE = "SIGNATURE_CREATION_DATE";
    public const string SIGNATURE_FIELD_IN_ASCENDING_ORDER = "SIGNATURE_FIELD_IN_ASCENDING_ORDER";
    public const string SIGNATURE_FIELD_SORT_BY = "SIGNATURE_FIELD_SORT_BY";
    public const string SIGNATURE_ID = "_id";
    public const string SIGNATURE_LAST_MODIFIED = "SIGNATURE_LAST_MODIFIED";
    public const string SIGNATURE_SONG_ID = "song_id";
    public const string SIGNATURE_SONG_SIGNATURE_ID = "SIGNATURE_SONG_SIGNATURE_ID";
    public const string SIGNATURE_SONG_SONG_ID = "song_id";
    public const string SIGNATURE_SONG_TABLE = "SIGNATURE_SONG";
    public const string SIGNATURE_TABLE = "SIGNATURE";
    public const string SIGNATURE_VALUE = "SIGNATURE_VALUE";
    /// <summary>
    /// SONG_ID is "_id", the song row's own id, and not "song_id" like SongTable.SongId and
    /// MAP_TO_SONG_ID; it is easy to swap the two.
    /// </summary>
    public const string SONG_ID = "_id";
    public const string SONG_IN_SETLIST_ID = "SONG_IN_SETLIST_ID";
    public const string SONG_IN_SETLIST_ORDER_NUM = "SONG_IN_SETLIST_ORDER_NUM";
    public const string SONG_TABLE = "SONG";
    public const string SOURCE_SONG_ID = "song_id";
    public const string SOURCE_SONG_SONG_ID = "song_id";
    public const string SOURCE_SONG_SOURCE_ID = "SOURCE_SONG_SOURCE_ID";
    public const string SOURCE_SONG_TABLE = "SOURCE_SONG";
    /// <summary>
    /// The YEAR_* columns follow the same pattern as KEY_* and SIGNATURE_*: CREATION_DATE,
    /// FIELD_IN_ASCENDING_ORDER, FIELD_SORT_BY, ID, LAST_MODIFIED and VALUE, with the link table's
    /// group column named like YEAR_SONG_YEAR_ID.
    /// </summary>
    public const string YEAR_CREATION_DATE = "YEAR_CREATION_DATE";
    public const string YEAR_FIELD_IN_ASCENDING_ORDER = "YEAR_FIELD_IN_ASCENDING_ORDER";
    public const string YEAR_FIELD_SORT_BY = "YEAR_FIELD_SORT_BY";
    public const string YEAR_ID = "_id";
    public const string YEAR_LAST_MODIFIED = "YEAR_LAST_MODIFIED";
    public const string YEAR_SONG_ID = "song_id";
    public const string YEAR_SONG_SONG_ID = "song_id";
    public const string YEAR_SONG_TABLE = "YEAR_SONG";
    public const string YEAR_SONG_YEAR_ID = "YEAR_SONG_YEAR_ID";
    public const string YEAR_TABLE = "YEAR";
    public const string YEAR_VALUE = "YEAR_VALUE";
}
