using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Sets the visibility of a control depending on if the different string values are all the same
    /// If the latter is the case a given scenario will return false
    /// If it is false a visibility.collapsed will be returned
    /// </summary>
    [ValueConversion(typeof(string[]), typeof(Visibility))]
    public class MultiStringToVisibilityConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact text "inverted" swaps the two results.
            bool inverted = parameter != null && "inverted".Equals(parameter.ToString());
                        
            // If values == null return something suitable
            if (values.Any(x => x == null))
                return inverted ? Visibility.Visible : Visibility.Collapsed;

            string[] arr = values.Select(x => (x == null) ? null : x.ToString()).ToArray();

            // Compares with string.Equals, so the match is ordinal and case-sensitive.
            bool strMatch = arr.All(y => y.Equals(arr[0]));

            if(strMatch)
                return inverted ? Visibility.Collapsed : Visibility.Visible;
            else
                return inverted ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
