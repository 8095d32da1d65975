/*
 * Describes one cleaning outcome: the browser's icon, a translated title and description for the
 * cleaned data type, and a success flag. Translation keys are built from the enum member name, so
 * member X reads AntiBrowserSpy.Cleanings.X.Title and AntiBrowserSpy.Cleanings.X.Description.
 */
using System;
using System.Windows.Controls;
using AbLanguage.Interface;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Helpers;

namespace AntiBrowserSpy.Cleanup.ViewModel.ViewModels
{
    internal sealed class CleaningResultViewModel
    {
        private readonly ILanguage _language;
        private readonly BrowserType _browserType;
        private readonly string _translationBaseName;

        public bool Result { get; }
        /// <summary>
        /// The icon is requested from IconHelper on every read.
        /// </summary>
        public UserControl Icon => IconHelper.GetIconForBrowser(this._browserType);
        public string Title => _language.GetTranslation(this._translationBaseName + ".Title");
        public string Description => _language.GetTranslation(this._translationBaseName + ".Description");

        public CleaningResultViewModel(
            ILanguage language,
            BrowserType browserType,
            CleaningDataType cleaningDataType,
            bool result)
        {
            this._language = language;
            this._browserType = browserType;
            // Enum.GetName returns null for an undefined value, and string.Concat treats null as
            // empty, which leaves the base as AntiBrowserSpy.Cleanings.
            this._translationBaseName = string.Concat("AntiBrowserSpy.Cleanings.", Enum.GetName(typeof(CleaningDataType), cleaningDataType));
            this.Result = result;
        }

        /// <summary>
        /// Callers supply only the browser, data type and result; Autofac injects the language.
        /// </summary>
        public delegate CleaningResultViewModel Factory(BrowserType browserType, CleaningDataType cleaningDataType, bool result);
    }
}
