/*
 * Builds a jump index of letters for a list box from a collection of items and reports which entry
 * the user picks. UpdateLetters reads each item's sortable text, collects distinct uppercase first
 * letters, a "#" for text that starts with a non-letter and an optional trailing "*", then sorts
 * them and binds them to the view as headers. The selection handler maps the picked index back
 * into that same letter list and then clears the selection. Cleanup detaches the handler and drops
 * every reference.
 */
using System;
using System.Collections.Generic;

namespace MobileSheetsPro;

public class AlphabetList<T> {
    private IEnumerable<T> mList = null;
    private Avalonia.Controls.ListBox mView = null;
    private List<string> mLetters = null;
    private OnLetterClickListener mOnClickListener = null;
    private bool mAddWildcard = false;

    public interface OnLetterClickListener {
        void OnLetterClicked(AlphabetList<T> view, string letter);
    }

    public AlphabetList(Avalonia.Controls.ListBox view, IEnumerable<T> list, OnLetterClickListener listener, bool addWildcard) {
        mView = view;
        mList = list;
        mOnClickListener = listener;
        mAddWildcard = addWildcard;
        mView.SelectionChanged += ListView_SelectionChanged;
    }

    public void Cleanup() {
        mView.SelectionChanged -= ListView_SelectionChanged;
        mList = null;
        mView = null;
        mLetters = null;
        mOnClickListener = null;
    }

    private void ListView_SelectionChanged(object sender, Avalonia.Controls.SelectionChangedEventArgs e) {
        // Resetting SelectedIndex to -1 below raises SelectionChanged again, and this guard ends
        // that second call.
        if(mView.SelectedIndex < 0) return;
        // Any failure is swallowed so that the selection is still cleared, for example when
        // UpdateLetters has not run and mLetters is null.
        try {
            string letter = mLetters[mView.SelectedIndex];
            if(mOnClickListener != null) {
                mOnClickListener.OnLetterClicked(this, letter);
            }
        } catch (Exception) { }
        // Clearing the selection lets the same letter be picked again.
        mView.SelectedIndex = -1;
    }

    public Avalonia.Controls.ListBox List => mView;

    public void UpdateList(IEnumerable<T> list) {
        mList = list;
        UpdateLetters();
    }

    protected string GetSortableString(string str) {
        string s = SortableBase.GetSortableValue(str);
        if(s.Length > 0) {
            // Reduces the sortable form to its uppercased first character, or to an empty string
            // when nothing is left.
            return char.ToUpper(TextUtils.First(s)).ToString();
        }
        return "";
    }

    public void UpdateLetters() {
        mLetters = new List<string>();
        IDictionary<string, bool> letterToBool;
        if(LibraryConfig.UseLanguageSortingRules) {
            letterToBool = new SortedDictionary<string, bool>(new CollatorComparer());
        } else {
            letterToBool = new Dictionary<string, bool>();
        }

        string lastLetter = "";
        int added = 0;
        foreach(T item in mList) {
            added++;
            string text = GetSortableString(item.ToString());
            if(text.Length > 0) {
                if(char.IsLetter(text[0])) {
                    string letter = char.ToUpper(text[0]).ToString();
                    // Only a change from the previous item's letter is handled, so a run of items
                    // that share a letter adds at most one entry.
                    if(!lastLetter.Equals(letter)) {
                        bool b = false;
                        // The dictionary records letters already emitted, so a letter that comes
                        // back after a different letter is not added a second time.
                        if(!letterToBool.TryGetValue(letter, out b) || !b) {
                            mLetters.Add(letter);
                            letterToBool[letter] = true;
                        } else {
                            if(text.Length >= 2) {
                                string newText = text.ToUpper().Substring(0, 2);
                                mLetters.Add(newText);
                            }
                        }
                        lastLetter = letter;
                    }
                } else {
                    // However many items start with a non-letter, "#" is added just once, and only
                    // at the front.
                    if(mLetters.Count == 0) {
                        mLetters.Add("#");
                    } else if(!mLetters[0].Equals("#")) {
                        mLetters.Insert(0, "#");
                    }
                }
            }
        }

        if(LibraryConfig.UseLanguageSortingRules) {
            mLetters.TimSort((a, b) => LibraryConfig.Compare(a, b));
        } else {
            mLetters.TimSort();
        }

        // The wildcard goes on after sorting, so it always ends up last, and it is added only when
        // the collection had at least one item.
        if(mAddWildcard && added > 0) {
            mLetters.Add("*");
        }

        List<AlphabetHeader> finalList = new List<AlphabetHeader>();
        foreach(string letter in mLetters) {
            finalList.Add(new AlphabetHeader() {
                Letters = letter
            });
        }
        mView.ItemsSource = finalList;
    }
}
