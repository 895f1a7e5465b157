using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace MobileSheetsCore.Services;

/// <summary>
/// Service for logging application crashes and error reports
/// </summary>
public static class CrashLogger
{
    /// <summary>
    /// Kept in the app data folder next to the database, so clearing app data removes it.
    /// </summary>
    private static readonly string LogFileName = "crash_log.txt";

    /// <summary>
    /// Gets the path to the crash log file.
    /// </summary>
    public static string GetLogFilePath()
    {
        return Path.Combine(DatabaseHelper.GetAppDataPath(), LogFileName);
    }

    /// <summary>
    /// Logs an exception as a crash report.
    /// </summary>
    /// <param name="exception">The exception that occurred</param>
    /// <param name="source">The source of the exception (e.g., "UnhandledException", "DispatcherUnhandledException")</param>
    public static async Task LogCrashAsync(Exception exception, string source)
    {
        // Logging must never throw, since it runs while the app is already failing.
        try
        {
            var logPath = GetLogFilePath();
            var sb = new StringBuilder();
            
            sb.AppendLine("========================================");
            // Local time without a zone, so entries from different zones do not sort reliably.
            sb.AppendLine($"CRASH REPORT - {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine("========================================");
            sb.AppendLine($"Source: {source}");
            sb.AppendLine($"Exception Type: {exception.GetType().FullName}");
            sb.AppendLine($"Message: {exception.Message}");
            sb.AppendLine();
            sb.AppendLine("Stack Trace:");
            sb.AppendLine(exception.StackTrace ?? "No stack trace available");
            
            // Only one level of inner exception is written; deeper causes are dropped.
            if (exception.InnerException != null)
            {
                sb.AppendLine();
                sb.AppendLine("Inner Exception:");
                sb.AppendLine($"Type: {exception.InnerException.GetType().FullName}");
                sb.AppendLine($"Message: {exception.InnerException.Message}");
                sb.AppendLine("Stack Trace:");
                sb.AppendLine(exception.InnerException.StackTrace ?? "No stack trace available");
            }
            
            sb.AppendLine();
            sb.AppendLine("----------------------------------------");
            sb.AppendLine();

            // Appends so earlier reports survive; the file grows until ClearCrashLogs deletes it.
            await File.AppendAllTextAsync(logPath, sb.ToString());
        }
        catch
        {
            // Ignore logging errors - can't do much if logging fails
        }
    }

    /// <summary>
    /// Logs an exception synchronously (for use in synchronous exception handlers).
    /// </summary>
    public static void LogCrash(Exception exception, string source)
    {
        // Same entry format as LogCrashAsync; keep the two in step so the log stays readable.
        try
        {
            var logPath = GetLogFilePath();
            var sb = new StringBuilder();
            
            sb.AppendLine("========================================");
            sb.AppendLine($"CRASH REPORT - {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine("========================================");
            sb.AppendLine($"Source: {source}");
            sb.AppendLine($"Exception Type: {exception.GetType().FullName}");
            sb.AppendLine($"Message: {exception.Message}");
            sb.AppendLine();
            sb.AppendLine("Stack Trace:");
            sb.AppendLine(exception.StackTrace ?? "No stack trace available");
            
            if (exception.InnerException != null)
            {
                sb.AppendLine();
                sb.AppendLine("Inner Exception:");
                sb.AppendLine($"Type: {exception.InnerException.GetType().FullName}");
                sb.AppendLine($"Message: {exception.InnerException.Message}");
                sb.AppendLine("Stack Trace:");
                sb.AppendLine(exception.InnerException.StackTrace ?? "No stack trace available");
            }
            
            sb.AppendLine();
            sb.AppendLine("----------------------------------------");
            sb.AppendLine();

            // Blocking write, for handlers that cannot await before the process ends.
            File.AppendAllText(logPath, sb.ToString());
        }
        catch
        {
            // Ignore logging errors
        }
    }

    /// <summary>
    /// Checks if there are any crash logs.
    /// </summary>
    public static bool HasCrashLogs()
    {
        var logPath = GetLogFilePath();
        // An existing empty file counts as having no logs.
        return File.Exists(logPath) && new FileInfo(logPath).Length > 0;
    }

    /// <summary>
    /// Gets the contents of the crash log.
    /// </summary>
    public static string GetCrashLogs()
    {
        var logPath = GetLogFilePath();
        // The returned message is plain text, so callers cannot tell it from a log that holds the
        // same words.
        if (!File.Exists(logPath))
            return "No crash logs found.";

        // Unlike the logging methods, this can throw if the file is locked or unreadable.
        return File.ReadAllText(logPath);
    }

    /// <summary>
    /// Clears the crash log file.
    /// </summary>
    public static void ClearCrashLogs()
    {
        try
        {
            var logPath = GetLogFilePath();
            if (File.Exists(logPath))
            {
                // Deletes the file rather than truncating it; the next crash recreates it.
                File.Delete(logPath);
            }
        }
        catch
        {
            // Ignore deletion errors
        }
    }
}
