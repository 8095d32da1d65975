/*
 * Reacts to browser-close events from the observer service while active. It refreshes the closed
 * browser's settings and collects those not at their recommended value. It then either applies the
 * recommendations in the background and optionally reports the result, or shows a prompt that lets
 * the user apply them. Start launches the observer only if it is not already running. Stop only
 * clears the IsActive flag, so the event subscription made in the constructor stays and close
 * events are ignored while inactive. All notification views are built inside Dispatcher.Invoke on
 * the WPF application dispatcher.
 */
namespace AntiBrowserSpy.Guard.Service
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TorroVia.Core.Enums;
    using TorroVia.Core.Interfaces;
    using AbLog.Commons.Interfaces;
    using Interfaces;
    using ViewModel.ViewModels;
    using ViewModel.ViewModels.BrowserCheck;

    internal class BrowserCheckService : IGuardService
    {
        private readonly IAbLog _log;
        private readonly TorroVia.Core.Service.BrowserObserverService _browserObserverService;
        private readonly GuardNotificationService _guardNotificationService;
        /// <summary>
        /// Searched by browser type on each close event; the first browser with a matching type is
        /// used.
        /// </summary>
        private readonly List<IBrowser> _browsers;

        public bool IsActive { get; private set; }

        public BrowserCheckService(IAbLog log, TorroVia.Core.Service.BrowserObserverService browserObserverService, GuardNotificationService guardNotificationService, List<IBrowser> browsers)
        {
            _log = log;
            _browserObserverService = browserObserverService;
            // Subscribed once here and not removed in this class; OnBrowserClose checks IsActive
            // to decide whether to act.
            _browserObserverService.BrowserClosed += OnBrowserClose;
            _guardNotificationService = guardNotificationService;
            _browsers = browsers;
        }

        public void Start()
        {
            // The observer may already be running, so it is started only when inactive and never
            // stopped by this service.
            if (!_browserObserverService.IsActive())
            {
                _browserObserverService.Start();
            }
            IsActive = true;
            _log?.Info("BrowserCheckService started.");
        }

        public void Stop()
        {
            IsActive = false;
            _log?.Info("BrowserCheckService stopped.");
        }

        /// <summary>
        /// Nothing in this service needs to finish first, so stopping is allowed at any time.
        /// </summary>
        public bool CanStop() => true;

        private void OnBrowserClose(BrowserType browserType)
        {
            if (!IsActive)
            {
                return;
            }

            var browser = _browsers.FirstOrDefault(x => x.GetBrowserType() == browserType);
            // Settings are only checked for browsers that are installed and no longer running.
            if (!browser.IsInstalled() || browser.IsActive())
            {
                return;
            }

            // Each setting is refreshed first so IsSetToRecommendation compares against the
            // browser's current state.
            var allSettings = browser.GetAllSettings();
            foreach (var setting in allSettings)
            {
                setting.Refresh();
            }

            // This is a deferred query, so it is re-evaluated on each enumeration: by Any, by the
            // view-model loop and again inside the background task.
            var optimizableSettings = allSettings.Where(x => !x.IsSetToRecommendation(true));

            if (optimizableSettings.Any())
            {
                // The view models are created before any switching, so the notification lists
                // every setting found off recommendation at this point.
                var vms = new List<BrowserSettingViewModel>();

                foreach (var setting in optimizableSettings)
                {
                    vms.Add(new BrowserSettingViewModel(setting, browserType));
                }

                if (App.Settings.GuardBrowserCheckOptimizeAutomatically)
                {
                    // Switching runs on a thread-pool task. The continuation runs once the task
                    // ends, whether or not it faulted, because no continuation options are given.
                    Task.Run(() =>
                    {
                        foreach (var setting in optimizableSettings)
                        {
                            setting.SwitchToRecommendation();
                        }
                    }).ContinueWith(e => {
                            if (App.Settings.GuardBrowserCheckShowOptimizedNotification)
                            {
                                // The continuation runs off the UI thread, so the WPF notification
                                // is created and shown through the dispatcher.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    var optimizedNotification = new View.Notifications.BrowserCheck.OptimizedNotification
                                    {
                                        DataContext = new OptimizedNotificationViewModel
                                        {
                                            BrowserSettingViewModels = vms
                                        }
                                    };
                                    _guardNotificationService.ShowNotification(optimizedNotification, 5000);
                                });
                            }
                        }
                    );
                }
                else
                {
                    // The view model receives the notification service so its OptimizeCommand can
                    // show the follow-up notification and clear this prompt.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        var optimizeNotification = new View.Notifications.BrowserCheck.OptimizeNotification
                        {
                            DataContext = new OptimizeNotificationViewModel(_guardNotificationService)
                            {
                                BrowserSettingViewModels = vms
                            }
                        };
                        _guardNotificationService.ShowNotification(optimizeNotification, 10000);
                    });
                }
            }
        }
    }
}
