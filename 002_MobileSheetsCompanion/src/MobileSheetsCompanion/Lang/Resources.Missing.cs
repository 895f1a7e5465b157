namespace MobileSheetsCompanion.Lang {
    /// <summary>
    /// A key a view names that Resources.resx does not hold (MultiChoiceDialog's title): looked up
    /// like the others, it reads as null (no title).
    /// </summary>
    public partial class Resources {

        public static string choose_item_uid => ResourceManager.GetString("choose_item_uid", b);

        public static string colon => ResourceManager.GetString("colon", b);
    }
}

namespace MobileSheetsCompanion.Lang {
    /// <summary>
    /// Keys the filter views (AdditionalFiltersPopup, FilterManagerWindow) and the song-list
    /// generator name that had no property; their texts are in Resources.resx.
    /// </summary>
    public partial class Resources {

        public static string length => ResourceManager.GetString("length", b);

        public static string S_SHARED_DELETE => ResourceManager.GetString("S_SHARED_DELETE", b);

        public static string ALBUMS => ResourceManager.GetString("ALBUMS", b);

        public static string ARTISTS => ResourceManager.GetString("ARTISTS", b);

        public static string GENRES => ResourceManager.GetString("GENRES", b);

        public static string KEYS => ResourceManager.GetString("KEYS", b);

        public static string SETLISTS => ResourceManager.GetString("SETLISTS", b);

        public static string YEARS => ResourceManager.GetString("YEARS", b);
    }
}
