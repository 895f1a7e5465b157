using System.Reflection;

namespace MobileSheetsPro;

/// <summary>The installed program's version name (Android's PackageInfo, smallest form).</summary>
public class PackageInfo
{
    public string? VersionName { get; set; }

    public static PackageInfo FromEntryAssembly() =>
        new PackageInfo { VersionName = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() };
}

/// <summary>The release notes the change-log popup shows (res/lang-xx/Release_Notes_140.xml).</summary>
public static class Changelog
{
    public const int NUM_CHANGES = 140;
}
