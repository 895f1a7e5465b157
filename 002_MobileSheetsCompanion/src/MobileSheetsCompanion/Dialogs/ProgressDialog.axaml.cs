/*
 * A progress window with a title, a message, an optional button, and either a spinning or a
 * percentage progress bar. A user cancel can come from Escape, the button or closing the window.
 * Each one first asks postCancel, if set. An accepted cancel sets wasCancelled, and Window_Closed
 * then runs PostCancel. The work constructor points PostCancel at a cancellation token, runs the
 * work once the window opens, and closes or enables the button when the work ends. Calls made
 * through Close set flags so that the Closing handler lets them through without asking again.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using System;
using System.Threading;
using System.Threading.Tasks;
using MobileSheetsCompanion.Lang;

namespace MobileSheetsCompanion.Dialogs;

public partial class ProgressDialog : Window, IProgressDialog
{
    /// <summary>
    /// This asks whether a user cancel may go ahead. It is cleared once a cancel is accepted, so
    /// the Closing handler that follows does not ask a second time.
    /// </summary>
    private Func<ProgressDialog, Task<bool>> postCancel;

    private string title;
    private string message;

    private bool isCancelable = false;
    private bool allowClose = true;
    private bool allowProgressIndeterminate = true;

    /// <summary>
    /// Window_Closed runs PostCancel only when this is true.
    /// </summary>
    private bool wasCancelled = false;
	
	/// <summary>
	/// This is false only between Close and Window_Closed. It marks the close as coming from code,
	/// so Closing neither asks postCancel nor treats the close as a cancel.
	/// </summary>
	private bool confirmOnClose = true;

    /// <summary>
    /// This is unlike postCancel: it runs after the window has closed, and only for a cancelled
    /// dialog.
    /// </summary>
    public Func<Task> PostCancel { get; set; }

    public bool IsClosed { get; set; } = false;

    public ProgressDialog()
    {
    }

    public ProgressDialog(string message) : this("", message, true, null) {
    }

    public ProgressDialog(string title, string message) : this(title, message, true, null)
    {
    }

    /// <summary>
    /// postCancel is asked before a user cancel or close goes ahead; false keeps the dialog open.
    /// </summary>
    public ProgressDialog(string title, string message, bool isCancelable, Func<ProgressDialog, Task<bool>> postCancel)
    {
        InitializeComponent();

        this.title = title;
        this.message = message;
        this.isCancelable = isCancelable;
        this.postCancel = postCancel;

        TitleText.Text = title;
        MessageText.Text = message;
        CancelButton.IsVisible = isCancelable;

        KeyUp += WindowHandleKeyPress;
        Closing += Window_Closing;
        Closed += Window_Closed;
        // Sizing waits for Opened, because centring uses the owner's position and bounds.
        Opened += (_, _) => DynamicResize();
    }

    /// <summary>
    /// The form the main window's song-book, favourites and import pieces use: work runs once the dialog opens
    /// (given a token that Cancel trips). When it ends the dialog closes, unless SetPositiveButton gave it a
    /// button to close with, which is then enabled.
    /// </summary>
    public ProgressDialog(string title, string message, bool isCancelable, Func<CancellationToken, Task> work, bool runOnOpen = true)
        : this(title, message, isCancelable, (Func<ProgressDialog, Task<bool>>)null)
    {
        if (!runOnOpen)
            return;
        var cancellation = new CancellationTokenSource();
        // Cancel, Escape or a user close therefore trips the work's token through Window_Closed.
        PostCancel = () => { cancellation.Cancel(); return Task.CompletedTask; };
        Opened += async (_, _) =>
        {
            try {
                await work(cancellation.Token);
            } catch (Exception exception) {
                MobileSheetsPro.ExceptionHandler.HandleException(exception);
            }
            // If the dialog was cancelled first, Close returns at once because IsClosed is already
            // set.
            if (positiveCallback == null && !hasPositiveButton)
                Close();
            else
                ButtonEnabled = true;
        };
    }

    private bool hasPositiveButton;
    private Func<Task>? positiveCallback;

    /// <summary>Turns the dialog's button into the positive one (text and what it runs before closing).</summary>
    public void SetPositiveButton(string text, Func<Task>? callback)
    {
        hasPositiveButton = true;
        positiveCallback = callback;
        CancelButton.IsVisible = true;
        CancelButton.Content = text;
        // The button stops cancelling. Its Close is a code close, so wasCancelled stays false and
        // PostCancel does not run.
        CancelButton.Click -= ButtonCancel_Click;
        CancelButton.Click += async (_, _) => {
            if (positiveCallback != null)
                await positiveCallback();
            Close();
        };
    }

    public bool ButtonEnabled {
        get => CancelButton.IsEnabled;
        set => CancelButton.IsEnabled = value;
    }

    public Window Dialog {
        get { return this; }
    }

    private void DynamicResize() {
        Border.Measure(new Size(500, double.PositiveInfinity)); // Set max width, but unlimited height
        Width = Border.DesiredSize.Width; // Set width to max(500, needed width)
        Height = Border.DesiredSize.Height; // Set height to needed height

        if (Width > 500) {
            Width = 500;
        }

        TitleText.Width = Width - 40;

        // An owner at X 100 and 800 wide with a 500-wide dialog gives 100 + 150 + 45 = 295.
        if (Owner is Window owner) {
            Position =
                new PixelPoint(
                    (int)(owner.Position.X + (owner.Bounds.Width - Width) / 2 + 45),
                    (int)(owner.Position.Y + (owner.Bounds.Height - Height) / 2 + 102)
                );
        }
    }

    public void SetMaximum(int maximum) {
        ProgressIndeterminate.IsVisible = false;
        ProgressBar.IsVisible = true;
        ProgressLabel.IsVisible = true;
        ProgressBar.Maximum = maximum;
        ProgressPanel.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center;
        ProgressPanel.Margin = new Avalonia.Thickness(0, 5, 0, 10);
        MessageText.Margin = new Avalonia.Thickness(20, 0, 20, 0);
        CancelButton.Margin = new Avalonia.Thickness(0, 15, 0, 0);

        DynamicResize();
    }

    public void SetProgress(int progress) {
        ProgressBar.Value = progress;
        // Maximum is a double, so the division is not integer division: 3 of 8 gives 37.5, which
        // is cut to "37%".
        ProgressLabel.Text = (int)(progress / ProgressBar.Maximum * 100) + "%";
    }

    private async void WindowHandleKeyPress(object sender, KeyEventArgs e) {
        if (isCancelable && e.Key == Key.Escape) {
            if (postCancel != null) {
                if (!await postCancel(this)) {
                    return;
                }
            }

            postCancel = null;
            wasCancelled = true;

            Close();
        }
    }

    private async void Window_Closing(object sender, WindowClosingEventArgs e) {
        bool cancel = !allowClose;

        // Closing cannot wait for the async postCancel, so the close is stopped first. If
        // postCancel agrees, Close runs a second close that passes because confirmOnClose is then
        // false.
        if (!cancel && confirmOnClose && postCancel != null) {
            e.Cancel = true;

            if (await postCancel(this)) {
                postCancel = null;
                wasCancelled = true;
                Close();
            }

            return;
        }

        if (cancel) {
            e.Cancel = true;
        } else if (isCancelable) {
            KeyUp -= WindowHandleKeyPress;

            // Here the close came from outside Close, so on a cancelable dialog it counts as a
            // cancel and PostCancel will run.
            if (!wasCancelled && (!allowClose || confirmOnClose)) {
                wasCancelled = true;
            }
        }
    }

    private async void Window_Closed(object sender, EventArgs e) {
        // Setting IsClosed makes later Close calls, such as the one at the end of the work, do
        // nothing.
        IsClosed = true;
        confirmOnClose = true;

        try {
            if (PostCancel != null && wasCancelled) {
                await PostCancel();
            }
        } catch (Exception exception) {
            MobileSheetsPro.ExceptionHandler.HandleException(exception);
        }
    }

    public void Close() {
        if (IsClosed) return;

        // This lets the Closing handler skip the postCancel question and leave wasCancelled
        // unchanged.
        allowClose = true;
        confirmOnClose = false;

        base.Close();
    }

    /// <summary>The text the next UpdateOwner shows (the favourites run writes it off the dialog's own calls).</summary>
    public string DisplayedText { get; set; } = "";

    /// <summary>The step the next UpdateOwner shows.</summary>
    public int Progress { get; set; }

    /// <summary>Shows the text and step written on DisplayedText and Progress.</summary>
    public void UpdateOwner() {
        // The Message setter also resizes the window to fit the new text.
        Message = DisplayedText;
        SetProgress(Progress);
    }

    public string Message  {
        get {
            return MessageText.Text;
        } set {
            MessageText.Text = value;
            DynamicResize();
        }
    }

    private async void ButtonCancel_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e) {
        if (postCancel != null) {
            if (!await postCancel(this)) {
                return;
            }
        }

        postCancel = null;
        wasCancelled = true;
        Close();
    }
}
