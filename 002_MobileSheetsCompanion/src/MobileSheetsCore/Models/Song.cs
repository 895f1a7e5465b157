namespace MobileSheetsCore.Models;

/// <summary>
/// A metronome preset as the metronome lists (XML, JSON, BMS) store it: name, source path,
/// tempo, time signature and capo.
/// </summary>
public class Song
{
    public string Name { get; set; }
    public string SongPath { get; set; }
    public int BPM { get; set; }
    public string TimeSignature { get; set; }
    public int TimeSignatureUpper { get; set; }
    public int TimeSignatureLower { get; set; }
    public int Capos { get; set; }
}
