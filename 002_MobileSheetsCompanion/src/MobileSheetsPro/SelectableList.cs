namespace MobileSheetsPro
{
    /// <summary>
    /// The items a MultiComboBox offers, each with its selected flag.
    /// </summary>
    public class SelectableList<T> : List<SelectableItem<T>> where T : IComparable<T>
    {
        public string[] GetStringArray() => this.Select(item => item.ToString()).ToArray();

        public bool[] GetSelectedArray() => this.Select(item => item.IsSelected).ToArray();

        public List<T> GetSelectedList() => this.Where(item => item.IsSelected).Select(item => item.Data).ToList();

        public void ClearSelections()
        {
            foreach (var item in this)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// The selected items joined by ", ", or noneSelected when there are none; a positive
        /// maxLength cuts a longer text to that length followed by "...".
        /// </summary>
        public string GetSelectedString(string noneSelected, int maxLength)
        {
            string text = string.Join(", ", this.Where(item => item.IsSelected));
            if (text.Length == 0)
            {
                return noneSelected;
            }
            return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) + "..." : text;
        }
    }
}
