/*
 * Root type XmlSerializer uses to read and write a metronome list, one Song per Metronome element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MobileSheetsCore.Utility;

namespace MobileSheetsCore.Models;

[XmlRoot("MobileSheetsMetronomes")]
public class MetronomeSettings
{
    [XmlElement("Metronome")]
    public List<Song> Metronomes { get; set; }
}
