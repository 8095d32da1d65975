/*
 * Collects the cookie names stored for each given browser into one list of distinct names, each
 * with a count of how often it was seen. That list is exposed sorted by name for a dialog. All
 * loading happens synchronously in the constructor, and Close only runs the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class CookieDetailsViewModel : MessageContentViewModelBase
    {
        private readonly ObservableCollection<CookieDetailViewModel> _cookieDetailViewModels = new ObservableCollection<CookieDetailViewModel>();
        private readonly CookieStatisticsService _cookieStatisticsService;
        private readonly List<BrowserViewModel> _browserViewModels;
        private readonly Action _closeMessageViewAction;

        public ICommand CloseCommand { get; }
        
        public CollectionViewSource CookieDetailsViewSource { get; private set; }

        public CookieDetailsViewModel(
            CookieStatisticsService cookieStatisticsService,
            List<BrowserViewModel> browserViewModels,
            Action closeMessageViewAction)
        {
            _cookieStatisticsService = cookieStatisticsService;
            _browserViewModels = browserViewModels;
            _closeMessageViewAction = closeMessageViewAction;
            CloseCommand = new RelayCommand(Close);
            Initialize();
        }

        private void Initialize()
        {
            // Browsers are queried in list order, so each entry keeps the browser type under which
            // its name was first seen.
            foreach (var browserType in _browserViewModels.Select(bvm => bvm.BrowserType))
            {
                var cookies = _cookieStatisticsService.FetchCookieDataFromDatabase(browserType);
                foreach (var cookie in cookies)
                {
                    // Names are matched by exact string equality in a linear search. A cookie
                    // named a that appears in two browsers therefore yields one entry whose Count
                    // was incremented once after the entry was created.
                    var detail = _cookieDetailViewModels.FirstOrDefault(x => x.Name == cookie);
                    if (detail != null)
                    {
                        detail.Count++;
                    }
                    else
                    {
                        _cookieDetailViewModels.Add(new CookieDetailViewModel(browserType, cookie));
                    }
                }
            }

            // The sort applies only to the view; the collection itself stays in insertion order.
            CookieDetailsViewSource = new CollectionViewSource {Source = _cookieDetailViewModels, SortDescriptions = {new SortDescription("Name", ListSortDirection.Ascending)}};
        }

        private void Close(object obj)
        {
            _closeMessageViewAction();
        }

        public delegate CookieDetailsViewModel Factory(List<BrowserViewModel> browserViewModels, Action closeMessageViewAction);
    }
}
