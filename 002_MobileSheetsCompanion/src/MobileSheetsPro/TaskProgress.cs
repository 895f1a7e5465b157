namespace MobileSheetsPro;

/// <summary>
/// The state of a long task (text shown, steps done of the total, finished) that its owner
/// shows; UpdateOwner asks the owner to show the current state.
/// </summary>
public class TaskProgress
{
    /// <summary>A view that shows task progress.</summary>
    public interface TaskManager
    {
        Task UpdateProgress();
    }

    private bool _updating;

    public string DisplayedText { get; set; }
    public int Progress { get; set; }
    public int Max { get; set; }
    public bool IsFinished { get; set; }
    public TaskManager Owner { get; }

    public TaskProgress(string displayedText, int max, TaskManager owner, bool cancelable)
    {
        DisplayedText = displayedText;
        Max = max;
        Owner = owner;
    }

    /// <summary>
    /// Tells the owner to show the new state. A call made while the owner is already updating
    /// (its update reports through this task) returns at once.
    /// </summary>
    public void UpdateOwner()
    {
        if (_updating || Owner == null)
            return;
        _updating = true;
        try
        {
            Owner.UpdateProgress();
        }
        finally
        {
            _updating = false;
        }
    }
}
