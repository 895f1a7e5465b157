namespace MobileSheetsPro;

/// <summary>
/// Notes for a song as it stands in one setlist; the same song keeps other notes elsewhere.
/// </summary>
public class SetlistSongNotes : SongNotes
{
    public int SetlistId { get; set; }

    public SetlistSongNotes()
    {
    }

    public SetlistSongNotes(int id, int songId, int setlistId, string notes, bool showOnLoad, int displayTime,
        int textSize, int textAlignment) : base(id, songId, notes, showOnLoad, displayTime, textSize, textAlignment)
    {
        SetlistId = setlistId;
    }

    public new SetlistSongNotes Clone()
    {
        return new SetlistSongNotes(_id, _songId, SetlistId, _notes, _showOnLoad, _displayTime, _textSize, _textAlignment);
    }
}
