using System.Collections;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// The song list (songList) acting on the one library list, the grid libraryList: a position in the
    /// song list counts the tree's section headers and songs in order, and names the grid's row of that song (a
    /// header names its section's first song).
    /// </summary>
    public class SongListView
    {
        private readonly DataGrid grid;
        private readonly SongTreeDataList tree;

        /// <summary>How many songs the list is being filled with.</summary>
        public int ProgressMax { get; set; }

        public SongListView(DataGrid grid, SongTreeDataList tree)
        {
            this.grid = grid;
            this.tree = tree;
        }

        /// <summary>No row stays selected.</summary>
        public void Clear()
        {
            grid.SelectedItems.Clear();
        }

        /// <summary>Scrolls the grid to the row of the song at this position of the list.</summary>
        public void JumpToPosition(int position)
        {
            if (grid.ItemsSource is not IList rows)
                return;
            Song? song = null;
            foreach (SongTree section in tree.ChildrenList)
            {
                if (position <= section.Children.Count)
                {
                    if (section.Children.Count > 0)
                        song = section.Children[Math.Max(position - 1, 0)].Song;
                    break;
                }
                position -= section.Children.Count + 1;
            }
            foreach (object row in rows)
            {
                if (song == null || row is ListItemObject item && item.Data == song)
                {
                    grid.ScrollIntoView(row, null);
                    return;
                }
            }
        }

        public void ScrollToTop() => JumpToPosition(0);
    }
}
