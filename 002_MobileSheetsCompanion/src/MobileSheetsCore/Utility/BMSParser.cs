/*
 * Splits BMS lines into trimmed key/value pairs and reads time signatures from pipe-separated
 * fields; SetlistParser.ParseFromBMS calls both, treating null as a line or value to skip.
 */
using System;
using System.Xml.Serialization;
using MobileSheetsCore.Models;
using MobileSheetsCore.Utility;

namespace MobileSheetsCore.Utility;

public static class BMSParser
{
    // Parse BMS format documents produced by bandmate/setlist pro metronome
    public static (string key, string value)? ParseKeyValueLine(string line)
    {
        var colonIndex = line.IndexOf(':');
        // A missing colon, or one at index 0 (empty key), gives null.
        if (colonIndex <= 0) return null;
        
        var key = line.Substring(0, colonIndex).Trim();
        var value = line.Substring(colonIndex + 1).Trim();
        return (key, value);
    }
    
    /// <summary>
    /// Parse BMS format time signature ("4|4|and|1" = "4%and/4")
    /// </summary>
    public static (int Upper, int Lower)? ParseBMSTimeSignature(string timeString)
    {
        var components = timeString.Split('|');
        if (components.Length < 2) return null;

        // Only the first two fields count: "4|4|and|1" yields (4, 4).
        if (!int.TryParse(components[0], out var beats) ||
            !int.TryParse(components[1], out var noteValue))
            return null;

        return (beats, noteValue);
    }
}
