using System.Xml;
using Avalonia.Controls;

namespace MobileSheetsPro;

/// <summary>Which library database file the program opens: one of the .db files beside the library database.</summary>
public static class ActiveLibraryManager
{
    /// <summary>Makes the database file at path the one the library loads from.</summary>
    public static Task SwitchLibrary(string path)
    {
        DatabaseManager.SetDatabaseFileName(Path.GetFileName(path));
        return Task.CompletedTask;
    }
}

public abstract partial class DatabaseManager
{
    public static void SetDatabaseFileName(string fileName)
    {
        _dbFileName = fileName;
    }
}

/// <summary>
/// The user's custom tags file (an XML document of tags) and the copy of the tags last applied.
/// </summary>
public static class TagsConfig
{
    public static bool EnableCustomTags { get; set; }
    public static string CustomTagsPath => Path.Combine(StorageConfig.AppDir, "custom_tags.xml");
    private static string PreviousTagsPath => Path.Combine(StorageConfig.AppDir, "previous_tags.xml");
    public static XmlDocument? TagsXml { get; set; }
    public static string? TagsPath { get; set; }
    public static bool HasPreviousTags => System.IO.File.Exists(PreviousTagsPath);

    /// <summary>True when the document's root is not a tags list.</summary>
    public static bool HasUnrecognizedTags(XmlDocument tagsXml) => tagsXml.DocumentElement?.Name != "tags";

    public static Task ApplyTagsFromXml(XmlDocument tagsXml, string path)
    {
        TagsXml = tagsXml;
        TagsPath = path;
        return Task.CompletedTask;
    }

    public static void SavePreviousTags()
    {
        TagsXml?.Save(PreviousTagsPath);
    }

    /// <summary>Writes an empty tags list as the custom tags file.</summary>
    public static void WriteCustomTagsFile()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(CustomTagsPath)!);
        var document = new XmlDocument();
        document.AppendChild(document.CreateElement("tags"));
        document.Save(CustomTagsPath);
        TagsXml = document;
        TagsPath = CustomTagsPath;
    }
}

/// <summary>The main window's library state the pieces share: whether a tags file came with an import.</summary>
public class LibraryFilterState
{
    public bool HasImportTagsFile { get; set; }
}

public static class Logger
{
    public static void LogError(string tag, string message) => System.Diagnostics.Trace.TraceError(tag + ": " + message);
}
