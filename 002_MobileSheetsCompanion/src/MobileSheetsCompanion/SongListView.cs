using System.Collections;
using Avalonia.Controls;

namespace MobileSheetsCompanion
{
    /// <summary>Family B's song list (songList) acting on the one library list, the grid libraryList.</summary>
    public class SongListView
    {
        private readonly DataGrid grid;

        /// <summary>How many songs the list is being filled with.</summary>
        public int ProgressMax { get; set; }

        public SongListView(DataGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>No row stays selected.</summary>
        public void Clear()
        {
            grid.SelectedItems.Clear();
        }

        /// <summary>Scrolls the list to the row at this position.</summary>
        public void JumpToPosition(int position)
        {
            if (grid.ItemsSource is IList rows && position >= 0 && position < rows.Count)
                grid.ScrollIntoView(rows[position], null);
        }

        public void ScrollToTop() => JumpToPosition(0);
    }
}
