/*
 * One-way binding converter that returns the string at the index given by the converter parameter,
 * from a List<string> or string[]. Indexes out of range give an empty string, while other inputs
 * or a non-numeric parameter give DoNothing, leaving the target unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace MobileSheetsPro;

public class StringIndexConverter : IValueConverter
{
    /// <summary>
    /// Shared instance, so XAML can use the converter without declaring it as a resource.
    /// </summary>
    public static readonly StringIndexConverter Instance = new StringIndexConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is List<string> list && int.TryParse(parameter as string, out int index))
        {
            return index >= 0 && index < list.Count ? list[index] : "";
        }
        // Parameter "2" on {"a","b"} gives ""; a list with an unparsable parameter also ends up
        // here and, not being an array, gives DoNothing.
        return value is string[] stringArray && int.TryParse(parameter as string, out int index2) ? index2 >= 0 && index2 < stringArray.Length ? stringArray[index2] : "" : BindingOperations.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Binding back from the target is not supported.
        throw new NotSupportedException();
    }
}
