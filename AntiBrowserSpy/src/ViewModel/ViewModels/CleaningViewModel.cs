/*
 * Keeps one CleaningListViewModel per browser for which the browser management service returns a
 * view model, and exposes whichever one the cleaning menu last selected. Initialise builds this
 * map once in the constructor by walking every BrowserType value. ShowMenuGroupEvent messages for
 * the Cleaning group then switch CleaningListViewModel by parsing the menu entry as a BrowserType.
 * Until such a message arrives, CleaningListViewModel stays null.
 */
using System;
using System.Collections.Generic;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class CleaningViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Fields

        private readonly Guid _showMenuGroupSubscription;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly CleaningListViewModel.Factory _createCleaningListVm;
        /// <summary>
        /// Contains only browsers that had a view model at construction and is never rebuilt
        /// afterwards.
        /// </summary>
        private Dictionary<BrowserType, CleaningListViewModel> _cleaningListViewModels;
        private CleaningListViewModel _cleaningListViewModel;

        #endregion
        
        #region Properties

        public CleaningListViewModel CleaningListViewModel
        {
            get => _cleaningListViewModel; 
            set => SetProperty(ref _cleaningListViewModel, value, nameof(CleaningListViewModel));
        }
        
        #endregion
        #region Constructor & Destructor
        public CleaningViewModel(
            IMessageHub messageHub,
            IBrowserManagementService browserManagementService,
            CleaningListViewModel.Factory cleaningListVmFactory) : base(messageHub)
        {
            _browserManagementService = browserManagementService;
            _createCleaningListVm = cleaningListVmFactory;

            _showMenuGroupSubscription = MessageHub.Subscribe<ShowMenuGroupEvent>(OnShowMenuGroup);

            Initialise();
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_showMenuGroupSubscription);
        }

        #endregion

        #region Methods

        private void OnShowMenuGroup(ShowMenuGroupEvent message)
        {
            if (message.MenuGroup != MenuGroup.Cleaning)
                return;

            // Entries that Enum.TryParse cannot turn into a BrowserType are ignored, and the
            // current selection is kept.
            if (!Enum.TryParse(message.MenuEntry, out BrowserType browserType))
                return;

            // Browsers without a list keep the previous selection, because no list was created for
            // them.
            if(_cleaningListViewModels.ContainsKey(browserType))
                CleaningListViewModel = _cleaningListViewModels[browserType];
        }

        private void Initialise()
        {
            _cleaningListViewModels = new Dictionary<BrowserType, CleaningListViewModel>();

            foreach (BrowserType browserType in Enum.GetValues(typeof(BrowserType)))
            {
                var browserViewModel = _browserManagementService.GetBrowserViewModelByBrowserType(browserType);
                // A null result means the browser has no view model, so no cleaning list is
                // created for it.
                if (browserViewModel != null)
                {
                    _cleaningListViewModels.Add(browserType, _createCleaningListVm(browserViewModel));
                }
            }
        }

        #endregion
    }
}
