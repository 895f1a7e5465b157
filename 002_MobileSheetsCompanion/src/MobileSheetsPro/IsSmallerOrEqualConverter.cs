/*
 * Multi-binding converter that returns true when the first value, an int or a numeric string, is
 * at most the second value, which must be an int.
 */
using Avalonia.Data.Converters;

namespace MobileSheetsPro
{
    public class IsSmallerOrEqualConverter : IMultiValueConverter
    {

        public object Convert(IList<object?> values, Type targetType, Object? parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count != 2)
                throw new ArgumentException("ListSmallerOrEqualConverter: should have two values!");

            // The stars are strings ("1"…), so they are parsed.
            int? value1 = values[0] as Nullable<int> ?? (int.TryParse(values[0] as string, out var star) ? star : null);
            // A string in this position becomes null, so the result is false.
            int? value2 = values[1] as Nullable<int>;

            return (value1 <= value2) && (value1 != null) && (value2 != null);
        }
    }
}
