/*
 * Backs the close-to-tray notification. Its DoNotShowAgain checkbox is a negated view of the
 * ShowCloseToTrayNotification app setting, and each change is written to that setting, announced
 * to the rest of the app through the message hub and raised as a property change.
 */
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public sealed class CloseToTrayNotificationViewModel : AntiBrowserSpyBaseViewModel
    {
        private readonly ILanguage _language;
        private readonly AppSettings _appSettings;

        public string AppNameSuffix { get; }

        public string Text => _language.GetTranslation("AntiBrowserSpy.Notification.CloseToTray.Title");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.CloseToTray.Description");

        /// <summary>
        /// True means the notification is suppressed; the getter and setter both invert the stored
        /// flag.
        /// </summary>
        public bool DoNotShowAgain
        {
            get => !_appSettings.ShowCloseToTrayNotification;
            set
            {
                _appSettings.ShowCloseToTrayNotification = !value;
                // Carries the changed property's name, so handlers of UpdateAppSettingsEvent know
                // which setting changed. MessageHub comes from the base view model.
                MessageHub.BeginPublishOnUIThread(new UpdateAppSettingsEvent(nameof(AppSettings.ShowCloseToTrayNotification)));
                InvokePropertyChanged(nameof(DoNotShowAgain));
            }
        }

        public CloseToTrayNotificationViewModel(ILanguage language,
            IMessageHub messageHub,
            AppSettings appSettings,
            IAppVariantInfoProvider appVariantInfoProvider)
            : base(messageHub)
        {
            _appSettings = appSettings;
            _language = language;
            
            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;
        }

        public delegate CloseToTrayNotificationViewModel Factory();
    }
}
