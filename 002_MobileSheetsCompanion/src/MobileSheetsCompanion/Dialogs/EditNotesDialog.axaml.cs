/*
 * A dialog window for editing two separate notes records for one song: the song's own notes and
 * the notes that song carries inside a setlist. The constructor loads both records into cloned
 * working copies, chooses which tab opens first, and fills one shared set of controls from that
 * copy. Switching tabs refills the same controls from the other copy. Text, show-on-load and
 * display-time edits go only to the active copy, while alignment and text size go to both, and
 * each copy has its own changed flag. Save persists only the flagged copies through the library
 * data manager, invokes the callback, closes the window and calls Cleanup to detach the handlers.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Input;
using Avalonia.Layout;
using MobileSheetsPro;
using System;
using System.Collections.Generic;
using Colors = MobileSheetsPro.Colors;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class EditNotesDialog : Window
    {
        /// <summary>
        /// Data manager used to load and persist notes; Cleanup sets it to null, so it must not be
        /// used after the dialog closes.
        /// </summary>
        private LibraryDataManager ldm;
        private Song song = null;
        /// <summary>
        /// Working clone of the song's notes; the song only receives it in Dialog_OnSave, so Cancel
        /// leaves the song unchanged.
        /// </summary>
        private SongNotes notes;
        /// <summary>
        /// Working clone (or a fresh object) of this song's notes within the setlist; it only goes
        /// back into the setlist's map on save.
        /// </summary>
        private SetlistSongNotes setlistSongNotes;
        private Setlist setlist;
        /// <summary>
        /// Called once after a save that changed either copy; Cleanup clears it.
        /// </summary>
        private Action<Song> onNotesEntered;
        /// <summary>
        /// Set whenever the song-notes copy diverges; only when true does Dialog_OnSave write song
        /// notes.
        /// </summary>
        private bool notesChanged = false;
        /// <summary>
        /// Same role as notesChanged for the setlist copy; a save made from the setlist tab also
        /// forces it true.
        /// </summary>
        private bool setlistNotesChanged = false;
        /// <summary>
        /// Unthemed button brush, captured before any alignment button is tinted, so the three
        /// alignment buttons can be reset to it.
        /// </summary>
        private IBrush DefaultButtonForeground;
        /// <summary>
        /// True while tab 0 (song notes) is selected; every edit handler uses it to pick which copy
        /// to write.
        /// </summary>
        private bool editingSongNotes = true;
        /// <summary>
        /// 0 means left, 1 means center and 2 means right, matching the button handlers; any other
        /// value is shown as left.
        /// </summary>
        private int textAlignment = 0;

        /// <summary>
        /// Builds the window without song data: the notes objects and DefaultButtonForeground stay
        /// null, and only the Loaded handler is attached.
        /// </summary>
        public EditNotesDialog()
        {
            InitializeComponent();
            this.MinWidth = 550;
            this.Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.NotebookEditOutline);
            Loaded += Window_OnLoaded;
        }

        /// <summary>
        /// Main constructor: it loads both notes copies, syncs their text size, picks the starting
        /// tab, fills the controls, and only then attaches the change handlers.
        /// </summary>
        public EditNotesDialog(Setlist setlist, Song song, LibraryDataManager ldm, Action<Song> onNotesEntered)
        {
            InitializeComponent();
            this.MinWidth = 550;
            this.Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.NotebookEditOutline);
            // Read before Window_OnLoaded tints one of the buttons, so this is the untinted brush.
            DefaultButtonForeground = btnLeft.Foreground;

            this.ldm = ldm;
            this.setlist = setlist;
            this.song = song;
            this.onNotesEntered = onNotesEntered;
            if (this.song != null)
            {
                this.Title = StringLoader.Get("S_NOTES_FOR_TITLE", new object[] { this.song.Title });
            }
            dialogSave.Content = StringLoader.Get("S_SAVE");
            dialogCancel.Content = StringLoader.Get("S_CANCEL");
            txtSettings.Content = StringLoader.Get("S_TEXT_SETTINGS");
            List<string> tabHeaders = StringLoader.GetList("NOTE_TYPE_TAB_HEADERS");
            tabSongNotes.Header = tabHeaders[0];
            tabSetlistNotes.Header = tabHeaders[1];
            comboDisplayTime.ItemsSource = StringLoader.GetList("NOTE_TYPE_DISPLAY_TIME_TITLES");

            if (this.song != null)
            {
                // Loads the notes from storage only when the song's table values are not yet
                // populated and no notes are attached.
                if (!this.song.TableValuesInitialized && this.song.Notes == null)
                {
                    ldm.GetSongNotes(this.song);
                }
                if (this.song.Notes != null)
                {
                    // Cloned so that edits stay in the dialog until Save assigns the copy back to
                    // the song.
                    this.notes = this.song.Notes.Clone();
                }
                else
                {
                    this.notes = new SongNotes();
                }
            }
            else
            {
                this.notes = new SongNotes();
            }

            if (this.setlist != null && this.song != null && this.setlist.SongNotesMap != null)
            {
                // The setlist's map is keyed by song id; null means this song has no setlist notes
                // yet.
                this.setlistSongNotes = this.setlist.SongNotesMap.Get(song.Id);
                if (this.setlistSongNotes != null)
                {
                    // Cloned for the same reason as the song notes; the text-size check below lets
                    // the setlist's size override the song's.
                    this.setlistSongNotes = this.setlistSongNotes.Clone();
                    //overall text size setting
                    if (this.notes.TextSize != this.setlistSongNotes.TextSize)
                    {
                        this.notes.TextSize = this.setlistSongNotes.TextSize;
                    }
                }
                else
                {
                    this.setlistSongNotes = new SetlistSongNotes();
                }
            }
            else
            {
                this.setlistSongNotes = new SetlistSongNotes();
            }
            // After this step both copies share one text size, for example song 20 and setlist 30
            // both become 30, so the single size box fits either tab.
            if (this.setlistSongNotes.TextSize != this.notes.TextSize)
            {
                this.setlistSongNotes.TextSize = this.notes.TextSize;
            }

            // The setlist tab opens first only for a saved setlist (Id >= 0) whose notes are
            // non-empty, or when the song notes are empty; with setlist notes "" and song notes
            // "Intro" the song tab opens instead.
            if ((this.setlist != null && this.setlist.Id >= 0) && (this.setlistSongNotes.Notes.Length != 0 || this.notes.Notes.Length <= 0))
            {
                //setlist has the currently displayed notes
                this.tabSettings.SelectedIndex = 1;
                this.cbShowOnLoad.IsChecked = this.setlistSongNotes.ShowOnLoad;
                this.comboDisplayTime.SelectedIndex = this.setlistSongNotes.DisplayTime;
                this.inputNotes.Text = this.setlistSongNotes.Notes;
                this.pnlDisplayTime.IsVisible = this.setlistSongNotes.ShowOnLoad;
                this.textAlignment = this.setlistSongNotes.TextAlignment;
                this.editingSongNotes = false;
            }
            else
            {
                this.tabSettings.SelectedIndex = 0;
                if (this.setlist == null || this.setlist.Id < 0)
                {
                    // Without a saved setlist there is nowhere to store setlist notes, so that tab
                    // is hidden.
                    gridSetlistTab.IsVisible = false;
                }
                this.cbShowOnLoad.IsChecked = this.notes.ShowOnLoad;
                this.comboDisplayTime.SelectedIndex = this.notes.DisplayTime;
                this.inputNotes.Text = this.notes.Notes;
                this.pnlDisplayTime.IsVisible = this.notes.ShowOnLoad;
                this.textAlignment = this.notes.TextAlignment;
            }
            // Song notes size is shown here, which equals the setlist size after the sync above.
            this.inputTextSize.Text = this.notes.TextSize.ToString();

            // Handlers are attached after the controls are filled, so the initial values do not
            // set either changed flag.
            this.tabSettings.SelectionChanged += TabSettings_SelectionChange;
            this.inputNotes.TextChanged += InputNotes_TextChanged;
            this.cbShowOnLoad.IsCheckedChanged += CbShowOnLoad_IsCheckedChanged;
            this.comboDisplayTime.SelectionChanged += ComboDisplayTime_SelectionChanged;
            Loaded += Window_OnLoaded;
            // Tunnel routing catches the press before the text box handles it, so a tap opens the
            // size dialog instead of editing the box.
            inputTextSize.AddHandler(InputElement.PointerPressedEvent, InputTextSize_PointerPressed, Avalonia.Interactivity.RoutingStrategies.Tunnel);
        }

        /// <summary>
        /// editingSongNotes is updated first, so the checkbox and combo handlers fired by the
        /// refill below write equal values into the newly active copy and leave its flag clear.
        /// </summary>
        private void TabSettings_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            int tabItemSelectedIndex = tabSettings.SelectedIndex;
            this.editingSongNotes = tabItemSelectedIndex == 0;

            // TextChanged is detached while the text box is swapped; otherwise loading the other
            // copy's text would mark that copy changed.
            this.inputNotes.TextChanged -= InputNotes_TextChanged;
            if (this.editingSongNotes)
            {
                this.cbShowOnLoad.IsChecked = this.notes.ShowOnLoad;
                this.comboDisplayTime.SelectedIndex = this.notes.DisplayTime;
                this.pnlDisplayTime.IsVisible = this.notes.ShowOnLoad;
                this.inputNotes.Text = this.notes.Notes;
            }
            else
            {
                this.cbShowOnLoad.IsChecked = this.setlistSongNotes.ShowOnLoad;
                this.comboDisplayTime.SelectedIndex = this.setlistSongNotes.DisplayTime;
                this.pnlDisplayTime.IsVisible = this.setlistSongNotes.ShowOnLoad;
                this.inputNotes.Text = this.setlistSongNotes.Notes;
            }
            this.inputNotes.TextChanged += InputNotes_TextChanged;
        }

        /// <summary>
        /// Detaches every handler, including the alignment clicks attached in Window_OnLoaded, and
        /// drops the callback and data manager; both Save and Cancel call it after Close.
        /// </summary>
        public void Cleanup()
        {
            this.tabSettings.SelectionChanged -= TabSettings_SelectionChange;
            this.inputNotes.TextChanged -= InputNotes_TextChanged;
            this.cbShowOnLoad.IsCheckedChanged -= CbShowOnLoad_IsCheckedChanged;
            this.comboDisplayTime.SelectionChanged -= ComboDisplayTime_SelectionChanged;
            this.btnLeft.Click -= BtnLeft_Click;
            this.btnCenter.Click -= BtnCenter_Click;
            this.btnRight.Click -= BtnRight_Click;
            this.onNotesEntered = null;
            this.ldm = null;
        }

        /// <summary>
        /// Alignment is shared by both copies whatever the active tab; only a copy whose stored
        /// alignment differs is flagged.
        /// </summary>
        private void UpdateAllAlignments()
        {
            if (this.notes.TextAlignment != this.textAlignment)
            {
                this.notes.TextAlignment = this.textAlignment;
                this.notesChanged = true;
            }
            if (this.setlistSongNotes.TextAlignment != this.textAlignment)
            {
                this.setlistSongNotes.TextAlignment = this.textAlignment;
                this.setlistNotesChanged = true;
            }
        }

        /// <summary>
        /// Removes itself first so it runs once per window; both constructors subscribe it.
        /// </summary>
        private void Window_OnLoaded(Object sender, EventArgs e)
        {
            Loaded -= Window_OnLoaded;
            // Focus goes to Save, so the notes box does not start focused on load.
            this.dialogSave.Focus(NavigationMethod.Unspecified, KeyModifiers.None);

            try
            {
                if (this.textAlignment == 1)
                {
                    //aligned center
                    this.btnCenter.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }
                else if (this.textAlignment == 2)
                {
                    //aligned right
                    this.btnRight.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }
                else
                {
                    //aligned left
                    this.btnLeft.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }

                // Click handlers are attached only after the initial tint is set.
                this.btnLeft.Click += BtnLeft_Click;
                this.btnCenter.Click += BtnCenter_Click;
                this.btnRight.Click += BtnRight_Click;
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Each alignment handler stores its code, resets the other two buttons to the captured
        /// default brush, tints its own button, then pushes the value to both copies.
        /// </summary>
        private void BtnRight_Click(object sender, RoutedEventArgs e)
        {
            //align to right alignment
            try
            {
                this.textAlignment = 2;
                this.btnLeft.Foreground = this.DefaultButtonForeground;
                this.btnCenter.Foreground = this.DefaultButtonForeground;
                this.btnRight.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                UpdateAllAlignments();
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        private void BtnCenter_Click(object sender, RoutedEventArgs e)
        {
            //align to center alignment
            try
            {
                this.textAlignment = 1;
                this.btnLeft.Foreground = this.DefaultButtonForeground;
                this.btnCenter.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                this.btnRight.Foreground = this.DefaultButtonForeground;
                UpdateAllAlignments();
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        private void BtnLeft_Click(object sender, RoutedEventArgs e)
        {
            //align to left alignment
            try
            {
                this.textAlignment = 0;
                this.btnLeft.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                this.btnCenter.Foreground = this.DefaultButtonForeground;
                this.btnRight.Foreground = this.DefaultButtonForeground;
                UpdateAllAlignments();
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// The |= keeps a flag set once raised; picking the index already stored leaves an unset
        /// flag unset.
        /// </summary>
        private void ComboDisplayTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = this.comboDisplayTime.SelectedIndex;
            if (this.editingSongNotes)
            {
                this.notesChanged |= this.notes.DisplayTime != selectedIndex;
                this.notes.DisplayTime = selectedIndex;
            }
            else
            {
                this.setlistNotesChanged |= this.setlistSongNotes.DisplayTime != selectedIndex;
                this.setlistSongNotes.DisplayTime = selectedIndex;
            }
        }

        private void CbShowOnLoad_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) checkbox state counts as false.
            bool showOnLoad = this.cbShowOnLoad.IsChecked.GetValueOrDefault();
            if (this.editingSongNotes)
            {
                this.notesChanged |= this.notes.ShowOnLoad != showOnLoad;
                this.notes.ShowOnLoad = showOnLoad;
            }
            else
            {
                this.setlistNotesChanged |= this.setlistSongNotes.ShowOnLoad != showOnLoad;
                this.setlistSongNotes.ShowOnLoad = showOnLoad;
            }
            // The display-time choice is shown only while notes are set to show on load.
            this.pnlDisplayTime.IsVisible = showOnLoad;
        }

        /// <summary>
        /// Any text change flags the active copy, even typing back to the original; a null Text is
        /// stored as "".
        /// </summary>
        private void InputNotes_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.editingSongNotes)
            {
                this.notesChanged = true;
                this.notes.Notes = this.inputNotes.Text ?? "";
            }
            else
            {
                this.setlistNotesChanged = true;
                this.setlistSongNotes.Notes = this.inputNotes.Text ?? "";
            }
        }

        /// <summary>
        /// Previews the text box contents with the song copy's size and alignment; both copies hold
        /// the same size and alignment because size and alignment updates write to both.
        /// </summary>
        private async void Dialog_OnPreview(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the text box and combo contents directly, so the preview matches whichever
                // tab is active.
                NotesPopupDialog dialog = new NotesPopupDialog(this.inputNotes.Text, this.comboDisplayTime.SelectedIndex,
                    this.notes.TextSize, this.notes.TextAlignment);
                await dialog.ShowDialog(this);
                dialog = null;
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Saves each changed copy separately, reports failures in a dialog, and always closes with
        /// true afterwards, even if an exception was handled.
        /// </summary>
        private async void Dialog_OnSave(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.editingSongNotes)
                {
                    // Rewrites span tags to serif tags only in the active copy; the inactive copy
                    // is saved as it is.
                    this.notes.Notes = this.notes.Notes.Replace("<span", "<serif").Replace("</span>", "</serif>");
                }
                else
                {
                    // Saving from the setlist tab always rewrites the setlist notes, even when
                    // nothing was edited.
                    this.setlistNotesChanged = true;
                    this.setlistSongNotes.Notes = this.setlistSongNotes.Notes.Replace("<span", "<serif").Replace("</span>", "</serif>");
                }

                //only updte the song notes if they were changed
                if (this.notesChanged)
                {
                    // The working copy becomes the song's notes object only here.
                    this.song.Notes = this.notes;
                    this.notes.SongId = this.song.Id;
                    // The last-modified time is updated only when the write succeeds; a failure
                    // shows an error dialog instead.
                    if (ldm.SetSongNotes(this.song))
                    {
                        ldm.UpdateLastModified(this.song);
                    }
                    else
                    {
                        await CommonUtils.ShowDialog(this, "S_SAVE_ERROR_NOTES", "S_PRO_FUNCTIONALITY");
                    }
                }
                // Setlist notes are skipped without a saved setlist, even when flagged.
                if (this.setlistNotesChanged && this.setlist != null && this.setlist.Id >= 0)
                {
                    if (this.setlist.SongNotesMap == null)
                    {
                        // Created on demand so that a setlist with no notes yet can hold this
                        // entry.
                        this.setlist.SongNotesMap = new SparseArray<SetlistSongNotes>();
                    }
                    this.setlistSongNotes.SongId = this.song.Id;
                    this.setlistSongNotes.SetlistId = this.setlist.Id;
                    // Updates the in-memory map before persisting, so the map holds the new notes
                    // even if the write fails.
                    this.setlist.SongNotesMap.Put(this.song.Id, this.setlistSongNotes);
                    if (!ldm.SetSetlistSongNotes(this.setlist, this.setlistSongNotes))
                    {
                        await CommonUtils.ShowDialog(this, "S_SAVE_ERROR_SETLIST_NOTES", "S_PRO_FUNCTIONALITY");
                    }
                    else
                    {
                        ldm.UpdateLastModified(this.setlist, true);
                    }
                }
                if (this.onNotesEntered != null && (this.notesChanged || this.setlistNotesChanged))
                {
                    this.onNotesEntered(this.song);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
            // Close happens before Cleanup so that no handler is detached while the window is
            // still open.
            this.Close(true);
            Cleanup();
        }

        /// <summary>
        /// Closes with false; the cloned copies are dropped, so the song and setlist stay
        /// unchanged.
        /// </summary>
        private void Dialog_OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close(false);
            Cleanup();
        }

        /// <summary>
        /// Opens the size and alignment dialog instead of letting the box be typed into; presses
        /// that CommonUtils.IsFromControl does not accept are ignored.
        /// </summary>
        private async void InputTextSize_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            if (CommonUtils.IsFromControl(this.inputTextSize, e))
            {
                // hide the keyboard
                e.Handled = true;
                // Clearing focus keeps the on-screen keyboard from appearing for the text box.
                this.FocusManager.ClearFocus();

                try
                {
                    // Starts from the active tab's size within a 12 to 100 range, and passes three
                    // callbacks: the scoped apply, the global default, and the dialog-only update.
                    NotesTextSizeDialog dialog = new NotesTextSizeDialog(StringLoader.Get("S_TEXT_SIZE_SETTINGS"),
                        this.tabSettings.SelectedIndex == 1 ? this.setlistSongNotes.TextSize : this.notes.TextSize,
                        12, 100, this.textAlignment,
                        new Action<int, int, int>(InputNumberEnteredChecked),
                        new Action<int, int>(SetForAllNotes),
                        new Action<int, int>(OnInputNumberEntered),
                        () => { });
                    await dialog.ShowDialog(this);
                    dialog = null;
                }
                catch (Exception exc)
                {
                    ExceptionHandler.HandleException(exc);
                }
            }
        }

        /// <summary>
        /// Runs inside one data-manager transaction and always updates this dialog first; a value
        /// of 0 also covers this setlist, 1 covers every song and setlist, and any other value
        /// stops at this dialog.
        /// </summary>
        private void InputNumberEnteredChecked(int set1_setAll2, int value, int alignment)
        {
            ldm.BeginTransaction();
            OnInputNumberEntered(value, alignment);
            if (set1_setAll2 == 0)
            {
                //for all setlist songs
                if (this.setlist != null)
                {
                    // Every song in the setlist that has notes gets the new size and alignment in
                    // memory; only notes with Id >= 0 are written individually.
                    foreach (Song song in this.setlist.Songs)
                    {
                        if (song.Notes != null)
                        {
                            song.Notes.TextSize = value;
                            song.Notes.TextAlignment = alignment;
                            if (song.Notes.Id >= 0)
                            {
                                ldm.SetSongNotesTextSize(this.song, song.Notes);
                            }
                        }
                    }
                    if (this.setlist.SongNotesMap != null)
                    {
                        // Each setlist-specific note in this setlist's map gets the same values,
                        // persisted under the same Id >= 0 rule.
                        foreach (SetlistSongNotes snote in this.setlist.SongNotesMap.Values)
                        {
                            snote.TextSize = value;
                            snote.TextAlignment = alignment;
                            if (snote.Id >= 0)
                            {
                                ldm.SetSetlistNotesTextSize(this.setlist, snote);
                            }
                        }
                    }
                }
            }
            else if (set1_setAll2 == 1)
            {
                //for all songs
                foreach (Song song in ldm.Songs)
                {
                    if (song.Notes != null)
                    {
                        song.Notes.TextSize = value;
                        song.Notes.TextAlignment = alignment;
                    }
                }
                foreach (Setlist list in ldm.Setlists)
                {
                    if (list.SongNotesMap != null)
                    {
                        foreach (SetlistSongNotes snote in list.SongNotesMap.Values)
                        {
                            snote.TextSize = value;
                            snote.TextAlignment = alignment;
                        }
                    }
                }
                // textAlignment already equals alignment here, because OnInputNumberEntered set it
                // above.
                ldm.SetAllNotesTextSize(value, this.textAlignment);
            }
            // Ends the transaction with true before the confirmation toast is shown.
            ldm.EndTransaction(true);
            CommonUtils.ShowToast(this, StringLoader.Get("S_READ_NOTE_PREVIEW"), 1000, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Stores the size and alignment as the display defaults in DisplayConfig and the display
        /// preferences file; this dialog's notes are left unchanged.
        /// </summary>
        private void SetForAllNotes(int value, int alignment)
        {
            try
            {
                DisplayConfig.SongNotesTextSize = value;
                DisplayConfig.SongNotesTextAlignment = alignment;
                Utility.PreferenceDocument doc = new Utility.PreferenceDocument(CommonConstants.PREFERENCES_FILENAME_DISPLAY);
                // The preference document is opened, given both keys, then committed; any failure
                // is handed to ExceptionHandler.
                doc.Open(true);
                doc.PutValue(CommonConstants.PREF_KEY_DISPLAY_SONG_NOTES_TEXT_SIZE, value);
                doc.PutValue(CommonConstants.PREF_KEY_DISPLAY_SONG_NOTES_TEXT_ALIGNMENT, alignment);
                doc.Commit();
                CommonUtils.ShowToast(this, StringLoader.Get("S_TEXT_SIZE_FOR_ALL_NOTES"), 1000, HorizontalAlignment.Center);
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Tints the button for the chosen alignment, applies size and alignment to both copies,
        /// flags only the copies that differ, then shows the new size in the box.
        /// </summary>
        public void OnInputNumberEntered(int value, int alignment)
        {
            try
            {
                textAlignment = alignment;
                if (this.textAlignment == 1)
                {
                    this.btnLeft.Foreground = this.DefaultButtonForeground;
                    this.btnCenter.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                    this.btnRight.Foreground = this.DefaultButtonForeground;
                }
                else if (this.textAlignment == 2)
                {
                    this.btnLeft.Foreground = this.DefaultButtonForeground;
                    this.btnCenter.Foreground = this.DefaultButtonForeground;
                    this.btnRight.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                }
                else
                {
                    //aligned left
                    this.btnLeft.Foreground = new Avalonia.Media.SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
                    this.btnCenter.Foreground = this.DefaultButtonForeground;
                    this.btnRight.Foreground = this.DefaultButtonForeground;
                }

                // For example, with both copies at 20 and a value of 24, both change to 24 and
                // both flags are set.
                if (value != this.notes.TextSize)
                {
                    this.notes.TextSize = value;
                    this.notesChanged = true;
                }
                if (alignment != this.notes.TextAlignment)
                {
                    this.notes.TextAlignment = alignment;
                    this.notesChanged = true;
                }
                if (value != this.setlistSongNotes.TextSize)
                {
                    this.setlistSongNotes.TextSize = value;
                    this.setlistNotesChanged = true;
                }
                if (alignment != this.setlistSongNotes.TextAlignment)
                {
                    this.setlistSongNotes.TextAlignment = alignment;
                    this.setlistNotesChanged = true;
                }
                this.inputTextSize.Text = value.ToString();
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }
    }
}
