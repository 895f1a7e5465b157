/*
 * Shows a text message in a popup sized to fill its owner window, and closes it on a tap, a key
 * press or release, the OK button, or an optional timeout. The constructor wires the load, key and
 * close handlers and subscribes to the main window's SizeChanged. The load handler sizes the popup
 * and starts the DelayedTask timer. On close, one handler invokes and clears OnDialogClose, and
 * the other unsubscribes from SizeChanged and cleans up the timer, so the main window holds no
 * handler into the closed popup.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using MobileSheetsPro;
using System;

namespace MobileSheetsCompanion.Dialogs;

public partial class NotesPopupDialog : Window
{
    /// <summary>
    /// Seconds before auto-close; 0 or less leaves the popup open until the user dismisses it.
    /// </summary>
    private int duration;
    private int fontSize;
    private DelayedTask closeWindow;
    public Action OnDialogClose;
    /// <summary>
    /// Set by the first key event, so a KeyDown followed by a KeyUp calls Close only once.
    /// </summary>
    private bool isClosing;

    public NotesPopupDialog()
    {
    }

    /// <summary>
    /// Shows text at textSize with alignment 1 (left), 2 (right) or otherwise centred, over the
    /// whole main window; a duration above 0 closes it after that many seconds.
    /// </summary>
    public NotesPopupDialog(string text, int duration, int textSize, int textAlignment)
    {
        InitializeComponent();
        this.duration = duration;
        fontSize = textSize;
        messageText.Text = text;
        messageText.FontSize = textSize;
        messageText.TextAlignment = textAlignment == 1 ? Avalonia.Media.TextAlignment.Left
            : textAlignment == 2 ? Avalonia.Media.TextAlignment.Right : Avalonia.Media.TextAlignment.Center;

        Loaded += Window_Loaded;
        KeyDown += NotesPopupDialog_KeyDown;
        KeyUp += NotesPopupDialog_KeyUp;
        Closed += NotesPopupDialog_Closed;
        Closed += CloseDialog;
        MobileSheetsCommonApp.Instance.MainWindow.SizeChanged += OnMainWindowSizeChanged;
    }

    private void NotesPopupDialog_Closed(object sender, EventArgs e)
    {
        OnDialogClose?.Invoke();
        // Cleared so the callback runs at most once.
        OnDialogClose = null;
    }

    private void CloseDialog(object sender, EventArgs e)
    {
        MobileSheetsCommonApp.Instance.MainWindow.SizeChanged -= OnMainWindowSizeChanged;
        closeWindow?.Cleanup();
        closeWindow = null;
    }

    private void OnMainWindowSizeChanged(object sender, SizeChangedEventArgs e)
    {
        messageText.FontSize = fontSize;
        // Matches the owner's size and keeps rootGrid 40 narrower; contentGrid's minimum width is
        // two thirds of the width, capped at 700, so a width of 900 gives 594 and 1200 gives 700.
        MaxWidth = Owner.Bounds.Width;
        MaxHeight = Owner.Bounds.Height;

        Width = MaxWidth;
        Height = MaxHeight;
        rootGrid.Width = Width;
        rootGrid.Height = Height;
        rootGrid.Width -= 40;
        contentGrid.MinWidth = Math.Min(700, 0.66 * Width);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        this.Loaded -= Window_Loaded;

        okButton.Focus();

        MaxWidth = Owner.Bounds.Width;
        MaxHeight = Owner.Bounds.Height;

        Width = MaxWidth;
        Height = MaxHeight;
        rootGrid.Width = MaxWidth;
        rootGrid.Height = MaxHeight;
        rootGrid.Width -= 40;
        contentGrid.MinWidth = Math.Min(700, 0.66 * MaxWidth);

        if (duration > 0)
        {
            // Duration is in seconds, so 5 gives 5000 ms. Closing the window on timeout runs
            // the Closed handler and OnDialogClose.
            closeWindow = new DelayedTask(1000 * duration, Close);
            closeWindow.Execute();
        }
    }

    private void TextContainer_Tapped(object sender, TappedEventArgs e)
    {
        // Stops the pending timer so it does not call Close a second time.
        closeWindow?.Cancel();
        e.Handled = true;
        Close();
    }

    private void NotesPopupDialog_KeyDown(object sender, KeyEventArgs e)
    {
        if (isClosing) return;
        isClosing = true;
        Close();
    }

    private void NotesPopupDialog_KeyUp(object sender, KeyEventArgs e)
    {
        if (isClosing) return;
        isClosing = true;
        Close();
    }

    public void btnOK_Click(object sender, RoutedEventArgs e)
    {
        // Closes with true as the dialog result.
        Close(true);
    }
}
