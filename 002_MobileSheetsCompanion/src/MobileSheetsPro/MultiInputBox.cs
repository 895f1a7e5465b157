/*
 * Lets a user pick several strings from a source list by pairing an AutoCompleteMultiInputBox with
 * a MultiChoiceDialog. When the box's dropdown is clicked, the source list is sorted, entries
 * already in the box are marked as selected, and the dialog opens on a window held by weak
 * reference. The dialog then calls back into this object as its selection, cancel, new-item and
 * delete listener. Chosen indices are mapped back to source strings and written into the box.
 * Cleanup sets InputBox to null, so afterwards only members that null-check InputBox stay usable.
 */
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using MobileSheetsCompanion.Dialogs;
using System.Collections.Generic;
using Avalonia.Interactivity;
using Avalonia.Media;
using System;
using System.Threading.Tasks;
using SkiaSharp;


namespace MobileSheetsPro
{
    public class MultiInputBox : MultiChoiceDialog.OnSelectionCompleteListener, MultiChoiceDialog.OnCancelListener, MultiChoiceDialog.OnNewButtonHandler, MultiChoiceDialog.OnDeleteItemListener
        
    {
        /// <summary>
        /// Shared by every method; UpdateItems and SetItems refill it in place, and the same
        /// instance is handed to InputBox.SourceList.
        /// </summary>
        protected List<string> _sourceItems = new();
        public OnNewButtonHandler NewButtonHandler { get; set; }
        /// <summary>
        /// When null, the dialog is built without a delete listener.
        /// </summary>
        public Func<MultiInputBox, MultiChoiceDialog, int, Task> DeleteItemHandler { get; set; }

        public AutoCompleteMultiInputBox InputBox { get; private set; }
        public Action OnSelectionChanged { get; set; }
        protected bool _useFilterDialog = false;
        public bool Initialized { get; set; } = false;

        /// <summary>
        /// Lists longer than this keep the dialog's filters, but only if SetUseFilterDialog(true)
        /// was called.
        /// </summary>
        protected const int MAX_ITEMS_BEFORE_FILTER = 12;

        /// <summary>
        /// Weak so this helper does not keep the window alive; if the window is gone, a dropdown
        /// click opens nothing.
        /// </summary>
        private WeakReference<Window> windowRef;

        public MultiInputBox(AutoCompleteMultiInputBox inputBox, Window window)
        {
            InputBox = inputBox;
            windowRef = new WeakReference<Window>(window);

            Initialize();
        }


        public void Initialize()
        {
            // Guard prevents subscribing to DropdownClicked twice, which would open two dialogs
            // per click.
            if (!Initialized)
            {
                InputBox.DropdownClicked += InputBox_DropdownClicked;
                InputBox.Initialize();
                Initialized = true;
            }
        }

        public void Cleanup()
        {

            InputBox.DropdownClicked -= InputBox_DropdownClicked;
            InputBox.Cleanup();
            InputBox = null;
            OnSelectionChanged = null;
            NewButtonHandler = null;
            Initialized = false;
        }

