/*
 * Dialog that asks for a new song name and four options, then passes them with the source song and
 * file to the callback given to the constructor. The constructor only stores its inputs; setup
 * waits for the Loaded event. On load, the four toggles are restored from saved preferences and
 * then hooked so each later toggle is saved again. The name is prefilled and the window is sized
 * and placed. OK stays disabled while the name is empty. On close, the handlers are unhooked, the
 * file manager is cleaned up and the references are dropped.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsCompanion.Lang;
using System;
using System.Collections.Generic;
using Avalonia.Input;
using Utility;

namespace MobileSheetsPro;

public partial class SaveAsNewSongDialog : Window
{
    private Song song;
    private SongFile songFile;
    private FileManager parser;
    private Action<Song, string, SongFile, bool, bool, bool, bool> okayButtonClick;

    /// <summary>
    /// OnLoaded reads this once, so it must be set before the window loads.
    /// </summary>
    public bool InEditor {get; set; } = false;

    public SaveAsNewSongDialog()
    {
    }

    /// <summary>
    /// Saves the song (its file given) as a new song; OK hands the song, the new name, the file
    /// and the four options to onOkay.
    /// </summary>
    public SaveAsNewSongDialog(Song song, SongFile file, FileManager fileManager, Action<Song, string, SongFile, bool, bool, bool, bool> onOkay)
    {
        InitializeComponent();
        this.song = song;
        songFile = file;
        parser = fileManager;
        okayButtonClick = onOkay;
        // OnLoaded also uses Owner for placement, so Owner must be set before the window loads.
        Loaded += OnLoaded;
        Closed += (_, _) => Cleanup();
    }

    /// <summary>
    /// Runs from Closed. It also cleans up the file manager the caller passed in, so the caller
    /// should not use that manager afterwards.
    /// </summary>
    public void Cleanup()
    {
        copyMetadata.IsCheckedChanged -= OnRadioCheckedChanged;
        copyAnnotations.IsCheckedChanged -= OnRadioCheckedChanged;
        loadAfterCreation.IsCheckedChanged -= OnRadioCheckedChanged;
        editAfterCreation.IsCheckedChanged -= OnRadioCheckedChanged;
        nameBox.TextChanged -= onTextChanged;
        parser.Cleanup();
        parser = null;
        song = null;
        songFile = null;
    }

    /// <summary>
    /// Each toggle saves only its own key in the new-song options, so the next dialog opens with
    /// the last choices. Errors go to ExceptionHandler instead of leaving the event.
    /// </summary>
    private void OnRadioCheckedChanged(object sender, RoutedEventArgs e)
    {
        try
        {
            if (sender == copyMetadata)
            {
                PreferenceDocument.CommitBool(Constant.IKEY_NEW_SONG_OPTIONS, Constant.PKEY_COPY_METADATA, copyMetadata.IsChecked.GetValueOrDefault());
            }
            else if (sender == copyAnnotations)
            {
                PreferenceDocument.CommitBool(Constant.IKEY_NEW_SONG_OPTIONS, Constant.PKEY_COPY_ANNOTATIONS, copyAnnotations.IsChecked.GetValueOrDefault());
            }
            else if (sender == loadAfterCreation)
            {
                PreferenceDocument.CommitBool(Constant.IKEY_NEW_SONG_OPTIONS, Constant.PKEY_LOAD_AFTER_CREATE, loadAfterCreation.IsChecked.GetValueOrDefault());
            }
            else if (sender == editAfterCreation)
            {
                PreferenceDocument.CommitBool(Constant.IKEY_NEW_SONG_OPTIONS, Constant.PKEY_EDIT_AFTER_CREATE, editAfterCreation.IsChecked.GetValueOrDefault());
            }
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
    // Unhooked first so the setup runs only once.
    this.Loaded -= OnLoaded;
    okayButton.Focus();
        try
        {
            PreferenceDocument pref = new(Constant.IKEY_NEW_SONG_OPTIONS);
            pref.Open(false);

            copyMetadata.IsChecked = pref.GetBoolean(Constant.PKEY_COPY_METADATA, false);
            // When no value is saved, only copy annotations starts checked.
            copyAnnotations.IsChecked = pref.GetBoolean(Constant.PKEY_COPY_ANNOTATIONS, true);
            loadAfterCreation.IsChecked = pref.GetBoolean(Constant.PKEY_LOAD_AFTER_CREATE, false);
            editAfterCreation.IsChecked = pref.GetBoolean(Constant.PKEY_EDIT_AFTER_CREATE, false);

            // Hooked after the saved values are applied, so restoring them does not write them
            // back.
            copyMetadata.IsCheckedChanged += OnRadioCheckedChanged;
            copyAnnotations.IsCheckedChanged += OnRadioCheckedChanged;
            loadAfterCreation.IsCheckedChanged += OnRadioCheckedChanged;
            editAfterCreation.IsCheckedChanged += OnRadioCheckedChanged;
            okayButton.IsEnabled = false;

            // Setting Text after this hook fires the handler, and the " copy" suffix keeps the
            // name non-empty, so OK is enabled again.
            nameBox.TextChanged += onTextChanged;
            nameBox.Text = song.Title + " copy";
            nameBox.SelectAll();

            if(InEditor)
            {
                // The toggle handlers are already hooked, so clearing these in editor mode also
                // saves false to the preferences.
                loadAfterCreation.IsChecked = false;
                editAfterCreation.IsChecked = false;
                loadAfterCreation.IsVisible = false;
                editAfterCreation.IsVisible = false;
            }
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }

        // Runs even if the setup above threw.
        ResizeWindow();
    }

    private void ResizeWindow()
    {
        // The panel is measured at the 500 width limit with unlimited height, and any wider result
        // is then capped to 500.
        rootPanel.Measure(new Avalonia.Size(500, double.PositiveInfinity));
        Width = rootPanel.DesiredSize.Width;
        Height = rootPanel.DesiredSize.Height;
        if(Width > 500)
        {
            Width = 500;
        }

        // Without an owner window, the dialog keeps its default position.
        Window window = Owner as Window;
        if (window != null)
        {
            // Calculate the position to center the dialog
            int x = (int)(window.Position.X + (window.Bounds.Width - Width) / 2 + 45);
            // For example, an owner at X 100 that is 800 wide, with a 500-wide dialog, gives x =
            // 100 + 150 + 45 = 295.
            int y = (int)(window.Position.Y + (window.Bounds.Height - Height) / 2 + 102);

            Position = new Avalonia.PixelPoint(x, y); // Set the new position
        }
    }

    private void onTextChanged(object sender, TextChangedEventArgs e)
    {
        // Only the length is checked, so a name made only of spaces still enables OK.
        okayButton.IsEnabled = nameBox.Text.Length > 0;
    }

    private void okayClick(object sender, RoutedEventArgs e)
    {
        // A null name becomes empty, and an unset toggle counts as false. The callback runs before
        // Close, so song and songFile are still set when it gets them.
        okayButtonClick(song, nameBox.Text ?? "", songFile, copyMetadata.IsChecked.GetValueOrDefault(), copyAnnotations.IsChecked.GetValueOrDefault(), loadAfterCreation.IsChecked.GetValueOrDefault(), editAfterCreation.IsChecked.GetValueOrDefault());
        Close(true);
    }

    private void cancelClick(object sender, RoutedEventArgs e)
    {
        // Closes without calling the callback.
        Close(false);
    }
}
