/*
 * Switches supported browsers' user agents between anonymized and normal, and reports the outcome.
 * Chrome, Edge and VivaldiStable are changed by sending a BrowserAction over the ICService pipe,
 * and their result comes back later through AnonymizeBrowserResultReceived; every other type is
 * changed in process through SetUserAgentAnonymized. Start subscribes to browser-close and
 * pipe-result events, starts the pipe and anonymizes eligible browsers; Stop reverts them, then
 * unsubscribes and stops the pipe. The static AnonymizedBrowserTypes list records which types were
 * reported anonymized and drives the notification shown when the app closes while such browsers
 * run.
 */
using TorroVia.Core.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helper;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Model.Pipe;
using AntiBrowserSpy.Commons.Service;
using AntiBrowserSpy.Commons.View.Notifications;
using AntiBrowserSpy.Commons.ViewModel.ViewModels;
using AntiBrowserSpy.View.Notifications.StealthBrowser;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications.StealthBrowser;
using System.Windows;
using System.Windows.Threading;
using TorroVia.Core.Service;
using AbDefault;
using TorroVia.Core.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Action = System.Action;
using ThreadStart = System.Threading.ThreadStart;

namespace AntiBrowserSpy.Service
{
    /// <summary>
    /// Start must run before UpdateBrowser, and before ShowAnonymizedBrowserActiveNotification once
    /// any type is recorded, because _browsers is only created in Start.
    /// </summary>
    public class StealthBrowserService
    {
        private readonly IAbLog _log;

        private readonly BrowserObserverService _browserObserverService;

        private readonly AbsNotificationService _notificationService;

        private readonly ICService _icService;

        /// <summary>
        /// Dispatcher of the thread that ran the constructor; ContinueToClose and the anonymized
        /// notification are marshalled onto it.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Copy of the browsers passed to Start, later edited by UpdateBrowser; null until Start
        /// runs.
        /// </summary>
        private List<IAnonymize> _browsers;

        /// <summary>
        /// Static, so it is shared by every instance and kept across Stop and Start;
        /// ProcessAnonymizeResult adds entries without duplicates, and only UpdateBrowser removes
        /// them, when a browser is uninstalled.
        /// </summary>
        public static List<BrowserType> AnonymizedBrowserTypes { get; set; } = new List<BrowserType>();

        /// <summary>
        /// Set and checked by Start and Stop, so a second Start or Stop in a row is a logged no-op.
        /// </summary>
        public bool IsActive { get; set; }

        public StealthBrowserService(IAbLog log, BrowserObserverService browserObserverService, AbsNotificationService notificationService)
        {
            _log = log;
            _browserObserverService = browserObserverService;
            _notificationService = notificationService;
            _dispatcher = Dispatcher.CurrentDispatcher;

            // One configuration in server mode and one in client mode, with the same key argument;
            // the ICService built from them is only started in Start.
            var pipes = new List<ICPipeConfiguration> {
                    new ICPipeConfiguration(ICServiceMode.Server, "AntiBrowserSpy.Service.Receive", "PIPE_EXCHANGE_KEY_PLACEHOLDER"),
                    new ICPipeConfiguration(ICServiceMode.Client, "AntiBrowserSpy.Service.Send", "PIPE_EXCHANGE_KEY_PLACEHOLDER")
            };

            this._icService = new ICService(_log, pipes);
        }

        #region public interface
        public void Start(IEnumerable<IAnonymize> supportedBrowser)
        {
            if (IsActive)
            {
                _log?.Debug("StealthBrowser Service already started.");
                return;
            }

            IsActive = true;
            // ToList copies the sequence, so later changes go to this service's own list rather
            // than the caller's collection.
            _browsers = supportedBrowser.ToList();

            // The close handler is attached before the observer is started, and an observer that
            // is already running is left as is; Stop detaches the handler but never stops the
            // observer.
            this._browserObserverService.BrowserClosed += OnBrowserClose;
            if (!_browserObserverService.IsActive())
            {
                _browserObserverService.Start();
            }

            // Attached before the pipe starts and before the anonymization below sends anything.
            this._icService.AnonymizeBrowserResultReceived += AnonymizeResultReceived;
            _icService.Start();

            _log?.Info("StealthBrowser Service started.");

            // Runs last, after the pipe is up, and does not wait for the changes to finish.
            TriggerAnonymizationForAllBrowsers(anonymize: true);
        }

        public void Stop()
        {
            if (!IsActive)
            {
                _log?.Debug("StealthBrowser Service already stopped.");
                return;
            }

            IsActive = false;

            // Reverts first and waits until all reverts are sent, so the pipe is still running for
            // Chrome, Edge and VivaldiStable when they go out, before it is stopped below.
            TriggerAnonymizationForAllBrowsers(anonymize: false);

            this._browserObserverService.BrowserClosed -= OnBrowserClose;
            this._icService.AnonymizeBrowserResultReceived -= AnonymizeResultReceived;
            _icService.Stop();

            _log?.Info("StealthBrowser Service stopped.");
        }

