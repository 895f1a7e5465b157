/*
 * Holds the on/off flags for which song fields are shown, as process-wide static state, and moves
 * them to and from a preference document named "fields". ReadFields overwrites the flags from
 * stored values and SaveFields writes all of them back, so both must use the same key for each
 * flag; customSortTitle is the one key without the show prefix. Code that changes a flag and wants
 * it kept must call SaveFields afterwards.
 */
namespace MobileSheetsPro
{
    public class FieldConfig
    {
        /// <summary>
        /// These initial values apply until ReadFields succeeds; only ShowCustomSortTitle and
        /// ShowCustom2 start off, and ReadFields passes these same values as its fallbacks.
        /// </summary>
        public static bool ShowCustomSortTitle = false;
        public static bool ShowSongId = true;
        public static bool ShowRating = true;
        public static bool ShowSetlists = true;
        public static bool ShowCollections = true;
        public static bool ShowKeys = true;
        public static bool ShowArtists = true;
        public static bool ShowComposers = true;
        public static bool ShowGenres = true;
        public static bool ShowAlbums = true;
        public static bool ShowYears = true;
        public static bool ShowSources = true;
        public static bool ShowCustomGroup = true;
        public static bool ShowSignatures = true;
        public static bool ShowKeywords = true;
        public static bool ShowCustom = true;
        public static bool ShowCustom2 = false;
        public static bool ShowDifficulty = true;
        public static bool ShowTempos = true;
        public static bool ShowDuration = true;

        public static void ReadFields()
        {
            // A fresh document object is made on every call, so nothing is cached between
            // ReadFields and SaveFields.
            var p = new Utility.PreferenceDocument("fields");
            // When Open returns false, the flags keep whatever values they already held, whether
            // from the initializers or an earlier read.
            if (p.Open(true))
            {
                // In each of the twenty calls, the second argument equals that field's
                // initializer.
                ShowCustomSortTitle = p.GetBoolean("customSortTitle", false);
                ShowSongId = p.GetBoolean("showSongId", true);
                ShowRating = p.GetBoolean("showRating", true);
                ShowSetlists = p.GetBoolean("showSetlists", true);
                ShowCollections = p.GetBoolean("showCollections", true);
                ShowKeys = p.GetBoolean("showKeys", true);
                ShowArtists = p.GetBoolean("showArtists", true);
                ShowComposers = p.GetBoolean("showComposers", true);
                ShowGenres = p.GetBoolean("showGenres", true);
                ShowAlbums = p.GetBoolean("showAlbums", true);
                ShowYears = p.GetBoolean("showYears", true);
                ShowSources = p.GetBoolean("showSources", true);
                ShowCustomGroup = p.GetBoolean("showCustomGroup", true);
                ShowSignatures = p.GetBoolean("showSignatures", true);
                ShowKeywords = p.GetBoolean("showKeywords", true);
                ShowCustom = p.GetBoolean("showCustom", true);
                ShowCustom2 = p.GetBoolean("showCustom2", false);
                ShowDifficulty = p.GetBoolean("showDifficulty", true);
                ShowTempos = p.GetBoolean("showTempos", true);
                ShowDuration = p.GetBoolean("showDuration", true);
            }
        }

        public static void SaveFields()
        {
            // If Open returns false, nothing is written and no error is raised.
            var p = new Utility.PreferenceDocument("fields");
            if (p.Open(true))
            {
                // All twenty flags are written on each save, whether or not they changed.
                p.PutValue("customSortTitle", ShowCustomSortTitle);
                p.PutValue("showSongId", ShowSongId);
                p.PutValue("showRating", ShowRating);
                p.PutValue("showSetlists", ShowSetlists);
                p.PutValue("showCollections", ShowCollections);
                p.PutValue("showKeys", ShowKeys);
                p.PutValue("showArtists", ShowArtists);
                p.PutValue("showComposers", ShowComposers);
                p.PutValue("showGenres", ShowGenres);
                p.PutValue("showAlbums", ShowAlbums);
                p.PutValue("showYears", ShowYears);
                p.PutValue("showSources", ShowSources);
                p.PutValue("showCustomGroup", ShowCustomGroup);
                p.PutValue("showSignatures", ShowSignatures);
                p.PutValue("showKeywords", ShowKeywords);
                p.PutValue("showCustom", ShowCustom);
                p.PutValue("showCustom2", ShowCustom2);
                p.PutValue("showDifficulty", ShowDifficulty);
                p.PutValue("showTempos", ShowTempos);
                p.PutValue("showDuration", ShowDuration);
                // Commit comes once, after the last put, so the twenty values are handed over
                // together.
                p.Commit();
            }            
        }
    }
}
