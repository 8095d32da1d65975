/*
 * Runs the system-tray icon and the app's pop-up notifications on top of the NotificationService
 * base, which receives a translation-key table and provides ShowNotification,
 * ClearCurrentNotification and Close. The constructor stores its dependencies and hooks the
 * session-browser confirmation event. It may then show the pending-selection or startup
 * notification at once, and subscribes to message-hub events. Each event handler builds a
 * notification view whose DataContext comes from an injected view-model factory, then passes it to
 * ShowNotification. Two flags limit the automatic pending and startup notifications to one showing
 * each. The tray menu and double-click either publish ShowApplicationEvent or ask
 * ApplicationShutdownService to shut down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlbeLix.Helpers;
using AlbeLix.Models;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Service;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Notifications;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications;
using AbNotification;
using Easy.MessageHub;

namespace AntiBrowserSpy.Services
{
    /// <summary>
    /// Displays notification if required
    /// Shows/hides systray icon
    /// </summary>
    public sealed class AbsNotificationService : NotificationService
    {
        private readonly IMessageHub _messageHub;
        private readonly Dispatcher _dispatcher;
        private readonly AppSettings _appSettings;
        private readonly ApplicationShutdownService _applicationShutdownService;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        private readonly TrialNotificationViewModel.Factory _createTrialNotificationVm;
        private readonly CloseToTrayNotificationViewModel.Factory _createCloseToTrayNotificationVm;
        private readonly SessionBrowserPendingNotificationViewModel.Factory _createSessionBrowserPendingNotificationVm;
        private readonly ScoreReminderNotificationViewModel.Factory _createScoreReminderNotificationVm;
        private bool _startupMonitoringNotificationShown;
        private bool _sessionBrowserPendingNotificationShown;

        /// <summary>
        /// Maps the lookup names read through _translationKeys in CreateContextMenu to language
        /// keys. It has to be static because it is passed in the base constructor call, where
        /// instance fields cannot be referenced yet.
        /// </summary>
        private static readonly Dictionary<string, string> _notificationTranslationKeys = new()
        {
            { "ShowMenuItemString", "AntiBrowserSpy.ContextMenu.Open" },
            { "ExitMenuItemString", "AntiBrowserSpy.ContextMenu.Close" },
            { "StartNotificationString", "AntiBrowserSpy.ContextMenu.StartNotification" },
            { "AppNameString", "AntiBrowserSpy.AppName" }
        };

        public AbsNotificationService(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            Dispatcher dispatcher,
            AppInformation appInformation,
            AppSettings appSettings,
            ApplicationShutdownService applicationShutdownService,
            ISessionBrowserSelectionService sessionBrowserSelectionService,
            NotificationManager notificationManager,
            TrialNotificationViewModel.Factory trialNotificationVmFactory,
            CloseToTrayNotificationViewModel.Factory closeToTrayNotificationVmFactory,
            SessionBrowserPendingNotificationViewModel.Factory sessionBrowserPendingNotificationVmFactory,
            ScoreReminderNotificationViewModel.Factory scoreReminderNotificationVmFactory,
            bool isMinimizedMode) :
            base(log, notificationManager, appInformation, language, _notificationTranslationKeys, false)
        {
            _messageHub = messageHub;
            _dispatcher = dispatcher;
            _appSettings = appSettings;
            _applicationShutdownService = applicationShutdownService;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            _createTrialNotificationVm = trialNotificationVmFactory;
            _createCloseToTrayNotificationVm = closeToTrayNotificationVmFactory;
            _createSessionBrowserPendingNotificationVm = sessionBrowserPendingNotificationVmFactory;
            _createScoreReminderNotificationVm = scoreReminderNotificationVmFactory;
            // Hooked before the initial Try calls, so a confirmation clears any pending
            // notification shown below and re-runs the startup check.
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;

            // The pending notification needs RequiresStartupSelection to be true and the startup
            // notification needs it to be false, so at most one of the two appears during
            // construction.
            TryShowSessionBrowserPendingNotification(isMinimizedMode);
            TryShowStartupMonitoringNotification();

            _messageHub.Subscribe<ShowApplicationEvent>(OnShowApplication);
            _messageHub.Subscribe<ShowTrialNotificationEvent>(OnShowTrialNotification);
            _messageHub.Subscribe<ShowCloseToTrayNotificationEvent>(OnShowCloseToTrayNotification);
            // This path calls the show method directly, bypassing the once-only flag and the
            // minimized-mode check, so every such event shows the notification again.
            _messageHub.Subscribe<ShowSessionBrowserPendingNotificationEvent>(_ => ShowSessionBrowserPendingNotification());
            _messageHub.Subscribe<ShowScoreReminderNotificationEvent>(OnShowScoreReminderNotification);
        }

        private void OnShowApplication(ShowApplicationEvent message)
        {
            // Only events with DismissNotification set remove the current notification; any other
            // ShowApplicationEvent leaves it visible.
            if (message.DismissNotification)
            {
                // AppStart-Benachrichtigung soll verschwinden sobald die App automatisch angezeigt wird
                ClearCurrentNotification();
            }
        }

        /// <summary>
        /// Clearing first removes the pending-selection notification. The startup notification then
        /// appears only if it has not been shown yet, the setting allows it, and startup selection
        /// is no longer required.
        /// </summary>
        private void OnSessionBrowserConfirmed(object? sender, EventArgs e)
        {
            ClearCurrentNotification();
            TryShowStartupMonitoringNotification();
        }

        private void TryShowSessionBrowserPendingNotification(bool isMinimizedMode)
        {
            // Outside minimized mode nothing is shown here, and after one showing the flag blocks
            // repeats.
            if (_sessionBrowserPendingNotificationShown || !isMinimizedMode)
            {
                return;
            }

            if (!_sessionBrowserSelectionService.RequiresStartupSelection)
            {
                return;
            }

            // The flag is set only after the notification is shown, so an early return leaves a
            // later attempt possible.
            ShowSessionBrowserPendingNotification();
            _sessionBrowserPendingNotificationShown = true;
        }

        private void TryShowStartupMonitoringNotification()
        {
            // Checks run cheapest first: the once-only flag, then the user setting, then whether a
            // session browser still has to be chosen.
            if (_startupMonitoringNotificationShown)
            {
                return;
            }

            if (!_appSettings.ShowStartNotification)
            {
                return;
            }

            if (_sessionBrowserSelectionService.RequiresStartupSelection)
            {
                return;
            }

            ShowStartupMonitoringNotification();
            _startupMonitoringNotificationShown = true;
        }

        protected override ContextMenu CreateContextMenu()
        {
            var contextMenu = new ContextMenu();

            //Open
            var showMenuItem = new MenuItem
            {
                Header = _language.GetTranslation(_translationKeys["ShowMenuItemString"])
            };
            // Both the menu item and a tray double-click go through ShowAntiBrowserSpy, so the
            // window opens the same way either way.
            showMenuItem.Click += (_, _) => ShowAntiBrowserSpy();

            //Close
            var exitMenuItem = new MenuItem
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["ExitMenuItemString"]), _appName)
            };
            // The exit label is a format string with _appName inserted. The shutdown request is
            // marshalled to the dispatcher, and TryRequestShutdown may return false and defer
            // while stealth-browser cleanup is still running.
            exitMenuItem.Click += (_, _) => DispatcherHelper.InvokeIfRequired(_dispatcher, () => _applicationShutdownService.TryRequestShutdown(ApplicationShutdownReasons.TrayContextMenuExit));

            contextMenu.Items.Add(showMenuItem);
            contextMenu.Items.Add(exitMenuItem);
            return contextMenu;
        }

        /// <summary>
        /// Clean close only
        /// </summary>
        public void ReleaseTrayIcon() => Close();

        /// <summary>
        /// Force Open on double click
        /// </summary>
        protected override void DoubleClick(object obj) => ShowAntiBrowserSpy();

        /// <summary>
        /// Publishes on the UI thread, so tray callbacks can trigger the main window from any
        /// thread.
        /// </summary>
        private void ShowAntiBrowserSpy() => _messageHub.PublishOnUIThread(new ShowApplicationEvent(false, true));

        private void OnShowTrialNotification(ShowTrialNotificationEvent message)
        {
            // The remaining trial days from the event go into the view model; the view is shown
            // with a duration argument of 20000.
            var trialNotification = new TrialNotification { DataContext = _createTrialNotificationVm(message.DaysLeft) };
            ShowNotification(trialNotification, 20000);
        }

        private void OnShowCloseToTrayNotification(ShowCloseToTrayNotificationEvent message)
        {
            ShowCloseToTrayNotification(message.ForceNotification);
        }

        /// <summary>
        /// The only caller passes the event's ForceNotification flag; the default of false makes
        /// the user setting decide.
        /// </summary>
        private void ShowCloseToTrayNotification(bool forceNotification = false)
        {
            // Show when hint setting is active or user explicitly wants to see it
            if (!forceNotification && !_appSettings.ShowCloseToTrayNotification)
            {
                return;
            }

            var closeToTrayNotification = new CloseToTrayNotification { DataContext = _createCloseToTrayNotificationVm() };
            ShowNotification(closeToTrayNotification, 20000);
        }

        private void ShowSessionBrowserPendingNotification()
        {
            var notification = new SessionBrowserPendingNotification
            {
                DataContext = _createSessionBrowserPendingNotificationVm()
            };

            // Unlike the other notifications, no duration argument is passed, so the base class's
            // default applies.
            ShowNotification(notification);
        }

        private void OnShowScoreReminderNotification(ShowScoreReminderNotificationEvent message)
        {
            // A null or empty browser list produces no notification, since there would be nothing
            // to remind about.
            if (message.BrowserTypes == null || !message.BrowserTypes.Any())
            {
                return;
            }

            // Let any active cleaning session own the foreground UI
            if (InFileParameterHelper.IsCleaningActiveLockSet(_appInformation))
            {
                return;
            }

            // The view model receives the full list of browser types, and the view is shown with a
            // duration argument of 10000.
            var notification = new ScoreReminderNotification
            {
                DataContext = _createScoreReminderNotificationVm(message.BrowserTypes)
            };
            ShowNotification(notification, 10000);
        }
    }
}
