/*
 * Models a song collection with an ordered, de-duplicated song list and a cached sort key, a map
 * of column names to values, and a custom page order read from text such as "1-3,5". Collection
 * builds its list from song ids and a song map, registers itself on each song, and recomputes its
 * sort key only when the name or either LibraryConfig sort flag has changed. CustomPageOrder
 * stores pages zero-based and parses text into that list. It can turn the list back into text, but
 * only while the last parse succeeded.
 */
namespace MobileSheetsPro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Class representing a collection of songs.
/// </summary>
public class Collection : SongGroup, IComparable<Collection>, INotifyPropertyChanged {
    /// <summary>
    /// One static column list shared by every Collection and returned through DbList.
    /// </summary>
    public static DbColumnList _dbList = new DbColumnList("_id", "name", "songs_as_String", "groupName", "sortableValue", "modified");

    /// <summary>
    /// The sort key plus the three inputs it was last computed from; GenerateSortableValue compares
    /// against these to decide whether to recompute.
    /// </summary>
    private string _sortableValue = "";
    private string _sortableValue_cachedName = "";
    private bool _sortableValue_cachedIgnorePrefix = false;
    private bool _sortableValue_cachedNormalizeCharacters = false;
    private string _name;
    
    public override string GroupName => StringLoader.Get("collectionType").ToLower();

    public override DbColumnList DbList => _dbList;
    public override int GroupId => GROUP_ID_COLLECTION;
    #region INotifyPropertyChanged Implementation
    public event PropertyChangedEventHandler? PropertyChanged;
    
