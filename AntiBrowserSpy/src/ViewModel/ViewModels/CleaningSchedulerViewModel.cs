/*
 * Backs the cleanup scheduling screen. It loads stored settings from CleanupSettings.json, shows
 * the installed browsers with their saved checkboxes, and derives a list of cleaning data types
 * from the checked browsers and the recommendation service. Creating or updating the task writes
 * the browser choice, interval and active flag back and registers an autostart entry for
 * AntiBrowserSpy.Cleanup.exe. Init rebuilds everything from disk on construction, when a
 * ShowViewEvent names this view, and on abort. The data type list is rebuilt, with every item
 * checked, whenever a browser row changes, cleaning recommendations change or the app language
 * changes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Autofac;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    /// <summary>
    /// The constructor subscribes to two hub messages and the language event; Dispose removes all
    /// three.
    /// </summary>
    public sealed class CleaningSchedulerViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        private readonly Guid _showViewSubscription;
        private readonly Guid _recommendationChangedSubscription;
        private readonly ILanguage _language;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly IAutostartHelper _autostartHelper;
        /// <summary>
        /// Used both to filter the data type list and, passed on, by the ScheduledTaskViewModel.
        /// </summary>
        private readonly RecommendationService _recommendationService;
        private readonly ScheduleIntervalSettingViewModel.Factory _createScheduleIntervalSettingVm;
        private readonly ScheduledTaskViewModel.CleanupFactory _createScheduledCleanupTaskVm;
        private readonly BrowserSelectionViewModel.Factory _createBrowserSelectionVm;
        private readonly StorageEndpoint<ScheduledCleanupSettings>.Factory _createScheduledCleanupSettingsEndpoint;

        private ObservableCollection<BrowserSelectionViewModel> _browserList;
        private ObservableCollection<CleaningDataTypeListItem> _cleaningDataItemList;
        private bool _cleanupTaskActive;
        /// <summary>
        /// True while an existing task is being edited. ShowCleanupPlaner sets it; Init and task
        /// deletion clear it.
        /// </summary>
        private bool _changingTask;
        private ScheduleIntervalSettingViewModel _cleanupIntervalSettingView;
        private StorageEndpoint<ScheduledCleanupSettings> _scheduledCleanupSettingsEndpoint;
        private ScheduledCleanupSettings _scheduledCleanupSettings;

        public bool CleanupTaskActive
        {
            get => _cleanupTaskActive;
            set => SetProperty(ref _cleanupTaskActive, value);
        }

        public bool ChangingTask
        {
            get => _changingTask;
            set => SetProperty(ref _changingTask, value);
        }

        public ObservableCollection<CleaningDataTypeListItem> CleaningDataItemList
        {
            get => _cleaningDataItemList;
            set => SetProperty(ref _cleaningDataItemList, value);
        }

        public ObservableCollection<BrowserSelectionViewModel> BrowserList
        {
            get => _browserList;
            set => SetProperty(ref _browserList, value);
        }

        public ScheduleIntervalSettingViewModel CleanupIntervalSettingView
        {
            get => _cleanupIntervalSettingView;
            set => SetProperty(ref _cleanupIntervalSettingView, value);
        }

        public ICommand CreateTaskCommand { get; set; }
        public ICommand UpdateTaskCommand { get; set; }
        public ICommand ChangeRecommendationsCommand { get; set; }
        public ICommand AbortCommand { get; set; }
        public ScheduledTaskViewModel ScheduledTaskViewModel { get; private set; }

        public CleaningSchedulerViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            IBrowserManagementService browserManagementService,
            IAutostartHelper autostartHelper,
            RecommendationService recommendationService,
            ScheduleIntervalSettingViewModel.Factory scheduleIntervalSettingVmFactory,
            ScheduledTaskViewModel.CleanupFactory scheduledCleanupTaskVmFactory,
            BrowserSelectionViewModel.Factory browserSelectionVmFactory,
            StorageEndpoint<ScheduledCleanupSettings>.Factory scheduledCleanupSettingsEndpointFactory) : base(log, messageHub)
        {
            _language = language;
            _browserManagementService = browserManagementService;
            _autostartHelper = autostartHelper;
            _recommendationService = recommendationService;
            _createScheduleIntervalSettingVm = scheduleIntervalSettingVmFactory;
            _createScheduledCleanupTaskVm = scheduledCleanupTaskVmFactory;
            _createBrowserSelectionVm = browserSelectionVmFactory;
            _createScheduledCleanupSettingsEndpoint = scheduledCleanupSettingsEndpointFactory;

            // A language change re-translates the item titles by rebuilding the list.
            _language.LanguageChanged += OnAppLanguageChanged;

            _showViewSubscription = MessageHub.Subscribe((ShowViewEvent message) => OnShowView(message));
            _recommendationChangedSubscription = MessageHub.Subscribe((RecommendationChangedEvent message) => OnRecommendationChanged(message));

            CreateTaskCommand = new RelayCommand(CreateTask, CanCreateOrUpdateTask);
            UpdateTaskCommand = new RelayCommand(UpdateTask, CanCreateOrUpdateTask);
            ChangeRecommendationsCommand = new RelayCommand(ChangeRecommendations);
            AbortCommand = new RelayCommand(AbortChanging);

            // Init runs after all fields above are set, because it uses every factory and service.
            Init();
        }

        private void OnShowView(ShowViewEvent message)
        {
            // ShowViewEvents for other views are ignored. Showing this view reloads from disk and
            // discards unsaved edits.
            if (message.ViewName == "CleaningSchedulerView")
            {
                Init();
            }
        }

        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            // Only changes to cleaning recommendations matter here; other change types leave the
            // list as it is.
            if (message.RecommendationChangeType == RecommendationChangeType.Cleaning)
            {
                InitCleaningDataItemList();
            }
        }

        private void OnAppLanguageChanged(LanguageMeta newLanguage)
        {
            // Rebuilding creates new items, so any item the user unchecked comes back checked.
            InitCleaningDataItemList();
            InvokePropertyChanged(nameof(CleaningDataItemList));
        }

        private void AbortChanging(object obj)
        {
            Init();
        }

        public void Dispose()
        {
            _language.LanguageChanged -= OnAppLanguageChanged;
            
            MessageHub.Unsubscribe(_showViewSubscription);
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
        }

        private void ChangeRecommendations(object obj)
        {
            // Switches to the recommendation list by publishing a ShowViewEvent. This screen's own
            // OnShowView ignores that name.
            MessageHub.BeginPublishOnUIThread(new ShowViewEvent("RecommendationCleaningListView"));
        }

        private void Init()
        {
            // Settings are read first because InitBrowserSelection takes each checkbox state from
            // the saved BrowserTypes.
            _scheduledCleanupSettingsEndpoint = _createScheduledCleanupSettingsEndpoint("CleanupSettings.json");
            _scheduledCleanupSettings = _scheduledCleanupSettingsEndpoint.Read();

            CleanupIntervalSettingView = _createScheduleIntervalSettingVm(
                _scheduledCleanupSettings.ScheduleIntervalSetting,
                IntervalSettingsTarget.Cleanup);

            // Order matters: InitCleaningDataItemList reads the checked browsers, so BrowserList
            // has to exist first.
            InitBrowserSelection();
            InitCleaningDataItemList();
            CleanupTaskActive = _scheduledCleanupSettings.TaskActive;

            // Unlike the backup screen, the task view model here also receives the recommendation
            // service.
            ScheduledTaskViewModel = _createScheduledCleanupTaskVm(ShowCleanupPlaner, _scheduledCleanupSettingsEndpoint, _recommendationService);
            InvokePropertyChanged(nameof(ScheduledTaskViewModel));
            ChangingTask = false;
        }

        /// <summary>
        /// Always marks the task inactive. With deleteTask, that state is persisted and edit mode
        /// ends; otherwise only edit mode is entered, without saving.
        /// </summary>
        private void ShowCleanupPlaner(bool deleteTask)
        {
            CleanupTaskActive = false;

            if (deleteTask)
            {
                SaveScheduledCleanupSettings();
                ChangingTask = false;
                return;
            }

            ChangingTask = true;
        }

        private void InitBrowserSelection()
        {
            BrowserList = new ObservableCollection<BrowserSelectionViewModel>();
            // Each checkbox state comes from whether the type is in the saved list. Saved types
            // that are no longer installed get no row and disappear on the next save.
            foreach (var browserType in _browserManagementService.GetInstalledBrowserTypesOrdered())
            {
                var browserSelectionVm = _createBrowserSelectionVm(browserType, _scheduledCleanupSettings.BrowserTypes.Contains(browserType));
                // Hooked only after creation, so setting the initial state triggers no rebuild.
                // After that, any property change on the row rebuilds the whole data type list,
                // not just IsChecked changes.
                browserSelectionVm.PropertyChanged += (a, b) => InitCleaningDataItemList();
                BrowserList.Add(browserSelectionVm);
            }
        }

        private void InitCleaningDataItemList()
        {
            CleaningDataItemList = new ObservableCollection<CleaningDataTypeListItem>();

            // A deferred query, evaluated again for each installed browser in the Where below.
            var selectedBrowserTypes = BrowserList.Where(x => x.IsChecked).Select(y => y.BrowserType);

            // Union of the data types supported by the checked browsers. Example: one checked
            // browser supports types A and B and another supports B and C, giving A, B and C once
            // each; unchecked browsers contribute nothing.
            var allCleaningDataTypesOfAllInstalledBrowserTypes = _browserManagementService.GetAllInstalledBrowsers()
                .Where(x => selectedBrowserTypes.Contains(x.BrowserType))
                .SelectMany(z => z.BrowserCleaningViewModels.Select(q => q.CleaningDataType))
                .Distinct()
                .ToList();

            // Walking the enum rather than the union sets the display order to the enum's
            // declaration order.
            foreach (CleaningDataType cleaningDataType in Enum.GetValues(typeof(CleaningDataType)))
            {
                // A type is listed only if a checked browser supports it and the recommendation
                // service returns true for it. With no browser checked, the list is empty.
                if (allCleaningDataTypesOfAllInstalledBrowserTypes.Contains(cleaningDataType)
                    && _recommendationService.GetCleaningRecommendation(cleaningDataType, false))
                {
                    // The translation key is built from the enum member name, so renaming a member
                    // changes which title is looked up.
                    var description = _language.GetTranslation($"AntiBrowserSpy.Cleanings.{Enum.GetName(typeof(CleaningDataType), cleaningDataType)}.Title");
                    // Every item starts checked.
                    CleaningDataItemList.Add(new CleaningDataTypeListItem(true, description, cleaningDataType));
                }
            }
        }

        private void CreateTask(object obj)
        {
            CreateOrUpdateTask();
        }

        private void UpdateTask(object obj)
        {
            CreateOrUpdateTask(true);
        }

        private bool CanCreateOrUpdateTask(object obj)
        {
            // Requires at least one checked data item and one checked browser. A WeeklyOnDays
            // interval also needs a weekday selected in the stored interval setting.
            if (CleaningDataItemList.Any(cdi => cdi.IsChecked))
            {
                if (BrowserList.Any(b => b.IsChecked))
                {
                    return (_scheduledCleanupSettings.ScheduleIntervalSetting.ScheduleIntervalType != ScheduleIntervalType.WeeklyOnDays)
                             || _autostartHelper.AnyWeekDaySelected(_scheduledCleanupSettings.ScheduleIntervalSetting);
                }
            }

            return false;
        }

        /// <summary>
        /// This screen has no password, so saving and scheduling run without any check.
        /// </summary>
        private void CreateOrUpdateTask(bool updateTask = false)
        {
            CleanupTaskActive = true;
            InvokePropertyChanged(nameof(CleanupTaskActive));

            // Clearing LastExecution before saving means the new schedule starts with no previous
            // run recorded.
            _scheduledCleanupSettings.ScheduleIntervalSetting.LastExecution = null;
            SaveScheduledCleanupSettings();
            var cleanupExecutablePath = Path.Combine(ApplicationPathHelper.GetApplicationPath(),
                "AntiBrowserSpy.Cleanup.exe");
            // updateTask is true only when reached from UpdateTaskCommand.
            _autostartHelper.SettingAutostartEntryByScheduleIntervalSetting("AntiBrowserSpy.Cleanup",
                cleanupExecutablePath, _scheduledCleanupSettings.ScheduleIntervalSetting, updateTask);

            ScheduledTaskViewModel.RefreshFromCleanupSettings();
            InvokePropertyChanged(nameof(ScheduledTaskViewModel));
        }

        /// <summary>
        /// Only the browser choice, interval and active flag are written; the data type list is
        /// rebuilt from recommendations rather than stored.
        /// </summary>
        private void SaveScheduledCleanupSettings()
        {
            // Ordered by BrowserType so the stored list does not depend on the display order. With
            // none checked, an empty list is saved.
            _scheduledCleanupSettings.BrowserTypes = BrowserList
                .Where(browser => browser.IsChecked)
                .Select(browser => browser.BrowserType)
                .OrderBy(browserType => browserType)
                .ToList();

            _scheduledCleanupSettings.ScheduleIntervalSetting = CleanupIntervalSettingView.ScheduleIntervalSetting;

            _scheduledCleanupSettings.TaskActive = CleanupTaskActive;
            _scheduledCleanupSettingsEndpoint.Write(_scheduledCleanupSettings);
        }
    }
}
