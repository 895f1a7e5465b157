using Avalonia.Threading;
using System;

namespace MobileSheetsPro;

/// <summary>
/// Runs an action on the UI thread once a delay in milliseconds has passed since the last Execute;
/// Cancel drops a pending run, Cleanup also lets go of the action.
/// </summary>
public class DelayedTask
{
    private DispatcherTimer? timer;
    private Action? action;

    public DelayedTask(int delay, Action action)
    {
        this.action = action;
        timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(delay) };
        timer.Tick += OnTick;
    }

    private void OnTick(object? sender, EventArgs e)
    {
        timer?.Stop();
        action?.Invoke();
    }

    public void Execute()
    {
        timer?.Stop();
        timer?.Start();
    }

    public void Cancel()
    {
        timer?.Stop();
    }

    public void Cleanup()
    {
        Cancel();
        if (timer != null)
            timer.Tick -= OnTick;
        timer = null;
        action = null;
    }
}
