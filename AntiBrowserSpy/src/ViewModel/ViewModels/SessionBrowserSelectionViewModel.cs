/*
 * Backs a startup view where the user picks the session browser from the installed browsers. The
 * list comes from the browser management service and is refilled at construction and on every
 * IsInstalledChangedEvent; each refill also recomputes the grid column count, which in turn drives
 * the grid width. Selecting a browser logs it and passes its type to the selection service, and
 * the upgrade command only publishes ShowBuyScreenEvent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels;

using Commons.Interfaces;

public sealed class SessionBrowserSelectionViewModel : AntiBrowserSpyBaseViewModel
{
    /// <summary>
    /// Bound through InstalledBrowsers; only this class changes its contents, through this field.
    /// </summary>
    private readonly ObservableCollection<BrowserViewModel> _installedBrowsers = new();
    private readonly IBrowserManagementService _browserManagementService;
    private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
    private int _browserGridColumnCount = 2;

    public IEnumerable<BrowserViewModel> InstalledBrowsers => _installedBrowsers;

    public int BrowserGridColumnCount
    {
        get => _browserGridColumnCount;
        private set
        {
            // Width is derived from the column count, so its notification is raised only when the
            // count actually changes.
            if (SetProperty(ref _browserGridColumnCount, value))
                InvokePropertyChanged(nameof(BrowserGridWidth));
        }
    }

    /// <summary>
    /// Two columns give 768; every other count, including 1, 3 and 4, gives 1024.
    /// </summary>
    public double BrowserGridWidth => BrowserGridColumnCount == 2 ? 768d : 1024d;

    public ICommand SelectBrowserCommand { get; }
    public ICommand UpgradeToProCommand { get; }

    public SessionBrowserSelectionViewModel(
        IAbLog log,
        IMessageHub messageHub,
        IBrowserManagementService browserManagementService,
        ISessionBrowserSelectionService sessionBrowserSelectionService) : base(log, messageHub)
    {
        _browserManagementService = browserManagementService;
        _sessionBrowserSelectionService = sessionBrowserSelectionService;
        SelectBrowserCommand = new RelayCommandGeneric<BrowserType>(SelectBrowser);
        UpgradeToProCommand = new RelayCommand(_ => MessageHub.PublishOnUIThread(new ShowBuyScreenEvent()));

        RefreshInstalledBrowsers();
        MessageHub.Subscribe<IsInstalledChangedEvent>(_ => RefreshInstalledBrowsers());
    }

    /// <summary>
    /// Traced: 2→2, 3→3, 4→2 (a 2×2 grid), 5 and 6→3, 7 or more→4 through the "&gt; 1" arm, which
    /// the earlier arms leave only for counts above 6; 0, 1 or a negative count→1.
    /// </summary>
    private static int GetBrowserGridColumnCount(int installedCount) => installedCount switch
    {
        2 => 2,
        3 => 3,
        4 => 2,
        5 => 3,
        6 => 3,
        > 1 => 4,
        _ => 1
    };

    private void SelectBrowser(BrowserType browserType)
    {
        Log?.Info($"Session browser selected on blocking startup view: {browserType}.");
        _sessionBrowserSelectionService.ConfirmSelection(browserType);
    }

    private void RefreshInstalledBrowsers()
    {
        var installedBrowserViewModels = _browserManagementService.GetAllInstalledBrowsersOrdered();

        // Set before the list is refilled, so the layout changes before the new items arrive.
        BrowserGridColumnCount = GetBrowserGridColumnCount(installedBrowserViewModels.Count);

        // Clears and re-adds instead of replacing the collection, so bindings keep the same
        // instance and receive its change notifications.
        _installedBrowsers.Clear();
        foreach (var browserViewModel in installedBrowserViewModels)
        {
            _installedBrowsers.Add(browserViewModel);
        }
    }
}
