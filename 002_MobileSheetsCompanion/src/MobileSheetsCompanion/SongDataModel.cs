using System.Collections.Generic;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>A row of the main window's song tree: a section or a song; IsSelected is its check.</summary>
    public class SongDataModel
    {
        public bool IsSelected { get; set; }
    }

    /// <summary>A song's row in the tree.</summary>
    public class SongItem : SongDataModel
    {
        public Song Song { get; set; }

        public SongItem(Song song)
        {
            Song = song;
        }
    }

    /// <summary>A section of the tree: the songs whose sort title starts with Key, in list order.</summary>
    public class SongTree : SongDataModel
    {
        public char Key { get; }
        public List<SongItem> Children { get; } = new List<SongItem>();

        public SongTree(char key)
        {
            Key = key;
        }
    }

    /// <summary>The tree the library list shows: its sections (ChildrenList, also read as Children), in list order.</summary>
    public class SongTreeDataList
    {
        public List<SongTree> ChildrenList { get; private set; } = new List<SongTree>();
        public List<SongTree> Children => ChildrenList;

        public void Initialize(List<SongTree> children)
        {
            ChildrenList = children;
        }
    }
}
