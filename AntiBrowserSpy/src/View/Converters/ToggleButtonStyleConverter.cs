/*
 * Picks a toggle button style by resource key through the injected resource provider: true gives
 * the child style and false the normal one.
 */
using AlbeLix.Interfaces;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Returns the style type toggle button style (Style or ChildStyle) according to the bool value
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Style))]
    public sealed class ToggleButtonStyleConverter : IValueConverter
    {
        private readonly IAppResourceProvider _appResourceProvider;

        public ToggleButtonStyleConverter(IAppResourceProvider appResourceProvider)
        {
            _appResourceProvider = appResourceProvider;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool, since null or another type makes the cast throw, and
            // a missing or non-Style resource yields null.
            return (bool)value
                ? _appResourceProvider.FindResource("AntiBrowserSpyChildToggleButtonStyle") as Style 
                : _appResourceProvider.FindResource("AntiBrowserSpyToggleButtonStyle") as Style;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write-back is ignored.
            return Binding.DoNothing;
        }
    }
}
