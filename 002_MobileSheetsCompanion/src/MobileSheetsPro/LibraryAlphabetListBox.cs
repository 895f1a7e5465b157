using System;
using System.Collections.Generic;
using Avalonia.Controls;

namespace MobileSheetsPro;

/// <summary>
/// The letter index beside a library grid: shows one header per section in a ListBox and
/// scrolls the grid to the section's first row when a letter is picked.
/// </summary>
public class LibraryAlphabetListBox {
    private DataGrid mGrid;
    private ListBox mView;
    private bool mAddWildcard;
    private List<AlphabetHeader> mHeaders = new List<AlphabetHeader>();

    public LibraryAlphabetListBox(DataGrid grid, ListBox view, bool addWildcard) {
        mGrid = grid;
        mView = view;
        mAddWildcard = addWildcard;
        mView.SelectionChanged += ListView_SelectionChanged;
    }

    /// <summary>
    /// The headers come in list order; a descending list's are reversed so the index reads A to Z
    /// either way. The wildcard, as in AlphabetList, goes last and points at no row.
    /// </summary>
    public void UpdateList(List<AlphabetHeader> headers, bool ascending) {
        mHeaders = new List<AlphabetHeader>(headers);
        if(!ascending) {
            mHeaders.Reverse();
        }
        if(mAddWildcard && mHeaders.Count > 0) {
            mHeaders.Add(new AlphabetHeader() { Letters = "*" });
        }
        mView.ItemsSource = mHeaders;
    }

    private void ListView_SelectionChanged(object? sender, SelectionChangedEventArgs e) {
        int index = mView.SelectedIndex;
        if(index < 0 || index >= mHeaders.Count) return;
        if(mHeaders[index].Item != null) {
            mGrid.ScrollIntoView(mHeaders[index].Item, null);
        }
        // Clearing the selection lets the same letter be picked again.
        mView.SelectedIndex = -1;
    }
}