    private void RaisePropertyChanged(string propertyName) {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    public string Name {
        get => _name;
        // Raises PropertyChanged only on a real change; SetGroupValue writes _name directly, so it
        // raises nothing and leaves the sort key stale.
        set {
            if (_name == value)
                return;
            _name = value;
            RaisePropertyChanged(nameof(Name));
        }
    }

    public override int Id {
        get => _id; 
        set {
            if (_id == value)
                return;
            _id = value;
            RaisePropertyChanged(nameof(Id));
        }
    }
    
    public string SongsAsString {
        // Joins song ids with commas, e.g. ids 4 and 17 build "4,17," and are trimmed to "4,17";
        // an empty list gives "".
        get {
            string result = "";
            foreach (var song in _songs) {
                result += song.Id + ",";
            }

            // Remove trailing comma
            if (result.Length > 1)
                result = result.Remove(result.Length - 1);
            return result;
        }
    }

    /// <summary>
    /// Runs no base constructor with an id, so the id stays at its default until Id is set.
    /// </summary>
    public Collection(string name) {
        _name = name;
        GenerateSortableValue();
    }

    /// <summary>
    /// Keeps only the first occurrence of each id and skips ids missing from songMapping, e.g.
    /// [3,5,3,9] with no song 9 yields songs 3 and 5 in that order. Each added song regenerates its
    /// own sort key and gets this collection added to it.
    /// </summary>
    public Collection(int id, string name, List<int> songs, Dictionary<int, Song> songMapping) : base(id) {
        _id = id;
        _name = name;

        // Use a temporary boolean array to track which songs have already been added to preserve sorting order
        var trackedSongs = new SparseBooleanArray();
        foreach (var s in songs) {
            if (songMapping.TryGetValue(s, out var song)) {
                if (!trackedSongs.ContainsKey(s)) {
                    _songs.Add(song);
                    song.GenerateSortableValue();
                    song.AddCollection(this);
                    trackedSongs[s] = true;
                }
            }
        }

        // Releases spare list capacity once loading is done.
        _songs.TrimExcess();
        GenerateSortableValue();
    }

    /// <summary>
    /// Used only by CloneGroup, which sets the name and the cached sort fields itself.
    /// </summary>
    private Collection(int id) {
        _id = id;
    }

    /// <summary>
    /// Creates a clone of the current object.
    /// </summary>
    /// <returns>A clone of this object</returns>
    public Collection Clone() {
        // The name constructor computes the sort key. The copy shares the same Song objects, but
        // the songs are not told about it, and sort order, dates and cached lists are not copied;
        // CloneGroup copies those.
        var newCollection = new Collection(_name);
        newCollection.Id = _id;
        newCollection.Songs.AddRange(_songs);

        return newCollection;
    }

    public Song GetSong(int songIndex) {
        // An index at or past the end returns null instead of throwing.
        if (songIndex >= _songs.Count) return null;
        return _songs[songIndex];
    }

    /// <summary>
    /// Compares the sortable value of the Collection to another Collection, for sorting purposes.
    /// </summary>
    /// <param name="another">Other collection to compare the sortable value to</param>
    /// <returns>-1 if this collection is sorted lower than another, 0 if equal, 1 if higher</returns>
    public int CompareTo(Collection another) {
        // Compares the cached keys, so both collections need GenerateSortableValue (or
        // SetSortableValue) called after any rename for the order to be current.
        return LibraryConfig.Compare(_sortableValue, another._sortableValue);
    }

    public override string ToString() {
        return _name;
    }

    public override string GetSortableValue() {
        return _sortableValue;
    }

    public override void SetSortableValue(string value) {
        _sortableValue = value;
    }

    public override void GenerateSortableValue() {
        string name = GetNonSortableValue();

        // Don't regenerate the sortable value if it hasn't changed
        if (!name.Equals(_sortableValue_cachedName) 
            || _sortableValue_cachedIgnorePrefix != LibraryConfig.EnableSortIgnore
            || _sortableValue_cachedNormalizeCharacters != LibraryConfig.NormalizeCharacters) {
            _sortableValue = SortableBase.GetSortableValue(name);
            _sortableValue_cachedName = name;
            _sortableValue_cachedIgnorePrefix = LibraryConfig.EnableSortIgnore;
            _sortableValue_cachedNormalizeCharacters = LibraryConfig.NormalizeCharacters;
        }
    }

    public override string GetNonSortableValue() {
        return _name;
    }

    /// <summary>
    /// Sets the name of the Collection
    /// </summary>
    /// <param name="value">New name to set</param>
    public override void SetGroupValue(string value) {
        _name = value;
    }

    /// <summary>
    /// Resetting the cached inputs makes the next GenerateSortableValue recompute, unless the name
    /// is "" and both settings are off, which matches the reset cache.
    /// </summary>
    public override void ClearSortableValue() {
        _sortableValue = "";
        _sortableValue_cachedName = "";
        _sortableValue_cachedIgnorePrefix = false;
        _sortableValue_cachedNormalizeCharacters = false;
    }

    /// <summary>
    /// Creates a copy of the current instance.
    /// </summary>
    /// <returns>copy of the current instance</returns>
    public override SongGroup CloneGroup() {
        // Unlike Clone, copies sort settings, dates, sorted and shuffled lists and the sort cache.
        // It still shares the Song objects.
        Collection result = new Collection(_id);
        result.Name = Name;

        result.Songs.AddRange(_songs);

        result.SortBy = _sortBy;
        result.Ascending = _ascending;
        result.CreationDate = _creationDate;
        result.LastModified = _lastModified;

        // create copies since this list can be manipulated independently
        if (_sortedList != null) {
            result.SortedList = new List<Song>(_sortedList);
        }

        if (_shuffledList != null) {
            result._shuffledList = new List<Song>(_shuffledList);
        }

        // Copying the cache as well means the clone's next GenerateSortableValue does not
        // recompute an unchanged key.
        result._sortableValue = _sortableValue;
        result._sortableValue_cachedName = _sortableValue_cachedName;
        result._sortableValue_cachedIgnorePrefix = _sortableValue_cachedIgnorePrefix;
        result._sortableValue_cachedNormalizeCharacters = _sortableValue_cachedNormalizeCharacters;
        return result;
    }
}
/// <summary>
/// Holds column-name to value pairs, one value per column name.
/// </summary>
public class ContentValues {
    private Dictionary<string, object> values = new Dictionary<string, object>(8);

    public void Put(string row, object value) {
        // A repeated column name replaces the earlier value.
        values[row] = value;
    }

    public void Clear() {
        values.Clear();
    }

    /// <summary>
    /// Gets a concatenated string of all rows of the object.
    /// </summary>
    public string RowsToString() {
        // Joins the column names in dictionary enumeration order, e.g. "_id,name", with no
        // trailing comma.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int i = 0;
        foreach (var row in values.Keys) {
            if (i > 0) {
                builder.Append(',');
            }

            builder.Append(row);
            i++;
        }

        return builder.ToString();
    }

    public Dictionary<string, object>.KeyCollection KeySet() {
        return values.Keys;
    }

    public Dictionary<string, object>.ValueCollection Values() {
        return values.Values;
    }

    public Dictionary<string, object> Table => values;

