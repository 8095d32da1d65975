using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{

    /// <summary>
    /// Converts the ExpandDirection into the setting of the ScaleTransform for expanders ExpandDirections
    /// </summary>
    [ValueConversion(typeof(ExpandDirection), typeof(double), ParameterType = typeof(string))]
    public class ExpanderDirectionScaleConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter, the converter defaults to the "ScaleX" key.
            string converterKey = parameter?.ToString() ?? "ScaleX";

            // isScaleXKey is true for "ScaleX" and false for "ScaleY"; any other
            // key gives null and the value passes through unchanged.
            bool? isScaleXKey = converterKey switch
            {
                "ScaleX" => true,
                "ScaleY" => false,
                _ => (bool?)null
            };

            if (!(value is ExpandDirection expandDirection && isScaleXKey.HasValue))
                return value;

            switch (expandDirection)
            {
                case ExpandDirection.Down:
                    // Up and Down return 1 for the "ScaleX" key and 0 for the "ScaleY" key; Left
                    // and Right return the opposite.
                    return isScaleXKey == true ? 1.0 : 0.0;

                case ExpandDirection.Up:
                    return isScaleXKey == true ? 1.0 : 0.0;

                case ExpandDirection.Left:
                    return isScaleXKey == false ? 1.0 : 0.0;

                case ExpandDirection.Right:
                    return isScaleXKey == false ? 1.0 : 0.0;

                default:
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
