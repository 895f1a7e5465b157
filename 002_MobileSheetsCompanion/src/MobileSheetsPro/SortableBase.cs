/*
 * Caches a sort key for a library item, derived from the value returned by GetNonSortableValue.
 * GenerateSortableValue rebuilds the key only when that value or one of the two LibraryConfig
 * switches has changed since the last build, and ClearSortableValue drops the cache so the next
 * call starts over. To build the key, GetSortableValue strips a leading group in parentheses,
 * passes the text through CommonUtils.FixString, and, when sort ignore is on, removes listed
 * leading words and a leading apostrophe.
 */
using System;
using System.Text;

namespace MobileSheetsPro
{
    public abstract class SortableBase : Sortable
    {
        protected string _sortableValue = "";
        protected string _lastNonSortableValue = "";
        /// <summary>
        /// Record the LibraryConfig switches used for the last build, so that toggling either one
        /// forces a rebuild even when the value is unchanged.
        /// </summary>
        bool _lastIgnoreValue = false;
        bool _lastNormalizeValue = false;

        public SortableBase()
        {

        }

        public string GetSortableValue() => _sortableValue;

        public void SetSortableValue(string value)
        {
            _sortableValue = value;
        }

        public abstract string GetNonSortableValue();

        public virtual void GenerateSortableValue()
        {
            string currentNonSortableValue = GetNonSortableValue();
            // After ClearSortableValue, an empty value with both switches off matches the cleared
            // state and skips the rebuild; the cached key is then "", the same as
            // GetSortableValue("") returns.
            if (!currentNonSortableValue.Equals(_lastNonSortableValue) ||
                _lastIgnoreValue != LibraryConfig.EnableSortIgnore ||
                _lastNormalizeValue != LibraryConfig.NormalizeCharacters)
            {
                _sortableValue = GetSortableValue(currentNonSortableValue);
                _lastNonSortableValue = currentNonSortableValue;
                _lastIgnoreValue = LibraryConfig.EnableSortIgnore;
                _lastNormalizeValue = LibraryConfig.NormalizeCharacters;
            }
        }

        /// <summary>
        /// Removes only a parenthesised group that opens the text after any leading whitespace,
        /// together with the whitespace after it: "(The) Song" gives "Song", and "  (a(b)) x" keeps
        /// its leading spaces and gives "  x".
        /// </summary>
        protected static string RemoveParenthesisSections(string input)
        {
            int length = input.Length;
            int firstParenIndex = -1;

            // Check for first non-whitespace character being open parenthesis
            for (int i = 0; i < length; i++)
            {
                char c = input[i];
                if (!char.IsWhiteSpace(c))
                {
                    if (c == '(')
                    {
                        firstParenIndex = i;
                        break;
                    }
                    else
                    {
                        // First non-whitespace character is not '(' -> no removal needed
                        return input;
                    }
                }
            }
            // Empty or all-whitespace input reaches here with no index set and is returned
            // unchanged.
            if (firstParenIndex < 0)
            {
                return input; // No parentheses found at all
            }

            // Remove up to and including the first balanced parenthesis
            int openParenCounter = 1;
            var result = new StringBuilder(length);

            // Prefix part
            for (int i = 0; i < firstParenIndex; i++)
            {
                result.Append(input[i]);
            }
            // Nested parentheses raise the counter, so the group ends only at the close
            // parenthesis that brings it back to zero.
            for (int i = firstParenIndex + 1; i < length; i++)
            {
                char current = input[i];
                if (current == '(')
                {
                    openParenCounter++;
                }
                else if (current == ')')
                {
                    openParenCounter--;
                    if (openParenCounter == 0)
                    {
                        // Remove any immediate whitespace after this close parenthesis
                        while (i + 1 < length && char.IsWhiteSpace(input[i + 1]))
                        {
                            i++;
                        }

                        // Append the remainder of the string after this balanced segment
                        if (i + 1 < length)
                        {
                            result.Append(input.Substring(i + 1));
                        }

                        // If result is empty after removal, return the original string
                        if (result.Length == 0)
                        {
                            return input;
                        }

                        // Success
                        return result.ToString();
                    }
                }
            }

            // Unbalanced or malformed parenthesis -> return input as is
            return input;
        }

        public static string GetSortableValue(string title)
        {
            // Only empty text returns early; a null title would fail here on Length.
            if (title.Length == 0)
            {
                return "";
            }

            title = RemoveParenthesisSections(title);
            title = CommonUtils.FixString(title, LibraryConfig.NormalizeCharacters);
            if (!LibraryConfig.NormalizeCharacters)
            {
                // When FixString does not normalize the characters, the title is still brought to
                // Unicode form C, so composed and decomposed forms of the same letter compare
                // equally against the ignore words.
                title = CommonUtils.SafeNormalize(title, NormalizationForm.FormC); // Needed for sort ignore names
            }

            if (LibraryConfig.EnableSortIgnore)
            {
                // Words are tried once each, in list order, and removals add up: a removal can
                // expose a word later in the list, but a word earlier in the list is not checked
                // again.
                foreach (string word in LibraryConfig.SortIgnoreWords)
                {
                    int wordLength = word.Length;

                    // A title of exactly the word's length is kept, so the whole title is never
                    // removed.
                    if (title.Length <= wordLength)
                    {
                        continue; // title can't start with word without at least 1 space
                    }
                    if (!title.Substring(0, wordLength).Equals(word, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    title = title.Substring(wordLength);
                }

                // Remove leading apostrophe for better alphabetical sorting
                if (title.Length > 1 && title[0] == '\'')
                {
                    return title.Substring(1);
                }

                return title;
            }
            else
            {
                return title;
            }
        }

        public string LastNonSortableValue
        {
            get
            {
                return _lastNonSortableValue;
            }
            set
            {
                _lastNonSortableValue = value;
            }
        }


        public void ClearSortableValue()
        {
            _sortableValue = "";
            _lastNonSortableValue = "";
            _lastIgnoreValue = false;
            _lastNormalizeValue = false;
        }
    }
}
