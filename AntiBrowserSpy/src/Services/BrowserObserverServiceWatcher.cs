/*
 * Keeps BrowserObserverService's list of watched browsers in step with the browsers that are
 * installed and allowed for the session. It also relays the service's active and closed callbacks
 * to the message hub as BrowserActiveEvent, flagged true or false. The list is rebuilt in the
 * constructor, on each IsInstalledChangedEvent and on each SessionBrowserConfirmed event. The
 * constructor attaches every handler, and Dispose detaches each of them again.
 */
namespace AntiBrowserSpy.Services;

public sealed class BrowserObserverServiceWatcher : IDisposable
{
    #region Private Variables

    private readonly IMessageHub _messageHub;
    private readonly IBrowserManagementService _browserManagementService;
    private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
    private readonly BrowserObserverService _browserObserverService;
    private readonly Guid _isInstalledChangedSubscription;

    #endregion

    #region Constructor

    public BrowserObserverServiceWatcher(IMessageHub messageHub, IBrowserManagementService browserManagementService, ISessionBrowserSelectionService sessionBrowserSelectionService, BrowserObserverService browserObserverService)
    {
        _messageHub = messageHub;
        _browserManagementService = browserManagementService;
        _sessionBrowserSelectionService = sessionBrowserSelectionService;

        _browserObserverService = browserObserverService;

        // The event payload is discarded, because any change in installed state triggers a full
        // rebuild of the list.
        _isInstalledChangedSubscription = _messageHub.Subscribe<IsInstalledChangedEvent>(_ => OnIsInstalledChanged());
        _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;
        _browserObserverService.OnBrowserActive += OnBrowserActive;
        _browserObserverService.BrowserClosed += OnBrowserClose;
        UpdateMonitoredBrowserList();
    }
    #endregion

    #region Interface Members
    public void Dispose()
    {
        _sessionBrowserSelectionService.SessionBrowserConfirmed -= OnSessionBrowserConfirmed;
        _browserObserverService.OnBrowserActive -= OnBrowserActive;
        _browserObserverService.BrowserClosed -= OnBrowserClose;
        _messageHub.Unsubscribe(_isInstalledChangedSubscription);
    }
    #endregion

    #region Private Methods

    private void OnBrowserActive(BrowserType browserType)
    {
        // Both callbacks go to the UI thread through the hub and differ only in the flag: true
        // here, false in OnBrowserClose.
        _messageHub.PublishOnUIThread(new BrowserActiveEvent(browserType, true));
    }

    private void OnBrowserClose(BrowserType browserType)
    {
        _messageHub.PublishOnUIThread(new BrowserActiveEvent(browserType, false));
    }

    private void OnIsInstalledChanged()
    {
        UpdateMonitoredBrowserList();
    }

    private void OnSessionBrowserConfirmed(object sender, EventArgs e)
    {
        UpdateMonitoredBrowserList();
    }

    private void UpdateMonitoredBrowserList()
    {
        // A browser is watched only if it is both installed and among the allowed types. For
        // example, with allowed types {A, B} and only B installed, only B's browser is passed on.
        var monitoredTypes = _sessionBrowserSelectionService.GetAllowedInstalledBrowserTypes();

        var browsers = _browserManagementService.GetAllInstalledBrowsers()
            .Where(bvm => monitoredTypes.Contains(bvm.BrowserType))
            .Select(bvm => bvm.GetBrowser());

        // The whole filtered set is handed over each time. The LINQ query is deferred, so it is
        // evaluated when UpdateBrowserList enumerates it.
        _browserObserverService.UpdateBrowserList(browsers);
    }
    #endregion
}
