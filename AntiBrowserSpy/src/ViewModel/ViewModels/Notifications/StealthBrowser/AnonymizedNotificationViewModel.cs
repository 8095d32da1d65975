/*
 * Backs the anonymized notification for the stealth browser guard, with translated texts, the app
 * name suffix and an icon given by the caller through the factory.
 */
using System.Windows.Controls;
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Services;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications.StealthBrowser
{
    public sealed class AnonymizedNotificationViewModel
    {
        private readonly ILanguage _language;

        public string Text => _language.GetTranslation("AntiBrowserSpy.Guard.StealthBrowser");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.Guard.Anonymized");

        public UserControl Icon { get; }

        public string AppNameSuffix { get; }

        public AnonymizedNotificationViewModel(ILanguage language, 
            IAppVariantInfoProvider appVariantInfoProvider, 
            UserControl icon)
        {
            _language = language;

            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;

            Icon = icon;
        }

        /// <summary>
        /// The icon is the only value the caller passes; the language and variant provider come
        /// from whatever creates the delegate.
        /// </summary>
        public delegate AnonymizedNotificationViewModel Factory(UserControl icon);
    }
}