        /// <summary>
        /// Async void event handler, so exceptions cannot reach the caller and are caught and
        /// reported here.
        /// </summary>
        private async void InputBox_DropdownClicked(object? sender, EventArgs e)
        {
            
            try
            {
                // Sorting happens before the array is built, so dialog indices match _sourceItems
                // indices later used by OnSelectionComplete.
                if (LibraryConfig.UseLanguageSortingRules)
                    _sourceItems.TimSort(LibraryConfig.Compare);
                else
                    _sourceItems.TimSort();

                string[] list = _sourceItems.ToArray();
                bool[] selected = new bool[list.Length];

                // Lookup of current entries. For example, entries {"A","C"} and sorted list
                // ["A","B","C"] give selected [true,false,true].
                Dictionary<string, bool> dict = new();
                foreach (var item in InputBox.Entries)
                {
                    dict[item] = true;
                }

                for (int x = 0; x < list.Length; x++)
                {
                    selected[x] = (dict.TryGetValue(list[x], out var b) && b);
                }

                // Create the dialog instance
                if (windowRef.TryGetTarget(out var win))
                {
                    // This object serves as both the selection-complete and the cancel listener.
                    var dlg = new MultiChoiceDialog(list, selected, this, this, DeleteItemHandler is null ? null : this);

                    if (NewButtonHandler != null)
                    {
                        dlg.NewButtonHandler = this;
                    }

    
               
                    // For example, 20 items with the filter option on keep filters, while 12 items
                    // or the option off hide them.
                    if (_sourceItems.Count <= MAX_ITEMS_BEFORE_FILTER || !_useFilterDialog)
                    {
                        // Hide filters for smaller lists because it's annoying to deal with
                        dlg.HideFilters();
                    }

                    await dlg.ShowDialog(win);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }

        }


        public async Task OnNewItemClicked(MultiChoiceDialog dialog)
        {
            try
             {
                if (NewButtonHandler != null)
                {
                    await NewButtonHandler?.OnNewItemClicked(this, dialog);

                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }

        }
        /// <summary>
        /// Forwards the dialog's delete request with the row index unchanged.
        /// </summary>
        public async Task OnDeleteItem(MultiChoiceDialog dlg, int index)
        {
            if(DeleteItemHandler != null)
                await DeleteItemHandler(this, dlg, index);
        }


        public void UpdateDialog(string newObj, MultiChoiceDialog dlg)
        {

            // One slot longer than the sources so the new item goes last. For example, 3 sources
            // give length 4, with newObj at index 3.
            string[] list = new string[_sourceItems.Count + 1];
            for (int x = 0; x < _sourceItems.Count; x++)
            {
                list[x] = _sourceItems[x];
            }

            bool[] selected = new bool[list.Length];
            // Indicate which items in list are selected

            Dictionary<string, bool> dict = new();
            foreach (var item in InputBox.Entries)
            {
                dict[item] = true;
            }


            for (int x = 0; x < _sourceItems.Count; x++)
            {
                selected[x] = (dict.TryGetValue(list[x], out var b) && b);
            }


            // newObj goes into the box but not into _sourceItems.
            InputBox.AddValue(newObj, true);
            list[list.Length - 1] = newObj;
            // The new item is shown as already checked.
            selected[list.Length - 1] = true;

            dlg.UpdateArrays(list, selected);

        }


        /// <summary>
        /// Same as the overload above but without a new item; a null dialog just skips the final
        /// update.
        /// </summary>
        public void UpdateDialog(MultiChoiceDialog? dlg)
        {

            string[] list = new string[_sourceItems.Count];
            for (int x = 0; x < _sourceItems.Count; x++)
            {
                list[x] = _sourceItems[x];
            }

            bool[] selected = new bool[list.Length];
            // Indicate which items in list are selected

            Dictionary<string, bool> dict = new();
            foreach (var item in InputBox.Entries)
            {
                dict[item] = true;
            }


            for (int x = 0; x < _sourceItems.Count; x++)
            {
                selected[x] = (dict.TryGetValue(list[x], out var b) && b);
            }

            dlg?.UpdateArrays(list, selected);
          

        }


        public List<string> GetValues()
        {
            return InputBox.GetValues();
           
        }

        /// <summary>
        /// Turns the dialog's checked indices into strings. For example, indices [0,2] over
        /// ["A","B","C"] give ["A","C"].
        /// </summary>
        public void OnSelectionComplete(List<int> selectedItems)
        {

            List<string> list = new();

            foreach (int index in selectedItems)
            {
                // Indices outside _sourceItems are skipped, including an index pointing at an item
                // appended only to the dialog's arrays.
                if (index >= 0 && index < _sourceItems.Count)
                {
                    list.Add(_sourceItems[index]);
                }
            }

            // Passes the whole chosen set to the box, then raises OnSelectionChanged so listeners
            // see the new values.
            InputBox?.SetText(list);
            OnSelectionChanged?.Invoke();
        }

        /// <summary>
        /// Cancelling leaves the box's entries as they were.
        /// </summary>
        public void OnCancel(MultiChoiceDialog dialog)
        {
         
        }


        public void SetUseFilterDialog(bool useFilterDialog)
        {
            _useFilterDialog = useFilterDialog;
        }

        public void ClearSelections()
        {
            InputBox?.SetText(new List<string>());
        }

        /// <summary>
        /// Replaces the choices but keeps the box's current text, unlike SetItems.
        /// </summary>
        public void UpdateItems(List<string> list)
        {
            _sourceItems.Clear();
            _sourceItems.AddRange(list);

            if(InputBox != null)
            {
                InputBox.SourceList = _sourceItems;
            }
        }

        /// <summary>
        /// Unlike UpdateItems, does not null-check InputBox, so it must be called before Cleanup.
        /// </summary>
        public void SetItems(List<string> list, List<string> selectedItems)
        {
            _sourceItems.Clear();
            _sourceItems.AddRange(list);
            InputBox.SourceList = _sourceItems;

            InputBox.SetText(selectedItems);

        }

        public interface OnNewButtonHandler
        {
            Task OnNewItemClicked(MultiInputBox inputBox, MultiChoiceDialog dlg);
        }

        public interface OnDeleteItemHandler
        {
            Task OnDeleteItem(MultiInputBox inputBox, MultiChoiceDialog dlg, int index);
        }




    }

    
}
