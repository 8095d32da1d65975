using AlbeLix.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Returns the color of the password box according to its border state dependending on the value
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Brush))]
    public sealed class WrongPasswordColorConverter : IValueConverter
    {
        private readonly IAppResourceProvider _appResourceProvider;

        public WrongPasswordColorConverter(IAppResourceProvider appResourceProvider)
        {
            _appResourceProvider = appResourceProvider;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True, a wrong password, uses the hint-box brush; false uses the normal border. A
            // non-bool value throws.
            return (bool)value
                ? _appResourceProvider.FindResource("Hintbox.Background") as Brush
                : _appResourceProvider.FindResource("TextBox.Static.Border") as Brush;
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.     CultureInfo culture)
        {
            // Returning Binding.DoNothing leaves the source untouched.
            return Binding.DoNothing;
        }
    }
}
