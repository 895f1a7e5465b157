/*
 * Translates between integer metadata field codes and their percent-delimited placeholder tokens.
 * Codes 0 to 12 each map to a token such as "%ARTIST%", and -1 means no field. GetField turns a
 * token into a code through a static dictionary that is built on first use and then shared.
 * GetTextForField goes the other way through a switch, and the constructor uses it to fill Str
 * from the code.
 */
using SkiaSharp;
using Svg.Model;
using Svg.Skia.TypefaceProviders;
using Svg.Skia;
using System.Collections.Generic;
namespace MobileSheetsPro
{
    public class MetadataFormatField
    {
        /// <summary>
        /// Returned by GetField for any token it does not know; GetTextForField gives an empty
        /// string for it.
        /// </summary>
        public const int FIELD_NONE = -1;
        public const int FIELD_ARTIST = 0;
        public const int FIELD_ALBUM = 1;
        public const int FIELD_GENRE = 2;
        public const int FIELD_COMPOSER = 3;
        public const int FIELD_SOURCE_TYPE = 4;
        public const int FIELD_CUSTOM_GROUP = 5;
        public const int FIELD_KEY = 6;
        public const int FIELD_SIGNATURE = 7;
        public const int FIELD_CUSTOM = 8;
        public const int FIELD_CUSTOM_2 = 9;
        public const int FIELD_YEAR = 10;
        public const int FIELD_COLLECTION = 11;
        public const int FIELD_SETLIST = 12;

        public const string ARTIST_FNAME = "%ARTIST%";
        public const string ALBUM_FNAME = "%ALBUM%";
        public const string GENRE_FNAME = "%GENRE%";
        public const string COMPOSER_FNAME = "%COMPOSER%";
        public const string SOURCE_TYPE_FNAME = "%SOURCE_TYPE%";
        public const string CUSTOM_GROUP_FNAME = "%CUSTOM_GROUP%";
        public const string KEY_FNAME = "%KEY%";
        public const string SIGNATURE_FNAME = "%SIGNATURE%";
        public const string CUSTOM_FNAME = "%CUSTOM%";
        public const string CUSTOM2_FNAME = "%CUSTOM2%";
        public const string YEAR_FNAME = "%YEAR%";
        public const string COLLECTION_FNAME = "%COLLECTION%";
        public const string SETLIST_FNAME = "%SETLIST%";

        public int Field { get; private set; }
        /// <summary>
        /// Set once from Field in the constructor, so a code outside 0 to 12 leaves Str as an empty
        /// string.
        /// </summary>
        public string Str { get; private set; }

        public MetadataFormatField(int field)
        {
            Field = field;
            Str = GetTextForField(field);
        }

        /// <summary>
        /// Null until the first GetField call fills it; later calls reuse the same static instance.
        /// </summary>
        static Dictionary<string, int> fieldsMapping;
        /// <summary>
        /// Matching is exact and case-sensitive under the default string comparer, so "%artist%"
        /// gives FIELD_NONE while "%ARTIST%" gives 0. A null str makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static int GetField( string str)
        {
            if (fieldsMapping == null)
            {
                fieldsMapping = new Dictionary<string, int>();
                fieldsMapping["%ARTIST%"] = FIELD_ARTIST;
                fieldsMapping["%ALBUM%"] = FIELD_ALBUM;
                fieldsMapping["%GENRE%"] = FIELD_GENRE;
                fieldsMapping["%COMPOSER%"] = FIELD_COMPOSER;
                fieldsMapping["%SOURCE_TYPE%"] = FIELD_SOURCE_TYPE;
                fieldsMapping["%CUSTOM_GROUP%"] = FIELD_CUSTOM_GROUP;
                fieldsMapping["%KEY%"] = FIELD_KEY;
                fieldsMapping["%SIGNATURE%"] = FIELD_SIGNATURE;
                fieldsMapping["%CUSTOM%"] = FIELD_CUSTOM;
                fieldsMapping["%CUSTOM2%"] = FIELD_CUSTOM_2;
                fieldsMapping["%YEAR%"] = FIELD_YEAR;
                fieldsMapping["%COLLECTION%"] = FIELD_COLLECTION;
                fieldsMapping["%SETLIST%"] = FIELD_SETLIST;
            }
            // TryGetValue sets ret to 0 when the key is missing, which is why the miss branch
            // returns FIELD_NONE explicitly rather than ret.
            int ret = -1;
            if (fieldsMapping.TryGetValue(str,out ret))
                return ret;
            else
            {
                return FIELD_NONE;
            }
        }

        /// <summary>
        /// Its case labels are the raw values of the FIELD_ constants. For example,
        /// GetTextForField(6) returns "%KEY%", and GetField("%KEY%") returns 6 again.
        /// </summary>
        public static string GetTextForField(int field)
        {
            switch (field){
                case 0: return ARTIST_FNAME;
                case 1: return ALBUM_FNAME;
                case 2: return GENRE_FNAME;
                case 3: return COMPOSER_FNAME;
                case 4: return SOURCE_TYPE_FNAME;
                case 5: return CUSTOM_GROUP_FNAME;
                case 6: return KEY_FNAME;
                case 7: return SIGNATURE_FNAME;
                case 8: return CUSTOM_FNAME;
                case 9: return CUSTOM2_FNAME;
                case 10: return YEAR_FNAME;
                case 11: return COLLECTION_FNAME;
                case 12: return SETLIST_FNAME;
                // Covers FIELD_NONE and every unknown code.
                default: return "";
            }            
        }
    }
}
