/*
 * Decides which view startup shows: SupportedBrowsersView when no supported browser is installed,
 * SessionBrowserSelectionView while a session browser must still be chosen, and DashboardView
 * otherwise. It forwards session-browser confirmation as a change notification for
 * IsBlockingFlowActive so bound views can leave the blocking flow.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.ViewModel.ViewModels;

#endregion

namespace AntiBrowserSpy.Services;

/// <summary>
/// Handles the blocking-flow's decision-making process.
/// </summary>
public sealed class StartupBlockingFlowCoordinator : INotifyPropertyChanged
{
    private readonly IAbLog? _log;
    private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Captured once in the constructor; browsers installed later do not change it.
    /// </summary>
    public bool AreAnySupportedBrowsersInstalled { get; }

    /// <summary>
    /// True when any startup blocking view should be active.
    /// </summary>
    public bool IsBlockingFlowActive => !this.AreAnySupportedBrowsersInstalled || _sessionBrowserSelectionService.RequiresStartupSelection;

    public StartupBlockingFlowCoordinator(
        IAbLog? log,
        IBrowserManagementService browserManagementService,
        ISessionBrowserSelectionService sessionBrowserSelectionService)
    {
        _log = log;
        _sessionBrowserSelectionService = sessionBrowserSelectionService;

        this.AreAnySupportedBrowsersInstalled = browserManagementService.GetAllInstalledBrowsers().Any();

        _sessionBrowserSelectionService.SessionBrowserConfirmed += this.OnSessionBrowserConfirmed;

        // Logs the decision as first evaluated, including the view name the resolve method would
        // return at this point.
        _log?.Info("Startup blocking flow evaluated:\n" +
            $"AreAnySupportedBrowsersInstalled: {this.AreAnySupportedBrowsersInstalled}\n" +
            $"RequiresStartupSelection: {_sessionBrowserSelectionService.RequiresStartupSelection}\n" +
            $"IsBlockingFlowActive: {this.IsBlockingFlowActive}\n" +
            $"startupContentView: {this.ResolveStartupContentViewName()}");
    }

    /// <summary>
    /// Gets the active requirements-blocking content view name, or null when the app can enter normal startup.
    /// </summary>
    public string? GetBlockedContentViewNameOrNull()
    {
        // Returns null whenever browsers are installed and no startup selection is required.
        if (!this.IsBlockingFlowActive)
        {
            return null;
        }

        // Blocking with browsers installed can only mean a pending selection; with none installed,
        // the supported-browsers view is shown.
        return this.AreAnySupportedBrowsersInstalled
            ? nameof(Shells.ViewNames.SessionBrowserSelectionView)
            : nameof(Shells.ViewNames.SupportedBrowsersView);
    }

    /// <summary>
    /// Gets the startup content view name for the current session decision.
    /// </summary>
    public string ResolveStartupContentViewName()
    {
        // Null from the blocking check means startup is unblocked, so the dashboard is used.
        return this.GetBlockedContentViewNameOrNull() ?? nameof(Shells.ViewNames.DashboardView);
    }

    private void OnSessionBrowserConfirmed(object? sender, EventArgs e)
    {
        _log?.Info($"Startup blocking flow ended after session browser confirmation:\nIsBlockingFlowActive: {this.IsBlockingFlowActive}");
        // Raised on every confirmation without comparing old and new values, so listeners simply
        // re-read the property.
        this.InvokePropertyChanged(nameof(IsBlockingFlowActive));
    }

    private void InvokePropertyChanged([CallerMemberName] string? propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
