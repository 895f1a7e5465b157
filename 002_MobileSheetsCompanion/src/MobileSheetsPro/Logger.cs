namespace MobileSheetsPro;

/// <summary>Error log lines, through the trace listeners.</summary>
public static class Logger
{
    public static void LogError(string tag, string message) => System.Diagnostics.Trace.TraceError(tag + ": " + message);
}
