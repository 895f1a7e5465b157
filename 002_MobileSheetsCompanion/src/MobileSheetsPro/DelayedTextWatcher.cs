/*
 * Debounces text edits in a TextBox or AutoCompleteBox. Each TextChanged event restarts a one-shot
 * timer, and Handler runs on the UI thread only once Delay milliseconds pass with no further edit.
 * Suspend detaches the event and stops the timer, and Resume reattaches it. InvokeImmediately runs
 * a pending edit's handler at once instead of waiting.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using System;
using System.Threading;

namespace MobileSheetsPro;

/****
 * Delays while whatever is happening in the textbox is actually handled for a specified delay in miliseconds.
 */
public class DelayedTextWatcher
{
    public Control Control { get; set; }
    public int Delay { get; set; }
    public Action Handler { get; set; }

    private Timer? timer = null;
    private bool hasPendingText = false;
    private bool isPaused = false;

    public DelayedTextWatcher(Control control, int delay, Action handler)
    {
        Delay = delay;
        Control = control;
        Handler = handler;

        // Only these two control types are watched; with any other control no edit ever sets
        // hasPendingText, so the handler is never triggered.
        if (Control is TextBox textBox)
        {
            textBox.TextChanged += OnAutoCompleteTextChanged;
        }
        else if (Control is AutoCompleteBox autoCompleteBox)
        {
            autoCompleteBox.TextChanged += OnCompleteTextChanged;
        }
    }

    public void Cleanup()
    {
        ///avoid memory leaks by calling suspend
        if (Control != null)
        {
            Suspend();
        }

        Control = null;
        Handler = null;
        timer = null;
    }

    /***
     * Callback for anytime the text changes
     */
    private void OnAutoCompleteTextChanged(object? sender, TextChangedEventArgs e)
    {
        hasPendingText = true;
        if (timer == null)
        {
            // A period of Timeout.Infinite makes the timer fire once, and Change on later edits
            // pushes the due time back. With Delay 500 and edits at 0, 200 and 400 ms, the handler
            // runs once, near 900 ms.
            timer = new Timer(HandleTimerExpired, null, Delay, Timeout.Infinite);
        }
        else
        {
            timer.Change(Delay, Timeout.Infinite);
        }
    }


    private void OnCompleteTextChanged(object? sender, TextChangedEventArgs e)
    {
        hasPendingText = true;
        if (timer == null)
        {
            timer = new Timer(HandleTimerExpired, null, Delay, Timeout.Infinite);
        }
        else
        {
            timer.Change(Delay, Timeout.Infinite);
        }
    }

    /// <summary>
    /// The timer callback runs on a thread-pool thread, so the handler is marshalled through the UI
    /// dispatcher, and exceptions are passed to ExceptionHandler instead of escaping this async
    /// void method.
    /// </summary>
    private async void HandleTimerExpired(object? a)
    {
        try
        {
            hasPendingText = false;
            if (Handler != null)
            {
                await Dispatcher.UIThread.InvokeAsync(Handler);
            }
        }
        catch (Exception e)
        {
            ExceptionHandler.HandleException(e);
        }
    }

    /***
     * Avoid your calls triggering an immediate call of the handler
     * Like resetting input after a handle.
     */
    public void Suspend()
    {
        if (isPaused)
            return;

        isPaused = true;

        if (Control is TextBox textBox)
        {
            textBox.TextChanged -= OnAutoCompleteTextChanged;
        }
        else if (Control is AutoCompleteBox autoCompleteBox)
        {
            autoCompleteBox.TextChanged -= OnCompleteTextChanged;
        }


        if (timer != null)
        {
            // Stopping the timer cancels a countdown already running, but hasPendingText stays
            // set, so InvokeImmediately can still run that edit's handler later.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }

    public void Resume()
    {
        if (!isPaused)
            return;

        isPaused = false;

        if (Control is TextBox textBox)
        {
            textBox.TextChanged += OnAutoCompleteTextChanged;
        }
        else if (Control is AutoCompleteBox autoCompleteBox)
        {
            autoCompleteBox.TextChanged += OnCompleteTextChanged;
        }
    }

    /***
     * Allow the self loading to happen on call.
     */
    public void InvokeImmediately()
    {
        if (!hasPendingText)
            return;

        hasPendingText = false;

        if (timer != null)
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        // On the UI thread the handler runs synchronously; from any other thread
        // HandleTimerExpired dispatches it without being awaited.
        if (Dispatcher.UIThread.CheckAccess())
        {
            Handler?.Invoke();
        }
        else
        {
            HandleTimerExpired(null);
        }
    }
}
