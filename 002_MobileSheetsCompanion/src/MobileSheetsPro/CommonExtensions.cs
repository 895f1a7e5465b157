using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MobileSheetsPro;

/// <summary>
/// Extension helpers for strings, points, storage items, list sorting and dialogs.
/// </summary>
public static class CommonExtensions
{
    /// <summary>The folder levels a batch import maps onto fields: artist, then album.</summary>
    public const string DEFAULT_METADATA_FORMAT_STR = MetadataFormatField.ARTIST_FNAME + "/" + MetadataFormatField.ALBUM_FNAME;

    /// <summary>
    /// Compares two strings with the given compare info.
    /// </summary>
    /// <param name="str1">The first string.</param>
    /// <param name="str2">The second string.</param>
    /// <returns>True if the strings match.</returns>
    public static bool AreEqual(this CompareInfo info, string? str1, string? str2)
    {
        return info.Compare(str1, str2) == 0;
    }

    public static Point Offset(this Point p, double dx, double dy)
    {
        return new Point(p.X + dx, p.Y + dy);
    }

    /// <summary>
    /// Prefers the file name taken from the local path, so the result can differ from the storage
    /// provider's display name; a null file gives an empty string.
    /// </summary>
    public static string RawName(this IStorageFile? file)
    {
        if (file == null)
        {
            return "";
        }

        var path = CommonUtils.LocalPath(file);
        if (path.Length > 0)
        {
            return CommonUtils.GetFileName(path);
        }

        return file.Name;
    }

    /// <summary>
    /// Same lookup as the IStorageFile overload; the null check only matters for callers that pass
    /// null despite the non-nullable parameter.
    /// </summary>
    public static string RawName(this IStorageItem file)
    {
        if (file == null)
        {
            return "";
        }

        var path = CommonUtils.LocalPath(file);
        if (path.Length > 0)
        {
            return CommonUtils.GetFileName(path);
        }

        return file.Name;
    }

    /// <summary>
    /// Returns the full local path when there is one, otherwise only the item name, so callers
    /// cannot assume the result is a path.
    /// </summary>
    public static string PathOrName(this IStorageFile? file)
    {
        if (file == null)
        {
            return "";
        }

        var path = CommonUtils.LocalPath(file);
        return path.Length > 0 ? path : file.Name;
    }

    /// <summary>
    /// Drops empty entries, so "a,,b" split on ',' gives two items, not three.
    /// </summary>
    public static string[] SplitEx(this string str, params char[] separator)
    {
        return str.Split(separator, StringSplitOptions.RemoveEmptyEntries);
    }
    
    /// <summary>
    /// The search text is matched literally and without regard to case, and every match is
    /// replaced.
    /// </summary>
    public static string ReplaceIgnoreCase(this string str, string findMe, string newValue)
    {
        // Escape possible regex characters
        findMe = Regex.Escape(findMe);

        // Prevent $1 replacements.
        newValue = Regex.Replace(newValue, @"\$(?=\d)", "$$$$");

        // A "$" followed by a digit was doubled above, so "$1" in the new value is inserted as
        // written rather than as a group reference.
        return Regex.Replace(str, findMe, newValue, RegexOptions.IgnoreCase);
    }

    ///<summary>
    /// Insertion sort is a fast, stable sort available to support TimSort.
    ///
    /// Time complexity of O(n\^2) in the worst case, and \Theta(n) in the best case
    /// (for example, if the list is already sorted).
    ///</summary>
    ///<exception cref="ArgumentNullException">When list is null.</exception>
    ///<typeparam name="T">The type of value stored in the list.</typeparam>
    ///<param name="list">The list to be sorted.</param>
    public static void InsertionSort<T>(this List<T> list) where T : IComparable<T>
    {
        // Stable because an element only moves past neighbours that compare strictly greater;
        // equal items keep their order.
        if (list == null) throw new ArgumentNullException("list");
        var size = list.Count;
        for (var i = 1; i < size; i++)
        {
            var next = list[i];
            int index = i - 1;
            // Shifts larger elements one slot right until the insertion point for next is found.
            for (; index >= 0 && list[index].CompareTo(next) > 0; index--)
            {
                list[index + 1] = list[index];
            }
            list[index + 1] = next;
        }
    }

    ///<summary>
    /// Sorts the list with a stable TimSort; falls back to insertion sort if that fails.
    ///</summary>
    ///<typeparam name="T">Comparable object</typeparam>
    ///<param name="list">List to be sorted.</param>
    public static void TimSort<T>(this List<T> list) where T : IComparable<T>
    {
        // If TimSort throws, the list is sorted again by natural order, since InsertionSort takes
        // no comparison.
        try
        {
            TimSortHelper<T>.SortWithComparison(list, null);
        }
        catch (Exception)
        {
            InsertionSort(list);
        }
    }

    ///<summary>
    /// Sorts the list with a stable TimSort; falls back to insertion sort if that fails.
    ///</summary>
    ///<param name="list">List to be sorted.</param>
    ///<param name="c">The comparison method</param>
    public static void TimSort<T>(this List<T> list, Comparison<T> c) where T : IComparable<T>
    {
        // The fallback ignores c and sorts by T's natural ordering, which can give a different
        // order from c.
        try
        {
            TimSortHelper<T>.SortWithComparison(list, c);
        }
        catch (Exception)
        {
            InsertionSort(list);
        }
    }

    ///<summary>
    /// Sorts the list with a stable TimSort; falls back to insertion sort if that fails.
    ///</summary>
    ///<param name="list">List to be sorted.</param>
    ///<param name="c">The comparison method</param>
    public static void TimSort<T>(this List<T> list, IComparer<T> c) where T : IComparable<T>
    {
        // As with the Comparison overload, the fallback ignores the comparer and uses natural
        // ordering.
        try
        {
            TimSortHelper<T>.SortWithComparer(list, c);
        }
        catch (Exception)
        {
            InsertionSort(list);
        }
    }

    public static bool IsShown(this Window dialog)
    {
        return dialog.IsVisible;
    }

    public static bool EqualsIgnoreCase(this string src, string other)
    {
        return src.Equals(other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Deletes IStorageItem and ignore exceptions.
    /// </summary>
    /// <param name="item"></param>
    public static async Task<bool> SafeDeleteAsync(this IStorageItem item)
    {
        // Any exception turns into false, so the caller learns only whether the delete succeeded,
        // not why it failed.
        try
        {
            await item.DeleteAsync();
            return true;
        } catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Android-style map access: the value for the key, or the type's default when absent.
    /// </summary>
    public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key) where TKey : notnull
    {
        return map.TryGetValue(key, out TValue value) ? value : default;
    }

    public static void Put<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key, TValue value) where TKey : notnull
    {
        map[key] = value;
    }

    public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key, TValue defaultValue) where TKey : notnull
    {
        return map.TryGetValue(key, out TValue value) ? value : defaultValue;
    }
}
