/*
 * Builds the browser settings status line by passing the bound int and a table of resource keys to
 * TextBlockConverterHelper.CreateRecommendedBrowserTextBlock, which returns the TextBlock. The
 * table has the same left-hand names as the cleanings converter, but its text keys point to the
 * anti-spy browser settings texts.
 */
using AntiBrowserSpy.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Returns the string for the maximum achievable score and the with each browser setting possible increase of the score
    /// </summary>
    [ValueConversion(typeof(int), typeof(TextBlock))]
    public class RecommendedBrowserSettingsConverter : IValueConverter
    {
        /// <summary>
        /// The text keys come in three groups (all optimized, one not optimized, multiple not
        /// optimized); the last three entries are Run style keys shared with the cleanings table.
        /// </summary>
        private readonly Dictionary<string, string> _keys = new Dictionary<string, string>
        {
            { "allOptimized1" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.AllOptimized1" },
            { "allOptimized2" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.AllOptimized2" },

            { "oneNotOptimized1" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.OneSettingNotOptimized1" },
            { "oneNotOptimized2" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.OneSettingNotOptimized2" },
            { "oneNotOptimized3" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.OneSettingNotOptimized3" },

            { "multipleNotOptimized1" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.MultipleSettingsNotOptimized1" },
            { "multipleNotOptimized2" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.MultipleSettingsNotOptimized2" },
            { "multipleNotOptimized3" , "AntiBrowserSpy.AntiSpy.BrowserSettings.Status.MultipleSettingsNotOptimized3" },

            { "runNotRecommendedStyle" , "Run.NotRecommendedSettingsHeader" },
            { "runRecommendedStyle" , "Run.RecommendedSettingsHeader" },
            { "runSettingsStyle" , "Run.SettingsHeader" }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-int bound value makes this unboxing cast throw.
            return TextBlockConverterHelper.CreateRecommendedBrowserTextBlock((int)value, _keys);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
