/*
 * Reads an audio file's duration through TagLib and returns it in whole milliseconds, or 0 if the
 * file cannot be opened or read.
 */
using System;
using System.IO;
using TagLib;

namespace MobileSheetsPro;
public class AudioUtils
{
    public static int GetFileDuration(string file)
    {
        try
        {
            using (var tFile = TagLib.File.Create(file))
            {
                var duration = tFile.Properties.Duration;
                return (int)duration.TotalMilliseconds;
            }
        }
        catch (Exception)
        {
            return 0;
        }
    }
}
