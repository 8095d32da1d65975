/*
 * One selectable value of a setting, with a recommendation flag that the caller can set.
 */
using AbLanguage.Interface;
using System.Windows;

namespace AntiBrowserSpy.Model.Pedantic
{
    public sealed class PossibleValueDto
    {
        private readonly ILanguage _language;
        private readonly string _translationPrefix;
        private readonly string _settingType;
        private readonly string _possibleValue;

        /// <summary>
        /// Translated on every read and never cached; prefix P, setting S and value V give the key
        /// PS.V, with no dot added between prefix and setting.
        /// </summary>
        public string Title  => _language.GetTranslation($"{_translationPrefix}{_settingType}.{_possibleValue}");
        public bool IsRecommendation { get; set; }

        public PossibleValueDto(ILanguage language, string translationPrefix, string settingType, string possibleValue)
        {
            _language = language;
            _translationPrefix = translationPrefix;
            _settingType = settingType;
            _possibleValue = possibleValue;
        }
    }
}
