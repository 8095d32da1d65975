/*
 * Contract for obtaining browser view models: every browser, only the installed ones, or the one
 * matching a given BrowserType.
 */
using TorroVia.Core.Enums;
using AntiBrowserSpy.ViewModel.ViewModels;
using System.Collections.Generic;

namespace AntiBrowserSpy.Services
{
    public interface IBrowserManagementService
    {
        List<BrowserViewModel> GetAllInstalledBrowsers();

        BrowserViewModel GetBrowserViewModelByBrowserType(BrowserType browserType);

        List<BrowserViewModel> GetAllBrowsers();
    }
}
