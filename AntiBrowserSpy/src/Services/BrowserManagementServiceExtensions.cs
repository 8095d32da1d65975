/*
 * Extension methods that list browser view models or their types from the browser management
 * service. Results are optionally sorted by the shared browser comparer and filtered to the
 * browsers the session selection service allows. Each call queries the service again and returns a
 * new list.
 */
#region

using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.ViewModel.ViewModels;

#endregion

namespace AntiBrowserSpy.Services;

public static class BrowserManagementServiceExtensions
{
    public static List<BrowserViewModel> GetAllInstalledBrowsersOrdered(this IBrowserManagementService browserManagementService)
    {
        // OrderBy is stable, so browsers the comparer ranks equal keep the service's order.
        return browserManagementService.GetAllInstalledBrowsers()
            .OrderBy(b => b, BrowserViewModelComparer.Instance)
            .ToList();
    }

    public static List<BrowserViewModel> GetAllBrowsersOrdered(this IBrowserManagementService browserManagementService)
    {
        return browserManagementService.GetAllBrowsers()
            .OrderBy(b => b, BrowserViewModelComparer.Instance)
            .ToList();
    }

    public static IReadOnlyList<BrowserType> GetInstalledBrowserTypes(this IBrowserManagementService browserManagementService)
    {
        // Unsorted: the types follow the service's own order.
        return browserManagementService.GetAllInstalledBrowsers()
            .Select(b => b.BrowserType)
            .ToList();
    }

    public static IReadOnlyList<BrowserType> GetInstalledBrowserTypesOrdered(this IBrowserManagementService browserManagementService)
    {
        return browserManagementService.GetAllInstalledBrowsersOrdered()
            .Select(b => b.BrowserType)
            .ToList();
    }

    public static List<BrowserViewModel> GetAllowedInstalledBrowsers(
        this IBrowserManagementService browserManagementService,
        ISessionBrowserSelectionService sessionBrowserSelectionService)
    {
        return browserManagementService.GetAllInstalledBrowsers()
            .Where(b => sessionBrowserSelectionService.IsBrowserAllowed(b.BrowserType))
            .ToList();
    }

    public static List<BrowserViewModel> GetAllowedInstalledBrowsersOrdered(
        this IBrowserManagementService browserManagementService,
        ISessionBrowserSelectionService sessionBrowserSelectionService)
    {
        // Where keeps the sorted order, so filtering after sorting gives the same result as
        // sorting after filtering.
        return browserManagementService.GetAllInstalledBrowsersOrdered()
            .Where(b => sessionBrowserSelectionService.IsBrowserAllowed(b.BrowserType))
            .ToList();
    }

    public static IReadOnlyList<BrowserType> OrderBrowserTypesForDisplay(
        this IBrowserManagementService browserManagementService,
        IEnumerable<BrowserType> browserTypes)
    {
        // Each type is turned into its view model so the comparer can sort it; types with no view
        // model are dropped, so the result can be shorter than the input.
        return browserTypes
            .Select(browserManagementService.GetBrowserViewModelByBrowserType)
            .Where(vm => vm != null)
            .OrderBy(vm => vm, BrowserViewModelComparer.Instance)
            .Select(vm => vm.BrowserType)
            .ToList();
    }
}
