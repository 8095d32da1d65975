/*
 * Builds one browser view model per BrowserType value at construction and keeps that list for the
 * service's lifetime; the getters only filter or search it. Each browser object comes from
 * BrowserCreationHelper together with the shared storage and recommendation services and
 * App.Settings. App.Settings must therefore be available before this service is constructed.
 * Lookups return the first match in enum order.
 */
using System;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helper;
using AntiBrowserSpy.ViewModel.ViewModels;
using TorroVia.Core.Service;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace AntiBrowserSpy.Service
{
    public class BrowserManagementService : IBrowserManagementService
    {
        private readonly IAbLog _log;
        private readonly IEventAggregator _eventAggregator;
        private readonly BrowserStorageService _browserStorageService;
        private readonly RecommendationService _recommendationService;
        private readonly MessageDialogService _messageDialogService;
        private readonly CookieStatisticsService _cookieStatisticsService;

        private readonly List<BrowserViewModel> _browserViewModels = new List<BrowserViewModel>();

        public BrowserManagementService(IAbLog log, IEventAggregator eventAggregator,
            BrowserStorageService browserStorageService, RecommendationService recommendationService,
            CookieStatisticsService cookieStatisticsService, MessageDialogService messageDialogService)
        {
            this._log = log;
            this._eventAggregator = eventAggregator;
            this._browserStorageService = browserStorageService;
            this._recommendationService = recommendationService;
            this._messageDialogService = messageDialogService;
            this._cookieStatisticsService = cookieStatisticsService;
            this.InitializeBrowsers();
        }

        private void InitializeBrowsers()
        {
            // Enum.GetValues yields every defined BrowserType, so the list also holds browsers
            // that are not installed; filtering happens later in GetAllInstalledBrowsers.
            foreach (BrowserType browserType in Enum.GetValues(typeof(BrowserType)))
            {
                IBrowser browser = BrowserCreationHelper.GetBrowser(browserType, this._log,
                    this._browserStorageService, this._recommendationService, App.Settings);

                this._browserViewModels.Add(new BrowserViewModel(this._log, this._eventAggregator, browser,
                    this._messageDialogService, this._cookieStatisticsService, this._browserStorageService));
            }
        }


        public List<BrowserViewModel> GetAllInstalledBrowsers()
        {
            // Builds a new list on each call and reads IsInstalled at call time.
            return this._browserViewModels.Where(x => x.IsInstalled).ToList();
        }

        public BrowserViewModel GetBrowserViewModelByBrowserType(BrowserType browserType)
        {
            return this._browserViewModels.FirstOrDefault(x => x.BrowserType == browserType);
        }

        public List<BrowserViewModel> GetAllBrowsers()
        {
            // Returns the internal list itself, not a copy, so changes made by a caller alter what
            // the other getters see.
            return this._browserViewModels;
        }

        public BrowserType? GetDefaultBrowserType()
        {
            // Null when no view model reports being the default browser; if several do, the first
            // in enum order wins.
            return this._browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser)?.BrowserType;
        }
    }
}
