/*
 * Turns a pointer press on a control into one press callback followed, while held, by numbered
 * repeat callbacks. A press resets the count, reports the press and starts the timer with a 400 ms
 * first interval. Each tick switches the interval to 100 ms and reports the next count. A release
 * or a loss of pointer capture stops the timer. Cleanup detaches every handler and drops the
 * control and callbacks.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System;

namespace MobileSheetsPro;

/// <summary>
/// Watches a control for a press: reports the press at once, then, while it is held, a repeat
/// every 100 ms after a 400 ms pause, with the repeat count; releasing stops the repeats.
/// </summary>
public class ButtonPressWatcher
{
    private Control? control;
    private Action<Control>? onPressed;
    private Action<Control, int>? onRepeated;
    private readonly DispatcherTimer timer = new DispatcherTimer();
    private int count;

    public ButtonPressWatcher(Control control, Action<Control> onPressed, Action<Control, int> onRepeated)
    {
        this.control = control;
        this.onPressed = onPressed;
        this.onRepeated = onRepeated;
        timer.Tick += OnTick;
        // Tunnel routing with handledEventsToo set lets the watcher see the press even when the
        // control itself marks it handled.
        control.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel, true);
        control.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel, true);
        // A loss of capture counts as a release, so repeats stop even when no release event
        // arrives.
        control.AddHandler(InputElement.PointerCaptureLostEvent, OnPointerReleased, RoutingStrategies.Direct, true);
    }

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Numbering restarts on every press, so the first repeat is always 1.
        count = 0;
        onPressed?.Invoke(control!);
        timer.Interval = TimeSpan.FromMilliseconds(400);
        timer.Start();
    }

    private void OnPointerReleased(object? sender, RoutedEventArgs e)
    {
        timer.Stop();
    }

    private void OnTick(object? sender, EventArgs e)
    {
        // Only the first tick waits the 400 ms. For a 650 ms hold, ticks come at 400, 500 and 600
        // ms with counts 1, 2 and 3.
        timer.Interval = TimeSpan.FromMilliseconds(100);
        onRepeated?.Invoke(control!, ++count);
    }

    public void Cleanup()
    {
        timer.Stop();
        timer.Tick -= OnTick;
        if (control != null)
        {
            control.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
            control.RemoveHandler(InputElement.PointerReleasedEvent, OnPointerReleased);
            control.RemoveHandler(InputElement.PointerCaptureLostEvent, OnPointerReleased);
        }
        // The fields are nulled after the handlers are removed.
        control = null;
        onPressed = null;
        onRepeated = null;
    }
}
