using System.Collections.Generic;
using MobileSheetsPro.Text;

namespace MobileSheetsPro;

// The part of ChordProDocument that writes a file's metadata into the library; it needs the
// library (LibraryDataManager) and waits for it.
public partial class ChordProDocument
{
    public static void AddMetadata(DocumentSettings settings, LibraryDataManager ldm, Song song, GroupAddList list, SongFile file)
    {
        if (settings.Keys.Count > 0)
        {
            // Keys are first resolved into a separate list, then added to list.Keys without
            // duplicates.
            var allKeys = new List<Key>();
            foreach (string t in settings.Keys)
            {
                ldm.CheckNewGroup(Key._dbList, t, 5, allKeys);
            }
            foreach (var t in allKeys)
            {
                if (!list.Keys.Contains(t))
                    list.Keys.Add(t);
            }
        }
        // The key detected during parsing is only used when the song has no keys and the document
        // contained chords.
        if ((song.Keys == null || song.Keys.Count == 0) && settings.TotalNumberOfChords > 0)
        {
            var keyStr = file.TextDisplaySettings.ImportKeyToAdd.ToString();
            if (keyStr != null && keyStr.Length > 0)
            {
                ldm.CheckNewGroup(Key._dbList, keyStr, 5, list.Keys);
            }
        }
        if (settings.Artists.Count > 0)
        {
            foreach (var t in settings.Artists)
            {
                ldm.CheckNewGroup(Artist._dbList, t, 2, list.Artists);
            }
        }
        if (settings.Composers.Count > 0)
        {
            foreach (var t in settings.Composers)
            {
                ldm.CheckNewGroup(Composer._dbList, t, 8, list.Composers);
            }
        }
        if (settings.Years.Count > 0)
        {
            foreach (var t in settings.Years)
            {
                ldm.CheckNewGroup(Year._dbList, t, 10, list.Years);
            }
        }
        if (settings is ChordProSettings cpSettings)
        {
            if (cpSettings.Albums.Count > 0)
            {
                foreach (var t in cpSettings.Albums)
                {
                    ldm.CheckNewGroup(Album._dbList, t, 3, list.Albums);
                }
            }
            if (cpSettings.TimeSigs.Count > 0)
            {
                foreach (var t in cpSettings.TimeSigs)
                {
                    ldm.CheckNewGroup(Signature._dbList, t, 9, list.Signatures);
                }
            }

            ProcessAdditionalProperties(cpSettings, ldm, song, list);
        }
    }

    public static void ProcessAdditionalProperties(ChordProSettings settings, LibraryDataManager ldm, Song song, GroupAddList list)
    {
        if (settings == null || ldm == null || list == null)
        {
            return;
        }

        var adP = settings.AdditionalProperties;
        foreach (var season in adP)
        {
            var key = season.Key;
            var values = season.Value;
            // Keys here are lowercase, as stored by ProcessMetadataDirective. Single-valued fields
            // take only the first value.
            if (key.Equals("songid") || key.Equals("sorttitle"))
            {
                song.SongId = CommonUtils.SafeParseInt(values[0], song.SongId);
            }
            else if (key.Equals("customsorttitle"))
            {
                // Single-valued fields are filled only while the song's own value is empty or
                // zero, so existing song data wins over the file.
                if (string.IsNullOrEmpty(song.CustomSortTitle))
                {
                    song.CustomSortTitle = values[0];
                }
            }
            else if (key.Equals("collections"))
            {
                foreach (var collection in values)
                {
                    ldm.CheckNewGroup(Collection._dbList, collection, 1, list.Collections);
                }
            }
            else if (key.Equals("setlist"))
            {
                foreach (var setlist in values)
                {
                    ldm.CheckNewGroup(Setlist._dbList, setlist, 0, list.Setlists);
                }
            }
            else if (key.Equals("sourcetype"))
            {
                foreach (var sourceType in values)
                {
                    ldm.CheckNewGroup(SourceType._dbList, sourceType, 6, list.SourceTypes);
                }
            }
            else if (key.Equals("genre"))
            {
                foreach (var genre in values)
                {
                    ldm.CheckNewGroup(Genre._dbList, genre, 4, list.Genres);
                }
            }
            else if (key.Equals("difficulty"))
            {
                if (song.Difficulty == 0)
                {
                    var val = 0;
                    int.TryParse(values[0], out val);
                    // File difficulty 1..14 is stored zero-based, so "3" becomes 2. Other values
                    // are ignored.
                    if (val > 0 && val <= 14)
                    {
                        song.Difficulty = val - 1;  // make it zero based
                    }
                }
            }
            else if (key.Equals("custom"))
            {
                if (string.IsNullOrEmpty(song.Custom))
                {
                    song.Custom = values[0];
                }
            }
            else if (key.Equals("custom2"))
            {
                if (string.IsNullOrEmpty(song.Custom2))
                {
                    song.Custom2 = values[0];
                }
            }
            else if (key.Equals("customgroup"))
            {
                foreach (var customGroup in values)
                {
                    ldm.CheckNewGroup(CustomGroup._dbList, customGroup, 7, list.CustomGroups);
                }
            }
            else if (key.Equals("tags"))
            {
                if (string.IsNullOrEmpty(song.Keywords))
                {
                    song.Keywords = string.Join(", ", values);
                }
                else
                {
                    // Tags are always appended, separated by commas, even when the song already
                    // has keywords.
                    song.Keywords = song.Keywords + ", " + string.Join(", ", values);
                }
            }
            else if (key.Equals("rating"))
            {
                if (song.Rating == 0)
                {
                    var val = 0;
                    int.TryParse(values[0], out val);
                    // Only ratings 1..5 are taken.
                    if (val > 0 && val <= 5)
                    {
                        song.Rating = val;
                    }
                }
            }
        }
    }
}
