using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.View.Controls.Icons;

namespace AntiBrowserSpy.Commons.View.Converters
{
    /// <summary>
    /// Converts a BrowserType enum value to its corresponding icon control.
    /// </summary>
    [ValueConversion(typeof(BrowserType), typeof(UserControl))]
    public class BrowserTypeToIconConverter : IValueConverter
    {
        #region Methode

        /// <summary>
        /// Converts the BrowserType enum value to the corresponding browser icon.
        /// </summary>
        /// <param name="value">The BrowserType to convert.</param>
        /// <param name="targetType">The type of the target property.</param>
        /// <param name="parameter">Optional parameter.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>A UserControl representing the browser icon, or null if not matched.</returns>
        public object? Convert(object value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Unboxing throws if the bound value is null or not a BrowserType.
            var browserType = (BrowserType) value;

            // A new control is built on every call, because a WPF element can have only one visual
            // parent and cannot be shared between bindings.
            switch (browserType)
            {
                case BrowserType.Chrome:
                    return new ChromeIcon();
                case BrowserType.Firefox:
                    return new FirefoxIcon();
                case BrowserType.Edge:
                    return new EdgeIcon();
                case BrowserType.Opera:
                    return new OperaIcon();
                case BrowserType.Brave:
                    return new BraveIcon();
                case BrowserType.TOnline:
                    return new TOnlineIcon();
                case BrowserType.Vivaldi:
                    return new VivaldiIcon();
                // Any value without a case yields null, so the target shows no icon, and a new
                // enum member needs its own case here.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Does not support conversion from the target back to the source.
        /// </summary>
        /// <param name="value">The value that is returned from the target.</param>
        /// <param name="targetType">The type of the target.</param>
        /// <param name="parameter">Optional parameter.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>Binding.DoNothing.</returns>
        public object? ConvertBack(object value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Binding.DoNothing leaves the source untouched, so a two-way binding never writes an
            // icon back.
            return Binding.DoNothing;
        }

        #endregion
    }
}
