/*
 * Supplies tooltip text for a browser icon, built by BrowserDisplayTextHelper from the browser
 * type, its version string and the current language.
 */
using TorroVia.Core.Enums;
using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using AlbeLix.ViewModels;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class IconToolTipViewModel : BaseViewModel
    {
        #region Fields

        private readonly ILanguage _language;

        #endregion
        
        #region Properties

        public BrowserType BrowserType { get; set; }
        public string BrowserVersion { get; set; }
        /// <summary>
        /// Computed on every read. Setting BrowserType or BrowserVersion raises no notification, so
        /// bound views show the text they read earlier.
        /// </summary>
        public string ToolTipText => BrowserDisplayTextHelper.GetDisplayText(BrowserType, _language, BrowserVersion);
        #endregion
        #region Constructor & Destructor

        public IconToolTipViewModel(ILanguage language, BrowserType browserType, string browserVersion)
        {
            _language = language;
            BrowserType = browserType;
            BrowserVersion = browserVersion;
        }
        #endregion
    }
}
