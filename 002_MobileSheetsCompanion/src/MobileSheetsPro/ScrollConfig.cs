/*
 * Keeps a single shared AutoScrollSettings instance and updates its fields in place from a
 * preference document. Any key that is absent leaves the field at its previous value. Callers
 * holding the instance from ScrollSettings see every later refresh.
 */
using Utility;

namespace MobileSheetsPro {
    public class ScrollConfig {
        /// <summary>
        /// This is the same object that ScrollSettings returns, so code can change it through
        /// either name.
        /// </summary>
        public static AutoScrollSettings _scrollSettings = new AutoScrollSettings();

        public static void HandleChanges(PreferenceDocument prefs) {
            // Each read passes the current value as the fallback, so a missing key keeps the
            // previous setting rather than resetting it to a fixed default.
            _scrollSettings.Behavior = prefs.GetInt(Prefs.SCROLL_BEHAVIOR, _scrollSettings.Behavior);
            _scrollSettings.FixedDuration = prefs.GetInt(Prefs.SCROLL_DURATION, _scrollSettings.FixedDuration);
            _scrollSettings.PagePercent = prefs.GetInt(Prefs.SCROLL_PAGE_PERCENT, _scrollSettings.PagePercent);
            _scrollSettings.PauseDuration = prefs.GetInt(Prefs.SCROLL_PAUSE_DURATION, _scrollSettings.PauseDuration);
            _scrollSettings.ScrollOnLoad = prefs.GetBoolean(Prefs.SCROLL_ON_LOAD, _scrollSettings.ScrollOnLoad);
            _scrollSettings.Speed = prefs.GetInt(Prefs.SCROLL_SPEED, _scrollSettings.Speed);
            _scrollSettings.TimeBeforeScroll = prefs.GetInt(Prefs.SCROLL_TIME_BEFORE, _scrollSettings.TimeBeforeScroll);
        }

        public static AutoScrollSettings ScrollSettings { get => _scrollSettings; }
    }
}
