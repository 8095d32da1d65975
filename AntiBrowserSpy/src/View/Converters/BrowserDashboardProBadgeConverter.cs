/*
 * Decides whether a browser entry shows a pro badge: the binding passes a BrowserType and a bool,
 * and the result is true only when the bool is true and the injected selection service reports
 * that browser as pro gated.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Interfaces;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Displays the pro badge when the second value is true
    /// and the session selection service reports the browser as pro gated.
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    public sealed class BrowserDashboardProBadgeConverter : IMultiValueConverter
    {
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;

        public BrowserDashboardProBadgeConverter(ISessionBrowserSelectionService sessionBrowserSelectionService)
        {
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or a first value that is not a BrowserType, yields false
            // instead of throwing.
            if (values == null || values.Length < 2)
            {
                return false;
            }

            BrowserType browserType;
            if (values[0] is BrowserType value)
            {
                browserType = value;
            }
            else
            {
                return false;
            }

            // A null or non-bool second value counts as false, and because of the short-circuit
            // the service is not queried then.
            bool proProductCurrent = values[1] is bool isProProductCurrent && isProProductCurrent;
            return proProductCurrent && _sessionBrowserSelectionService.IsBrowserProGated(browserType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
