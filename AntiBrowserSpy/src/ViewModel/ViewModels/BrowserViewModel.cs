/*
 * Wraps one browser for the UI: it tracks install and default-browser state, builds setting and
 * cleaning child view models from the browser, and keeps their counts current. The constructor
 * subscribes to hub events and calls InitBrowser, which queries installation and, only if
 * installed, registers cookie statistics, rebuilds the child view models, creates the commands and
 * refreshes them unless the browser is running. Hub events about setting values, cleaning values,
 * recommendations and the browser's activity trigger refreshes or recounts, and most recounts
 * publish count-changed events for other listeners. Dispose removes the four hub subscriptions
 * taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Extensions.System.Threading.Tasks;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using Autofac;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BrowserViewModel : AntiBrowserSpyBaseViewModel, IPreferencesSyncable, IDisposable
    {
        /// <summary>
        /// Autofac delegate factory: the caller supplies the browser and the container resolves the
        /// other constructor arguments.
        /// </summary>
        public delegate BrowserViewModel Factory(IBrowser browser);

        /// <summary>
        /// Tokens returned by MessageHub.Subscribe, kept so Dispose can unsubscribe; the
        /// design-time constructor leaves them as Guid.Empty.
        /// </summary>
        private readonly Guid _browserActiveSubscription;
        private readonly Guid _settingValueChangedSubscription;
        private readonly Guid _cleaningValueChangedSubscription;
        private readonly Guid _recommendationChangedSubscription;

        private readonly ILanguage _language;
        private readonly AppSettings _appSettings;
        private readonly MessageDialogService _messageDialogService;
        private readonly CookieStatisticsService _cookieStatisticsService;
        private readonly BrowserStorageService _browserStorageService;

        private readonly BrowserSettingViewModel.Factory _createBrowserSettingVm;
        private readonly BrowserCleaningViewModel.Factory _createBrowserCleaningVm;

        private readonly IBrowser _browser;
        private int _overallSettingCount;
        private int _notRecommendedSettingCount;
        private int _recommendedSettingCount;
        private int _overallCleaningOptionsCount;
        private int _notCleanedCleaningOptionCount;
        private int _cleanedCleaningOptionCount;
        private bool _isInstalled;
        private bool _isPerformingAllCleanings;
        private bool _isDefaultBrowser;

        public BrowserType BrowserType => _browser.BrowserType;

        public string Title => BrowserType.ToString();

        /// <summary>
        /// Asked of the browser on every read; OnBrowserActive raises the change notification when
        /// the hub reports a state change.
        /// </summary>
        public bool IsActive => _browser.IsActive();

        public string Version => _browser.GetVersion();

        public UserControl Icon => IconHelper.GetIconForBrowser(BrowserType);

        public ICookieInformationProvider CookieProvider => _browser.CookieProvider;

        public string BrowserDownloadUrl => _browser.BrowserDownloadUrl;

        public ObservableCollection<BrowserSettingViewModel> BrowserSettingViewModels { get; private set; } = new();

        public ObservableCollection<BrowserCleaningViewModel> BrowserCleaningViewModels { get; private set; } = new();

        public int CleanedCleaningOptionCount
        {
            get => _cleanedCleaningOptionCount;
            set => SetProperty(ref _cleanedCleaningOptionCount, value);
        }

        public bool IsInstalled
        {
            get => _isInstalled;
            private set
            {
                if (SetProperty(ref _isInstalled, value))
                {
                    // Published only when the value actually changes; InitBrowser additionally
                    // publishes the same event unconditionally on every run.
                    MessageHub.PublishOnUIThread(new IsInstalledChangedEvent(BrowserType, value));
                }
            }
        }

        public bool IsDefaultBrowser
        {
            get => _isDefaultBrowser;
            private set => SetProperty(ref _isDefaultBrowser, value);
        }

        public int NotCleanedCleaningOptionCount
        {
            get => _notCleanedCleaningOptionCount;
            set => SetProperty(ref _notCleanedCleaningOptionCount, value);
        }

        public int NotRecommendedSettingCount
        {
            get => _notRecommendedSettingCount;
            set => SetProperty(ref _notRecommendedSettingCount, value);
        }

        public int OverallCleaningOptionsCount
        {
            get => _overallCleaningOptionsCount;
            set => SetProperty(ref _overallCleaningOptionsCount, value);
        }

        public int OverallSettingCount
        {
            get => _overallSettingCount;
            set => SetProperty(ref _overallSettingCount, value);
        }

        public int RecommendedSettingCount
        {
            get => _recommendedSettingCount;
            set => SetProperty(ref _recommendedSettingCount, value);
        }

        /// <summary>
        /// Starts at -1 before any score is assigned.
        /// </summary>
        private int _score = -1;

        public int Score
        {
            get => _score;
            set => SetProperty(ref _score, value);
        }

        /// <summary>
        /// The enum name doubles as the translation key, unlike Title, which shows the raw enum
        /// name.
        /// </summary>
        public string BrowserTypeString => _language.GetTranslation(BrowserType.ToString());

        public string ExecutablePath
        {
            get => _browser.ExecutablePath;
            set
            {
                // Persisted through the storage service first, then pushed into the browser
                // object, so the getter, which reads from the browser, returns the new value when
                // the notification fires.
                _browserStorageService.SetExecutablePath(BrowserType, value);
                _browser.UpdateExecutablePath(value);
                InvokePropertyChanged();
            }
        }

        public string ProfilesPath
        {
            get => _browser.ProfilesPath;
            set
            {
                _browserStorageService.SetProfilesPath(BrowserType, value);
                _browser.UpdateProfilesPath(value);
                InvokePropertyChanged();
            }
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand CustomizeCommand { get; }

        public ICommand NavigateToSettingsCommand { get; private set; }

        public ICommand OptimizeAllSettingsCommand { get; private set; }

        public ICommand PerformAllCleaningOptionsCommand { get; private set; }

        /// <summary>
        /// For usage with design time data only!
        /// </summary>
        internal BrowserViewModel(
            IAbLog log,
            IMessageHub messageHub,
            ILanguage language,
            IBrowser browser,
            bool isInstalled,
            bool isDefaultBrowser)
            : base(log, messageHub)
        {
            _language = language;
            _browser = browser;
            // Backing fields are set directly so the IsInstalled setter does not publish to the
            // hub.
            _isInstalled = isInstalled;
            _isDefaultBrowser = isDefaultBrowser;

            _browserActiveSubscription = Guid.Empty;
            _settingValueChangedSubscription = Guid.Empty;
            _cleaningValueChangedSubscription = Guid.Empty;
            _recommendationChangedSubscription = Guid.Empty;

            // A no-op command; the other commands stay null because InitCommands is never run
            // here.
            CustomizeCommand = new RelayCommand(_ => { });
        }

        public BrowserViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            AppSettings appSettings,
            MessageDialogService messageDialogService,
            CookieStatisticsService cookieStatisticsService,
            BrowserStorageService browserStorageService,
            BrowserSettingViewModel.Factory browserSettingVmFactory,
            BrowserCleaningViewModel.Factory browserCleaningVmFactory,
            IBrowser browser) : base(log, messageHub)
        {
            _language = language;
            _appSettings = appSettings;
            _messageDialogService = messageDialogService;
            _cookieStatisticsService = cookieStatisticsService;
            _browserStorageService = browserStorageService;
            _createBrowserSettingVm = browserSettingVmFactory;
            _createBrowserCleaningVm = browserCleaningVmFactory;
            _browser = browser;

            _browserActiveSubscription = MessageHub.Subscribe<BrowserActiveEvent>(OnBrowserActive);
            _settingValueChangedSubscription = MessageHub.Subscribe<SettingValueChangedEvent>(OnSettingValueChanged);
            _cleaningValueChangedSubscription = MessageHub.Subscribe<CleaningValueChangedEvent>(OnCleaningValueChanged);
            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);

            // Errors thrown after the first await are not caught here, unlike the cleaning
            // command, which logs them.
            CustomizeCommand = new RelayCommand(async _ => await CustomizeAsync());

            InitBrowser();
        }

        public void UpdatePaths(string executablePath, string profilesPath)
        {
            // After both paths are stored, InitBrowser re-runs so installation, default status,
            // child view models and counts reflect the new locations.
            ProfilesPath = profilesPath;
            ExecutablePath = executablePath;

            InitBrowser();
        }

        /// <summary>
        /// Gets the browser instance.
        /// </summary>
        public IBrowser GetBrowser()
        {
            return _browser;
        }

        public bool IsPreferencesSyncEnabled()
        {
            // Browsers that do not implement IPreferencesSyncable report false for both the query
            // and the disable request.
            return _browser is IPreferencesSyncable syncable && syncable.IsPreferencesSyncEnabled();
        }

        public bool DisablePreferencesSync()
        {
            return _browser is IPreferencesSyncable syncable && syncable.DisablePreferencesSync();
        }

        public IEnumerable<IProfile> GetProfiles()
        {
            return _browser.GetProfiles();
        }

        public string GetDefaultExecutablePath()
        {
            return _browser.GetDefaultExecutablePath();
        }

        public string GetDefaultProfilesPath()
        {
            return _browser.GetDefaultProfilesPath();
        }

        private void InitBrowser()
        {
            // When the browser is not installed, the child view models and commands are left
            // exactly as they were.
            IsInstalled = _browser.IsInstalled();
            if (IsInstalled)
            {
                IsDefaultBrowser = _browser.IsDefaultBrowser();

                InitCookieStatistics();
                InitBrowserSettingViewModels();
                InitCleaningViewModels();
                InitCommands();

                // A running browser is not refreshed now; OnBrowserActive refreshes once the hub
                // reports that it has stopped.
                if (!IsActive)
                {
                    RefreshSettingsAndCleanings();
                }
            }

            MessageHub.PublishOnUIThread(new IsInstalledChangedEvent(BrowserType, IsInstalled));
        }

        private void InitCookieStatistics()
        {
            if (_browser is ICookieStatisticsProvider cookieStatisticsProvider)
            {
                // Runs on every InitBrowser call, including each UpdatePaths.
                _cookieStatisticsService.AddCookieStatisticsProvider(cookieStatisticsProvider);
            }
        }

        private void InitBrowserSettingViewModels()
        {
            // InitBrowser can run more than once, so the previous child view models are disposed
            // before being replaced.
            foreach (var viewModel in BrowserSettingViewModels)
            {
                viewModel.Dispose();
            }

            var viewModels = new List<BrowserSettingViewModel>();
            // Only root settings become top-level entries; GetNewBrowserViewModel attaches
            // children recursively, so a root with two children yields one top-level entry holding
            // two child view models.
            var settings = _browser.GetAllSettings()
                .Where(x => x.ParentSetting is null);

            foreach (var setting in settings)
            {
                viewModels.Add(GetNewBrowserViewModel(setting));
            }

            // The collection is replaced rather than refilled; this setter raises no change
            // notification, so it is raised here.
            BrowserSettingViewModels = new ObservableCollection<BrowserSettingViewModel>(viewModels);
            InvokePropertyChanged(nameof(BrowserSettingViewModels));

            UpdateSettingCounts();
        }

        private BrowserSettingViewModel GetNewBrowserViewModel(ISetting item)
        {
            // The factory receives this view model as the parent browser of each setting view
            // model.
            var settingVM = _createBrowserSettingVm(item, this);
            foreach (var child in item.Children)
            {
                settingVM.Children.Add(GetNewBrowserViewModel(child));
            }

            return settingVM;
        }

        private void InitCleaningViewModels()
        {
            foreach (var viewModel in BrowserCleaningViewModels)
            {
                viewModel.Dispose();
            }

            var viewModels = new List<BrowserCleaningViewModel>();
            var cleaningStrategies = _browser.GetCleaningStrategies();
            foreach (var strategy in cleaningStrategies)
            {
                viewModels.Add(_createBrowserCleaningVm(BrowserType, strategy));
            }

            // Replaced and announced in the same way as the setting collection above.
            BrowserCleaningViewModels = new ObservableCollection<BrowserCleaningViewModel>(viewModels);
            InvokePropertyChanged(nameof(BrowserCleaningViewModels));

            UpdateCleaningCounts();
        }

        private void InitCommands()
        {
            // Commands are only created for an installed browser, so they are null until
            // InitBrowser finds one.
            CloseCommand = new RelayCommand(Close);
            NavigateToSettingsCommand = new RelayCommand(NavigateToSettings);
            OptimizeAllSettingsCommand = new RelayCommand(OptimizeAllSettings, CanOptimizeAllSettings);
            // The async work runs fire-and-forget; WithExceptionLogging routes any failure to the
            // log instead of leaving it unobserved.
            PerformAllCleaningOptionsCommand = new RelayCommand(
                _ => PerformAllCleaningOptionsAsync().WithExceptionLogging(Log),
                CanPerformAllCleaningOptions);
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_browserActiveSubscription);
            MessageHub.Unsubscribe(_settingValueChangedSubscription);
            MessageHub.Unsubscribe(_cleaningValueChangedSubscription);
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
        }

        private void OnBrowserActive(BrowserActiveEvent message)
        {
            // Every instance receives every browser's events, so each handler filters on its own
            // BrowserType.
            if (message.BrowserType == BrowserType)
            {
                if (!message.IsActive)
                {
                    RefreshSettingsAndCleanings();
                }
                // Raised for both transitions so bindings and command states that depend on
                // IsActive re-read it.
                InvokePropertyChanged(nameof(IsActive));
            }

        }

        private void OnSettingValueChanged(SettingValueChangedEvent message)
        {
            if (message.BrowserType == BrowserType)
            {
                UpdateSettingCounts();
                // Other listeners are told that this browser's setting counts changed; the
                // cleaning handler below only recounts.
                MessageHub.PublishOnUIThread(new SettingCountChangedEvent(BrowserType));
            }
        }

        private void OnCleaningValueChanged(CleaningValueChangedEvent message)
        {
            if (message.BrowserType == BrowserType)
            {
                UpdateCleaningCounts();
            }
        }

        /// <summary>
        /// Not filtered by browser type: any recommendation change recounts this browser, cleaning
        /// counts for Cleaning and setting counts for every other change type, without publishing
        /// count events.
        /// </summary>
        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            if (message.RecommendationChangeType == RecommendationChangeType.Cleaning)
            {
                UpdateCleaningCounts();
                return;
            }
            UpdateSettingCounts();
        }

        /// <summary>
        /// Re-reads each top-level view model's state from the browser and republishes both counts,
        /// used when the browser is known not to be running.
        /// </summary>
        private void RefreshSettingsAndCleanings()
        {
            foreach (var viewModel in BrowserSettingViewModels)
            {
                viewModel.Refresh();
            }
            UpdateSettingCounts();
            MessageHub.PublishOnUIThread(new SettingCountChangedEvent(BrowserType));

            foreach (var viewModel in BrowserCleaningViewModels)
            {
                viewModel.Refresh();
            }
            UpdateCleaningCounts();
            MessageHub.PublishOnUIThread(new CleaningCountChangedEvent(BrowserType));
        }

        private void NavigateToSettings(object obj)
        {
            MessageHub.PublishOnUIThread(new ShowMenuGroupEvent(MenuGroup.Setting, BrowserType.ToString()));
        }

        private bool CanOptimizeAllSettings(object obj)
        {
            // Settings cannot be changed while the browser is running.
            return IsInstalled && !IsActive;
        }

        private void OptimizeAllSettings(object obj)
        {
            OptimizeAllSettingsWithPreferenceSyncCheckAsync().WithExceptionLogging(Log);
        }

        private async Task OptimizeAllSettingsWithPreferenceSyncCheckAsync()
        {
            // The warning dialog is shown only when sync is on, the user has not hidden the
            // warning and at least one setting differs from its recommendation; otherwise
            // optimization runs directly.
            if (IsPreferencesSyncEnabled() && !_appSettings.HidePreferenceSyncronisationWarning && NotRecommendedSettingCount > 0)
            {
                var result = await _messageDialogService.ShowPreferenceSyncActiveMessage(new List<BrowserViewModel>{ this });

                // OK cancels, Yes turns off preference sync and then optimizes, No optimizes while
                // sync stays on, and any other result does nothing.
                switch (result)
                {
                    case MessageBoxResult.OK:
                        break;
                    case MessageBoxResult.Yes:
                        (_browser as IPreferencesSyncable)?.DisablePreferencesSync();
                        // The parameterless call resolves to the public OptimizeAllSettings
                        // overload, not the command handler taking an object.
                        OptimizeAllSettings();
                        break;
                    case MessageBoxResult.No:
                        OptimizeAllSettings();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                OptimizeAllSettings();
            }
        }

        public void OptimizeAllSettings()
        {
            foreach (var browserSettingViewModel in BrowserSettingViewModels)
            {
                // Each top-level setting is switched to its recommended value and then re-read so
                // its displayed state matches the browser.
                browserSettingViewModel.SwitchToRecommendation();
                browserSettingViewModel.Refresh();
            }

            UpdateSettingCounts();
            MessageHub.PublishOnUIThread(new SettingCountChangedEvent(BrowserType));
        }

        /// <summary>
        /// Launches this browser.
        /// </summary>
        /// <param name="args">An optional command line paremeter for the browser.</param>
        public void LaunchBrowser(string? args = null)
        {
            _browser.LaunchBrowser(args);
        }

        private bool CanPerformAllCleaningOptions(object obj)
        {
            // Disabled while the browser runs, while a bulk run is in progress, or while any
            // single cleaning is still executing.
            return IsInstalled
                   && !IsActive
                   && !_isPerformingAllCleanings
                   && !BrowserCleaningViewModels.Any(bcvm => bcvm.IsCleaning);
        }

        public void PerformAllCleaningOptions()
        {
            // Only cleanings not already at their recommended state are run; each one is refreshed
            // afterwards to show the result.
            foreach (var browserCleaningViewModel in BrowserCleaningViewModels.Where(bcvm => !bcvm.IsSetToRecommendation))
            {
                browserCleaningViewModel.Clean();
                browserCleaningViewModel.Refresh();
            }

            UpdateCleaningCounts();
            MessageHub.PublishOnUIThread(new CleaningCountChangedEvent(BrowserType));
        }

        /// <summary>
        /// Executes every applicable cleaning strategy one after the other and
        /// yields the UI thread between steps so the app stays responsive.
        /// </summary>
        public async Task PerformAllCleaningOptionsAsync()
        {
            // Guards against a second concurrent run, for example from another caller while the
            // first is awaiting.
            if (_isPerformingAllCleanings)
            {
                return;
            }

            _isPerformingAllCleanings = true;
            // Forces WPF to re-query CanExecute so the command disables immediately instead of
            // waiting for the next input event.
            CommandManager.InvalidateRequerySuggested();

            try
            {
                // ToList snapshots the cleanings so the loop is unaffected if the collection is
                // replaced while a cleaning is awaited.
                foreach (var cleaningViewModel in BrowserCleaningViewModels.Where(bcvm => !bcvm.IsSetToRecommendation).ToList())
                {
                    // Checked before each step: if the browser starts mid-run, the remaining
                    // cleanings are skipped but counts are still updated below.
                    if (IsActive)
                    {
                        Log?.Warn($"{BrowserType} became active during cleaning; skipping the remaining cleanings");
                        break;
                    }

                    await cleaningViewModel.CleanAsync();
                }

                UpdateCleaningCounts();
                MessageHub.PublishOnUIThread(new CleaningCountChangedEvent(BrowserType));
            }
            finally
            {
                // Reset in finally so a failing cleaning cannot leave the command permanently
                // disabled.
                _isPerformingAllCleanings = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void UpdateSettingCounts()
        {
            // CountHelper aggregates over a list of browsers; passing only this instance yields
            // this browser's own totals, which then raise change notifications through the
            // setters.
            CountHelper.CalculateSettingCounts(new List<BrowserViewModel> { this }, out var overallSettings, out var notRecommendedSettings, out var recommendedSettings);
            OverallSettingCount = overallSettings;
            NotRecommendedSettingCount = notRecommendedSettings;
            RecommendedSettingCount = recommendedSettings;
        }

        private void UpdateCleaningCounts()
        {
            CountHelper.CalculateCleaningCounts(new List<BrowserViewModel> { this }, out var overallCleaningCount, out var notCleanedCleanings, out var cleanedCleanings);
            OverallCleaningOptionsCount = overallCleaningCount;
            NotCleanedCleaningOptionCount = notCleanedCleanings;
            CleanedCleaningOptionCount = cleanedCleanings;
        }

        private void Close(object obj)
        {
            _browser.CloseBrowser();
        }

        private async Task CustomizeAsync()
        {
            Log?.Info($"[CMD] Showing customize dialog for {BrowserType}");
            // The dialog service receives this view model, so any paths it changes can come back
            // through UpdatePaths or the path setters.
            await _messageDialogService.ShowBrowserCustomizeMessage(this);
        }
    }
}
