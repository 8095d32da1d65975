/*
 * Keeps one settings list per browser type that the browser service can supply, and exposes the
 * one picked from the menu. The constructor subscribes to menu-group messages and then builds the
 * lookup. A later message for the Setting group whose entry names a browser type with a built list
 * swaps the exposed SettingListViewModel. Dispose removes the hub subscription.
 */
using System;
using System.Collections.Generic;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BrowserSettingsListViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        private readonly Guid _showMenuGroupSubscription;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly SettingListViewModel.Factory _settingListVmFactory;

        /// <summary>
        /// Filled by Initialize and keyed by browser type, so each type has at most one settings
        /// list; types with no browser have no key.
        /// </summary>
        private Dictionary<BrowserType, SettingListViewModel> _settingListViewModels;

        private SettingListViewModel _settingListViewModel;

        public SettingListViewModel SettingListViewModel
        {
            get => _settingListViewModel;
            // SetProperty raises the change notification, so the bound view switches to the
            // selected browser's list.
            set => SetProperty(ref _settingListViewModel, value);
        }

        public BrowserSettingsListViewModel(IMessageHub messageHub, IBrowserManagementService browserManagementService, SettingListViewModel.Factory settingListVmFactory) : base(messageHub)
        {
            _browserManagementService = browserManagementService;
            _settingListVmFactory = settingListVmFactory;
            _showMenuGroupSubscription = MessageHub.Subscribe<ShowMenuGroupEvent>(OnShowMenuGroup);

            Initialize();
        }

        private void OnShowMenuGroup(ShowMenuGroupEvent message)
        {
            if (message.MenuGroup != MenuGroup.Setting)
            {
                return;
            }

            // The menu entry is a plain string parsed against the enum member names, so "Firefox"
            // maps to BrowserType.Firefox; text that does not parse is ignored, and the current
            // list stays shown.
            if (!Enum.TryParse(message.MenuEntry, out BrowserType browserType))
            {
                return;
            }

            // A parsed type with no built list, such as a browser the service did not supply, also
            // leaves the current selection unchanged.
            if (_settingListViewModels.ContainsKey(browserType))
            {
                SettingListViewModel = _settingListViewModels[browserType];
            }
        }

        private void Initialize()
        {
            _settingListViewModels = new Dictionary<BrowserType, SettingListViewModel>();

            foreach (BrowserType value in Enum.GetValues(typeof(BrowserType)))
            {
                // Runs for every BrowserType, installed or not; a type the service has no browser
                // for is skipped.
                var browserViewModel = _browserManagementService.GetBrowserViewModelByBrowserType(value);

                if (browserViewModel != null)
                {
                    _settingListViewModels.Add(value, _settingListVmFactory(browserViewModel));
                }
            }
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_showMenuGroupSubscription);
        }
    }
}
