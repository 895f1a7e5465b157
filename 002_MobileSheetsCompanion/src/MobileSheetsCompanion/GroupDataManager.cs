/*
 * Each subclass binds the abstract base to one library category by giving a group id, a label read
 * from a throwaway empty instance of that category's group type, and the library collection that
 * holds its groups. The base turns those groups into a filtered, sorted list container and passes
 * find, create and delete on to the library manager along with the category's id. The managers
 * keep no fields of their own: every call reads the library from the app singleton, so each call
 * works on whichever library is open at that moment.
 */
using System.Collections.Generic;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// Serves one library category to its group tab: the category's groups from the library
    /// (filtered and sorted for the group list) and the library's add/find/delete calls for it.
    /// </summary>
    public abstract class GroupDataManager
    {
        /// <summary>The category's SongGroup.GROUP_ID_* value.</summary>
        public abstract int GroupId { get; }

        /// <summary>The category's name for one group, as its groups give it (SongGroup.GroupName).</summary>
        public abstract string GroupLabel { get; }

        /// <summary>The resource key of the open group's heading, filled with the group's name.</summary>
        public string GroupSongsLabel => "group_songs_label";

        /// <summary>Whether the group list's index letters come from the sortable names.</summary>
        public virtual bool UsesSortableTitles => true;

        /// <summary>
        /// Each subclass returns its category's collection straight from the library manager; the
        /// base enumerates it once per list build.
        /// </summary>
        protected abstract IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm);

        /// <summary>
        /// Not cached, so a library opened or replaced later is picked up. It is null until a
        /// library is loaded, and only GetFilteredGroupList checks for that.
        /// </summary>
        protected LibraryDataManager Ldm => MobileSheetsCommonApp.Instance.Ldm;

        /// <summary>
        /// The category's groups the filter lets through, one row each, sorted by name in the given
        /// direction.
        /// </summary>
        public ListItemContainer GetFilteredGroupList(bool ascending, FilterManager filter)
        {
            var container = new ListItemContainer();
            container.Ascending = ascending;
            // With no library open, an empty container comes back rather than null, so callers can
            // bind the result either way.
            if (Ldm == null)
                return container;
            foreach (var group in GetGroups(Ldm))
            {
                // The filter is tested against the same text the row shows, group.ToString(). With
                // a null filter every group gets a row, so three artists give three rows.
                string title = group.ToString();
                if (filter == null || filter.Matches(title))
                    container.AddData(new ListItemObject(title, "", group, false, false));
            }
            // SortData runs only after every row is added, so the sort sees the complete filtered
            // set.
            container.SortData();
            // This runs after SortData, so it works on the rows in their sorted order.
            container.FixRelativeIndices();
            return container;
        }

        public bool FindExistingGroup(string name)
        {
            // The lookup is limited to this category's id, so a setlist and an artist can share a
            // name without counting as a match. Unlike the list build, these three calls do not
            // check Ldm for null.
            return Ldm.FindSongGroup(name, GroupId) != null;
        }

        public SongGroup CreateNewGroup(string name)
        {
            // The new group is tagged with this manager's id, so it appears in this category's
            // collection and tab.
            return Ldm.AddNewGroup(name, GroupId);
        }

        public bool DeleteGroup(SongGroup group)
        {
            return Ldm.DeleteSongGroup(group);
        }
    }

    public class SetlistDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_SETLIST;
        /// <summary>
        /// A new empty instance is built on every read, only to get the category's group name; the
        /// same pattern is used in each subclass.
        /// </summary>
        public override string GroupLabel => new Setlist("").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Setlists;
    }

    public class CollectionDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_COLLECTION;
        public override string GroupLabel => new Collection("").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Collections;
    }

    public class ArtistDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_ARTIST;
        public override string GroupLabel => new Artist(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Artists;
    }

    public class AlbumDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_ALBUM;
        public override string GroupLabel => new Album(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Albums;
    }

    public class GenreDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_GENRE;
        public override string GroupLabel => new Genre(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Genres;
    }

    public class ComposerDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_COMPOSER;
        public override string GroupLabel => new Composer(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Composers;
    }

    public class SourceTypeDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_SRC_TYPE;
        public override string GroupLabel => new SourceType(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.SourceTypes;
    }

    public class CustomGroupDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_CUSTOM_GROUP;
        public override string GroupLabel => new CustomGroup(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.CustomGroups;
    }

    public class KeyDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_KEY;
        public override string GroupLabel => new Key(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Keys;
    }

    public class SignatureDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_SIGNATURE;
        public override string GroupLabel => new Signature(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Signatures;
    }

    public class YearDataManager : GroupDataManager
    {
        public override int GroupId => SongGroup.GROUP_ID_YEAR;
        public override string GroupLabel => new Year(-1, "").GroupName;
        protected override IEnumerable<SongGroup> GetGroups(LibraryDataManager ldm) => ldm.Years;
    }
}
