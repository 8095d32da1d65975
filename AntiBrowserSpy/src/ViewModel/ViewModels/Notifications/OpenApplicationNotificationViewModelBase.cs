/*
 * Shared base for notifications whose command opens the main application. The command publishes a
 * ShowApplicationEvent on the UI thread. Its first argument is the trial-screen flag chosen by the
 * subclass, and its second argument is always true.
 */
using System.Windows.Input;
using AlbeLix.Commands;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public abstract class OpenApplicationNotificationViewModelBase
    {
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Fixed per subclass through the constructor: the session-pending notification passes
        /// false and the trial notification passes true.
        /// </summary>
        private readonly bool _showTrialScreenOnOpen;

        public string AppNameSuffix { get; }

        public ICommand OpenApplicationCommand { get; }

        protected OpenApplicationNotificationViewModelBase(IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            bool showTrialScreenOnOpen)
        {
            _messageHub = messageHub;
            _showTrialScreenOnOpen = showTrialScreenOnOpen;

            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;

            OpenApplicationCommand = new RelayCommand(OpenApplication);
        }

        private void OpenApplication(object obj)
        {
            _messageHub.PublishOnUIThread(new ShowApplicationEvent(_showTrialScreenOnOpen, true));
        }
    }
}
