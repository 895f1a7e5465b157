using System.Collections.ObjectModel;

namespace MobileSheetsPro
{
    /// <summary>
    /// One line of the update and what's-new trees: a note, its optional date, and its sub-lines.
    /// </summary>
    public class Node
    {
        public string Note { get; set; }
        public string Date { get; set; }
        public bool HasDate { get; set; }
        public ObservableCollection<Node> SubNodes { get; set; }

        public Node() { }

        public Node(string note)
        {
            Note = note;
        }
    }
}
