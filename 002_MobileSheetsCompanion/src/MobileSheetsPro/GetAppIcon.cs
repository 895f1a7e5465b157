/*
 * Loads a bitmap packaged as an Avalonia resource under the app's Assets folder, given a path
 * relative to that folder; on any failure it reports the error through the shared exception
 * handler and returns null.
 */
using Avalonia;
using Avalonia.Platform;
using System;
using System.Linq;

namespace MobileSheetsPro;

/// <summary>
/// Get application icon
/// </summary>
public static class GetAppIcon
{
    /// <summary>
    /// Load icon from asset path
    /// </summary>
    public static Avalonia.Media.Imaging.Bitmap Get(string assetPath)
    {
        try
        {
            var uri = new Uri($"avares://MobileSheetsPro/Assets/{assetPath}");
            var stream = AssetLoader.Open(uri);
            return new Avalonia.Media.Imaging.Bitmap(stream);
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex, "Error loading icon: {0}", assetPath);
            // The null-forgiving operator hides this null from nullable checks, so callers must
            // test the result themselves.
            return null!;
        }
    }
}
