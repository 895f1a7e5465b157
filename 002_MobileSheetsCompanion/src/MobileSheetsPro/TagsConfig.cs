using System.Xml;

namespace MobileSheetsPro;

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
