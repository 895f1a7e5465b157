using Utility;

namespace MobileSheetsPro {
    /// <summary>
    /// Audio player settings, loaded with the other configs by PreferenceChangeHandler.
    /// </summary>
    public class AudioConfig {
        /// <summary>
        /// No audio setting is read anywhere in the program, so there is no key to load yet.
        /// </summary>
        public static void HandleChanges(PreferenceDocument prefs) {
        }
    }
}
