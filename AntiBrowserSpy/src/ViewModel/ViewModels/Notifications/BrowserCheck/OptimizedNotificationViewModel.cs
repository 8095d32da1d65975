/*
 * Supplies the translated title, the "optimized" subtext and the list of settings that were
 * switched, for the notification shown after an optimization.
 */
using System.Collections.Generic;
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications.BrowserCheck
{
    public sealed class OptimizedNotificationViewModel
    {
        private readonly ILanguage _language;

        public string Text => _language.GetTranslation("AntiBrowserSpy.Guard.BrowserCheck");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.Guard.Optimized");

        /// <summary>
        /// Stored as passed in, without a copy, unlike the optimize view model.
        /// </summary>
        public IEnumerable<BrowserSettingViewModel> BrowserSettingViewModels { get; }

        public OptimizedNotificationViewModel(ILanguage language, IEnumerable<BrowserSettingViewModel> browserSettingViewModels)
        {
            _language = language;
            BrowserSettingViewModels = browserSettingViewModels;
        }

        public delegate OptimizedNotificationViewModel Factory(IEnumerable<BrowserSettingViewModel> browserSettingViewModels);
    }
}
