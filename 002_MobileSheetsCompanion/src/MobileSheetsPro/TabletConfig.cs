/*
 * Static holder for platform-specific values that callers set and read. It describes the kind of
 * tablet (Android, iOS or Windows), a tablet version number, and a path delimiter. Until assigned,
 * the defaults report an Android tablet with version 0.
 */
using Avalonia.Controls;
using Avalonia.Threading;

namespace MobileSheetsPro {
    /**
     * Tablet specific configuration information
     * */
    public static class TabletConfig {
        public static int TabletVersion { get => _tabletVersion; set => _tabletVersion = value; }
        public static bool IsAndroidTablet { get => _isAndroidTablet; set => _isAndroidTablet = value; }
        public static string PathDelimiter { get => _pathDelimiter; set => _pathDelimiter = value; }
        public static bool IsIOSTablet { get => _isIOSTablet; set => _isIOSTablet = value; }
        public static bool IsWindowsTablet { get => _isWindowsTablet; set => _isWindowsTablet = value; }

        /// <summary>
        /// Stays 0 until a caller assigns it.
        /// </summary>
        private static int _tabletVersion;
        private static bool _isAndroidTablet = true;
        /// <summary>
        /// "%2F" is the percent-encoded form of '/'.
        /// </summary>
        private static string _pathDelimiter = "%2F";
        private static bool _isIOSTablet = false;
        private static bool _isWindowsTablet = false;
    }
}
