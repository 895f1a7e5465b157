namespace MobileSheetsPro;

/// <summary>
/// Android's AsyncTask on Task: OnPreExecute and OnPostExecute run in the caller's context (the UI
/// thread when started from it), DoInBackground on the thread pool.
/// </summary>
public abstract class AsyncTask<TParams, TProgress, TResult>
{
    public enum Status { PENDING, RUNNING, FINISHED }

    public Status CurrentStatus { get; private set; } = Status.PENDING;
    public bool IsCanceled { get; private set; }

    protected virtual Task OnPreExecute() => Task.CompletedTask;
    protected abstract Task<TResult> DoInBackground(params TParams[] args);
    protected virtual Task OnPostExecute(TResult result) => Task.CompletedTask;

    public async Task<TResult> Execute(params TParams[] args)
    {
        CurrentStatus = Status.RUNNING;
        await (OnPreExecute() ?? Task.CompletedTask);
        TResult result = default;
        try
        {
            result = await Task.Run(() => DoInBackground(args));
        }
        finally
        {
            CurrentStatus = Status.FINISHED;
        }
        if (!IsCanceled)
            await OnPostExecute(result);
        return result;
    }

    public bool Cancel()
    {
        IsCanceled = true;
        return CurrentStatus != Status.FINISHED;
    }

    /// <summary>Drops what the task holds once it has finished.</summary>
    public virtual void Cleanup() { }
}

/// <summary>The queued side of a render: told when its async render has finished.</summary>
public interface RenderTaskBase
{
    void OnRenderComplete();
}

/// <summary>An AsyncTask that renders for a queued RenderTaskBase and can be canceled by it.</summary>
public abstract class RenderAsyncTask<TParams, TProgress, TResult> : AsyncTask<TParams, TProgress, TResult>
{
    protected RenderTaskBase _task;

    public bool Canceled { get; private set; }

    public void SetTask(RenderTaskBase task) => _task = task;

    public void CancelRender()
    {
        Canceled = true;
        Cancel();
    }

    public override void Cleanup()
    {
        base.Cleanup();
        _task = null;
    }
}
