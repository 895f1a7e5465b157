/*
 * Holds pedal-related settings as process-wide static values that other code reads through the
 * properties. HandleChanges refreshes all eight fields from a preference document. It turns the
 * stored debounce text into one of the DEBOUNCE_* codes and copies the other values straight in.
 * The field initializers only apply until HandleChanges first runs.
 */
using Utility;
using Avalonia.Animation;
using Avalonia.Controls;
using DialogHostAvalonia;
using Material.Icons;
using System;
using System.Collections.Concurrent;

namespace MobileSheetsPro {
    public class PedalConfig
    {
        // Debounce settings
        public const int DEBOUNCE_DISABLED = 0;
        /// <summary>
        /// The DEBOUNCE_* values are ordinal codes, not milliseconds; HandleChanges maps the
        /// millisecond text stored in preferences onto them.
        /// </summary>
        public const int DEBOUNCE_QUARTER_SECOND = 1;
        public const int DEBOUNCE_HALF_SECOND = 2;
        public const int DEBOUNCE_SECOND = 3;
        public const int DEBOUNCE_TWO_SECONDS = 4;

        // Scroll behavior settings
        public const int SCROLL_BY_PERCENT_OF_SCREEN = 0;
        public const int SCROLL_BY_PERCENT_OF_PAGE = 1;

        /// <summary>
        /// Before HandleChanges runs, Debounce reads 2 (half second). After a run with no stored
        /// value it reads 1, because the preference default is "250".
        /// </summary>
        private static int _debounce = DEBOUNCE_HALF_SECOND;
        private static int _scrollSpeed = 3;
        private static int _scrollAmount = 20;
        private static int _fixedDuration = 1000;
        private static bool _preventSongChange = false;
        /// <summary>
        /// The initializer makes this true, but HandleChanges falls back to false when the
        /// preference is missing.
        /// </summary>
        private static bool _autoConnectAirTurn = true;
        private static string _lastSelectedAirTurnDevice;
        /// <summary>
        /// HandleChanges stores whatever integer is saved, without checking it against the
        /// SCROLL_BY_* constants.
        /// </summary>
        private static int _scrollBy = SCROLL_BY_PERCENT_OF_SCREEN;

        public static int Debounce { get => _debounce; set => _debounce = value; }
        public static int ScrollSpeed { get => _scrollSpeed; set => _scrollSpeed = value; }
        public static int ScrollAmount { get => _scrollAmount; set => _scrollAmount = value; }
        public static int FixedDuration { get => _fixedDuration; set => _fixedDuration = value; }
        public static bool PreventSongChange { get => _preventSongChange; set => _preventSongChange = value; }
        public static bool AutoConnectAirTurn { get => _autoConnectAirTurn; set => _autoConnectAirTurn = value; }
        public static string LastSelectedAirTurnDevice { get => _lastSelectedAirTurnDevice; set => _lastSelectedAirTurnDevice = value; }
        public static int ScrollBy { get => _scrollBy; set => _scrollBy = value; }

        public static void HandleChanges(MobileSheetsCommonApp app, PreferenceDocument prefs) {
            // The match is an exact string comparison. For example, "1000" gives DEBOUNCE_SECOND
            // (3) and a missing key gives "250", so 1. Any other text, such as "0" or "750", falls
            // to DEBOUNCE_DISABLED.
            string debounce = prefs.GetString(Prefs.DEBOUNCE, "250");
            if (debounce.Equals("2000")) {
                _debounce = PedalConfig.DEBOUNCE_TWO_SECONDS;
            } else if (debounce.Equals("500")) {
                _debounce = PedalConfig.DEBOUNCE_HALF_SECOND;
            } else if (debounce.Equals("250")) {
                _debounce = PedalConfig.DEBOUNCE_QUARTER_SECOND;
            } else if (debounce.Equals("1000")) {
                _debounce = PedalConfig.DEBOUNCE_SECOND;
            } else {
                _debounce = PedalConfig.DEBOUNCE_DISABLED;
            }
            _scrollSpeed = prefs.GetInt(Prefs.VOLUME_SPEED, 3);
            _scrollAmount = prefs.GetInt(Prefs.VOLUME_AMOUNT, 20);
            _fixedDuration = prefs.GetInt(Prefs.VOLUME_DURATION, 1000);
            _preventSongChange = prefs.GetBoolean(Prefs.CUT_SONG_CHANGE, false);
            _scrollBy = prefs.GetInt(Prefs.SCROLL_BY, PedalConfig.SCROLL_BY_PERCENT_OF_SCREEN);
            _autoConnectAirTurn = prefs.GetBoolean(Prefs.AUTO_CONNECT_AIR_TURN, false);
            // The fallback is an empty string, whereas the field initializer leaves this null
            // until the first refresh.
            _lastSelectedAirTurnDevice = prefs.GetString(Prefs.LAST_SELECTED_AIR_TURN, "");
        }
    }
}
