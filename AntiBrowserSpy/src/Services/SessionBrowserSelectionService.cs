/*
 * Holds the single browser a session may use when the app variant cannot use several; in the
 * multi-browser variant every browser is allowed and nothing is stored. A choice is confirmed
 * automatically when exactly one browser is installed, at construction or on an
 * IsInstalledChangedEvent. Otherwise it comes from ConfirmSelection, and once set it is never
 * changed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Enums;
using Easy.MessageHub;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Model.Events;

#endregion

namespace AntiBrowserSpy.Services;

public sealed class SessionBrowserSelectionService : ISessionBrowserSelectionService
{
    private readonly AntiBrowserSpy.Commons.Services.IAppVariantInfoProvider _appVariantInfoProvider;

    /// <summary>
    /// True only in the single-browser variant with two or more installed browsers and no choice
    /// yet; with zero or one installed it is false.
    /// </summary>
    public bool RequiresStartupSelection => 
        _appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers == false && 
        this.GetInstalledCount() > 1 && 
        IsChosen == false;

    public bool IsChosen => SessionBrowserType.HasValue;
    public BrowserType? SessionBrowserType { get; private set; }
    public bool CanUseMultipleBrowsers => _appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers;
    public event EventHandler? SessionBrowserConfirmed;

    private readonly IBrowserManagementService _browserManagementService;

    public SessionBrowserSelectionService(
        IMessageHub messageHub,
        AntiBrowserSpy.Commons.Services.IAppVariantInfoProvider appVariantInfoProvider,
        IBrowserManagementService browserManagementService)
    {
        _appVariantInfoProvider = appVariantInfoProvider;
        _browserManagementService = browserManagementService;

        // The event's contents are ignored; any install change re-reads the installed list.
        messageHub.Subscribe<IsInstalledChangedEvent>(_ =>
        {
            NotifyInstalledBrowsersChanged();
        });

        // Runs after both fields are set because it queries the browser service; an automatic
        // confirmation here raises SessionBrowserConfirmed before any handler can be attached.
        this.InitializeSession();
    }

    public void ConfirmSelection(BrowserType browserType)
    {
        // Silently guard against attempts to re-confirm an already confirmed session.
        // This can occur during view transitions (e.g., SupportedBrowsersView → SessionBrowserSelectionView)
        // and should not throw an exception.
        if (this.IsChosen)
        {
            return;
        }

        if (_appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers)
        {
            return;
        }

        if (this.IsInstalled(browserType) == false)
        {
            return;
        }

        SessionBrowserType = browserType;
        // Raised at most once per instance, because the IsChosen check above returns for every
        // later call.
        SessionBrowserConfirmed?.Invoke(this, EventArgs.Empty);
    }

    public bool IsBrowserAllowed(BrowserType browserType)
    {
        if (_appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers)
        {
            return true;
        }

        // In the single-browser variant before a choice, SessionBrowserType is null, so no browser
        // is allowed.
        return SessionBrowserType == browserType;
    }

    public bool IsBrowserProGated(BrowserType browserType)
    {
        // Nothing is gated before a choice; after one, every other browser is, and in the
        // multi-browser variant none ever is.
        return IsChosen && !IsBrowserAllowed(browserType);
    }

    public IReadOnlyList<BrowserType> GetAllowedInstalledBrowserTypes()
    {
        return _browserManagementService.GetInstalledBrowserTypes().Where(this.IsBrowserAllowed).ToList();
    }

    internal void NotifyInstalledBrowsersChanged()
    {
        if (_appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers)
        {
            return;
        }

        if (this.IsChosen)
        {
            return;
        }

        this.TryAutoConfirmSingleBrowser();
    }

    private void InitializeSession()
    {
        if (_appVariantInfoProvider.Capabilities.CanUseMultipleBrowsers)
        {
            return;
        }

        this.TryAutoConfirmSingleBrowser();
    }

    private void TryAutoConfirmSingleBrowser()
    {
        var installedBrowserTypes = _browserManagementService.GetInstalledBrowserTypes();
        // With zero or several installed browsers, the choice waits for an explicit
        // ConfirmSelection call.
        if (installedBrowserTypes.Count != 1)
        {
            return;
        }

        this.ConfirmSelection(installedBrowserTypes[0]);
    }

    private int GetInstalledCount()
    {
        return _browserManagementService.GetInstalledBrowserTypes().Count;
    }

    private bool IsInstalled(BrowserType browserType)
    {
        return _browserManagementService.GetInstalledBrowserTypes().Contains(browserType);
    }
}
