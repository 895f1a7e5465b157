/*
 * Keeps one document's settings as strings in memory and saves them as an XML file whose name is
 * the document name, inside StorageConfig.AppDir. Open replaces the in-memory values with the
 * file's "value" elements. The typed getters parse on read with the invariant culture and fall
 * back to the caller's default. PutValue stores invariant text, and Commit rewrites the whole file
 * from memory. The static Commit helpers each do a full open, set one key and commit, so a value
 * is only as fresh as the last Open.
 */
using System.Globalization;
using System.Xml.Linq;
using MobileSheetsPro;

namespace Utility
{
    /// <summary>
    /// A named document of typed values kept in an XML file under the app's data folder
    /// (StorageConfig.AppDir). Values are read on Open and written back on Commit.
    /// </summary>
    public class PreferenceDocument
    {
        private readonly string _name;
        /// <summary>
        /// Every value is held as text, so the same key can be read back as any type, with the
        /// default when parsing fails.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public PreferenceDocument(string name)
        {
            _name = name;
        }

        /// <summary>
        /// No extension is added: the document "PREFS_DOCUMENT" is stored as AppDir/PREFS_DOCUMENT.
        /// </summary>
        private string FileName => Path.Combine(StorageConfig.AppDir, _name);

        /// <summary>
        /// Loads the stored values. A missing file gives an empty document when create is set,
        /// otherwise false.
        /// </summary>
        public bool Open(bool create = true)
        {
            // Clearing first means reopening drops any PutValue changes that were not committed.
            _values.Clear();
            if (!System.IO.File.Exists(FileName))
                return create;
            try
            {
                // A later element with the same key overwrites an earlier one. A missing root or
                // key attribute throws, and the catch handles it.
                foreach (XElement e in XDocument.Load(FileName).Root.Elements("value"))
                    _values[(string)e.Attribute("key")] = e.Value;
                return true;
            }
            catch (Exception)
            {
                // An unreadable file counts as a missing one, but any values read before the error
                // stay loaded.
                return create;
            }
        }

        public string GetString(string key, string defValue = "") => _values.TryGetValue(key, out string v) ? v : defValue;

        /// <summary>
        /// bool.TryParse ignores case, so the "True"/"False" that PutValue writes for a bool reads
        /// back.
        /// </summary>
        public bool GetBoolean(string key, bool defValue = default) => _values.TryGetValue(key, out string v) && bool.TryParse(v, out bool r) ? r : defValue;

        public int GetInt(string key, int defValue = default) => _values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defValue;

        public long GetLong(string key, long defValue = default) => _values.TryGetValue(key, out string v) && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out long r) ? r : defValue;

        /// <summary>
        /// Float styles with the invariant culture accept "1.5" and "1e3". A text such as "1,5"
        /// fails and gives the default.
        /// </summary>
        public float GetFloat(string key, float defValue = default) => _values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defValue;

        public double GetDouble(string key, double defValue = default) => _values.TryGetValue(key, out string v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : defValue;

        public void PutValue<T>(string key, T value)
        {
            // A null value is stored as an empty string, and a bool is stored as "True" or
            // "False".
            _values[key] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>Writes every value back to the document's file.</summary>
        public bool Commit()
        {
            try
            {
                var root = new XElement("preferences");
                // The file is rebuilt only from this instance's values, so anything another
                // instance committed after this one's Open is overwritten.
                foreach (var kv in _values)
                    root.Add(new XElement("value", new XAttribute("key", kv.Key), kv.Value));
                // Creates the data folder on first save, so Save does not fail on a fresh install.
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                new XDocument(root).Save(FileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Commit runs even when Open hit an unreadable file, and then writes only the values
        /// loaded before the error plus the new key.
        /// </summary>
        public static bool CommitValue(string document, string key, object value)
        {
            var doc = new PreferenceDocument(document);
            doc.Open(true);
            doc.PutValue(key, value);
            return doc.Commit();
        }

        public static bool CommitBool(string document, string key, bool value) => CommitValue(document, key, value);

        public static bool CommitInt(string document, string key, int value) => CommitValue(document, key, value);

        public static bool CommitString(string document, string key, string value) => CommitValue(document, key, value);
    }
}
