/*
 * Opening-application notification for a pending session browser; it passes false so the trial
 * screen is not requested.
 */
using AntiBrowserSpy.Commons.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public sealed class SessionBrowserPendingNotificationViewModel : OpenApplicationNotificationViewModelBase
    {
        public SessionBrowserPendingNotificationViewModel(IMessageHub messageHub, IAppVariantInfoProvider appVariantInfoProvider) 
            : base(messageHub, appVariantInfoProvider, false)
        {
        }

        public delegate SessionBrowserPendingNotificationViewModel Factory();
    }
}
