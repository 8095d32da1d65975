/*
 * Coordinates the two protection features, StealthBrowser and the browser check, over the
 * installed browsers, and periodically reminds the user about low privacy scores. The constructor
 * loads the installed browsers and starts each feature its setting allows. It also starts a timer
 * that first fires after five minutes and then every eight hours, marshalling the check onto the
 * captured dispatcher. Reminders cover the default browser alone when it is due, otherwise every
 * installed browser that is due. Close stops both features, but reports false and keeps the app
 * open while anonymized browsers still run.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AbNotification.Interface;
using AntiBrowserSpy.Commons.Helper;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Notifications;
using AntiBrowserSpy.ViewModel;
using AntiBrowserSpy.ViewModel.ViewModels;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Service
{
    public class GuardService : IHandle<IsInstalledChangedEvent>
    {
        #region Fields
        private readonly IAbLog _log;
        private readonly IEventAggregator _eventAggregator;
        private readonly AppInformation _appInformation;
        private readonly AppSettings _appSettings;
        private readonly AbsNotificationService _notificationService;
        private readonly BrowserCheckService _browserCheckService;
        private readonly StealthBrowserService _stealthBrowserService;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly Dispatcher _dispatcher;
        private readonly Timer _checkTimer;

        /// <summary>
        /// Only these browser types are handed to StealthBrowser, both at start and when an install
        /// change is reported.
        /// </summary>
        private readonly List<BrowserType> _stealthBrowserSupportedBrowserTypes = new List<BrowserType>{ BrowserType.Firefox, BrowserType.FirefoxPortable, BrowserType.Librewolf };

        /// <summary>
        /// Filled with installed browsers at construction and extended by install events; readers
        /// filter on IsInstalled themselves.
        /// </summary>
        private readonly List<BrowserViewModel> _browserViewModels = new List<BrowserViewModel>();

        public bool IsStealthBrowserServiceActive => _stealthBrowserService.IsActive;

        #endregion

        #region Constructors

        public GuardService(IAbLog log, IEventAggregator eventAggregator, AppInformation appInformation, AppSettings appSettings, 
            AbsNotificationService notificationService, BrowserCheckService browserCheckService, StealthBrowserService stealthBrowserService,
            IBrowserManagementService browserManagementService)
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
               
            _log = log;
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _appInformation = appInformation;
            _appSettings = appSettings;
            _notificationService = notificationService;
            _browserCheckService = browserCheckService;
            _stealthBrowserService = stealthBrowserService;
            _browserManagementService = browserManagementService;

            // Must run before StartStealthBrowser, which selects its browsers from this list.
            InitBrowser();

            // disable StealthBrowser in Co-Brand version

            if (App.IsCobi)
            {
                // Writes the shared App.Settings, so the co-brand build never starts
                // StealthBrowser whatever the stored setting says.
                App.Settings.GuardStealthBrowserEnabled = false;
            }

            if (App.Settings.GuardStealthBrowserEnabled)
            {
                StartStealthBrowser();
            }

            if (App.Settings.GuardBrowserCheckEnabled)
            {
                StartBrowserCheck();
            }

            // Due time is 5 minutes (300000 ms) and the period 8 hours (28800000 ms); the callback
            // runs on a thread-pool thread.
            _checkTimer = new Timer(CheckBrowserScore, null, (int)TimeSpan.FromMinutes(5).TotalMilliseconds, (int)TimeSpan.FromHours(8).TotalMilliseconds);
        }

        #endregion

        #region Public methods
        public void StartStealthBrowser()
        {
            // AnonymizedBrowserTypes is static and shared, and it is emptied before each start;
            // Close later reads its count to decide whether exiting must wait.
            StealthBrowserService.AnonymizedBrowserTypes.Clear();

            // Keeps only browser objects that implement IAnonymize and have one of the supported
            // types; any other type is dropped.
            List<IAnonymize> browsers = _browserViewModels.Select(x => x.GetBrowser()).OfType<IAnonymize>()
                .Where(x => _stealthBrowserSupportedBrowserTypes.Contains(x.BrowserType)).ToList();

            if (browsers != null && browsers.Count > 0)
            {
                _stealthBrowserService.Start(browsers);
            }
            else
            {
                // With no candidate the service is not started, and only the log records it.
                _log.Info($"No StealthBrowser-supported browser found. Stopping StealthBrowser service...");
            }
        }

        public void StopStealthBrowser(bool closeAppAfter)
        {
            // The notification is shown in both cases. The service is stopped only when the app is
            // not about to close.
            _stealthBrowserService.ShowAnonymizedBrowserActiveNotification(closeAppAfter);

            if (!closeAppAfter)
            {
                _stealthBrowserService?.Stop();
            }
        }

        public void StartBrowserCheck()
        {
            _browserCheckService.Start();
        }

        public void StopBrowserCheck()
        {
            _browserCheckService.Stop();
        }

        public bool Close()
        {
            // The reminder timer is disposed first, even when the method later returns false and
            // the app stays open.
            _checkTimer.Dispose();

            if (_browserCheckService.IsActive)
            {
                StopBrowserCheck();
            }

            if (_stealthBrowserService.IsActive)
            {
                // Anonymized browsers are still open, so the user is warned and false is returned,
                // which makes AbsNotificationService skip its shutdown.
                if (StealthBrowserService.AnonymizedBrowserTypes.Count > 0)
                {
                    StopStealthBrowser(true);

                    return false;
                }

                StopStealthBrowser(false);
            }

            return true;
        }

        public void ShowNotificationIfRequired()
        {
            // The default browser takes precedence. If it is installed and its reminder is due,
            // only it is shown and the others are not checked.
            BrowserViewModel defaultBrowserViewModel = _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser);

            if (defaultBrowserViewModel != null && defaultBrowserViewModel.IsInstalled)
            {
                if (ScoreNotificationHelper.CheckReminderNotification(_appSettings, defaultBrowserViewModel.BrowserType))
                {
                    ShowScoreReminderNotification(new List<BrowserType> { defaultBrowserViewModel.BrowserType });

                    return;
                }
            }

            // The query is deferred, so Count and ToList each run CheckReminderNotification again
            // for every installed browser.
            IEnumerable<BrowserType> browserTypes = _browserViewModels.Where(x => x.IsInstalled).Select(x => x.BrowserType)
                .Where(x => ScoreNotificationHelper.CheckReminderNotification(_appSettings, x));

            if (browserTypes.Count() > 0)
            {
                ShowScoreReminderNotification(browserTypes.ToList());
            }
        }
        #endregion

        #region Private methods
        private void InitBrowser()
        {
            _browserViewModels.AddRange(_browserManagementService.GetAllInstalledBrowsers());
        }
        #endregion

        #region Event handlers
        private void CheckBrowserScore(object state)
        {
            // Invoke blocks the timer thread until the reminder check has run on the dispatcher
            // captured in the constructor.
            _dispatcher.Invoke(() =>
            {
                ShowNotificationIfRequired();
            });
        }

        private void ShowScoreReminderNotification(List<BrowserType> browserTypes)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // No reminder is shown while the cleaning lock is set for this app. The check runs
                // on the application dispatcher because the notification is a WPF element.
                if (!InFileParameterHelper.IsCleaningActiveLockSet(_appInformation))
                {
                    ScoreReminderNotification notification = new ScoreReminderNotification
                    {
                        DataContext = new ScoreReminderNotificationViewModel(browserTypes)
                    };
                    // Reminders stay for 10 seconds, half as long as the notifications in
                    // AbsNotificationService.
                    _notificationService.ShowNotification(notification, 10000);
                }
            });
        }
        #endregion

        public void Handle(IsInstalledChangedEvent message)
        {
            // Only a newly installed type that is not already tracked is added, and a null view
            // model from the management service is skipped.
            if (message.IsInstalled && !_browserViewModels.Any(x => x.BrowserType == message.BrowserType))
            {
                BrowserViewModel browserViewModel = _browserManagementService.GetBrowserViewModelByBrowserType(message.BrowserType);

                if (browserViewModel != null)
                {
                    _browserViewModels.Add(browserViewModel);
                }
            }

            // Both installs and uninstalls of a supported type are forwarded to a running
            // StealthBrowser. The browser object is fetched fresh from the management service.
            if(_stealthBrowserService.IsActive && _stealthBrowserSupportedBrowserTypes.Contains(message.BrowserType))
            {
                _stealthBrowserService.UpdateBrowser(_browserManagementService.GetBrowserViewModelByBrowserType(message.BrowserType).GetBrowser(), message.IsInstalled);
            }
        }
    }
}
