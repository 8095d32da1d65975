/*
 * Watches for browser close events and then checks whether the closed browser's privacy settings
 * still match their recommendations. Start snapshots all browsers from the management service,
 * subscribes to the observer's BrowserClosed event and starts the observer if it is idle. Stop
 * unsubscribes and clears the snapshot. On each close, the matching browser's settings are
 * refreshed and filtered. The remaining ones are either switched to their recommendations in the
 * background and then reported, or offered to the user through a notification, depending on the
 * app settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using TorroVia.Core.Service;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.View.Notifications.BrowserCheck;
using AntiBrowserSpy.ViewModel.ViewModels;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications.BrowserCheck;
using Easy.MessageHub;

namespace AntiBrowserSpy.Services
{
    public sealed class BrowserCheckService
    {
        private readonly IAbLog _log;
        private readonly Dispatcher _dispatcher;
        private readonly AppSettings _appSettings;
        private readonly BrowserObserverService _browserObserverService;
        private readonly AbsNotificationService _notificationService;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly OptimizedNotificationViewModel.Factory _createOptimizedNotificationVm;
        private readonly OptimizeNotificationViewModel.Factory _createOptimizeNotificationVm;
        /// <summary>
        /// Snapshot taken in Start. It is not refreshed while running, so browsers added later are
        /// not seen until the next Start.
        /// </summary>
        private List<BrowserViewModel> _browserViewModels;

        /// <summary>
        /// Set only by Start and Stop. It guards both against double start or stop and against
        /// close events that arrive after stopping.
        /// </summary>
        public bool IsActive { get; private set; }

        public BrowserCheckService(IAbLog log,
            IMessageHub messageHub,
            Dispatcher dispatcher,
            AppSettings appSettings,
            BrowserObserverService browserObserverService,
            AbsNotificationService notificationService,
            IBrowserManagementService browserManagementService,
            OptimizedNotificationViewModel.Factory optimizedNotificationVmFactory,
            OptimizeNotificationViewModel.Factory optimizeNotificationVmFactory)
        {
            _log = log;
            _dispatcher = dispatcher;
            _appSettings = appSettings;
            _browserObserverService = browserObserverService;
            _notificationService = notificationService;
            _browserManagementService = browserManagementService;
            _createOptimizedNotificationVm = optimizedNotificationVmFactory;
            _createOptimizeNotificationVm = optimizeNotificationVmFactory;
        }

        /// <summary>
        /// Calling Start twice only logs. The IsActive check keeps the handler from being
        /// subscribed a second time, which would run each close check twice.
        /// </summary>
        public void Start()
        {
            if (IsActive)
            {
                _log?.Debug($"BrowserCheck Service already started.");
                return;
            }

            IsActive = true;

            _browserViewModels = _browserManagementService.GetAllBrowsers().ToList();
            _browserObserverService.BrowserClosed += OnBrowserClose;
            if (!_browserObserverService.IsActive())
            {
                _browserObserverService.Start();
            }

            _log?.Info($"BrowserCheck Service started.");
        }

        /// <summary>
        /// Stop does not stop the observer service; it only detaches this handler and drops the
        /// browser snapshot.
        /// </summary>
        public void Stop()
        {
            if (!IsActive)
            {
                _log?.Debug($"BrowserCheck Service already stopped.");
                return;
            }

            IsActive = false;

            _browserObserverService.BrowserClosed -= OnBrowserClose;
            _browserViewModels.Clear();

            _log?.Info($"BrowserCheck Service stopped.");
        }

        /// <summary>
        /// Runs for every browser close reported by the observer while this service is active.
        /// </summary>
        private void OnBrowserClose(TorroVia.Core.Enums.BrowserType browserType)
        {
            if (!IsActive)
            {
                return;
            }

            var browserViewModel = _browserViewModels.FirstOrDefault(x => x.BrowserType == browserType);
            // Skips browsers that are not installed or are still running.
            if (!browserViewModel.IsInstalled || browserViewModel.IsActive)
            {
                return;
            }

            //Refresh all settings for the browser that has been closed by the browser observer service to show the correct recommendation state.
            var browserSettings = browserViewModel.BrowserSettingViewModels;
            foreach (var item in browserSettings)
            {
                item.Refresh();
            }

            // Keeps only the settings not at their recommendation after the refresh. ToList fixes
            // this set, so the background switch and the notification work on the same items.
            var optimizableSettings = browserSettings.Where(x => !x.IsSetToRecommendationSkipCache).ToList();

            if (optimizableSettings.Any())
            {
                // When automatic optimization is on, the switch runs on the thread pool, and the
                // follow-up shows an optimized notification for 10000, if that notification is
                // enabled. Otherwise, an optimize notification is shown for 20000 and the user
                // decides.
                if (_appSettings.GuardBrowserCheckOptimizeAutomatically)
                {
                    _ = Task.Run(() =>
                    {
                        foreach (var item in optimizableSettings)
                        {
                            item.SwitchToRecommendation();
                        }
                    }).ContinueWith(a =>
                    {
                        // This setting is read after the switching finishes, not at close time.
                        if (_appSettings.GuardBrowserCheckShowOptimizedNotification)
                        {
                            // The notification view is a UI element, so it is created and shown
                            // through the dispatcher.
                            _dispatcher.InvokeIfRequiredSync(() =>
                            {
                                var notification = new OptimizedNotification
                                {
                                    DataContext = _createOptimizedNotificationVm(optimizableSettings)
                                };
                                
                                _notificationService.ShowNotification(notification, 10000);
                            });
                        }
                    });
                }
                else
                {
                    _dispatcher.InvokeIfRequiredSync(() =>
                    {
                        var notification = new OptimizeNotification
                        {
                            DataContext = _createOptimizeNotificationVm(optimizableSettings)
                        };
                        
                        _notificationService.ShowNotification(notification, 20000);
                    });
                }
            }
        }
    }
}
