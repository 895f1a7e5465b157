/*
 * Turns a non-dropdown combo into a multi-select picker: a click opens a MultiChoiceDialog built
 * from a SelectableList, and the chosen items come back as a single line of text in the combo.
 * SetItems has to run before any click or text refresh, because it is the only place _items is
 * assigned. The class registers itself as the dialog's selection, cancel, new and delete listener.
 * When a selection completes, it rewrites the selection flags, refreshes the text and then
 * notifies the MultiComboListener. New and delete presses are forwarded to the outside handlers,
 * which can push changes back through UpdateDialog or RemoveItem.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsPro
{
    public class MultiComboBox<T> : MultiChoiceDialog.OnSelectionCompleteListener,
        MultiChoiceDialog.OnCancelListener, MultiChoiceDialog.OnNewButtonHandler, MultiChoiceDialog.OnDeleteItemListener
        where T : System.IComparable<T>
    {

        protected NonDropdownCombo _comboBox;

        protected SelectableList<T> _items;
        private MultiComboListener? _itemsSelectedListener;
        private ModeListener? _modeListener;
        private String? _notInSetString;

        private String? _notInAnySetString;
        /// <summary>
        /// The filters stay visible only when the list is longer than this and _useFilterDialog is
        /// true; for example, 12 items hides them while 13 items shows them if enabled.
        /// </summary>
        protected const int MAX_ITEMS_BEFORE_FILTER = 12;

        public interface OnNewButtonHandler
        {
            Task OnNewItemClicked(MultiComboBox<T> combo, MultiChoiceDialog dlg);
        }
        private OnNewButtonHandler? _newButtonHandler;
        public OnNewButtonHandler? NewButtonHandler
        {
            get => _newButtonHandler;
            set => _newButtonHandler = value;
        }

        public interface OnDeleteItemHandler
        {
            Task OnDeleteItem(MultiComboBox<T> combo, MultiChoiceDialog dlg, int index);
        }

        private OnDeleteItemHandler? _deleteButtonHandler;
        public OnDeleteItemHandler? DeleteButtonHandler { 
            get => _deleteButtonHandler;
            set => _deleteButtonHandler = value;
        }

        /// <summary>
        /// Held weakly so the combo does not keep the window alive; if the window has been
        /// collected, OnClick shows nothing.
        /// </summary>
        public WeakReference<Window> _owner;

        public SelectableList<T> Items {
            get
            {
#pragma warning disable CS8603 // Possible null reference return.
                return _items;
#pragma warning restore CS8603 // Possible null reference return.
            }
        }

        public MultiComboBox(Window window, NonDropdownCombo comboBox)
            : this(window, comboBox, null) { }

        protected String _noneSelectedString = "";

        private int _maxTextLength = -1;

        private bool _colorSelection = false;

        protected bool _useFilterDialog = false;

        public MultiComboBox(Window window, NonDropdownCombo comboBox, ModeListener? listener)
        {
            _owner = new WeakReference<Window>(window);
            this._comboBox = comboBox;
            this._modeListener = listener;

            if (listener != null)
            {
                // These strings load only when a mode listener exists, which matches GetNoneString
                // reading them only in that case.
                this._notInSetString = StringLoader.Get("STRING_NOT_PRESENT_IN_A_SET");
                this._notInAnySetString = StringLoader.Get("STRING_NOT_PRESENT_IN_ANY_SET");
            }

            // Cleanup sets this back to null, so clicks stop reaching this object.
            _comboBox.OnClick = new System.Action(this.OnClick);
        }

        /// <summary>
        /// Call this last: methods such as RefreshText and OnThemeChanged use _comboBox and _items,
        /// and this sets the combo to null.
        /// </summary>
        public void Cleanup()
        {
            _comboBox.OnClick = null;
            NewButtonHandler = null;
            this._modeListener = null;
            _itemsSelectedListener = null;
            _comboBox = null;
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type.
            _items.Clear();
#pragma warning restore CS8625 // Cannot convert null literal to non-nullable reference type.
        }

        private async void OnClick()
        {
            try
            {
                // The dialog gets snapshots of the labels and flags. This object is passed as the
                // delete listener only when a DeleteButtonHandler is set, so without one the
                // dialog gets no delete callback.
                MultiChoiceDialog dlg = new MultiChoiceDialog(_items.GetStringArray(), _items.GetSelectedArray(), this, 
                    this, DeleteButtonHandler != null ? this : null);
                if (this._modeListener != null)
                {
                    dlg.SetModeListener(this._modeListener);
                }

                // New Button
                if (NewButtonHandler != null)
                {
                    dlg.NewButtonHandler = this;
                }

                // hide filter for certain item options 
                if (_items.Count <= MAX_ITEMS_BEFORE_FILTER || !_useFilterDialog)
                {
                    dlg.HideFilters();
                }

                Window? window = null;

                if (_owner.TryGetTarget(out window))
                {
                    await dlg.ShowDialog(window);
                }
            }
            catch (Exception ex)
            {
                // Because the method is async void, an exception could not reach any caller, so it
                // is handled here.
                ExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// The new item is added as selected and the list is re-sorted, so existing indices can
        /// shift; the refreshed arrays keep the open dialog in step with that new order.
        /// </summary>
        public void UpdateDialog(T newObj, MultiChoiceDialog dlg)
        {
            _items.Add(new SelectableItem<T>(newObj, true));
            _items.TimSort();

            dlg.UpdateArrays(_items.GetStringArray(), _items.GetSelectedArray());
        }

        /// <summary>
        /// The text is refreshed only when a selected item is removed, because removing an
        /// unselected one leaves the shown text unchanged. An open dialog is not updated here;
        /// UpdateDialog(dlg) pushes the current list to it.
        /// </summary>
        public void RemoveItem(int index)
        {
            bool wasSelected = _items[index].IsSelected;

            _items.RemoveAt(index);

            if (wasSelected)
            {
                RefreshText();
            }
        }

        public void UpdateDialog(MultiChoiceDialog dlg)
        {
            dlg.UpdateArrays(_items.GetStringArray(), _items.GetSelectedArray());
        }

        public void SetItemsSelectedListener(MultiComboListener? listener)
        {
            _itemsSelectedListener = listener;
        }

        public List<T> GetSelectedItems()
        {
            if(_items != null)
            {
                return _items.GetSelectedList();
            }

            return new List<T>();
        }

        /// <summary>
        /// The indices refer to the current order of _items. Clearing first deselects anything left
        /// out of the list; for example, [0, 2] on four items leaves only items 0 and 2 selected.
        /// The listener is called after the text is refreshed.
        /// </summary>
        public void OnSelectionComplete(List<int> selectedItems)
        {
            if (_items != null)
            {
                _items.ClearSelections();

                foreach (int i in selectedItems)
                {
                    _items[i].IsSelected = true;
                }
            }

            RefreshText();

            if (_itemsSelectedListener != null)
            {
                _itemsSelectedListener.OnItemsSelected(this);
            }
        }

        public void OnCancel(MultiChoiceDialog? dialog) { }

        /// <summary>
        /// This uses the main window's theme, while RefreshText uses the combo's own
        /// ActualThemeVariant.
        /// </summary>
        public void OnThemeChanged()
        {
            String text = _items.GetSelectedString(GetNoneString(), _maxTextLength);

            // Green applies whenever the text differs from the plain none-string. With a mode
            // listener in mode 2 or 3 and nothing selected, the set-related string differs from
            // it, so that text is also coloured.
            if (!text.Equals(_noneSelectedString) && _colorSelection)
            {
                _comboBox.Foreground = new SolidColorBrush(Colors.Green);
            }
            else
            {
                _comboBox.Foreground = (MobileSheetsCommonApp.Instance.MainWindow!.ActualThemeVariant == ThemeVariant.Light) ?
                    Brushes.Black : Brushes.White;
            }
        }

        public void SetUseFilterDialog(bool useFilterDialog)
        {
            _useFilterDialog = useFilterDialog;
        }

        public void ClearSelections()
        {
            if(_items == null)
            {
                return;
            }

            foreach (SelectableItem<T> item in _items)
            {
                item.IsSelected = false;
            }
            RefreshText();

            if(_itemsSelectedListener != null)
            {
                _itemsSelectedListener.OnItemsSelected(this);
            }
        }

        protected String GetNoneString()
        {
            if (_modeListener == null)
            {
                return _noneSelectedString;
            }

            int mode = _modeListener.GetMode();

            // Mode 2 and mode 3 each pick a set-related none-text; any other mode falls back to
            // the plain one.
            if (mode == 2)
            {
                return _notInSetString!;
            }
            else if (mode == 3)
            {
                return _notInAnySetString!;
            }

            return _noneSelectedString;
        }

        public void RefreshText()
        {
            string text = _items.GetSelectedString(GetNoneString(), _maxTextLength);
            bool isNotNone = (!text.Equals(_noneSelectedString));
            // The combo holds a one-element list, and selecting index 0 is what makes the text
            // visible.
            _comboBox.ItemsSource = new List<string> { text };

            if (isNotNone && _colorSelection)
            {
                _comboBox.Foreground = new SolidColorBrush(Colors.Green);
            }
            else
            {
                _comboBox.Foreground = (_comboBox.ActualThemeVariant == ThemeVariant.Light) ?
                    Brushes.Black : Brushes.White;
            }

            _comboBox.SelectedIndex = 0;
        }

        public void SetItems(SelectableList<T> list, MultiComboListener listener, String noneSelectedstring, int maxTextLength, bool colorSelection)
        {
            _items = list;
            _itemsSelectedListener = listener;
            _noneSelectedString = noneSelectedstring;
            _maxTextLength = maxTextLength;
            _colorSelection = colorSelection;
            // This sets the initial text the same way RefreshText does, but leaves the foreground
            // colour unchanged.
            _comboBox.ItemsSource = new List<string> { _items.GetSelectedString(GetNoneString(), _maxTextLength) };
            _comboBox.SelectedIndex = 0;
        }

        public void UpdateItem(int i, T obj)
        {
            if (_items != null)
            {
                // The data is replaced in place without re-sorting, so the positions of all items
                // stay the same.
                _items[i].Data = obj;
                RefreshText();
            }
        }

        public Task OnNewItemClicked(MultiChoiceDialog dialog)
        {
            // The dialog gets this object as its new-button handler only when NewButtonHandler is
            // set.
            return NewButtonHandler.OnNewItemClicked(this, dialog);
        }

        public Task OnDeleteItem(MultiChoiceDialog dialog, int index)
        {
            // This is reached only when DeleteButtonHandler was non-null at the time OnClick built
            // the dialog.
            return DeleteButtonHandler.OnDeleteItem(this, dialog, index);
        }

    }
}
