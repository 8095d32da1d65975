using System;
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Commons.Interfaces
{
    /// <summary>
    /// The one browser a single-browser (free) session is limited to; with the multiple-browser
    /// capability every browser is allowed.
    /// </summary>
    public interface ISessionBrowserSelectionService
    {
        bool RequiresStartupSelection { get; }

        bool IsChosen { get; }

        BrowserType? SessionBrowserType { get; }

        bool CanUseMultipleBrowsers { get; }

        event EventHandler? SessionBrowserConfirmed;

        void ConfirmSelection(BrowserType browserType);

        bool IsBrowserAllowed(BrowserType browserType);

        bool IsBrowserProGated(BrowserType browserType);

        IReadOnlyList<BrowserType> GetAllowedInstalledBrowserTypes();
    }
}
