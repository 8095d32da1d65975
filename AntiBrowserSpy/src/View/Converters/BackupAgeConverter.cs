using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.ViewModel.ViewModels;
using System;
using System.Globalization;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Returns the backup age status
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public sealed class BackupAgeConverter : IValueConverter
    {
        /// <summary>
        /// All status texts share this prefix; the language resources must define each of the four
        /// keys built from it.
        /// </summary>
        private const string _baseResourceKey = "AntiBrowserSpy.BackupAge.Status.";

        private const string _noBackupsResKey = _baseResourceKey + "NoBackups";
        private const string _isCurrentResKey = _baseResourceKey + "IsCurrent";
        private const string _oneDayOldResKey = _baseResourceKey + "OneDayOld";
        private const string _multipleDaysOldResKey = _baseResourceKey + "MultipleDaysOld";

        // Style resource keys
        private const string _recommendedStyleResKey = "Run.RecommendedSettingsHeader";
        private const string _notRecommendedStyleResKey = "Run.NotRecommendedSettingsHeader";

        // Language service
        private readonly ILanguage _language;

        /// <summary>
        /// Creates an instance of BackupAgeConverter
        /// </summary>
        public BackupAgeConverter(ILanguage language)
        {
            _language = language;
        }

        /// <summary>
        /// Converts the value of an integer into the localized translation of the value parameter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; any other type throws an InvalidCastException.
            int val = (int)value;

            // Negative means no backup exists, 0 is current, 1 uses the singular text, and 2 or
            // more use the plural text.
            string resKey = val < 0 ? _noBackupsResKey : (val < 1) ? _isCurrentResKey : (val == 1) ? _oneDayOldResKey : _multipleDaysOldResKey;
            // Ages from 0 up to BackupViewModel.BackupAgeThreshold get the recommended style;
            // everything else, including negative values, gets the warning style.
            string styleKey = IntHelper.IsInRange(val, 0, BackupViewModel.BackupAgeThreshold) ? _recommendedStyleResKey : _notRecommendedStyleResKey;

            string text = _language.GetTranslation(resKey);
            // Turns a bare "[s]" marker in the translation into "[s=StyleKey]", so the text
            // renderer knows which Run style to apply.
            text = text.Replace("[s]", "[s=" + styleKey + "]");
            // The translation may use {0} as a placeholder for the age in days; any other brace in
            // the text must be escaped or Format throws.
            return string.Format(culture, text, val);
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