    public int Count => values.Count;
}
public class CustomPageOrder
{
    /// <summary>
    /// Zero-based page indexes, one per displayed position; a page may appear more than once.
    /// </summary>
    private List<int> pages = new List<int>();
    /// <summary>
    /// The order text as given, or as rebuilt by RebuildString; it uses one-based page numbers.
    /// </summary>
    private string setPagesStr;
    /// <summary>
    /// True only after a parse that finished every entry. RebuildString refuses to run while this
    /// is false.
    /// </summary>
    private bool valid = false;

    public CustomPageOrder(string pages)
    {
        SetPageOrder(pages);
    }

    public CustomPageOrder(CustomPageOrder order)
    {
        // A null source, or one with no text, falls back to "1", i.e. the single page index 0.
        if (order == null || order.setPagesStr == null)
        {
            SetPageOrder("1");
        }
        else
        {
            this.setPagesStr = order.setPagesStr;
            this.pages = new List<int>(order.pages);
            this.valid = order.valid;
        }
    }

    public void SetPageOrder(string pages)
    {
        // Empty text returns early and leaves the earlier list, text and valid flag unchanged.
        if (pages.Length == 0) return;
        this.pages.Clear();
        valid = false;

        try
        {
            // Save string to allow get function
            setPagesStr = pages;

            string[] commaSplit = pages.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string comma in commaSplit)
            {
                // Empty pieces are dropped, so "3-" and "-3" both count as the single page 3. With
                // more than one dash, as in "1-2-3", only the first two numbers are used.
                string[] dashSplit = comma.Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                if (dashSplit.Length > 1)
                {
                    try
                    {
                        // Converts one-based input to zero-based; a page number of 0 or below
                        // becomes negative and fails the order.
                        int dashFirst = int.Parse(dashSplit[0].Trim()) - 1;
                        int dashSecond = int.Parse(dashSplit[1].Trim()) - 1;

                        if (dashFirst < 0 || dashSecond < 0)
                        {
                            valid = false;
                            return;
                        }

                        // If values are equal, just add a single value
                        if (dashFirst == dashSecond)
                        {
                            this.pages.Add(dashFirst);
                        }
                        else
                        {
                            // Add each missing number to the list
                            int min = Math.Min(dashFirst, dashSecond);
                            int max = Math.Max(dashFirst, dashSecond);
                            for (int i = min; i <= max; i++)
                            {
                                this.pages.Add(i);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        valid = false;
                        return;
                    }
                }
                else
                {
                    // Get the page number
                    try
                    {
                        int pageNumber = int.Parse(dashSplit[0].Trim()) - 1;
                        if (pageNumber < 0)
                        {
                            valid = false;
                            return;
                        }
                        this.pages.Add(pageNumber);
                    }
                    catch (Exception e)
                    {
                        valid = false;
                        return;
                    }
                }
            }
            // Reached only when every entry parsed, e.g. "1-3,5" yields [0,1,2,4].
            valid = true;
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Runs the same checks as SetPageOrder without building a list or changing any state.
    /// </summary>
    public static bool IsValidPageOrder(string pages)
    {
        if (pages.Length == 0) return false;

        try
        {
            string[] commaSplit = pages.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string comma in commaSplit)
            {
                string[] dashSplit = comma.Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                if (dashSplit.Length > 1)
                {
                    try
                    {
                        int dashFirst = int.Parse(dashSplit[0].Trim()) - 1;
                        if (dashFirst < 0) return false;

                        int dashSecond = int.Parse(dashSplit[1].Trim()) - 1;
                        if (dashSecond < 0) return false;
                    }
                    catch (Exception e)
                    {
                        return false;
                    }
                }
                else
                {
                    // Get the page number
                    try
                    {
                        int pageNumber = int.Parse(dashSplit[0].Trim()) - 1;
                        if (pageNumber < 0) return false;
                    }
                    catch (Exception e)
                    {
                       return false;
                    }
                }
            }
        }
        catch (Exception e)
        {
            return false;
        }

        return true;
    }

    public int PageCount => pages.Count;

    public int this[int index] => GetPage(index);

    public int GetPage(int index)
    {
        // Out-of-range positions return -1 rather than throwing.
        if (index < 0 || index >= pages.Count) return -1;
        return pages[index];
    }

    /// <summary>
    /// The page is written even when the rebuild then fails, so a false result can still mean the
    /// list changed.
    /// </summary>
    public bool SetPage(int index, int page, bool rebuildstring)
    {
        if (index < 0 || index >= pages.Count || page < 0) return false;
        pages[index] = page;
        return !rebuildstring || RebuildString();
    }

    public bool AddPage(int page, bool rebuildString)
    {
        if (page < 0) return false;
        pages.Add(page);
        return !rebuildString || RebuildString();
    }

    public bool InsertPage(int index, int page, bool rebuildString)
    {
        if (page < 0) return false;

        // A position past the end appends instead of throwing.
        if (index > pages.Count)
            pages.Add(page);
        else
            pages.Insert(index, page);

        return !rebuildString || RebuildString();
    }

    public bool RemovePage(int index, bool rebuildString)
    {
        if (index < 0 || index >= pages.Count) return false;
        pages.RemoveAt(index);
        return !rebuildString || RebuildString();
    }

    /// <summary>
    /// Folds runs of consecutive ascending pages back into dash ranges. Trace [0,1,2,4]: "1", then
    /// "-" at position 1, position 2 continues the run, position 3 breaks it, so "3" closes the
    /// range and ",5" follows, giving "1-3,5". Descending pages such as [2,1] stay separate as
    /// "3,2".
    /// </summary>
    public bool RebuildString()
    {
        if (!valid) return false;
    
        // Turn the list back into a string of displayed page numbers
        System.Text.StringBuilder newPages = new System.Text.StringBuilder(setPagesStr.Length);
        bool dash = false;
        for (int i = 0; i < pages.Count; i++)
        {
            if (i == 0)
            {
                newPages.Append(pages[i] + 1);
            }
            else
            {
                int currentPage = pages[i];
                int lastPage = pages[i - 1];

                // Next page is one more than last
                if (currentPage - lastPage == 1)
                {
                    // Check if already in a dash range
                    if (!dash)
                    {
                        newPages.Append("-");
                        dash = true;
                    }

                    // Add the page immediately
                    if (i + 1 == pages.Count)
                    {
                        newPages.Append(currentPage + 1);
                    }
                }
                else
                {
                    // Page does not continue the previous range, close any open dash range
                    if (dash)
                    {
                        newPages.Append(lastPage + 1);
                        dash = false;
                    }

                    newPages.Append(",");
                    newPages.Append(currentPage + 1);
                }
            }
        }

        setPagesStr = newPages.ToString();
        return true;
    }

    public bool IsValid => valid;

    public override string ToString()
    {
        return setPagesStr;
    }

    public bool Contains(int page)
    {
        // Takes a zero-based page index, not a displayed page number.
        return pages.Contains(page);
    }

    public void FindMappedIndexes(int page, List<int> results)
    {
        // Appends every position that shows the page; results is not cleared first.
        for (int i = 0; i < pages.Count; i++)
            if (pages[i] == page)
                results.Add(i);
    }

    public string Order => setPagesStr;

    public void TrimList()
    {
        pages.TrimExcess();
    }

    /// <summary>
    /// Takes a position and counts how many times that position's page has appeared up to and
    /// including it. For [0,1,0], position 2 holds page 0 and gives 2.
    /// </summary>
    public int GetInstance(int page)
    {
        int actualPage = GetPage(page);
        if (actualPage < 0) return -1;

        int instance = 0;
        for (int i = 0; i <= page; i++)
        {
            if (pages[i] == actualPage)
                instance++;
        }

        return instance;
    }

    /// <summary>
    /// The inverse of GetInstance. It returns the position of the count-th appearance of
    /// actualPage, e.g. (0, 2) on [0,1,0] gives 2, or -1 if there are fewer.
    /// </summary>
    public int GetInstanceIndex(int actualPage, int count)
    {
        if (actualPage < 0 || count <= 0) return -1;

        int current = 0;
        for (int i = 0; i < pages.Count; i++)
        {
            if (pages[i] == actualPage)
            {
                current++;
                if (current == count) return i;
            }
        }

        return -1;
    }

    public void ConstrainToMax(int maxPage)
    {
        bool rebuild = false;
        // Walks backward so that RemoveAt does not shift the positions still to be checked.
        // maxPage acts as a page count, so indexes equal to it are removed too.
        for (int i = pages.Count - 1; i >= 0; i--)
        {
            // Remove any page numbers that are over the max
            if (pages[i] >= maxPage)
            {
                pages.RemoveAt(i);
                rebuild = true;
            }
        }

        // Only rebuild the list if trimming happened
        if (rebuild) RebuildString();
    }
}
