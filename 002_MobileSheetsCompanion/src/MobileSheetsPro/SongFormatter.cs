using System.Text;

namespace MobileSheetsPro;

/// <summary>
/// Builds a song's shown title from a format such as "%TITLE% - %ARTIST%": %TITLE% is the
/// song's title and each MetadataFormatField token is the song's value for that field (group
/// names joined with ", "). Other text is kept. A format with no field token shows the title only.
/// </summary>
public class SongFormatter
{
    public const string TITLE_FNAME = "%TITLE%";

    private string _format = "";
    // The format cut into literal text (field FIELD_NONE) and tokens, in order.
    private readonly List<(int field, string text)> _parts = new List<(int, string)>();

    /// <summary>True when the format shows nothing but the title.</summary>
    public bool IsTitleOnlyField { get; private set; } = true;

    public void SetFormat(string format)
    {
        _format = format ?? "";
        _parts.Clear();
        IsTitleOnlyField = true;
        int pos = 0;
        while (pos < _format.Length)
        {
            int start = _format.IndexOf('%', pos);
            int end = start < 0 ? -1 : _format.IndexOf('%', start + 1);
            if (end < 0)
            {
                _parts.Add((MetadataFormatField.FIELD_NONE, _format.Substring(pos)));
                break;
            }
            string token = _format.Substring(start, end - start + 1);
            int field = MetadataFormatField.GetField(token);
            if (field == MetadataFormatField.FIELD_NONE && token != TITLE_FNAME)
            {
                // Not a token: keep the text up to the second '%' and look again from there.
                _parts.Add((MetadataFormatField.FIELD_NONE, _format.Substring(pos, end - pos)));
                pos = end;
                continue;
            }
            if (start > pos)
                _parts.Add((MetadataFormatField.FIELD_NONE, _format.Substring(pos, start - pos)));
            _parts.Add((field, token));
            if (field != MetadataFormatField.FIELD_NONE)
                IsTitleOnlyField = false;
            pos = end + 1;
        }
    }

    public string FormatSong(Song song)
    {
        if (IsTitleOnlyField)
            return song.Title;
        var sb = new StringBuilder();
        foreach (var (field, text) in _parts)
        {
            if (text == TITLE_FNAME)
                sb.Append(song.Title);
            else if (field == MetadataFormatField.FIELD_NONE)
                sb.Append(text);
            else
                sb.Append(GetFieldValue(song, field));
        }
        return sb.ToString();
    }

    private static string GetFieldValue(Song song, int field)
    {
        switch (field)
        {
            case MetadataFormatField.FIELD_ARTIST: return song.ArtistsStr;
            case MetadataFormatField.FIELD_ALBUM: return song.AlbumsStr;
            case MetadataFormatField.FIELD_GENRE: return song.GenresStr;
            case MetadataFormatField.FIELD_COMPOSER: return song.ComposersStr;
            case MetadataFormatField.FIELD_SOURCE_TYPE: return song.SourceTypesStr;
            case MetadataFormatField.FIELD_CUSTOM_GROUP: return song.CustomGroupsStr;
            case MetadataFormatField.FIELD_KEY: return song.KeysStr;
            case MetadataFormatField.FIELD_SIGNATURE: return song.SignaturesStr;
            case MetadataFormatField.FIELD_CUSTOM: return song.Custom;
            case MetadataFormatField.FIELD_CUSTOM_2: return song.Custom2;
            case MetadataFormatField.FIELD_YEAR: return song.YearsStr;
            case MetadataFormatField.FIELD_COLLECTION: return song.CollectionsStr;
            case MetadataFormatField.FIELD_SETLIST: return string.Join(", ", song.Setlists.Select(s => s.Name));
            default: return "";
        }
    }
}
