using TorroVia.Core.Enums;
using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// BrowserType to BrowserName Converter
    /// Returns the string value of the translator
    /// </summary>
    [ValueConversion(typeof(BrowserType), typeof(string))]
    public sealed class BrowserTypeToBrowserNameConverter : IValueConverter
    {
        /// <summary>
        /// Passed to the display-text helper so browser names appear in the current UI language.
        /// </summary>
        private readonly ILanguage _language;

        public BrowserTypeToBrowserNameConverter(ILanguage language)
        {
            _language = language;
        }

        /// <summary>
        /// Returns the translated string value of the given browser type
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Not implemented</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unset or unexpected values, such as null during binding setup, yield an empty string
            // instead of throwing.
            if (value is BrowserType)
            {
                BrowserType bt = (BrowserType)value;
                // The third argument is passed as null, so the parameter of this converter is
                // ignored.
                return BrowserDisplayTextHelper.GetDisplayText(bt, _language, null);
            }
            else
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
