/*
 * Orders songs for display by splitting the chosen text field into alternating runs of digits and
 * non-digits and comparing them run by run. Digit runs are compared as whole numbers, and other
 * runs use the installed UI culture's string comparison. Each pass of the loop in Compare uses
 * GetChunk to get a run's comparable text and GetRunEnd to advance past it. The list-item overload
 * unwraps each item and uses the same logic. A descending setting flips most results, but null
 * entries and empty strings stay at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace MobileSheetsPro
{
    /// <summary>
    /// This class compares two strings by inspecting embedded digits.  Only matters if there are
    /// digits in the string
    /// </summary>
    public class NumericComparison : IComparer<Sortable>, IComparer<ListItemObject>
    {
        /// <summary>
        /// Selects which Song field is compared; any value other than these falls through to the
        /// title via the default label.
        /// </summary>
        public const int COMPARE_BY_TITLE = 0, COMPARE_BY_CUSTOM = 1, COMPARE_BY_CUSTOM2 = 2;

        /// <summary>
        /// Comparer for non-digit runs, fixed to the installed UI culture at construction.
        /// </summary>
        private CompareInfo cmp;

        private int compareBy = 0;

        private bool numbersFirst = true;

        private bool ascending = true;

        public NumericComparison(int compareBy, bool numbersFirst, bool ascending)
        {
            cmp = CultureInfo.InstalledUICulture.CompareInfo;
            this.compareBy = compareBy;
            this.numbersFirst = numbersFirst;
            this.ascending = ascending;
        }

        /// <summary>
        /// Returns the run starting at marker: a non-digit run as is, or a digit run with its
        /// leading zeros removed, e.g. "007" gives "7" and "000" gives "0".
        /// </summary>
        private string GetChunk(string s, int strLength, int marker)
        {
            StringBuilder chunk = new StringBuilder();
            char c = s[marker];
            marker++;
            bool inZero = true;
            if (Char.IsDigit(c))
            {
                // A lone final character is kept even when it is '0', so a trailing "0" is not
                // dropped.
                if (marker >= strLength || c != '0')
                {
                    chunk.Append(c);
                    inZero = false;
                }

                while (marker < strLength)
                {
                    c = s[marker];
                    if (!Char.IsDigit(c))
                    {
                        break;
                    }
                    if (!inZero || c != '0')
                    {
                        inZero = false;
                        chunk.Append(c);
                    }
                    marker++;
                }

                // The whole run was zeros, so it is kept as a single "0" to compare as zero.
                if (chunk.Length == 0)
                {
                    chunk.Append('0');
                }
            }
            else
            {
                chunk.Append(c);
                while (marker < strLength)
                {
                    c = s[marker];
                    if (Char.IsDigit(c))
                    {
                        break;
                    }
                    chunk.Append(c);
                    marker++;
                }
            }
            return chunk.ToString();
        }

        /// <summary>
        /// Returns the index just past the run starting at marker, counting every character in it.
        /// </summary>
        private static int GetRunEnd(string s, int strLength, int marker)
        {
            bool digit = Char.IsDigit(s[marker]);
            marker++;
            while (marker < strLength && Char.IsDigit(s[marker]) == digit)
            {
                marker++;
            }
            return marker;
        }

        /// <summary>
        /// Builds the value as a negative number, subtracting each digit from '0', and flips the
        /// sign at the end; a leading '-' leaves it negative.
        /// </summary>
        public static int ParseInt(string s)
        {
            int num = 0;
            int sign = -1;
            int len = s.Length;
            char ch = s[0];
            if (ch == '-')
                sign = 1;
            else
                num = (0x30) - ch;

            int i = 1;
            while (i < len)
            {
                num = (num * 10) + ((0x30) - s[i++]);
            }
            return sign * num;
        }


        public int Compare(Sortable sort1, Sortable sort2)
        {
            // Nulls sort after everything, whatever the sort direction.
            if (sort1 == null)
                return 1;
            if (sort2 == null)
                return -1;

            // Both arguments must be Song instances, or the cast throws.
            Song song1 = (Song)sort1;
            Song song2 = (Song)sort2;

            string sValue1, sValue2;

            switch (compareBy)
            {
                default:
                case COMPARE_BY_TITLE:
                    sValue1 = song1.GetSortableValue();
                    sValue2 = song2.GetSortableValue();
                    break;
                case COMPARE_BY_CUSTOM:
                    sValue1 = song1.Custom;
                    sValue2 = song2.Custom;
                    break;
                case COMPARE_BY_CUSTOM2:
                    sValue1 = song1.Custom2;
                    sValue2 = song2.Custom2;
                    break;
            }

            int thisMarker = 0, thatMarker = 0;
            int s1Length = sValue1.Length;
            int s2Length = sValue2.Length;

            if (s1Length == 0 && s2Length == 0)
                return 0;

            int upDown = 1;
            if (!ascending)
                upDown = -1;

            while (thisMarker < s1Length && thatMarker < s2Length)
            {
                String thisChunk = GetChunk(sValue1, s1Length, thisMarker);
                int thisChunkLength = thisChunk.Length;
                // The marker moves by the raw run length from GetRunEnd, because GetChunk's
                // stripped zeros make the chunk shorter than the characters it covered.
                thisMarker = GetRunEnd(sValue1, s1Length, thisMarker);

                String thatChunk = GetChunk(sValue2, s2Length, thatMarker);
                int thatChunkLength = thatChunk.Length;
                thatMarker = GetRunEnd(sValue2, s2Length, thatMarker);

                if (thisChunkLength == 0 && thatChunkLength == 0)
                    continue;

                int result;
                bool thisIsDigit = thisChunkLength > 0 && Char.IsDigit(thisChunk[0]);
                bool thatIsDigit = thatChunkLength > 0 && Char.IsDigit(thatChunk[0]);

                // If both chunks contain numeric characters, sort them numerically
                if (thisIsDigit && thatIsDigit)
                {
                    // Numeric difference, so "Song 9" sorts before "Song 10": both start with
                    // "Song ", then 9 - 10 is negative.
                    result = ParseInt(thisChunk) - ParseInt(thatChunk);
                }
                else
                {
                    // Handle case when numbers should go before letters
                    if (numbersFirst && thisIsDigit)
                    {
                        // A number sorts before text when numbersFirst is set; otherwise digits
                        // and letters fall through to the culture comparison.
                        return -1 * upDown;
                    }                    
                    if (numbersFirst && thatIsDigit)
                    {
                        return 1 * upDown;
                    }

                    result = cmp.Compare(thisChunk, thatChunk);
                }
                if (result != 0)
                    return result * upDown;
            }

            // With one string empty the loop never ran, and the empty string is placed last
            // whatever the direction.
            if (s1Length > 0 && s2Length == 0)
                return -1;

            if (s2Length > 0 && s1Length == 0)
                return 1;

            // All chunks matched, so the full lengths decide, e.g. "a1" sorts before "a01" when
            // ascending, since 2 - 3 is negative.
            return (s1Length - s2Length) * upDown;
        }

        public int Compare(ListItemObject sort1, ListItemObject sort2)
        {
            // Compares the songs held in each list item's Data.
            return Compare(sort1.Data, sort2.Data);
        }
    }
}
