/*
 * Reloads every configuration section from a preference document. If no document is passed, it
 * opens the default preferences file. It applies the locale first and then hands the same document
 * to each section's HandleChanges in a fixed sequence. If the file cannot be opened, nothing is
 * reloaded and all sections keep their current static values.
 */
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection.Metadata;
using Utility;

namespace MobileSheetsPro
{
    public class PreferenceChangeHandler {

        /// <summary>
        /// A null argument makes the method open Prefs.PREFS_FILE itself. A failed Open returns
        /// before any section is touched.
        /// </summary>
        public static void HandleChanges(PreferenceDocument prefs = null) {
            if (prefs == null) {
                prefs = new PreferenceDocument(Prefs.PREFS_FILE);
                if (!prefs.Open(true)) {
                    return;
                }
            }

            // The locale and the classical-terminology flag are set before any other section reads
            // its values.
            LoadLocale(prefs);
            StorageConfig.HandleChanges(prefs);
            CoreConfig.HandleChanges(prefs, true);
            DisplayConfig.HandleChanges(prefs);
            LibraryConfig.HandleChanges(prefs);
            MidiConfig.HandleChanges(prefs);
            PedalConfig.HandleChanges(MobileSheetsCommonApp.Instance, prefs);
            ScrollConfig.HandleChanges(prefs);
            TextConfig.HandleChanges(prefs);
            AudioConfig.HandleChanges(prefs);
        }

        public static void LoadLocale(PreferenceDocument prefs) {
            if (prefs == null) {
                prefs = new PreferenceDocument(Prefs.PREFS_FILE);
                if (!prefs.Open(true)) {
                    return;
                }
            }

            // The language comes from a separate document. The result of Open is not checked here,
            // and the language falls back to an empty string when none is stored.
            PreferenceDocument languageDocument = new PreferenceDocument(Prefs.LOCALE_DOC);
            languageDocument.Open(false);
            string language = languageDocument.GetString(Prefs.LOCALE, "");

            // Uses CurrentUICulture when it is non-null. Otherwise it uses
            // DefaultThreadCurrentCulture, and CurrentCulture if that is also null.
            CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture != null
                    ? System.Globalization.CultureInfo.CurrentUICulture
                    : System.Globalization.CultureInfo.DefaultThreadCurrentCulture ?? System.Globalization.CultureInfo.CurrentCulture;
            LibraryConfig.PreferClassicalTerminology = prefs.GetBoolean(Prefs.SHEETS_CLASSICAL_TERMINOLOGY, false);
            CoreConfig.SetLocale(culture, language);
        }
    }
}