        /// <summary>
        /// true adds the browser; false removes it from both the local list and the static
        /// AnonymizedBrowserTypes, so an uninstalled browser is no longer listed or reverted at
        /// close time.
        /// </summary>
        public void UpdateBrowser(IBrowser browser, bool isInstalled)
        {
            if(isInstalled)
            {
                _browsers.Add(browser as IAnonymize);
            }
            else
            {
                AnonymizedBrowserTypes.Remove(browser.BrowserType);
                _browsers.Remove(browser as IAnonymize);
            }
        }

        /// <summary>
        /// Returns true only when a notification was shown, and that notification's result handler
        /// later calls ContinueToClose. If recorded types exist but none of those browsers runs, it
        /// reverts them on a background task and calls ContinueToClose afterwards, while returning
        /// false at once. If no type is recorded, or running browsers exist but the setting is off,
        /// it does nothing and returns false.
        /// </summary>
        public bool ShowAnonymizedBrowserActiveNotification(bool closeAppAfter = false)
        {
            if (AnonymizedBrowserTypes.Count > 0)
            {
                List<IAnonymize> activeBrowsers = new List<IAnonymize>();
                // Example: with Chrome and Edge recorded and only Chrome running, the list holds
                // one entry, so only Chrome is named.
                foreach (var browser in _browsers.Where(x => AnonymizedBrowserTypes.Contains(x.BrowserType) && x.IsActive()))
                {
                    activeBrowsers.Add(browser);
                }

                if(activeBrowsers.Count > 0)
                {
                    if (App.Settings.GuardStealthBrowserShowActiveBrowserNotification)
                    {
                        // Invoke is synchronous, so the notification has been handed to the
                        // notification service before true is returned.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var viewModel = new BrowserActiveNotificationViewModel(_log, App.Settings, new BrowserActiveNotificationSettings()
                            {
                                Browsers = activeBrowsers.Select(x => x as IBrowser),
                                AppName = AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Guard.StealthBrowser"),
                                Description = AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Notification.Guard.BrowserActive"),
                                CloseAppAfter = closeAppAfter,
                                ShowCheckBox = true,
                                ShowCloseBrowserButton = true,
                                ShowIgnoreBrowserButton = true,
                            });

                            var notification = new BrowserActiveNotification()
                            {
                                DataContext = viewModel,
                            };

                            viewModel.Result += result =>
                            {
                                // The handler moves to a background task, so closing browsers and
                                // waiting on pipe sends happen off the UI thread.
                                Task.Run(async () =>
                                {
                                    switch (result)
                                    {
                                        // CloseAll and CloseOnly share one path: close every
                                        // listed browser, revert each one in turn, then continue.
                                        // Any other result skips both steps and only continues.
                                        case BrowserActiveNotificationResult.CloseAll:
                                        case BrowserActiveNotificationResult.CloseOnly:
                                            {
                                                foreach (var browser in activeBrowsers.Select(x => x as IBrowser))
                                                {
                                                    browser.CloseBrowser();
                                                }

                                                foreach (var anonymizedBrowser in activeBrowsers)
                                                {
                                                    _log?.Info($"{anonymizedBrowser.BrowserType} will be de-anonymized.");
                                                    await TriggerAnonymization(anonymizedBrowser.BrowserType, trigger: false);
                                                }

                                                ContinueToClose(closeAppAfter);
                                            }
                                            break;
                                        default:
                                            ContinueToClose(closeAppAfter);
                                            break;
                                    }
                                });
                            };

                            this._notificationService.ShowNotification(notification);
                        });

                        return true;
                    }
                }
                else
                {
                    // The task is discarded; ContinueWith runs ContinueToClose after the reverts
                    // even if one of them faults.
                    _ = Task.Run(async () =>
                    {
                        foreach (var browserType in AnonymizedBrowserTypes)
                        {
                            await TriggerAnonymization(browserType, trigger: false);
                        }

                    }).ContinueWith(a => ContinueToClose(closeAppAfter));
                }
            }

            return false;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Picks installed, not-running browsers whose state is the opposite of the target.
        /// anonymize=true picks browsers not yet anonymized; false picks anonymized ones. Each
        /// change runs on its own task. With anonymize=true this returns before any change
        /// completes; with anonymize=false it waits until all reverts have been sent.
        /// </summary>
        private void TriggerAnonymizationForAllBrowsers(bool anonymize)
        {
            var tasks = new List<Task>();
            foreach (var browser in _browsers)
            {
                if (browser.IsInstalled() && !browser.IsActive() && browser.IsUserAgentAnonymized() == !anonymize)
                {
                    // Each loop iteration has its own browser variable, so every task targets its
                    // own type. Task.Run with an async delegate returns a task that completes when
                    // TriggerAnonymization does, and that is what WaitAll waits on.
                    tasks.Add(Task.Run(() => TriggerAnonymization(browser.BrowserType, anonymize)));
                }
            }

            if (!anonymize)
            {
                try
                {
                    // Blocks the calling thread, which is the dispatcher thread when Stop is
                    // reached through ContinueToClose. Failures arrive wrapped in
                    // AggregateException and are logged, not rethrown.
                    Task.WaitAll(tasks.ToArray());
                }
                catch (System.AggregateException ex)
                {
                    _log?.Error("Error while de-anonymizing browsers", ex);
                }
            }
        }

        private void ContinueToClose(bool closeAppAfter)
        {
            // Every call is posted with BeginInvoke, so callers on any thread return at once.
            // closeAppAfter true stops the service, which reverts the remaining browsers, and
            // closes the notification service; false only clears the current notification.
            _dispatcher.BeginInvoke(new ThreadStart(() => {
                if (closeAppAfter)
                {
                    Stop();
                    _notificationService.Close();
                }
                else
                {
                    _notificationService.ClearCurrentNotification();
                }
            }));
        }

        /// <summary>
        /// trigger true anonymizes and false reverts. For the pipe types the task ends when the
        /// send ends, and the outcome arrives later through the pipe event; the local path runs
        /// synchronously and reports at once.
        /// </summary>
        private async Task TriggerAnonymization(BrowserType browserType, bool trigger)
        {
            switch (browserType)
            {
                case BrowserType.Chrome:
                case BrowserType.Edge:
                case BrowserType.VivaldiStable:
                    {
                        this._log.Debug($"Triggering anonymization of {browserType} ({trigger})");
                        await TriggerAnonymizationViaService(browserType, trigger ? BrowserAction.Anonymize : BrowserAction.Deanonymize);
                        break;
                    }
                default:
                    {
                        TriggerAnonymizationLocally(browserType, trigger);
                        break;
                    }
            }
        }

        private void TriggerAnonymizationLocally(BrowserType browserType, bool trigger)
        {
            try
            {
                // If no browser of this type is in the list, FirstOrDefault gives null and the
                // call throws, which the catch below logs.
                var success = _browsers.FirstOrDefault(x => x.BrowserType == browserType).SetUserAgentAnonymized(trigger);

                // Only anonymization reports a result; a revert is neither logged on success nor
                // removed from AnonymizedBrowserTypes here.
                if (trigger)
                {
                    if (success)
                    {
                        ProcessAnonymizeResult(browserType);
                    }
                    else
                    {
                        _log?.Warn($"{browserType} could not been anonymized.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                _log?.Error($"Error while anonymizing/de-anonymizing {browserType}", ex);
            }
        }

        private async Task TriggerAnonymizationViaService(BrowserType browserType, BrowserAction browserAction)
        {
            await this._icService.SendBrowserAction(browserType, browserAction);
        }

        private void OnBrowserClose(BrowserType browserType)
        {
            // A closed browser is anonymized again. The returned task is not awaited, so the
            // handler returns at once and errors are not observed here.
            Task.Run(() =>
            {
                TriggerAnonymization(browserType, true);
            });
        }

        private void AnonymizeResultReceived(string browserTypeString, bool result)
        {
            _log?.Debug($"Anonymize result received from ABS Service");

            // true processes the type on a background task; false only logs a warning and leaves
            // AnonymizedBrowserTypes unchanged.
            if (result)
            {
                Task.Run(() =>
                {
                    // Enum.Parse is case-sensitive here and throws inside the task for a name that
                    // is not a BrowserType member, so ProcessAnonymizeResult is then skipped.
                    BrowserType browserType = (BrowserType)System.Enum.Parse(typeof(BrowserType), browserTypeString);
                    this.ProcessAnonymizeResult(browserType);
                });
            }
            else
            {
                _log?.Warn(browserTypeString + " could not been anonymized.");
            }
        }

        private void ProcessAnonymizeResult(BrowserType browserType)
        {
            // save browserType in list, but only if it is not present
            if (!StealthBrowserService.AnonymizedBrowserTypes.Contains(browserType))
            {
                StealthBrowserService.AnonymizedBrowserTypes.Add(browserType);
            }

            // log result
            _log?.Info($"{browserType} has been anonymized.");

            // save current date as user agent change date
            UserAgentChangeDateHelper.UpdateUserAgentChangedDataForBrowserType(_log, "Obrotia", "AntiBrowserSpy", browserType, System.DateTime.Now);

            // display StealthBrowser anonymized notification
            if (App.Settings.GuardStealthBrowserShowAnonymizedNotification)
            {
                _log?.Debug("Showing 'Browser anonymized' notification");

                // Invoke waits for the dispatcher, so a background caller blocks until the
                // notification has been handed over.
                _dispatcher.Invoke(() =>
                {
                    var viewModel = new AnonymizedNotificationViewModel()
                    {
                        Icon = IconHelper.GetIconForBrowser(browserType),
                    };

                    var notification = new AnonymizedNotification()
                    {
                        DataContext = viewModel,
                    };
                    // Passes a display duration of 10000, unlike the close-time notification,
                    // which is shown without one.
                    this._notificationService.ShowNotification(notification, displayDuration: 10000);
                });
            }
        }
        #endregion
    }
}
