using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text;
using System.Xml.Serialization;
using MobileSheetsCore.Models;

namespace MobileSheetsCore.Utility
{
    public static class SetlistParser
    {
        /// <summary>
        /// Parse metronomes from file
        /// </summary>
        public static List<Song> ParseMetronomesFromFile(string metronomeFilePath)
        {
            if (!File.Exists(metronomeFilePath)) return new List<Song> { GetDefaultMetronome() };

            var extension = Path.GetExtension(metronomeFilePath).ToLower();
            try
            {
                return extension switch
                {
                    ".bms" => ParseFromBMS(metronomeFilePath),
                    ".json" => ParseFromJson(metronomeFilePath),
                    ".xml" => ParseFromXML(metronomeFilePath),
                    _ => new List<Song> { GetDefaultMetronome() }
                };
            }
            catch (Exception e)
            {
                // If there's an error parsing, return a default metronome
                return new List<Song> { GetDefaultMetronome() };
            }
        }
        
        /// <summary>
        /// Creates a default metronome with standard settings
        /// </summary>
        private static Song GetDefaultMetronome()
        {
            return new Song
            {
                Name = "Metronome",
                SongPath = "DefaultMetronome",
                BPM = 120,
                TimeSignature = "4/4",
                Capos = 0
            };
        }

        public static string WriteJSON(List<Song> metronomes)
        {
            var json = JsonSerializer.Serialize(metronomes);
            #if DEBUG
            Console.WriteLine(json);
            #endif
            
            return json;
        }
        
        public static List<Song> ParseFromJson(string filePath)
        {
            var json = File.ReadAllText(filePath);
            var list = JsonSerializer.Deserialize<List<Song>>(json);

            if (list is null) return new List<Song>();
            return list;
        }
        
        
        private static List<Song> ParseFromXML(string path)
        {
            var xml = File.ReadAllText(path);
            var metronomes = ParseFromXmlString(xml);
            if (metronomes == null) return new List<Song>();
            return metronomes;
        }
        
        
        public static List<Song>? ParseFromXmlString(string xml)
        {
            var serializer = new XmlSerializer(typeof(MetronomeSettings));
            using var reader = new StringReader(xml);
            var metronomeSettings = (MetronomeSettings?)serializer.Deserialize(reader);
            return metronomeSettings?.Metronomes;
        }
        
        
        /// <summary>
        /// Writes the list of metronomes to a xml string
        /// </summary>   
        public static string WriteMetronomesToXml(List<Song> metronomes)
        {
            var serializer = new XmlSerializer(typeof(MetronomeSettings));
            var metronomeSettings = new MetronomeSettings { Metronomes = metronomes };
    
            using var stringWriter = new StringWriter();
            using var xmlWriter = System.Xml.XmlWriter.Create(stringWriter, new System.Xml.XmlWriterSettings
            {
                OmitXmlDeclaration = false,
                Indent = true,           
                Encoding = Encoding.UTF8,
                IndentChars = "  " 
            });
    
            serializer.Serialize(xmlWriter, metronomeSettings);
            return stringWriter.ToString();
        }
        
        
        /// <summary>
        /// Parse a BMS file from path
        /// </summary>   
        public static List<Song> ParseFromBMS(string filePath)
        {
            var lines = File.ReadAllLines(filePath);
            var metronomes = new List<Song>();
            Song? currentSong = null;
            
            // Flags to track when we've read a time signature for this song
            var currentSongHasTimeSignature = false;

            foreach (var line in lines)
            {
                var trimmedLine = line.Trim();
                
                if (string.IsNullOrWhiteSpace(trimmedLine)) continue;

                if (trimmedLine.StartsWith("[bookmark]"))
                {
                    currentSong = new Song();
                    currentSongHasTimeSignature = false;
                    continue;
                }
                
                if (trimmedLine.StartsWith("[end]"))
                {
                    if (currentSong is not null) metronomes.Add(currentSong);
                    currentSong = null;
                    continue;
                }

                if (currentSong is null) continue;
                
                var result =  BMSParser.ParseKeyValueLine(trimmedLine);
                if (result is null) continue;
                
                // Process key-value pair
                var (key, value) = result.Value;
                
                switch (key.ToLower())
                {
                    case "title":
                        currentSong.Name = value;
                        break;
                    case "tempo":
                        if (int.TryParse(value, out var bpm))
                            currentSong.BPM = bpm;
                        break;
                    case "time":
                    {
                        currentSongHasTimeSignature = true;
                        var timeResult = BMSParser.ParseBMSTimeSignature(value);
                        if (timeResult is not null)
                        {
                            
                            (var upper, var lower) = timeResult.Value;
                       
                            currentSong.TimeSignatureUpper = upper;
                            currentSong.TimeSignatureLower = lower;
                        }
                        break;
                    }
                    case "timesig":
                        // Only use timesig field if we don't already have a time signature for this song
                        if (!currentSongHasTimeSignature)
                        {
                            var timeResult2 = BMSParser.ParseBMSTimeSignature(value);
                            if (timeResult2 is not null)
                            {
                                (var upper, var lower) = timeResult2.Value;
                                // Only set if not already set (defaults are 0)
                                if (currentSong.TimeSignatureUpper == 0)
                                    currentSong.TimeSignatureUpper = upper;
                                if (currentSong.TimeSignatureLower == 0)
                                    currentSong.TimeSignatureLower = lower;
                            }
                        }
                        break;
                }
            }
            
            return metronomes;
        }
    }
}
