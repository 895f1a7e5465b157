using System.Collections.Generic;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// The sorted songs the song list is built from (songHexagonalDataList):
    /// loaded from a generator that runs from the last song to the first, with or without a section per
    /// first letter, and handed to the tree as its sections.
    /// </summary>
    public class SongHexagonalDataList
    {
        private readonly List<SongTree> sections = new List<SongTree>();

        /// <summary>Set while the window changes the list itself, so its item callbacks don't refilter.</summary>
        public bool IgnoreItemSelectedCallback { get; set; }

        public void Clear()
        {
            sections.Clear();
        }

        /// <summary>One section per first letter of the sort title (letters upper-cased).</summary>
        public void LoadSortedSongsWithSections(IEnumerator<Song> generator)
        {
            sections.Clear();
            while (generator.MoveNext())
            {
                Song song = generator.Current;
                string title = song.GetNonSortableValue();
                char key = title.Length > 0 ? char.ToUpper(title[0]) : ' ';
                if (sections.Count == 0 || sections[0].Key != key)
                    sections.Insert(0, new SongTree(key));
                sections[0].Children.Insert(0, new SongItem(song));
            }
        }

        /// <summary>All songs in one section with no letter.</summary>
        public void LoadSortedSongs(IEnumerator<Song> generator)
        {
            sections.Clear();
            sections.Add(new SongTree(' '));
            while (generator.MoveNext())
                sections[0].Children.Insert(0, new SongItem(generator.Current));
        }

        public List<SongTree> GetChildrenList() => new List<SongTree>(sections);

        /// <summary>The songs of a generator in its order, as one section with no letter.</summary>
        public List<SongTree> GetChildrenFromSongDataGenerator(IEnumerator<Song> generator, int count)
        {
            SongTree tree = new SongTree(' ');
            tree.Children.Capacity = count;
            while (generator.MoveNext())
                tree.Children.Add(new SongItem(generator.Current));
            return new List<SongTree> { tree };
        }
    }
}
