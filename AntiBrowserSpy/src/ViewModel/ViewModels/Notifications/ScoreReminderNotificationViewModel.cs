/*
 * Backs the score reminder notification for a set of browsers. It builds a name view model for
 * each browser type. Its command opens the application without the trial screen and then publishes
 * a clean-now event for the same browser types, in that order.
 */
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public sealed class ScoreReminderNotificationViewModel
    {
        private readonly ILanguage _language;
        private readonly IMessageHub _messageHub;
        private readonly List<BrowserType> _browserTypes;

        public string Text => _language.GetTranslation("AntiBrowserSpy.AppName");

        /// <summary>
        /// With an empty browser list the "Score" key is used; with one or more browsers the
        /// "Scores" key is used.
        /// </summary>
        public string Subtext => BrowserNameViewModels.Count == 0 ? 
            _language.GetTranslation("AntiBrowserSpy.Notification.Guard.Score") : 
            _language.GetTranslation("AntiBrowserSpy.Notification.Guard.Scores");

        public List<BrowserNameViewModel> BrowserNameViewModels { get; }

        public string AppNameSuffix { get; }

        public ICommand OpenApplicationCommand { get; }

        public ScoreReminderNotificationViewModel(ILanguage language,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            IEnumerable<BrowserType> browserTypes)
        {
            _language = language;
            _messageHub = messageHub;
            // The types are copied once, so the name list and the clean event both use the same
            // fixed set.
            _browserTypes = browserTypes.ToList();

            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;

            BrowserNameViewModels = _browserTypes.Select(bt => new BrowserNameViewModel(bt)).ToList();
            OpenApplicationCommand = new RelayCommand(OpenApplication);
        }

        private void OpenApplication(object obj)
        {
            _messageHub.PublishOnUIThread(new ShowApplicationEvent(false, true));
            // Published after the show event, and it passes the copied list itself, not a new
            // copy.
            _messageHub.PublishOnUIThread(new CleanBrowserNowEvent(_browserTypes));
        }

        public delegate ScoreReminderNotificationViewModel Factory(IEnumerable<BrowserType> browserTypes);
    }
}
