/*
 * Trial-expiry notification that opens the application with the trial screen requested, and
 * reports the remaining days in its subtext.
 */
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public sealed class TrialNotificationViewModel : OpenApplicationNotificationViewModelBase
    {
        private readonly ILanguage _language;
        private readonly int _daysLeft;

        public string Text => _language.GetTranslation("AntiBrowserSpy.Notification.Trial.Title");

        /// <summary>
        /// Fills the translation's format items with _daysLeft. For example, with a template
        /// containing {0} and daysLeft 5, the 5 appears in place of {0}.
        /// </summary>
        public string Subtext => string.Format(_language.GetTranslation("AntiBrowserSpy.Notification.Trial.Description"), _daysLeft);

        public TrialNotificationViewModel(ILanguage language,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            int daysLeft) 
            : base(messageHub, appVariantInfoProvider, true)
        {
            _language = language;
            _daysLeft = daysLeft;
        }

        public delegate TrialNotificationViewModel Factory(int daysLeft);
    }
}
