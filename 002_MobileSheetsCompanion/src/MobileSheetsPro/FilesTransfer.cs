using System.IO.Compression;
using Avalonia.Controls;
using Avalonia.Threading;
using Microsoft.Data.Sqlite;

namespace MobileSheetsPro;

/// <summary>
/// File work behind the main window's library and export actions: renaming, cloning and merging library
/// database files (or folders of them), run as tasks the window starts, and reporting back through the
/// callbacks it sets.
/// </summary>
public class FilesTransfer
{
    public const int ACTION_GENERAL_EXPORT = 0;
    public const int ACTION_TO_FOLDER = 1;
    public const int ACTION_EXPORT_DB = 2;
    public const int ACTION_DELETE_DB = 3;
    public const int ACTION_RENAME_FILE = 4;
    public const int ACTION_CLONE_FILE = 5;
    public const int ACTION_MERGE_FILE = 6;
    public const int ACTION_SWAP_FILE = 7;

    public const int CAT_BOTH = 0;
    public const int CAT_AUDIO = 1;

    public int Action { get; }
    public string? PathSelection { get; set; }
    public Window? Context { get; set; }
    public Action<string>? ShowToastCallback { get; set; }
    public Action<int, int>? UiUpdatesCallback { get; set; }
    public Action<string>? StatusMessageCallback { get; set; }
    public Action<int, string?>? FinishListener { get; set; }

    public FilesTransfer(int action, string? pathSelection)
    {
        Action = action;
        PathSelection = pathSelection;
    }

    // the export's listener (the main window), and whether files already at the destination are replaced
    private readonly MobileSheetsCompanion.MainWindow? _listener;
    private readonly bool _overwrite;

    /// <summary>What an export takes: CAT_BOTH the songs' files and audio, CAT_AUDIO their audio only.</summary>
    public int Category { get; }
    /// <summary>The export goes into one zip file in PathSelection.</summary>
    public bool Zip { get; }
    /// <summary>PathSelection is chosen by the user (ExportCustomFolderChooser) before the export runs.</summary>
    public bool CustomFolder { get; }
    public List<Song>? Songs { get; set; }
    public bool ExportSongs { get; set; }

    /// <summary>An export of songs' files to pathSelection, reporting to listener; deleteSource is not used by the desktop.</summary>
    public FilesTransfer(int action, int category, string? pathSelection, bool overwrite, bool zip, bool customFolder, bool deleteSource,
        MobileSheetsCompanion.MainWindow listener) : this(action, pathSelection)
    {
        Category = category;
        _overwrite = overwrite;
        Zip = zip;
        CustomFolder = customFolder;
        _listener = listener;
        ShowToastCallback = listener.StartToast;
    }

    /// <summary>Runs the action; true when it succeeded. The database export copies the library database into PathSelection.</summary>
    public bool Process()
    {
        if (Action == ACTION_EXPORT_DB && PathSelection != null)
        {
            try
            {
                string database = DatabaseManager.GetDatabasePath();
                Directory.CreateDirectory(PathSelection);
                System.IO.File.Copy(database, Path.Combine(PathSelection, Path.GetFileName(database)), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the songs' files (by Category) into PathSelection, or into one zip there, telling the listener of
    /// each file and of the end; a destination that can't be written ends it unsuccessfully.
    /// </summary>
    public async Task TransferFilesExport(CancellationToken cancelToken, List<Song> songs)
    {
        var files = new List<FilePath>();
        foreach (Song song in songs)
        {
            if (Category != CAT_AUDIO)
                files.AddRange(song.Files);
            files.AddRange(song.AudioFiles);
        }
        bool success;
        try
        {
            success = await Task.Run(() =>
            {
                Directory.CreateDirectory(PathSelection!);
                ZipArchive? zip = null;
                string zipPath = Path.Combine(PathSelection!, "Export_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip");
                if (Zip)
                    zip = ZipFile.Open(zipPath, ZipArchiveMode.Create);
                using (zip)
                {
                    foreach (FilePath file in files)
                    {
                        if (cancelToken.IsCancellationRequested)
                            return false;
                        if (!System.IO.File.Exists(file.Path))
                            continue;
                        if (zip != null)
                        {
                            zip.CreateEntryFromFile(file.Path, file.Name);
                            Dispatcher.UIThread.Post(() => _listener?.OnZipStatusUpdate(file.Path, zipPath));
                        }
                        else
                        {
                            string dest = Path.Combine(PathSelection!, file.Name);
                            if (!_overwrite && System.IO.File.Exists(dest))
                                continue;
                            System.IO.File.Copy(file.Path, dest, _overwrite);
                            Dispatcher.UIThread.Post(() => _listener?.OnExportStatusUpdate(file.Path, dest));
                        }
                    }
                }
                return true;
            });
        }
        catch (Exception)
        {
            success = false;
        }
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            if (Zip)
                _listener?.OnZipTaskFinished(success);
            else
                _listener?.OnExportTaskFinished(success);
        });
        PublishResult(success);
    }

    /// <summary>Tells the user how the action ended.</summary>
    public void PublishResult(bool result)
    {
        ShowToastCallback?.Invoke(StringLoader.Get(result ? "export_success" : "export_failed"));
    }

    /// <summary>A task that copies a database file, or a folder of fileCount files, to dest.</summary>
    public static Task<bool> CopyFile(string source, string dest, int fileCount, bool isFile)
    {
        return new Task<bool>(() =>
        {
            if (isFile)
            {
                System.IO.File.Copy(source, dest, false);
                return true;
            }
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
                System.IO.File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), false);
            return true;
        });
    }

    /// <summary>A task that renames a database file, or a folder, to dest.</summary>
    public static Task<bool> RenameFile(string source, string dest, int fileCount, bool isFile)
    {
        return new Task<bool>(() =>
        {
            if (isFile)
                System.IO.File.Move(source, dest);
            else
                Directory.Move(source, dest);
            return true;
        });
    }

    /// <summary>
    /// Merges source into dest: a database file's rows go into the tables dest shares with it (rows dest
    /// already holds are kept); a folder's files missing from dest are copied into it.
    /// </summary>
    public static bool MergeFileTask(string source, string dest, int progress, int progressStart, int progressMax)
    {
        if (Directory.Exists(source))
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
            {
                string target = Path.Combine(dest, Path.GetFileName(file));
                if (!System.IO.File.Exists(target))
                    System.IO.File.Copy(file, target);
            }
            return true;
        }

        using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dest, Pooling = false }.ToString());
        connection.Open();
        using (var attach = connection.CreateCommand())
        {
            attach.CommandText = "ATTACH DATABASE $path AS source";
            attach.Parameters.AddWithValue("$path", source);
            attach.ExecuteNonQuery();
        }

        var tables = new List<string>();
        using (var query = connection.CreateCommand())
        {
            query.CommandText = "SELECT name FROM source.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' " +
                                "AND name IN (SELECT name FROM main.sqlite_master WHERE type = 'table')";
            using var reader = query.ExecuteReader();
            while (reader.Read())
                tables.Add(reader.GetString(0));
        }

        using (var transaction = connection.BeginTransaction())
        {
            foreach (string table in tables)
            {
                string name = "\"" + table.Replace("\"", "\"\"") + "\"";
                using var insert = connection.CreateCommand();
                insert.Transaction = transaction;
                insert.CommandText = $"INSERT OR IGNORE INTO main.{name} SELECT * FROM source.{name}";
                insert.ExecuteNonQuery();
            }
            transaction.Commit();
        }
        return true;
    }
}
