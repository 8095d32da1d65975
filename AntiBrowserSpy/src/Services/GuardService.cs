/*
 * Coordinates two protection features for the installed browsers, a browser check service and a
 * stealth browser service, and decides when to remind the user about browser scores. The
 * constructor loads the installed browser view models and listens for install changes. It turns
 * stealth off when the app variant cannot use it, starts each enabled feature, and starts a timer
 * that fires after five minutes and then every eight hours. Each tick runs
 * ShowNotificationIfRequired on the dispatcher, which publishes a score-reminder event. Close
 * stops the features and returns false while anonymized browsers still need handling, so the
 * caller can defer shutdown.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace AntiBrowserSpy.Services
{
    /// <summary>
    /// ABS-specific orchestration for browser score checks and stealth-browser anonymization.
    /// </summary>
    public sealed class GuardService
    {
        private readonly IAbLog _log;
        private readonly Dispatcher _dispatcher;
        private readonly AppInformation _appInformation;
        private readonly AppSettings _appSettings;
        private readonly IMessageHub _messageHub;
        private readonly BrowserCheckService _browserCheckService;
        private readonly StealthBrowserService _stealthBrowserService;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly IAppVariantInfoProvider _appVariantInfoProvider;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        /// <summary>
        /// Filled by InitBrowser and extended by OnIsInstalledChanged; this class only ever adds to
        /// it.
        /// </summary>
        private readonly List<BrowserViewModel> _browserViewModels = new();
        /// <summary>
        /// Only browsers of these types, whose browser object also implements IAnonymize, are
        /// handed to the stealth browser service.
        /// </summary>
        private readonly List<BrowserType> _stealthBrowserSupportedBrowserTypes = new()
            { BrowserType.Chrome, BrowserType.Firefox, BrowserType.LibreWolf, BrowserType.Mullvad, BrowserType.Tor };
        private readonly Timer _checkTimer;
        /// <summary>
        /// Lets Close run more than once, for example after a deferred shutdown is requested again,
        /// without disposing the timer twice.
        /// </summary>
        private bool _checkTimerDisposed;

        public bool IsStealthBrowserServiceActive => _stealthBrowserService.IsActive;

        public GuardService(
            IAbLog log,
            IMessageHub messageHub,
            Dispatcher dispatcher,
            AppInformation appInformation,
            AppSettings appSettings,
            BrowserCheckService browserCheckService,
            StealthBrowserService stealthBrowserService,
            IBrowserManagementService browserManagementService,
            IAppVariantInfoProvider appVariantInfoProvider,
            ISessionBrowserSelectionService sessionBrowserSelectionService)
        {
            _log = log;
            _messageHub = messageHub;
            _dispatcher = dispatcher;
            _appInformation = appInformation;
            _appSettings = appSettings;
            _browserCheckService = browserCheckService;
            _stealthBrowserService = stealthBrowserService;
            _browserManagementService = browserManagementService;
            _appVariantInfoProvider = appVariantInfoProvider;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;

            _messageHub.Subscribe<IsInstalledChangedEvent>(OnIsInstalledChanged);

            // Must run before StartStealthBrowser, which selects its browsers from
            // _browserViewModels.
            InitBrowser();

            // Variants without stealth-browser capability never activate it, even from stale settings.
            if (!_appVariantInfoProvider.Capabilities.CanUseStealthBrowser) _appSettings.GuardStealthBrowserEnabled = false;
            // The capability check comes before the start call, so a stale true setting cannot
            // start stealth on a variant without it.
            if (_appSettings.GuardStealthBrowserEnabled) StartStealthBrowser();
            if (_appSettings.GuardBrowserCheckEnabled) StartBrowserCheck();
            // The TimeSpans convert to 300000 and 28800000 milliseconds, both within int range.
            _checkTimer = new Timer(CheckBrowserScore, null, (int)TimeSpan.FromMinutes(5).TotalMilliseconds, (int)TimeSpan.FromHours(8).TotalMilliseconds);
        }

        public void StartStealthBrowser()
        {
            // The static set is emptied so a new run starts with no anonymized types; Close reads
            // its Count to decide on deferral.
            StealthBrowserService.AnonymizedBrowserTypes.Clear();
            // For example, with Chrome and Tor installed and both browser objects implementing
            // IAnonymize, both are passed to Start; a browser of any other type is dropped.
            var stealthBrowserSupportedBrowsers = _browserViewModels.Select(x => x.GetBrowser()).OfType<IAnonymize>().Where(x => _stealthBrowserSupportedBrowserTypes.Contains(x.BrowserType)).ToList();
            // With an empty selection the service is not started and only a log line is written.
            if (stealthBrowserSupportedBrowsers is { Count: > 0 })
                _stealthBrowserService.Start(stealthBrowserSupportedBrowsers);
            else
                _log.Info($"No StealthBrowser-supported browser found. Stopping StealthBrowser service...");
        }

        /// <summary>
        /// With closeAppAfter true, only the notification is shown and the service keeps running;
        /// with false, the service is also stopped.
        /// </summary>
        public void StopStealthBrowser(bool closeAppAfter)
        {
            _stealthBrowserService.ShowAnonymizedBrowserActiveNotification(closeAppAfter);
            if (!closeAppAfter)
                _stealthBrowserService?.Stop();
        }

        public void StartBrowserCheck() => _browserCheckService.Start();

        public void StopBrowserCheck() => _browserCheckService.Stop();

        // GuardService owns feature lifecycle, not the shutdown policy. It may defer its own
        // stealth-browser cleanup work; the caller decides whether to wait or how to exit.
        public bool Close()
        {

            if (!_checkTimerDisposed)
            {
                _checkTimerDisposed = true;
                _checkTimer.Dispose();
            }

            if (_browserCheckService.IsActive) StopBrowserCheck();

            if (_stealthBrowserService.IsActive)
            {
                // While any browser is still anonymized, the service stays active and false tells
                // the caller to wait; ApplicationShutdownService then switches WPF to explicit
                // shutdown.
                if (StealthBrowserService.AnonymizedBrowserTypes.Count > 0)
                {
                    StopStealthBrowser(true);

                    return false;
                }

                StopStealthBrowser(false);
            }

            return true;
        }

        /// <summary>
        /// Check browsers scores and only show score notification if any is required
        /// </summary>
        public void ShowNotificationIfRequired()
        {
            // The session's default browser takes priority. For example, with Chrome and Firefox
            // allowed and Chrome as the default: if Chrome is due, only Chrome is reported; if
            // only Firefox is due, the reminder lists Firefox.
            var allowedBrowserTypes = _sessionBrowserSelectionService.GetAllowedInstalledBrowserTypes();
            var sessionDefaultBrowser = _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser && allowedBrowserTypes.Contains(x.BrowserType));
            if (sessionDefaultBrowser != null && ScoreNotificationHelper.CheckReminderNotification(_appSettings, sessionDefaultBrowser.BrowserType))
            {
                ShowScoreReminderNotification([sessionDefaultBrowser.BrowserType]);
                return;
            }

            var belowGoalBrowserTypes = allowedBrowserTypes.Where(x => ScoreNotificationHelper.CheckReminderNotification(_appSettings, x)).ToList();
            if (belowGoalBrowserTypes.Any())
                ShowScoreReminderNotification(belowGoalBrowserTypes);
        }

        private void InitBrowser() => _browserViewModels.AddRange(_browserManagementService.GetAllInstalledBrowsers());

        /// <summary>
        /// The timer callback runs on a thread-pool thread, so the check is marshalled onto the UI
        /// dispatcher; the state argument is the null given at creation.
        /// </summary>
        private void CheckBrowserScore(object state) => _dispatcher.InvokeIfRequiredSync(ShowNotificationIfRequired);

        private void ShowScoreReminderNotification(List<BrowserType> browserTypes) => _dispatcher.InvokeIfRequiredSync(() => _messageHub.PublishOnUIThread(new ShowScoreReminderNotificationEvent(browserTypes)));

        private void OnIsInstalledChanged(IsInstalledChangedEvent message)
        {
            // A browser installed after the start joins the list, so score reminders and a restart
            // of the stealth browser see it.
            if (message.IsInstalled && _browserViewModels.All(x => x.BrowserType != message.BrowserType))
                _browserViewModels.Add(_browserManagementService.GetBrowserViewModelByBrowserType(message.BrowserType));

            // A fresh view model is fetched for the changed type and the stealth service is told
            // whether it was installed or removed.
            if (_stealthBrowserService.IsActive && _stealthBrowserSupportedBrowserTypes.Contains(message.BrowserType))
                _stealthBrowserService.UpdateBrowser(_browserManagementService.GetBrowserViewModelByBrowserType(message.BrowserType).GetBrowser(), message.IsInstalled);
        }
    }
}
