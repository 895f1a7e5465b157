/*
 * Shows entered values as removable items laid out in wrapping rows beside an autocomplete text
 * box, and returns them as a list of strings. A delimiter key or a click on a suggestion trims the
 * typed text, rejects duplicates with a toast, and calls AddValue. AddValue appends to _entries
 * and _currentItems at the same index and adds the text to the suggestion list. CalculateLayout
 * then positions everything by setting margins. The items call back through the listener methods
 * to move selection and delete themselves. AddValue does nothing until SourceList has been set,
 * and Initialize must run again after Cleanup to reattach the key and dropdown handlers.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileSheetsPro
{
    public partial class AutoCompleteMultiInputBox : UserControl, AutoCompleteRemovableItem.RemovableItemListener
    {
        /// <summary>
        /// Fires when the dropdown button is clicked.
        /// </summary>
        public event EventHandler<RoutedEventArgs>? DropdownClicked;

        /// <summary>
        /// Invoked by OnDeleteItem after an item has been removed from the lists and the panel, but
        /// before that item's Cleanup runs.
        /// </summary>
        public Action? OnItemDeleted { get; set; }
        /// <summary>
        /// Only notified: OnPermanentlyDeleteItem forwards the item here and leaves it in the box.
        /// </summary>
        public Action<AutoCompleteRemovableItem>? OnItemPermanentlyDeleted { get; set; }

        /// <summary>
        /// Guards Initialize against attaching handlers twice; Cleanup resets it so a later
        /// Initialize reattaches them.
        /// </summary>
        public bool Initialized { get; set; } = false;

        public MyAutoCompleteBox TextBoxInput
        {
            get => TextBox;
        }

        public List<EventHandler<TextChangedEventArgs>> TextChangedHandlers
        {
            get => _textChangedHandlers;
        }

        /// <summary>
        /// Records the handler as well, so Cleanup can detach it from the text box.
        /// </summary>
        public void AddTextChangedHandler(EventHandler<TextChangedEventArgs> handler)
        {
            TextBox.TextChanged += handler;
            this.TextChangedHandlers.Add(handler);
        }

        /// <summary>
        /// Setting this keeps the caller's list object and appends to it any current entry it
        /// lacks, so values already in the box stay suggestable.
        /// </summary>
        public List<string> SourceList
        {
            set
            {
                _sourceList = value;

                // The hash is rebuilt from scratch so lookups match the new list before the
                // entries are merged in.
                _sourceHash.Clear();
                foreach (string item in _sourceList)
                {
                    _sourceHash[item] = true;
                }

                foreach (string item in _entries)
                {
                    bool val = false;
                    if (_sourceHash.TryGetValue(item, out val) == false || val == false)
                    {
                        _sourceHash[item] = true;
                        _sourceList.Add(item);
                    }
                }

                // Suggestions are matched by prefix, and any previous selection is dropped so the
                // box does not show a stale choice.
                TextBox.ItemsSource = _sourceList;
                TextBox.SelectedItem = null;
                TextBox.FilterMode = AutoCompleteFilterMode.StartsWith;
            }

            get { return _sourceList; }
        }
        private List<string> _delimitChars = new List<string>();
        private List<Avalonia.Input.Key> _delimitKeys = new List<Avalonia.Input.Key>();
        /// <summary>
        /// Index-aligned with _entries: _currentItems[i] displays _entries[i], and OnDeleteItem
        /// removes both at the same index.
        /// </summary>
        private List<AutoCompleteRemovableItem> _currentItems = new List<AutoCompleteRemovableItem>();
        private List<string> _entries = new List<string>();
        private List<string> _sourceList = null;
        /// <summary>
        /// Mirrors _sourceList for fast membership tests when new values are added to the
        /// suggestions.
        /// </summary>
        private Dictionary<string, bool> _sourceHash = new Dictionary<string, bool>();
        /// <summary>
        /// Set on key down only when the text was already empty, so a Backspace that erases the
        /// last character does not also select an item on key up.
        /// </summary>
        private bool _isBackSpacePressed = false;
        /// <summary>
        /// True only while CalculateLayout runs; its margin and height changes can raise
        /// SizeChanged, which OnSizeChanged must not turn into a nested layout pass.
        /// </summary>
        private bool _ignoreLayoutCalculation = false;

        private readonly List<EventHandler<TextChangedEventArgs>> _textChangedHandlers = new List<EventHandler<TextChangedEventArgs>>();

        public AutoCompleteMultiInputBox()
        {
            InitializeComponent(true);
            // Enter is the default delimiter until setDelimiters replaces it.
            _delimitKeys.Add(Avalonia.Input.Key.Enter);
            Initialize();
            TextBox.OnPointerPressedCb = OnPointerPressedCb;
        }

        /// <summary>
        /// Tears down the handlers and item controls and empties all state; call Initialize before
        /// reusing the control.
        /// </summary>
        public void Cleanup()
        {
            foreach (EventHandler<TextChangedEventArgs> handler in TextChangedHandlers)
            {
                this.TextBox.TextChanged -= handler;
            }

            foreach (var item in _currentItems)
            {
                item.Cleanup();
            }
            _currentItems.Clear();


            TextBox.RemoveHandler(InputElement.KeyDownEvent, TextBoxInput_KeyDown);
            TextBox.RemoveHandler(InputElement.KeyUpEvent, TextBoxInput_KeyUp);
            TextBox.Cleanup();

            this.Dropdown.Click -= Dropdown_Click;
            Initialized = false;
            _sourceList = null;
            DropdownClicked = null;
            this.OnItemDeleted = null;

            // Removes every panel child except the one at index 0, walking backwards so the
            // remaining indices stay valid.
            for (int i = (this.GroupBoxInputBackground as Panel)!.Children.Count - 1; i >= 1; i--)
            {
                (this.GroupBoxInputBackground as Panel)!.Children.RemoveAt(i);
            }

            _entries.Clear();
            _sourceHash.Clear();

            this.TextBox.Text = "";
        }

        /// <summary>
        /// Empties the box but keeps the handlers attached; because _sourceList becomes null,
        /// AddValue ignores input until SourceList is set again.
        /// </summary>
        public void Clear()
        {
            foreach (var item in _currentItems)
            {
                item.Cleanup();
            }
            _currentItems.Clear();
            _sourceList = null;

            for (int i = (this.GroupBoxInputBackground as Panel)!.Children.Count - 1; i >= 1; i--)
            {
                (this.GroupBoxInputBackground as Panel)!.Children.RemoveAt(i);
            }

            _entries.Clear();
            _sourceHash.Clear();

            this.TextBox.Text = "";
        }

        /// <summary>
        /// Returns true after adding the trimmed text and clearing the box. A duplicate returns
        /// false, keeps the text and shows the toast; a thrown exception is reported and also
        /// returns false.
        /// </summary>
        private bool ProcessTextEvent()
        {
            try
            {
                string text = TextBox.Text.Trim();
                if (CheckForDuplicate(text) == false)
                {
                    AddValue(text, true);
                } else
                {
                    return false;
                }

                if (TextBox.Text.Length > 0)
                {
                    TextBox.Text = "";
                }

                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }

            return false;
        }

        /// <summary>
        /// Handles a click in the suggestion list and returns false when the click did not land on
        /// a ListBoxItem or the index is out of range.
        /// </summary>
        public bool OnPointerPressedCb(PointerPressedEventArgs e)
        {
            Control? parent = e.Source as Control;
            // Walks up from the clicked element, which may be text inside the row, to find the
            // ListBoxItem container.
            while (parent != null && !(parent is ListBoxItem))
            {
                parent = parent.Parent as Control;
            }
            if (parent == null)
                return false;

            var index = TextBox.ListBox.IndexFromContainer(parent);
            if (index >= 0 && index < _sourceList.Count)
            {
                string textVal = TextBox.ListBox.Items[index].ToString();

                TextBox.Text = textVal;
                var ret = ProcessTextEvent();
                TextBox.Focus();

                // After 100 ms, focus goes to the first item and then back to the text box.
                CommonUtils.RunOnUiAfterDelay(100, () => {
                    FocusLastEntry();
                });

                return ret;
            }
            return false;
        }

        private void OnSizeChanged(object? sender, SizeChangedEventArgs e)
        {
            if (_ignoreLayoutCalculation)
                return;

            CalculateLayout();
        }

        /// <summary>
        /// Replaces both delimiter lists; if the key list ends up empty, the next key up puts Enter
        /// back.
        /// </summary>
        public void setDelimiters(List<string> chars, List<Avalonia.Input.Key> keys)
        {
            _delimitChars.Clear();
            _delimitChars.AddRange(chars);
            _delimitKeys.Clear();
            _delimitKeys.AddRange(keys);
        }

        public void Initialize()
        {
            if (Initialized == false)
            {
                // Tunnel routing lets these handlers see keys before the text box processes them.
                TextBox.AddHandler(InputElement.KeyDownEvent, TextBoxInput_KeyDown, RoutingStrategies.Tunnel);
                TextBox.AddHandler(InputElement.KeyUpEvent, TextBoxInput_KeyUp, RoutingStrategies.Tunnel);
                Dropdown.Click += Dropdown_Click;
                Initialized = true;
            }
        }

        /// <summary>
        /// Handles key up: Backspace on an empty box selects the last item, and a delimiter key
        /// commits the typed text.
        /// </summary>
        private void TextBoxInput_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key == Avalonia.Input.Key.Back && _isBackSpacePressed == true)
            {
                if (_currentItems.Count > 0)
                {
                    _currentItems[_currentItems.Count - 1].Select(this);
                }

                e.Handled = true;
            }
            else
            {
                // With no delimiter keys, Enter is restored and the current key is marked handled.
                if (_delimitKeys.Count == 0)
                {
                    _delimitKeys.Add(Avalonia.Input.Key.Enter);
                    e.Handled = true;
                }
                if (_delimitKeys.Contains(e.Key))
                {
                    string text = TextBox.Text.Trim();
                    // Enter with only whitespace does nothing, while other delimiter keys still
                    // mark the key handled. For example, Enter on "  Bach " adds "Bach" and clears
                    // the box, unless "Bach" is already an entry.
                    if (e.Key != Avalonia.Input.Key.Enter || text.Length > 0)
                    {
                        if (CheckForDuplicate(text) == false)
                        {
                            AddValue(text, true);

                            if (TextBox.Text.Length > 0)
                            {
                                TextBox.Text = "";
                            }
                        }
                        e.Handled = true;

                    }
                }
            }
        }

        private void Dropdown_Click(object? sender, RoutedEventArgs e)
        {
            DropdownClicked?.Invoke(this, e);
        }

        private void TextBoxInput_KeyDown(object? sender, KeyEventArgs e)
        {
            try
            {
                // Left arrow in an empty box moves selection into the items, starting at the last
                // one.
                if (e.Key == Avalonia.Input.Key.Left && TextBox.Text.Length == 0)
                {
                    if (_currentItems.Count > 0)
                    {
                        _currentItems[_currentItems.Count - 1].Select(this);
                    }

                    e.Handled = true;
                }
                else if (e.Key == Avalonia.Input.Key.Back)
                {
                    // At key up the character is already gone, so whether the box was empty must
                    // be captured here.
                    _isBackSpacePressed = TextBox.Text.Length == 0;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns true if duplicate found
        /// </summary>
        protected bool CheckForDuplicate(string? text)
        {
            // Exact, case-sensitive comparison against current entries; on a match it shows a
            // localized toast for 1000 ms.
            if (_entries.Contains(text))
            {
                CommonUtils.ShowCenteredToast(TopLevel.GetTopLevel(this) as Window, StringLoader.Get("duplicate_entry_message", new object[] { text }), 1000);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the contents of the box as delimited phrases
        /// </summary>
        public void SetText(List<string> values)
        {
            // Removes the old item controls from the panel and empties both lists before the new
            // values are added.
            if (_entries.Count > 0)
            {
                _entries.Clear();
                foreach (var item in _currentItems)
                {
                    (this.GroupBoxInputBackground as Panel)!.Children.Remove(item);
                }
                _currentItems.Clear();
            }

            // Only the last value requests layout, so one pass runs once that item has been
            // measured. For ["A","B","C"], only C subscribes to SizeChanged.
            for (int i = 0; i < values.Count; i++)
            {
                AddValue(values[i], i == values.Count - 1);
            }

            // With no items, no SizeChanged will arrive, so layout runs now to collapse the box.
            if (_currentItems.Count == 0)
            {
                CalculateLayout();
            }
        }

        /// <summary>
        /// Gets the contents of the box as a list of values
        /// </summary>
        public List<string> GetValues()
        {
            // Returns a copy that also includes pending typed text unless it is empty or already
            // an entry; no state changes.
            List<string> values = new List<string>();
            values.AddRange(_entries);

            string text = TextBox.Text.Trim();
            if (text.Length > 0 && !_entries.Contains(text))
            {
                values.Add(text);
            }

            return values;
        }

        public void AddValue(string? text, bool doLayout)
        {
            // Null or empty text is skipped, and so is every value while no source list is set.
            if (string.IsNullOrEmpty(text) || _sourceList == null)
                return;

            AutoCompleteRemovableItem item = new AutoCompleteRemovableItem(this, text);
            // Caps an item at the row width left beside the dropdown, so a single item always fits
            // on its own row.
            item.MaxWidth = this.Bounds.Width - Dropdown.Bounds.Width - this.Padding.Left - this.Padding.Right;
            (GroupBoxInputBackground as Panel)!.Children.Add(item);

            _entries.Add(text);
            _currentItems.Add(item);

            // New values join the suggestions, and deleting an item later does not remove them.
            if (_sourceHash.ContainsKey(text) == false)
            {
                _sourceHash[text] = true;
                _sourceList.Add(text);
            }

            // A new item has no measured bounds yet, so layout waits for its first size change.
            if (doLayout)
            {
                item.SizeChanged += Item_SizeChanged;
            }
        }

        private void Item_SizeChanged(object? sender, SizeChangedEventArgs e)
        {
            var item = sender as AutoCompleteRemovableItem;
            CalculateLayout();
            // Unsubscribes after the first call, making this a one-shot layout trigger per item.
            item!.SizeChanged -= Item_SizeChanged;
        }

        /// <summary>
        /// Flows items left to right and wraps rows, then places the text box after the last item
        /// and sizes the control. Example: width 300, padding 5+5, dropdown 30 give a 260 row;
        /// items 120, 120, 60 get left margins 0 and 130, the third wraps to a new row, and the
        /// text box sits at left 70.
        /// </summary>
        protected void CalculateLayout()
        {
            _ignoreLayoutCalculation = true;

            double marginLeft = 0;
            double marginTop = 0;
            double padding = this.Padding.Left + this.Padding.Right;
            double dropDownWidth = Dropdown.Bounds.Width;
            double childHeight = 0;

            foreach (AutoCompleteRemovableItem item in _currentItems)
            {
                // Wraps when the item would pass the row width; the next row starts below the
                // tallest item of the previous one.
                if (item.Bounds.Width + marginLeft > this.Bounds.Width - padding - dropDownWidth)
                {
                    marginLeft = 0;
                    marginTop += childHeight;
                    childHeight = 0;
                    
                }

                // Margins are assigned only when they change, to avoid triggering extra layout
                // work.
                if (item.Margin.Left != marginLeft || item.Margin.Top != marginTop + 2)
                {
                     item.Margin = new Avalonia.Thickness(marginLeft, marginTop + 2, 0, 0);
                }

               // The horizontal gap between items equals the control's total horizontal padding.
               marginLeft += padding + item.Bounds.Width;
                childHeight = Math.Max(item.Bounds.Height, childHeight);

            }

            // Under 50 units left on the row sends the text box to a new line; this is skipped
            // while the control has no width yet.
            if (this.Bounds.Width > 0 && this.Bounds.Width - marginLeft - padding < 50)
            {
                marginLeft = 0;
                marginTop += childHeight;
            }

            if (TextBox.Margin.Left != marginLeft || TextBox.Margin.Top != marginTop)
            {
                // A second check also subtracts the dropdown width and moves the text box below
                // the last item's height.
                double availableTextWidth = this.Bounds.Width - marginLeft - dropDownWidth;
                if (availableTextWidth <= 50 && _currentItems.Count > 0)
                {
                    marginTop += _currentItems[_currentItems.Count - 1].Bounds.Height;
                    marginLeft = 0;
                } 
                TextBox.Margin = new Avalonia.Thickness(marginLeft, marginTop, TextBox.Margin.Right, 0);
            }

            // Uses at least MinHeight so an unmeasured text box still yields a usable height.
            double textHeight = this.TextBox.Bounds.Height;
            if (textHeight < TextBox.MinHeight)
            {
                textHeight = TextBox.MinHeight;
            }
            // Height covers all item rows plus the text box row, both border edges and 4 extra
            // units.
            if (GroupBoxInput.Height != marginTop + textHeight + GroupBoxInputBorder.BorderThickness.Top + GroupBoxInputBorder.BorderThickness.Bottom + 4)
            {
                GroupBoxInput.Height = marginTop + textHeight + GroupBoxInputBorder.BorderThickness.Top + GroupBoxInputBorder.BorderThickness.Bottom + 4;
            }

            // While the content is taller than the scroll viewer allows, the text box keeps a
            // 10-unit right margin; otherwise that margin returns to 0.
            if (GroupBoxInputBackground.Bounds.Height > GroupBoxInputScrollViewer.MaxHeight)
            {
                if (TextBox.Margin.Right == 0)
                {
                    TextBox.Margin = new Avalonia.Thickness(TextBox.Margin.Left, TextBox.Margin.Top, 10, TextBox.Margin.Bottom);
                }
            }
            else
            {
                if (TextBox.Margin.Right != 0)
                {
                    TextBox.Margin = new Avalonia.Thickness(
                        TextBox.Margin.Left,
                        TextBox.Margin.Top,
                        0,
                        TextBox.Margin.Bottom);
                }
            }

            this.Height = GroupBoxInput.Height;

            _ignoreLayoutCalculation = false;
        }

        public List<string> DelimitChars
        {
            get => _delimitChars;
        }

        public List<Avalonia.Input.Key> DelimitKeys
        {
            get => _delimitKeys;
        }

        /// <summary>
        /// Live list, kept index-aligned with the item controls, so callers that modify it break
        /// that pairing.
        /// </summary>
        public List<string> Entries
        {
            get => _entries;
        }

        public void OnSelectPrevious(AutoCompleteRemovableItem item)
        {
            var previousIndex = _currentItems.IndexOf(item);
            // The first item, or one not in the list (index -1), has no previous item.
            if (previousIndex <= 0)
                return;

            AutoCompleteRemovableItem previous = _currentItems[previousIndex - 1];
            item.Deselect();
            previous.Select(this);
        }

        public void OnSelectNext(AutoCompleteRemovableItem item)
        {
            var currentIndex = _currentItems.IndexOf(item);
            if (currentIndex < 0)
                return;

            // From the last item, selection leaves the items and focus returns to the text box.
            if (currentIndex == _currentItems.Count - 1)
            {
                TextBox.Focus();
            }
            else
            {
                AutoCompleteRemovableItem next = _currentItems[currentIndex + 1];
                item.Deselect();
                next.Select(this);
            }
        }

        /// <summary>
        /// Removes the item at its index from both parallel lists and the panel, then re-runs
        /// layout.
        /// </summary>
        public void OnDeleteItem(AutoCompleteRemovableItem item, bool selectPrevious)
        {
            var itemIndex = _currentItems.IndexOf(item);
            if (itemIndex < 0)
                return;

            _currentItems.RemoveAt(itemIndex);
            _entries.RemoveAt(itemIndex);
            (GroupBoxInputBackground as Panel)!.Children.Remove(item);
            CalculateLayout();

            if (selectPrevious && _currentItems.Count > 0)
            {

                // Selects the item that took the deleted one's index, or the new last item when
                // the last was deleted. For [A,B,C], deleting C selects B, and deleting A selects
                // B.
                var nextToSelectIndex = itemIndex == _currentItems.Count ? itemIndex - 1 : itemIndex;
                AutoCompleteRemovableItem previous = _currentItems[nextToSelectIndex];
                previous.Select(this);
            } else if (_currentItems.Count == 0)
            {
                TextBox.Focus();
            }

            OnItemDeleted?.Invoke();
            // Cleanup comes last, after listeners have been notified.
            item.Cleanup();
        }

        public void OnPermanentlyDeleteItem(AutoCompleteRemovableItem item, bool selectPrevious)
        {
            OnItemPermanentlyDeleted?.Invoke(item);
        }

        /// <summary>
        /// Does nothing when there are no items.
        /// </summary>
        private void FocusLastEntry()
        {
            if (_currentItems.Count > 0)
            {
                _currentItems[0].Focus();
                TextBox.Focus();
            }
        }
    }
}
