/*
 * A WPF view model for a privacy dashboard that shows a score, tracker charts and a
 * stealth-browser widget, either for one selected browser or for all browsers together when
 * CurrentBrowserViewModel is null. Each assignment to CurrentBrowserViewModel runs Update, which
 * refreshes the button text, the scores, the charts and the widget. Message hub events, the
 * session browser service's confirmation event and the language change event push further
 * refreshes in. The cookie-cleaning and optimize commands pick their targets through
 * GetDashboardTargetBrowsers, and optimizing first checks for running browsers and for preference
 * sync before showing a dialog. Dispose removes the hub subscriptions and the session-browser
 * handler.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.Threading.Tasks;
using AlbeLix.Helpers;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class DashboardViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// An installed browser whose Score reaches this value counts as protected in
        /// ProtectedBrowsersText.
        /// </summary>
        private const int _maxScore = 100;

        /// <summary>
        /// Tokens returned by Subscribe, kept so that Dispose can unsubscribe each handler.
        /// </summary>
        private readonly Guid _scoreUpdatedSubscription;
        private readonly Guid _browserActiveSubscription;
        private readonly Guid _optimizeAfterBrowserClosedSubscription;
        private readonly Guid _refreshExtensionStatusSubscription;
        private readonly Guid _cleaningValueChangedSubscription;
        private readonly Guid _cleanBrowserNowSubscription;
        private readonly ILanguage _language;
        private readonly AppSettings _appSettings;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        private readonly MessageDialogService _messageDialogService;
        private readonly CookieStatisticsService _cookieStatisticsService;
        private readonly ScoreService _scoreService;
        private readonly StealthBrowserWidgetViewModel.Factory _createStealthBrowserWidgetVm;
        private readonly TrackerChartViewModel.Factory _createTrackerChartVm;
        /// <summary>
        /// Backing list for the BrowserViewModels view. InitBrowsers fills it once from
        /// GetAllBrowsers, so it can also hold browsers that are not installed.
        /// </summary>
        private readonly ObservableCollection<BrowserViewModel> _browserViewModels = [];
        private int _absScore;
        private int _overallAbsScore;
        private BrowserViewModel _currentBrowserViewModel;
        private StealthBrowserWidgetViewModel _stealthBrowserWidgetViewModel;
        private TrackerChartViewModel _trackerChartViewModel;
        private string _scoreString;
        private string _optimizeButtonContent;
        private string _protectedBrowsersText;

        public int AbsScore
        {
            get => _absScore;
            set
            {
                // ScoreString is recomputed only when the value actually changes, so
                // LanguageChanged sets ScoreString itself.
                if (SetProperty(ref _absScore, value))
                {
                    ScoreString = ScoreToTextHelper.GetScoreString(value, _language);
                }
            }
        }

        public BrowserViewModel CurrentBrowserViewModel
        {
            get => _currentBrowserViewModel;
            set
            {
                // The result of SetProperty is ignored, so the Icon notification and Update run on
                // every assignment, even when the same browser is set again.
                SetProperty(ref _currentBrowserViewModel, value);
                InvokePropertyChanged(nameof(Icon));
                Update();
            }
        }

        public int OverallAbsScore
        {
            get => _overallAbsScore;
            private set => SetProperty(ref _overallAbsScore, value);
        }

        public string ProtectedBrowsersText
        {
            get => _protectedBrowsersText;
            private set => SetProperty(ref _protectedBrowsersText, value);
        }

        public StealthBrowserWidgetViewModel StealthBrowserWidgetViewModel
        {
            get => _stealthBrowserWidgetViewModel;
            set => SetProperty(ref _stealthBrowserWidgetViewModel, value);
        }

        public TrackerChartViewModel TrackerChartViewModel
        {
            get => _trackerChartViewModel;
            set => SetProperty(ref _trackerChartViewModel, value);
        }

        public string OptimizeButtonContent
        {
            get => _optimizeButtonContent;
            set => SetProperty(ref _optimizeButtonContent, value);
        }

        public string ScoreString
        {
            get => _scoreString;
            set => SetProperty(ref _scoreString, value);
        }

        /// <summary>
        /// Derived from the current browser, so the CurrentBrowserViewModel setter raises its
        /// change notification by hand.
        /// </summary>
        public UserControl Icon => IconHelper.GetIconForBrowser(CurrentBrowserViewModel?.BrowserType);

        public bool IsUnpaid { get; }

        public bool IsAllBrowsersProBadgeVisible { get; }

        /// <summary>
        /// Read live from the service; OnSessionBrowserConfirmed raises the change notification for
        /// bindings.
        /// </summary>
        public bool IsSessionBrowserChosen => _sessionBrowserSelectionService.IsChosen;

        public CollectionViewSource BrowserViewModels { get; }

        public ICommand ToggleSelectedBrowserCommand { get; private set; }

        public ICommand CustomizeBrowserCommand { get; private set; }

        public ICommand OptimizeAllCommand { get; private set; }

        public ICommand CleanCookiesCommand { get; private set; }

        public ICommand ShowCookieDetailsCommand { get; private set; }

        public ICommand ShowDetailsCommand { get; private set; }

        public DashboardViewModel(IAbLog log, ILanguage language, IMessageHub messageHub, AppSettings appSettings, IAppVariantInfoProvider appVariantInfoProvider, IBrowserManagementService browserManagementService, ISessionBrowserSelectionService sessionBrowserSelectionService, MessageDialogService messageDialogService, CookieStatisticsService cookieStatisticsService, ScoreService scoreService, StealthBrowserWidgetViewModel.Factory stealthBrowserWidgetVmFactory, TrackerChartViewModel.Factory trackerChartVmFactory)
            : base(log, messageHub)
        {
            _language = language;
            _appSettings = appSettings;
            IsUnpaid = appVariantInfoProvider.IsUnpaid;
            _browserManagementService = browserManagementService;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            // The "all browsers" option is marked as a pro feature when the session service does
            // not allow multiple browsers.
            IsAllBrowsersProBadgeVisible = !sessionBrowserSelectionService.CanUseMultipleBrowsers;
            _messageDialogService = messageDialogService;
            _cookieStatisticsService = cookieStatisticsService;
            _scoreService = scoreService;
            _createStealthBrowserWidgetVm = stealthBrowserWidgetVmFactory;
            _createTrackerChartVm = trackerChartVmFactory;

            // The optimize-after-close event reuses the OptimizeAll command body with a null
            // parameter.
            _scoreUpdatedSubscription = MessageHub.Subscribe((ScoreUpdatedEvent _) => UpdateAbsScore());
            _browserActiveSubscription = MessageHub.Subscribe((BrowserActiveEvent _) => OnBrowserActive());
            _optimizeAfterBrowserClosedSubscription = MessageHub.Subscribe((OptimizeAfterBrowserClosedEvent _) => OptimizeAll(null));
            _refreshExtensionStatusSubscription = MessageHub.Subscribe((RefreshExtensionStatusEvent _) => RefreshExtensionStatus());
            _cleaningValueChangedSubscription = MessageHub.Subscribe<CleaningValueChangedEvent>(OnCleaningValueChanged);
            _cleanBrowserNowSubscription = MessageHub.Subscribe<CleanBrowserNowEvent>(OnCleanBrowserNow);
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;

            // The order matters: InitBrowsers assigns CurrentBrowserViewModel, which runs Update
            // while the chart and widget view models are still null. That is why
            // UpdateTrackerCharts and UpdateStealthBrowserWidget use null-conditional calls, and
            // why InitCharts and InitStealthBrowser then fill them for the chosen browser.
            InitBrowsers();
            InitCommands();
            InitCharts();
            InitStealthBrowser();

            // Created after InitBrowsers so the source already holds every browser. The view of an
            // ObservableCollection is a ListCollectionView, which allows the CustomSort comparer
            // to order the list.
            BrowserViewModels = new CollectionViewSource { Source = _browserViewModels };
            ((ListCollectionView)BrowserViewModels.View).CustomSort = BrowserViewModelComparer.Instance;

            _language.LanguageChanged += LanguageChanged;
        }

        /// <summary>
        /// Refreshing the view re-renders the localized browser entries, and the texts below are
        /// rebuilt with the new translations. The widget is called without a null check because the
        /// constructor has created it before this handler is attached.
        /// </summary>
        private void LanguageChanged(LanguageMeta newLanguage)
        {
            BrowserViewModels.View.Refresh();
            UpdateOptimizeButtonContent();

            StealthBrowserWidgetViewModel.Update(_currentBrowserViewModel);
            UpdateTrackerCharts();

            // Setting AbsScore to the same value would not rebuild ScoreString, so it is rebuilt
            // here directly.
            InvokePropertyChanged(nameof(AbsScore));
            ScoreString = ScoreToTextHelper.GetScoreString(AbsScore, _language);
            UpdateProtectedBrowsersText();
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_scoreUpdatedSubscription);
            MessageHub.Unsubscribe(_browserActiveSubscription);
            MessageHub.Unsubscribe(_optimizeAfterBrowserClosedSubscription);
            MessageHub.Unsubscribe(_refreshExtensionStatusSubscription);
            MessageHub.Unsubscribe(_cleaningValueChangedSubscription);
            MessageHub.Unsubscribe(_cleanBrowserNowSubscription);
            _sessionBrowserSelectionService.SessionBrowserConfirmed -= OnSessionBrowserConfirmed;
        }

        private void OnBrowserActive()
        {
            UpdateOptimizeButtonContent();
        }

        private void RefreshExtensionStatus()
        {
            StealthBrowserWidgetViewModel?.Update(_currentBrowserViewModel);
        }

        /// <summary>
        /// Only cookie changes affect the tracker charts. The message's browser is charted when no
        /// browser is selected or when it matches the current one; otherwise nothing happens. For
        /// example, with Firefox selected, a Chrome cookie change is ignored, while in all-browsers
        /// mode the charts switch to Chrome's type. CleanCookies publishes this event for each
        /// browser it cleans.
        /// </summary>
        private void OnCleaningValueChanged(CleaningValueChangedEvent message)
        {
            if (message.CleaningDataType != CleaningDataType.Cookies)
            {
                return;
            }

            BrowserType? targetBrowserType;
            if (_currentBrowserViewModel is null || _currentBrowserViewModel.BrowserType == message.BrowserType)
            {
                targetBrowserType = message.BrowserType;
            }
            else
            {
                return;
            }

            UpdateTrackerCharts(targetBrowserType);
        }

        /// <summary>
        /// Targets come from the event's browser types, filtered to the allowed installed browsers,
        /// and do not depend on the dashboard's current selection. One match takes OptimizeAsync's
        /// single-browser path; several take the multi-browser path. The task is not awaited, so
        /// failures are only logged.
        /// </summary>
        private void OnCleanBrowserNow(CleanBrowserNowEvent message)
        {
            var browsersToClean = _browserManagementService.GetAllowedInstalledBrowsers(_sessionBrowserSelectionService)
                .Where(bvm => message.BrowserTypes.Contains(bvm.BrowserType))
                .ToList();

            if (browsersToClean.Count == 0)
            {
                return;
            }

            OptimizeAsync(browsersToClean.Count == 1 ? browsersToClean[0] : null, browsersToClean).WithExceptionLogging(Log);
        }

        /// <summary>
        /// With no current browser this returns every allowed installed browser. Otherwise it
        /// returns only the entry of the current type, which is an empty list when that browser is
        /// not allowed or not installed, and callers then do nothing.
        /// </summary>
        private List<BrowserViewModel> GetDashboardTargetBrowsers()
        {
            var allowedBrowsers = _browserManagementService.GetAllowedInstalledBrowsers(_sessionBrowserSelectionService);

            if (CurrentBrowserViewModel is null)
            {
                return allowedBrowsers;
            }

            return allowedBrowsers.Where(x => x.BrowserType == CurrentBrowserViewModel.BrowserType).ToList();
        }

        /// <summary>
        /// Every browser gets a PropertyChanged handler so that installation changes on the
        /// selected browser can move the selection.
        /// </summary>
        private void InitBrowsers()
        {
            foreach (var bvm in _browserManagementService.GetAllBrowsers())
            {
                bvm.PropertyChanged += BrowserViewModelPropertyChanged;
                _browserViewModels.Add(bvm);
            }

            SelectPreferredBrowser();
            Update();
        }

        /// <summary>
        /// The session browser wins when one is set, otherwise the system default browser is used.
        /// If no entry matches, FirstOrDefault yields null and the dashboard falls into
        /// all-browsers mode. The assignment runs Update in either case.
        /// </summary>
        private void SelectPreferredBrowser()
        {
            var sessionBrowserType = _sessionBrowserSelectionService.SessionBrowserType;

            CurrentBrowserViewModel = sessionBrowserType.HasValue
                ? _browserViewModels.FirstOrDefault(x => x.BrowserType == sessionBrowserType.Value)
                : _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser);
        }

        /// <summary>
        /// Only an IsInstalled change on the currently selected browser triggers a new selection;
        /// changes on other browsers are ignored.
        /// </summary>
        private void BrowserViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(nameof(BrowserViewModel.IsInstalled)))
            {
                return;
            }

            if (ReferenceEquals(CurrentBrowserViewModel, sender as BrowserViewModel))
            {
                SelectPreferredBrowser();
            }
        }

        private void OnSessionBrowserConfirmed(object sender, EventArgs e)
        {
            SelectPreferredBrowser();
            InvokePropertyChanged(nameof(IsSessionBrowserChosen));
        }

        private void InitCharts()
        {
            TrackerChartViewModel = _createTrackerChartVm.Invoke();
            UpdateTrackerCharts();
        }

        private void InitStealthBrowser()
        {
            StealthBrowserWidgetViewModel = _createStealthBrowserWidgetVm.Invoke();
            StealthBrowserWidgetViewModel.Start(_currentBrowserViewModel);
        }

        private void Update()
        {
            UpdateOptimizeButtonContent();
            UpdateAbsScore();

            UpdateTrackerCharts();
            UpdateStealthBrowserWidget();
        }

        private void UpdateStealthBrowserWidget()
        {
            StealthBrowserWidgetViewModel?.Update(_currentBrowserViewModel);
        }

        /// <summary>
        /// An explicit browser type overrides the current selection; when both are null, null is
        /// passed on to the chart view model.
        /// </summary>
        private void UpdateTrackerCharts(BrowserType? browserType = null)
        {
            BrowserType? targetBrowserType = (browserType ?? _currentBrowserViewModel?.BrowserType);

            TrackerChartViewModel?.UpdateWeekDayValues(targetBrowserType);
            TrackerChartViewModel?.UpdateTopBlockerChart(targetBrowserType);
        }

        private void UpdateOptimizeButtonContent()
        {
            // With no current browser, the optimize button reads as acting on all browsers.
            OptimizeButtonContent = CurrentBrowserViewModel is null
                ? _language.GetTranslation("AntiBrowserSpy.Buttons.OptimizeAllNow")
                : _language.GetTranslation("AntiBrowserSpy.Buttons.OptimizeNow");
        }

        private void UpdateAbsScore()
        {
            // The current browser's score drives AbsScore, and OverallAbsScore always asks the
            // score service with null.
            AbsScore = _scoreService.GetScoreForBrowserType(CurrentBrowserViewModel?.BrowserType);
            OverallAbsScore = _scoreService.GetScoreForBrowserType(null);
            UpdateProtectedBrowsersText();
        }

        private void UpdateProtectedBrowsersText()
        {
            // Counts come from every installed browser in the list, not only allowed ones. For
            // example, 3 installed with one at score 100 passes 1 and 3 into the translated format
            // string.
            var installedBrowsers = _browserViewModels.Where(x => x.IsInstalled).ToList();
            var protectedBrowsers = installedBrowsers.Count(x => x.Score >= _maxScore);
            ProtectedBrowsersText = string.Format(
                _language.GetTranslation("AntiBrowserSpy.Dashboard.AllBrowsers.Protected"),
                protectedBrowsers, installedBrowsers.Count);
        }

        private void InitCommands()
        {
            ToggleSelectedBrowserCommand = new RelayCommand(ToggleSelectedBrowser);
            CustomizeBrowserCommand = new RelayCommand(CustomizeBrowser);
            OptimizeAllCommand = new RelayCommand(OptimizeAll);
            CleanCookiesCommand = new RelayCommand(CleanCookies);
            ShowDetailsCommand = new RelayCommand(async _ => await ShowDetailsAsync());
            ShowCookieDetailsCommand = new RelayCommand(async _ => await ShowCookieDetailsAsync());
        }

        private async Task ShowDetailsAsync()
        {
            await _messageDialogService.ShowScoreDetailsMessage(GetDashboardTargetBrowsers());
        }

        private async Task ShowCookieDetailsAsync()
        {
            await _messageDialogService.ShowCookieDetailsMessage(GetDashboardTargetBrowsers());
        }

        /// <summary>
        /// A single target pulls cookie statistics for its own type before cleaning, while several
        /// targets pull them without a type. Each browser is cleaned by its first cookie strategy,
        /// if it has one.
        /// </summary>
        private void CleanCookies(object obj)
        {
            var browsersToClean = GetDashboardTargetBrowsers();
            if (browsersToClean.Count == 0)
            {
                return;
            }

            if (browsersToClean.Count == 1)
            {
                _cookieStatisticsService.PullCookieDataFromDatabase(browsersToClean[0].BrowserType);
                browsersToClean[0].GetBrowser().GetCleaningStrategies().FirstOrDefault(c => c.CleaningDataType == CleaningDataType.Cookies)?.CleanUp();
            }
            else
            {
                _cookieStatisticsService.PullCookieDataFromDatabase();
                browsersToClean.ForEach(b => b.GetBrowser().GetCleaningStrategies()
                    .FirstOrDefault(c => c.CleaningDataType == CleaningDataType.Cookies)?.CleanUp());
            }

            // As after a cleaning from the cleaning page, the cookie rows, counts and scores follow.
            foreach (var browser in browsersToClean)
            {
                browser.BrowserCleaningViewModels.FirstOrDefault(c => c.CleaningDataType == CleaningDataType.Cookies)?.Refresh();
                MessageHub.PublishOnUIThread(new CleaningValueChangedEvent(browser.BrowserType, CleaningDataType.Cookies));
            }

            UpdateAbsScore();
            UpdateTrackerCharts();
        }

        /// <summary>
        /// Also invoked with a null parameter when an OptimizeAfterBrowserClosedEvent arrives.
        /// </summary>
        private void OptimizeAll(object obj)
        {
            var browsersToClean = GetDashboardTargetBrowsers();

            if (browsersToClean.Count == 0)
            {
                return;
            }

            OptimizeAsync(browsersToClean.Count == 1 ? browsersToClean[0] : null, browsersToClean).WithExceptionLogging(Log);
        }

        /// <summary>
        /// A null currentBrowserViewModel means the multi-browser path. There, any installed
        /// running browser blocks the whole run and is listed in the active-browser message. On the
        /// single path, a running browser blocks it too. Because of these checks, the filter that
        /// builds bvms keeps every installed browser. The optimize dialog shows only after
        /// CheckPreferencesSyncAsync agrees.
        /// </summary>
        private async Task OptimizeAsync(BrowserViewModel currentBrowserViewModel, List<BrowserViewModel> browsersToClean)
        {
            if (currentBrowserViewModel is null && browsersToClean.Any(x => x.IsInstalled && x.IsActive))
            {
                await _messageDialogService.ShowActiveBrowserMessage(DateTimeProvider.Now, browsersToClean.Where(x => x.IsInstalled && x.IsActive).ToList(), actionType: MessageActionType.Optimize);
                return;
            }


            if (currentBrowserViewModel is not null && currentBrowserViewModel.IsActive)
            {
                await _messageDialogService.ShowActiveBrowserMessage(DateTimeProvider.Now, [currentBrowserViewModel], actionType: MessageActionType.Optimize);
                
                return;
            }

            var bvms = currentBrowserViewModel is not null ? [currentBrowserViewModel] : browsersToClean.Where(x => x.IsInstalled && !x.IsActive).ToList();

            if (await CheckPreferencesSyncAsync(bvms))
            {
                await _messageDialogService.ShowOptimizeBrowserMessage(bvms);

            }
        }

        /// <summary>
        /// The parameter is either the string "all" or a BrowserType. When the user is not allowed
        /// the choice, the buy screen is shown and CurrentBrowserViewModel is re-announced
        /// unchanged, so a bound selection control returns to the actual value.
        /// </summary>
        private void ToggleSelectedBrowser(object obj)
        {
            if (obj.ToString().Equals("all"))
            {
                if (!_sessionBrowserSelectionService.CanUseMultipleBrowsers)
                {
                    MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                    InvokePropertyChanged(nameof(CurrentBrowserViewModel));
                    return;
                }

                // Null selects all-browsers mode and runs Update.
                CurrentBrowserViewModel = null;
                return;
            }

            var browserType = (BrowserType)obj;

            if (!_sessionBrowserSelectionService.IsBrowserAllowed(browserType))
            {
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                InvokePropertyChanged(nameof(CurrentBrowserViewModel));
                return;
            }

            CurrentBrowserViewModel = _browserViewModels.FirstOrDefault(x => x.BrowserType == browserType);
        }

        /// <summary>
        /// Runs the matching browser's own CustomizeCommand, unless the browser is not allowed, in
        /// which case the buy screen is shown instead.
        /// </summary>
        private void CustomizeBrowser(object obj)
        {
            var browserType = (BrowserType)obj;

            if (!_sessionBrowserSelectionService.IsBrowserAllowed(browserType))
            {
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                return;
            }

            _browserViewModels.FirstOrDefault(x => x.BrowserType == browserType)?.CustomizeCommand.Execute(null);
        }

        private async Task<bool> CheckPreferencesSyncAsync(
    List<BrowserViewModel> bvms)
        {
            // Holds browsers with preference sync enabled and at least one not-recommended
            // setting. The query is deferred, so it is evaluated again at Any, in the dialog and
            // in the Yes loop.
            IEnumerable<BrowserViewModel> syncingBrowser = bvms
                .Where(x => x.IsPreferencesSyncEnabled() && x.NotRecommendedSettingCount > 0);

            if (syncingBrowser.Any() && !_appSettings.HidePreferenceSyncronisationWarning)
            {
                // No proceeds unchanged, OK aborts the optimize, and Yes turns off sync on each
                // listed browser that implements IPreferencesSyncable before proceeding. Any other
                // result also proceeds.
                switch (await _messageDialogService.ShowPreferenceSyncActiveMessage(syncingBrowser))
                {
                    case MessageBoxResult.No: break;
                    case MessageBoxResult.OK: return false; // Abort
                    case MessageBoxResult.Yes:
                        foreach (BrowserViewModel item in syncingBrowser)
                            (item as IPreferencesSyncable)?.DisablePreferencesSync();
                        break;
                }
            }

            return true; // Proceed
        }
    }
}
