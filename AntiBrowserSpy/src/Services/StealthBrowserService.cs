using System.Windows.Threading;
using AntiBrowserSpy.Commons.Model.Pipe;
using AntiBrowserSpy.Commons.Service;
using AntiBrowserSpy.Commons.View.Notifications;
using AntiBrowserSpy.Commons.ViewModel.ViewModels;
using AntiBrowserSpy.View.Notifications.StealthBrowser;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications.StealthBrowser;

namespace AntiBrowserSpy.Services;

/// <summary>
/// Anonymizes the user agent of supported browsers while the service is active and reverts it on
/// Stop. Chrome, Edge and Vivaldi are handled by the Windows service AntiBrowserSpy.Service over
/// the pipes; all other types are changed in process.
/// </summary>
public sealed class StealthBrowserService
{
    private readonly IAbLog _log;
    private readonly Dispatcher _dispatcher;
    private readonly AppSettings _appSettings;
    private readonly ILanguage _language;
    private readonly BrowserObserverService _browserObserverService;
    private readonly AbsNotificationService _notificationService;
    private readonly ApplicationShutdownService _applicationShutdownService;
    private readonly AnonymizedNotificationViewModel.Factory _createAnonymizedNotificationVm;
    private readonly BrowserActiveNotificationViewModel.Factory _createBrowserActiveNotificationVm;
    private readonly ICService _icService;
    private List<IAnonymize> _browsers = new();

    /// <summary>
    /// Static, so it is shared by every instance. ProcessAnonymizeResult adds each type at most
    /// once.
    /// </summary>
    public static List<BrowserType> AnonymizedBrowserTypes { get; set; } = new();

    public bool IsActive { get; set; }

    public StealthBrowserService(
        IAbLog log,
        Dispatcher dispatcher,
        AppSettings appSettings,
        ILanguage language,
        BrowserObserverService browserObserverService,
        AbsNotificationService notificationService,
        ApplicationShutdownService applicationShutdownService,
        AnonymizedNotificationViewModel.Factory anonymizedNotificationVmFactory,
        BrowserActiveNotificationViewModel.Factory browserActiveNotificationVmFactory)
    {
        _log = log;
        _dispatcher = dispatcher;
        _appSettings = appSettings;
        _language = language;
        _browserObserverService = browserObserverService;
        _notificationService = notificationService;
        _applicationShutdownService = applicationShutdownService;
        _createAnonymizedNotificationVm = anonymizedNotificationVmFactory;
        _createBrowserActiveNotificationVm = browserActiveNotificationVmFactory;

        // One pipe is configured as server and one as client, so results can be received and
        // browser actions sent.
        var pipes = new List<ICPipeConfiguration>
        {
            new ICPipeConfiguration(ICServiceMode.Server, "AntiBrowserSpy.Service.Receive", "PIPE_EXCHANGE_KEY_PLACEHOLDER"),
            new ICPipeConfiguration(ICServiceMode.Client, "AntiBrowserSpy.Service.Send", "PIPE_EXCHANGE_KEY_PLACEHOLDER")
        };

        _icService = new ICService(_log, pipes);
    }

    /// <summary>
    /// A second call only logs. Both handlers are attached before the observer and pipe service
    /// start, so a close event or result raised during startup is not missed.
    /// </summary>
    public void Start(IEnumerable<IAnonymize> supportedBrowser)
    {
        if (IsActive)
        {
            _log?.Debug("StealthBrowser Service already started.");
            return;
        }

        IsActive = true;
        _browsers = supportedBrowser.ToList();

        _browserObserverService.BrowserClosed += OnBrowserClose;
        if (!_browserObserverService.IsActive())
        {
            _browserObserverService.Start();
        }

        _icService.AnonymizeBrowserResultReceived += AnonymizeResultReceived;
        _icService.Start();

        _log?.Info("StealthBrowser Service started.");

        // Only installed browsers that are not running are changed here; running ones are
        // anonymized later, when OnBrowserClose fires.
        TriggerAnonymizationForAllBrowsers(anonymize: true);
    }

