/*
 * Anonymizes a browser's user agent once that browser closes, while the service is active. The
 * work runs on a background task so the close event handler returns at once. Each successfully
 * anonymized browser type is recorded in a static list, and a notification can be shown on the UI
 * thread, depending on an application setting. Start and Stop only toggle the IsActive flag, after
 * making sure the observer is running. CanStop refuses while any managed browser is running.
 */
namespace AntiBrowserSpy.Guard.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TorroVia.Core.Enums;
    using TorroVia.Core.Interfaces;
    using AbLog.Commons.Interfaces;
    using Interfaces;
    using View.Notifications.StealthBrowser;
    using ViewModel.ViewModels.StealthBrowser;

    internal class StealthBrowserService : IGuardService
    {
        /// <summary>
        /// Static, so it is shared by every instance and visible to other code. Types are added at
        /// most once because of the Contains check, and nothing in this class removes them.
        /// </summary>
        public static List<BrowserType> AnonymizedBrowserTypes { get; set; } = new List<BrowserType>();

        private readonly IAbLog _log;
        private readonly TorroVia.Core.Service.BrowserObserverService _browserObserverService;
        private readonly GuardNotificationService _guardNotificationService;
        /// <summary>
        /// CanStop casts each entry to IBrowser, so every item must also implement IBrowser or the
        /// cast throws InvalidCastException.
        /// </summary>
        private readonly List<IAnonymize> _browsers;

        public bool IsActive { get; private set; }

        public StealthBrowserService(IAbLog log, TorroVia.Core.Service.BrowserObserverService browserObserverService, GuardNotificationService guardNotificationService, List<IAnonymize> browsers)
        {
            _log = log;
            _browserObserverService = browserObserverService;
            _browserObserverService.BrowserClosed += OnBrowserClose;
            _guardNotificationService = guardNotificationService;
            _browsers = browsers;
        }

        public void Start()
        {
            if (!_browserObserverService.IsActive())
            {
                _browserObserverService.Start();
            }
            IsActive = true;
            _log?.Info("StealthBrowserService started.");
        }

        public void Stop()
        {
            IsActive = false;
            _log?.Info("StealthBrowserService stopped.");
        }

        /// <summary>
        /// For example, with three managed browsers of which one is running, Any returns true and
        /// stopping is refused.
        /// </summary>
        public bool CanStop() => !_browsers.Any(x => ((IBrowser)x).IsActive());

        private void OnBrowserClose(BrowserType browserType)
        {
            if (!IsActive)
            {
                return;
            }

            // Anonymizing runs on the thread pool so the observer's event callback is not held up.
            Task.Run(() =>
            {
                // Exceptions are caught and logged here, so a failed anonymization does not leave
                // a faulted task behind.
                try
                {
                    var browser = _browsers.FirstOrDefault(x => x.GetBrowserType() == browserType);
                    // A true result marks success; only then is the type recorded and the
                    // notification considered.
                    if (browser.SetUserAgentAnonymized(true))
                    {
                        if (!AnonymizedBrowserTypes.Contains(browserType))
                        {
                            AnonymizedBrowserTypes.Add(browserType);
                        }
                        _log?.Info($"Browser {browserType} has been anonymized.");

                        if (App.Settings.GuardStealthBrowserShowAnonymizedNotification)
                        {
                            _log?.Debug("Showing 'Browser anonymized' notification");
                            // Invoke blocks this background task until the notification has been
                            // created and shown on the UI thread.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                var nativeNotification = new AnonymizedNotification
                                {
                                    DataContext = new AnonymizedNotificationViewModel
                                    {
                                        Icon = Commons.Helper.IconHelper.GetIconForBrowser(browserType)
                                    }
                                };
                                _guardNotificationService.ShowNotification(nativeNotification, 5000);
                            });
                        }
                    }
                    else
                    {
                        _log?.Info($"Browser {browserType} could not been anonymized.");
                    }
                }
                catch (Exception e)
                {
                    _log?.Error($"Error while anonymizing browser {browserType}", e);
                }
            });
        }
    }
}
