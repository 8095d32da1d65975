/*
 * Builds and drives the main navigation menu: it makes one anti-spy and one cleaning entry per
 * installed browser, tracks which entry and view are selected, and turns message hub events into
 * view changes. The constructor subscribes to hub events and to two .NET events, builds the
 * entries, and, if the startup blocking flow is active, collapses the menu groups and points
 * CurrentView at the blocked content view. While that flow is active, menu group navigation is
 * ignored, and the coordinator's property changes are re-raised as IsMainMenuNavigationBlocked and
 * IsPrimaryMenuNavigationEnabled. Dispose removes every subscription taken in the constructor.
 */
using AlbeLix.Commands;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed partial class MainMenuViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// Hub subscription tokens. Each is passed back to MessageHub.Unsubscribe in Dispose so the
        /// hub stops calling this instance.
        /// </summary>
        private readonly Guid _showViewSubscription;
        private readonly Guid _showMenuGroupSubscription;
        private readonly Guid _menuButtonHintChangedSubscription;
        private readonly Guid _refreshBackupViewSubscription;
        private readonly Guid _refreshExtensionStatusSubscription;
        private readonly Guid _isInstalledChangedSubscription;
        private readonly Guid _showBuyScreenSubscription;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        /// <summary>
        /// Read once from the app features in the constructor. Only ShowSubscriptionSettings uses
        /// it.
        /// </summary>
        private readonly bool _isLoginEnabeld;
        private readonly StartupBlockingFlowCoordinator _startupBlockingFlowCoordinator;
        private readonly BackupService _backupService;
        private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
        private readonly BrowserMenuItemViewModel.Factory _createBrowserMenuItemVm;
        private readonly VariantCapabilities _capabilities;
        /// <summary>
        /// Copied from the variant provider in the constructor. The badge calculation below reads
        /// the provider again directly rather than this field.
        /// </summary>
        private readonly bool _hasAnyUnrestrictedExtensions;
        private bool _interactionNeededBackup;
        private bool _interactionNeededExtension;
        private bool _showSettings;
        private bool _settingsChecked;
        private bool _antiSpyIsExpanded;
        private bool _cleaningIsExpanded;
        private bool _backupIsExpanded;
        private string _currentView;
        private string _currentAntiSpyView;
        private string _currentCleaningView;
        private string _currentSettingsView;

        /// <summary>
        /// Menu widths in device-independent units. The expanded width depends on whether the app
        /// name has a suffix, and the collapsed width is subtracted from it to give
        /// AnimationMargin.
        /// </summary>
        private const double _collapsedMenuWidth = 78;
        private const double _expandedMenuWidth = 320;
        private const double _expandedMenuWidthWithSuffix = 340;

        public bool IsDebug { get; }

        public string AppNameSuffix { get; }

        public bool AreProBadgesVisible { get; }

        public bool IsExtensionGalleryProBadgeVisible { get; }

        /// <summary>
        /// Read live from the coordinator, so it has no backing field. Change notifications come
        /// from OnStartupBlockingFlowCoordinatorPropertyChanged.
        /// </summary>
        public bool IsMainMenuNavigationBlocked => _startupBlockingFlowCoordinator.IsBlockingFlowActive;

        public bool IsPrimaryMenuNavigationEnabled => !IsMainMenuNavigationBlocked;

        public double MenuWidth { get; }

        /// <summary>
        /// The right margin is the difference between the expanded and collapsed widths. For
        /// example, 320 - 78 gives 242 without a suffix, and 340 - 78 gives 262 with one.
        /// </summary>
        public Thickness AnimationMargin { get; }

        /// <summary>
        /// True when no current backup exists for the allowed installed browsers.
        /// RefreshInteractionNeeded recomputes it.
        /// </summary>
        public bool InteractionNeededBackup
        {
            get => _interactionNeededBackup;
            set => SetProperty(ref _interactionNeededBackup, value);
        }

        /// <summary>
        /// True when the extension check in RefreshInteractionNeeded fails for the installed
        /// browsers.
        /// </summary>
        public bool InteractionNeededExtension
        {
            get => _interactionNeededExtension;
            set => SetProperty(ref _interactionNeededExtension, value);
        }

        /// <summary>
        /// Both collections are cleared and refilled in place by GenerateMenuItems. They are never
        /// replaced, so existing bindings keep the same instance.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> AntiSpyMenuItemViewModels { get; } = new ObservableCollection<IMenuItemViewModel>();

        public ObservableCollection<IMenuItemViewModel> CleaningItemViewModels { get; } = new ObservableCollection<IMenuItemViewModel>();

        public bool ShowSettings
        {
            get => _showSettings;
            set
            {
                // ShowSubscriptionSettings depends on this value, so its change is raised only
                // when the value actually changes.
                if (SetProperty(ref _showSettings, value))
                {
                    InvokePropertyChanged("ShowSubscriptionSettings");
                }
            }
        }

        /// <summary>
        /// Stays false whenever login is disabled, whatever ShowSettings holds.
        /// </summary>
        public bool ShowSubscriptionSettings => _isLoginEnabeld && ShowSettings;

        public string CurrentView
        {
            get => _currentView;
            set => SetProperty(ref _currentView, value);
        }

        public string CurrentAntiSpyView
        {
            get => _currentAntiSpyView;
            set => SetProperty(ref _currentAntiSpyView, value);
        }

        public string CurrentCleaningView
        {
            get => _currentCleaningView;
            set => SetProperty(ref _currentCleaningView, value);
        }

        public string CurrentSettingsView
        {
            get => _currentSettingsView;
            set => SetProperty(ref _currentSettingsView, value);
        }

        public bool SettingsChecked
        {
            get => _settingsChecked;
            set => SetProperty(ref _settingsChecked, value);
        }

        public bool AntiSpyIsExpanded
        {
            get => _antiSpyIsExpanded;
            set => SetProperty(ref _antiSpyIsExpanded, value);
        }

        public bool CleaningIsExpanded
        {
            get => _cleaningIsExpanded;
            set => SetProperty(ref _cleaningIsExpanded, value);
        }

        public bool BackupIsExpanded
        {
            get => _backupIsExpanded;
            set => SetProperty(ref _backupIsExpanded, value);
        }

        public ICommand ShowMenuCommand { get; }

        public ICommand ShowViewCommand { get; }

        public ICommand ShowLastNoSettingViewCommand { get; }

        /// <summary>
        /// The order matters. The hub subscriptions and event handlers are attached before
        /// GenerateMenuItems, so the initial views are resolved from the session selection state at
        /// that moment. The blocked-flow check then overrides CurrentView. MenuWidth and
        /// AnimationMargin are computed last, from AppNameSuffix.
        /// </summary>
        public MainMenuViewModel(
            IAbLog log,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            IBrowserManagementService browserManagementService,
            ISessionBrowserSelectionService sessionBrowserSelectionService,
            AppInformation appInformation,
            StartupBlockingFlowCoordinator startupBlockingFlowCoordinator,
            BackupService backupService,
            ExtensionGalleryViewModel extensionGalleryViewModel,
            BrowserMenuItemViewModel.Factory browserMenuItemVmFactory) : base(log, messageHub)
        {
            _browserManagementService = browserManagementService;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            _isLoginEnabeld = appInformation.Features.LoginEnabled;
            _startupBlockingFlowCoordinator = startupBlockingFlowCoordinator;
            _backupService = backupService;
            _extensionGalleryViewModel = extensionGalleryViewModel;
            _createBrowserMenuItemVm = browserMenuItemVmFactory;
            _capabilities = appVariantInfoProvider.Capabilities;
            _hasAnyUnrestrictedExtensions = appVariantInfoProvider.HasAnyUnrestrictedExtensions;
            // This goes through the setter, so ShowSubscriptionSettings is raised along with it.
            ShowSettings = false;
            _showViewSubscription = MessageHub.Subscribe<ShowViewEvent>(OnShowView);
            _showMenuGroupSubscription = MessageHub.Subscribe<ShowMenuGroupEvent>(OnShowMenuGroup);
            _menuButtonHintChangedSubscription = MessageHub.Subscribe<MenuButtonHintChangedEvent>(OnMenuButtonHintChanged);
            // Both backup and extension status refreshes recompute both interaction flags, not
            // only the one that changed.
            _refreshBackupViewSubscription = MessageHub.Subscribe<RefreshBackupViewEvent>(_ => RefreshInteractionNeeded());
            _refreshExtensionStatusSubscription = MessageHub.Subscribe<RefreshExtensionStatusEvent>(_ => RefreshInteractionNeeded());
            _isInstalledChangedSubscription = MessageHub.Subscribe<IsInstalledChangedEvent>(_ => OnIsInstalledChanged());
            // The buy screen event only re-raises the selection properties, so bound controls
            // re-read the current values.
            _showBuyScreenSubscription = MessageHub.Subscribe<ShowBuyScreenEvent>(_ => RefreshMenuSelection());
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;
            _startupBlockingFlowCoordinator.PropertyChanged += OnStartupBlockingFlowCoordinatorPropertyChanged;
            GenerateMenuItems();
            // During a blocking startup flow every group starts collapsed. CurrentView is replaced
            // only when the coordinator names a content view, and otherwise keeps its current
            // value.
            if (IsMainMenuNavigationBlocked)
            {
                AntiSpyIsExpanded = false;
                CleaningIsExpanded = false;
                BackupIsExpanded = false;
                var blockedContentViewName = GetBlockedFlowContentViewName();
                if (blockedContentViewName != null)
                {
                    CurrentView = blockedContentViewName;
                }
            }

            ShowLastNoSettingViewCommand = new RelayCommand(ShowLastNoSettingView);
            ShowMenuCommand = new RelayCommand(ShowMenu);
            ShowViewCommand = new RelayCommand(ShowView);
            RefreshInteractionNeeded();
            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;
            AreProBadgesVisible = appVariantInfoProvider.AreProBadgesVisible;
            // The gallery badge appears only when pro badges are shown and the variant has no
            // unrestricted extensions.
            IsExtensionGalleryProBadgeVisible = appVariantInfoProvider.AreProBadgesVisible && !appVariantInfoProvider.HasAnyUnrestrictedExtensions;
            MenuWidth = string.IsNullOrEmpty(AppNameSuffix)
                ? _expandedMenuWidth
                : _expandedMenuWidthWithSuffix;
            AnimationMargin = new Thickness(0, 0, MenuWidth - _collapsedMenuWidth, 0);
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_showViewSubscription);
            MessageHub.Unsubscribe(_showMenuGroupSubscription);
            MessageHub.Unsubscribe(_menuButtonHintChangedSubscription);
            MessageHub.Unsubscribe(_refreshBackupViewSubscription);
            MessageHub.Unsubscribe(_refreshExtensionStatusSubscription);
            MessageHub.Unsubscribe(_isInstalledChangedSubscription);
            MessageHub.Unsubscribe(_showBuyScreenSubscription);
            _sessionBrowserSelectionService.SessionBrowserConfirmed -= OnSessionBrowserConfirmed;
            _startupBlockingFlowCoordinator.PropertyChanged -= OnStartupBlockingFlowCoordinatorPropertyChanged;
        }

        /// <summary>
        /// A change in install state rebuilds both browser lists. This also resets the anti-spy and
        /// cleaning selections through ResolveInitialBrowserMenuEntry.
        /// </summary>
        private void OnIsInstalledChanged()
        {
            GenerateMenuItems();
        }

        /// <summary>
        /// Only IsBlockingFlowActive changes are forwarded. Other coordinator properties are
        /// ignored.
        /// </summary>
        private void OnStartupBlockingFlowCoordinatorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StartupBlockingFlowCoordinator.IsBlockingFlowActive))
            {
                NotifyMainMenuNavigationBlockedChanged();
            }
        }

        /// <summary>
        /// After the user confirms a session browser, both browser menus are pointed at it and the
        /// interaction flags are recomputed. Then the dashboard is requested through the hub rather
        /// than by setting CurrentView directly.
        /// </summary>
        private void OnSessionBrowserConfirmed(object sender, EventArgs e)
        {
            SyncMenuViewsToSessionBrowser();
            RefreshInteractionNeeded();
            MessageHub.PublishOnUIThread(new ShowViewEvent("DashboardView"));
        }

        private void SyncMenuViewsToSessionBrowser()
        {
            // With no session browser chosen, the current menu selections are left as they are.
            if (!_sessionBrowserSelectionService.SessionBrowserType.HasValue)
            {
                return;
            }

            // Menu entries are identified by the browser type's enum name. The same string is used
            // in ResolveInitialBrowserMenuEntry.
            var browserType = _sessionBrowserSelectionService.SessionBrowserType.Value.ToString();
            CurrentAntiSpyView = browserType;
            CurrentCleaningView = browserType;
        }

        private void NotifyMainMenuNavigationBlockedChanged()
        {
            InvokePropertyChanged(nameof(IsMainMenuNavigationBlocked));
            InvokePropertyChanged(nameof(IsPrimaryMenuNavigationEnabled));
        }

        /// <summary>
        /// Raises change notifications without changing any value, so bound selectors re-apply the
        /// current selection.
        /// </summary>
        private void RefreshMenuSelection()
        {
            InvokePropertyChanged(nameof(CurrentView));
            InvokePropertyChanged(nameof(CurrentAntiSpyView));
            InvokePropertyChanged(nameof(CurrentCleaningView));
        }

        private string GetBlockedFlowContentViewName()
        {
            return _startupBlockingFlowCoordinator.GetBlockedContentViewNameOrNull();
        }

        /// <summary>
        /// Hint changes are surfaced by raising a change on the whole collection property. The
        /// Setting group maps to the anti-spy list, and any other group, Backup included, is
        /// ignored.
        /// </summary>
        private void OnMenuButtonHintChanged(MenuButtonHintChangedEvent message)
        {
            switch (message.MenuGroup)
            {
                case MenuGroup.Setting:
                    InvokePropertyChanged(nameof(AntiSpyMenuItemViewModels));
                    break;
                case MenuGroup.Cleaning:
                    InvokePropertyChanged(nameof(CleaningItemViewModels));
                    break;
            }
        }

        /// <summary>
        /// Every menu group click is dropped while the startup blocking flow is active. Otherwise
        /// the group's entry is stored first, and then the view is requested through the hub.
        /// Backup has no per-browser entry, so it only requests its view.
        /// </summary>
        private void OnShowMenuGroup(ShowMenuGroupEvent message)
        {
            if (IsMainMenuNavigationBlocked)
            {
                return;
            }

            switch (message.MenuGroup)
            {
                case MenuGroup.Setting:
                    CurrentAntiSpyView = message.MenuEntry;
                    MessageHub.PublishOnUIThread(new ShowViewEvent("BrowserSettingsListView"));
                    break;
                case MenuGroup.Cleaning:
                    CurrentCleaningView = message.MenuEntry;
                    MessageHub.PublishOnUIThread(new ShowViewEvent("CleaningView"));
                    break;
                case MenuGroup.Backup:
                    MessageHub.PublishOnUIThread(new ShowViewEvent("BackupView"));
                    break;
            }
        }

        /// <summary>
        /// The two checks use different browser sets. The backup check uses only the browsers
        /// allowed by the session selection, while the extension check uses all installed browsers
        /// with the default ExtensionType value.
        /// </summary>
        private void RefreshInteractionNeeded()
        {
            InteractionNeededBackup = !OptimizationHelper.HasCurrentBackup(
                _backupService,
                _browserManagementService.GetAllowedInstalledBrowsers(_sessionBrowserSelectionService));
            InteractionNeededExtension = !OptimizationHelper.IsExtensionActive(
                _extensionGalleryViewModel,
                default(ExtensionType),
                _browserManagementService.GetAllInstalledBrowsers());
        }

        /// <summary>
        /// Re-publishes the stored CurrentView, so the main window goes back to the last
        /// non-settings view.
        /// </summary>
        private void ShowLastNoSettingView(object obj)
        {
            MessageHub.PublishOnUIThread(new ShowViewEvent(CurrentView));
        }

        /// <summary>
        /// Rebuilds both lists from the ordered installed browsers, with one Setting entry and one
        /// Cleaning entry per browser, so the two lists stay the same length and in the same order.
        /// With no browsers installed, both lists are empty and both selections become an empty
        /// string.
        /// </summary>
        private void GenerateMenuItems()
        {
            AntiSpyMenuItemViewModels.Clear();
            CleaningItemViewModels.Clear();
            var installedBrowsers = _browserManagementService.GetAllInstalledBrowsersOrdered();

            foreach (var browser in installedBrowsers)
            {
                var browserMenuItemViewModel = _createBrowserMenuItemVm(browser, MenuGroup.Setting);
                AntiSpyMenuItemViewModels.Add(browserMenuItemViewModel);

                var cleaningMenuItemViewModel = _createBrowserMenuItemVm(browser, MenuGroup.Cleaning);
                CleaningItemViewModels.Add(cleaningMenuItemViewModel);
            }

            LogInstalledBrowser(installedBrowsers);
            CurrentAntiSpyView = ResolveInitialBrowserMenuEntry(AntiSpyMenuItemViewModels);
            CurrentCleaningView = ResolveInitialBrowserMenuEntry(CleaningItemViewModels);
        }

        /// <summary>
        /// Writes one multi-line log entry. Each browser gets a block with its type, version,
        /// active flag and every profile path, closed by a dashed line. Nothing is written when Log
        /// is null.
        /// </summary>
        private void LogInstalledBrowser(System.Collections.Generic.List<BrowserViewModel> browsers)
        {
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine("");
            stringBuilder.AppendLine("------Installed Browsers------");
            foreach (var b in browsers)
            {
                stringBuilder.AppendLine($"Browser: {b.BrowserType}");
                stringBuilder.AppendLine("Version: " + b.Version);
                stringBuilder.AppendLine($"Active: {b.IsActive}");
                stringBuilder.AppendLine("Profiles found:");
                foreach (var profile in b.GetProfiles())
                {
                    stringBuilder.AppendLine(profile.FullPath);
                }

                stringBuilder.AppendLine("-------------------------------");
            }

            Log?.Info(stringBuilder.ToString());
        }

        /// <summary>
        /// A chosen session browser takes priority. This relies on SessionBrowserType having a
        /// value whenever IsChosen is true. Otherwise the first entry's browser type is used, and
        /// an empty string is returned when the list is empty or its first item is not a
        /// BrowserMenuItemViewModel.
        /// </summary>
        private string ResolveInitialBrowserMenuEntry(ObservableCollection<IMenuItemViewModel> menuItemViewModels)
        {
            if (_sessionBrowserSelectionService.IsChosen)
            {
                return _sessionBrowserSelectionService.SessionBrowserType.Value.ToString();
            }

            if (menuItemViewModels.FirstOrDefault() is BrowserMenuItemViewModel browserMenuItemViewModel)
            {
                return browserMenuItemViewModel.BrowserType.ToString();
            }

            return string.Empty;
        }
    }
}