    /// <summary>
    /// De-anonymization is requested before the pipe service is stopped, because Chrome, Edge and
    /// Vivaldi are reverted through that service.
    /// </summary>
    public void Stop()
    {
        if (!IsActive)
        {
            _log?.Debug("StealthBrowser Service already stopped.");
            return;
        }

        IsActive = false;

        TriggerAnonymizationForAllBrowsers(anonymize: false);

        _browserObserverService.BrowserClosed -= OnBrowserClose;
        _icService.AnonymizeBrowserResultReceived -= AnonymizeResultReceived;
        _icService.Stop();

        _log?.Info("StealthBrowser Service stopped.");
    }

    /// <summary>
    /// On uninstall the type is also dropped from AnonymizedBrowserTypes, so the running-browser
    /// warning no longer lists it.
    /// </summary>
    public void UpdateBrowser(IBrowser browser, bool isInstalled)
    {
        if (isInstalled)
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
    /// Returns true only when the warning is shown; its result handler later calls
    /// ContinueToClose. Returns false when nothing is anonymized, or when the setting hides the
    /// warning. It also returns false when no anonymized browser is running; every anonymized type
    /// is then reverted in the background, followed by ContinueToClose.
    /// </summary>
    public bool ShowAnonymizedBrowserActiveNotification(bool closeAppAfter = false)
    {
        if (AnonymizedBrowserTypes.Count == 0)
        {
            return false;
        }

        var activeBrowsers = _browsers.Where(x => AnonymizedBrowserTypes.Contains(x.BrowserType) && x.IsActive()).ToList();

        if (activeBrowsers.Count == 0)
        {
            // No anonymized browser is running, so all of them are reverted without asking.
            _ = Task.Run(async () =>
            {
                foreach (var browserType in AnonymizedBrowserTypes.ToList())
                {
                    await TriggerAnonymization(browserType, trigger: false);
                }
            }).ContinueWith(_ => ContinueToClose(closeAppAfter));

            return false;
        }

        if (!_appSettings.GuardStealthBrowserShowActiveBrowserNotification)
        {
            return false;
        }

        _dispatcher.Invoke(() =>
        {
            var viewModel = _createBrowserActiveNotificationVm(new BrowserActiveNotificationSettings
            {
                Browsers = activeBrowsers.Select(x => x as IBrowser),
                AppName = _language.GetTranslation("AntiBrowserSpy.Guard.StealthBrowser"),
                Description = _language.GetTranslation("AntiBrowserSpy.Notification.Guard.BrowserActive"),
                CloseAppAfter = closeAppAfter,
                ShowCheckBox = true,
                ShowCloseBrowserButton = true,
                ShowIgnoreBrowserButton = true,
            });

            viewModel.Result += result =>
            {
                // Closing browsers and awaiting de-anonymization run on a pool thread so the UI
                // thread is not blocked.
                Task.Run(async () =>
                {
                    if (result is BrowserActiveNotificationResult.Close or BrowserActiveNotificationResult.AllBrowserClosed)
                    {
                        // Browsers are closed before their user agent is reverted: only browsers
                        // that are not running are changed.
                        foreach (var browser in activeBrowsers.Select(x => x as IBrowser))
                        {
                            browser.CloseBrowser();
                        }

                        foreach (var anonymizedBrowser in activeBrowsers)
                        {
                            _log?.Info($"{anonymizedBrowser.BrowserType} will be de-anonymized.");
                            await TriggerAnonymization(anonymizedBrowser.BrowserType, trigger: false);
                        }
                    }

                    // Any other result leaves the browsers running and anonymized and just
                    // proceeds.
                    ContinueToClose(closeAppAfter);
                });
            };

            _notificationService.ShowNotification(new BrowserActiveNotification { DataContext = viewModel });
        });

        return true;
    }

    /// <summary>
    /// closeAppAfter=true stops the service, which reverts the remaining browsers, and completes
    /// the shutdown that GuardService.Close deferred; otherwise only the current notification is
    /// cleared.
    /// </summary>
    private void ContinueToClose(bool closeAppAfter)
    {
        _dispatcher.BeginInvoke(() =>
        {
            if (closeAppAfter)
            {
                Stop();
                _applicationShutdownService.CompleteShutdown(ApplicationShutdownReasons.StealthBrowserDeanonymized);
            }
            else
            {
                _notificationService.ClearCurrentNotification();
            }
        });
    }

    /// <summary>
    /// Picks installed, not-running browsers whose state is the opposite of the target. Each change
    /// runs on its own task. With anonymize=true this returns before any change completes; with
    /// anonymize=false it waits until all reverts have been made or sent, so Stop returns, and the
    /// app may exit, only after them.
    /// </summary>
    private void TriggerAnonymizationForAllBrowsers(bool anonymize)
    {
        var tasks = new List<Task>();
        foreach (var browser in _browsers.Where(x => x.IsInstalled() && !x.IsActive() && x.IsUserAgentAnonymized() == !anonymize))
        {
            tasks.Add(Task.Run(() => TriggerAnonymization(browser.BrowserType, anonymize)));
        }

        if (!anonymize)
        {
            try
            {
                Task.WaitAll(tasks.ToArray());
            }
            catch (AggregateException ex)
            {
                _log?.Error("Error while de-anonymizing browsers", ex);
            }
        }
    }

    /// <summary>
    /// trigger=true anonymizes and false reverts. For service-handled types the outcome arrives
    /// later through AnonymizeResultReceived.
    /// </summary>
    private async Task TriggerAnonymization(BrowserType browserType, bool trigger)
    {
        switch (browserType)
        {
            case BrowserType.Chrome:
            case BrowserType.Edge:
            case BrowserType.Vivaldi:
                _log?.Debug($"Triggering anonymization of {browserType} ({trigger})");
                await _icService.SendBrowserAction(browserType, trigger ? BrowserAction.Anonymize : BrowserAction.Deanonymize);
                break;
            default:
                TriggerAnonymizationLocally(browserType, trigger);
                break;
        }
    }

    /// <summary>
    /// Only a successful anonymization is recorded; reverting leaves AnonymizedBrowserTypes
    /// unchanged.
    /// </summary>
    private void TriggerAnonymizationLocally(BrowserType browserType, bool trigger)
    {
        try
        {
            var success = _browsers.First(x => x.BrowserType == browserType).SetUserAgentAnonymized(trigger);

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
        catch (Exception ex)
        {
            _log?.Error($"Error while anonymizing/de-anonymizing {browserType}", ex);
        }
    }

    private void OnBrowserClose(BrowserType browserType)
    {
        Task.Run(() => TriggerAnonymization(browserType, true));
    }

    private void AnonymizeResultReceived(string browserTypeString, bool result)
    {
        _log?.Debug("Anonymize result received from ABS Service");

        if (result)
        {
            Task.Run(() => ProcessAnonymizeResult(Enum.Parse<BrowserType>(browserTypeString)));
        }
        else
        {
            _log?.Warn(browserTypeString + " could not been anonymized.");
        }
    }

    /// <summary>
    /// Records the type and optionally shows a notification.
    /// </summary>
    private void ProcessAnonymizeResult(BrowserType browserType)
    {
        if (!AnonymizedBrowserTypes.Contains(browserType))
        {
            AnonymizedBrowserTypes.Add(browserType);
        }

        _log?.Info($"{browserType} has been anonymized.");

        if (_appSettings.GuardStealthBrowserShowAnonymizedNotification)
        {
            _log?.Debug("Showing 'Browser anonymized' notification");

            // 10000 ms keeps it visible for 10 seconds.
            _dispatcher.Invoke(() => _notificationService.ShowNotification(
                new AnonymizedNotification { DataContext = _createAnonymizedNotificationVm(IconHelper.GetIconForBrowser(browserType)) },
                duration: 10000));
        }
    }
}
