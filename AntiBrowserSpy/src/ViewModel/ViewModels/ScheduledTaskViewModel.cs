/*
 * Shows a summary of one scheduled task, either a backup or a cleanup. The public constructor that
 * runs decides the mode, and a non-null _scheduledBackupSettings marks backup mode in every later
 * branch. Each refresh rereads the settings from the storage endpoint and rebuilds the header
 * texts, the browser list, the schedule sentence and the last and next run lines; cleanup mode
 * also lists recommended cleaning types for the checked browsers. Language changes, cleaning
 * recommendation changes and refresh events from the message hub rerun all or part of this work,
 * so Dispose must be called to drop those subscriptions. Edit hands control back through the
 * callback, while Delete first removes the autostart entry for the task's executable.
 */
using TorroVia.Core;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AbLanguage;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class ScheduledTaskViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Delegate

        /// <summary>
        /// Backup variant: only the callback and the endpoint vary per call; the remaining
        /// constructor arguments come from whatever builds the delegate.
        /// </summary>
        public delegate ScheduledTaskViewModel BackupFactory(Action<bool> showBackupPlanerCallback, StorageEndpoint<ScheduledBackupSettings> scheduledBackupSettingsEndpoint);

        /// <summary>
        /// The cleanup variant also takes the recommendation service, which only cleanup mode uses
        /// when it lists cleaning items.
        /// </summary>
        public delegate ScheduledTaskViewModel CleanupFactory(Action<bool> showCleanupPlanerCallback, StorageEndpoint<ScheduledCleanupSettings> scheduledCleanupSettingsEndpoint, RecommendationService recommendationService);
        #endregion

        #region Fields

        /// <summary>
        /// Tokens returned by MessageHub.Subscribe, kept so that Dispose can unsubscribe both
        /// handlers.
        /// </summary>
        private readonly Guid _recommendationChangedSubscription;
        private readonly Guid _refreshTaskSchedulerViewSubscription;
        private readonly IBrowserManagementService _browserManagementService;
        /// <summary>
        /// Set only by the cleanup constructor and read only from InitCleaningDataItemList, which
        /// runs only in cleanup mode.
        /// </summary>
        private readonly RecommendationService _recommendationService;
        private readonly Action<bool> _showPlanerCallback;
        private readonly BrowserSelectionViewModel.Factory _createBrowserSelectionVm;
        private readonly ILanguage _language;
        private readonly IAutostartHelper _autostartHelper;
        /// <summary>
        /// Each public constructor sets exactly one of the two endpoints, and the other stays null.
        /// </summary>
        private readonly StorageEndpoint<ScheduledBackupSettings> _scheduledBackupSettingsEndpoint;
        private readonly StorageEndpoint<ScheduledCleanupSettings> _scheduledCleanupSettingsEndpoint;
        private readonly AppSettings _appSettings;
        /// <summary>
        /// A non-null value means backup mode, provided Read returns an object. The cleanup
        /// constructor never assigns this field, so every null check here picks the mode.
        /// </summary>
        private ScheduledBackupSettings _scheduledBackupSettings;
        private ScheduledCleanupSettings _scheduledCleanupSettings;
        private ObservableCollection<BrowserSelectionViewModel> _browserList;
        private ObservableCollection<CleaningDataTypeListItem> _cleaningOptionList;
        private string _scheduleString;
        private string _backupPath;
        private string _headerString;
        private string _browserDescriptionString;
        private string? _nextExecutionDateTime;
        private string? _lastExecutionDateTime;
        private bool _isBackupTask;
        private bool _backupWithPassword;
        private bool _wereAllBrowsersInactive;

        #endregion

        #region Properties

        public ObservableCollection<BrowserSelectionViewModel> BrowserList
        {
            get => _browserList;
            set
            {
                SetProperty(ref _browserList, value);
            }
        }

        public ObservableCollection<CleaningDataTypeListItem> CleaningDataItemList
        {
            get => _cleaningOptionList;
            set
            {
                SetProperty(ref _cleaningOptionList, value);
            }
        }

        public ICommand EditCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public string ScheduleString
        {
            get { return _scheduleString; }
            set
            {
                SetProperty(ref _scheduleString, value);
            }
        }

        public string? NextExecutionDateTime
        {
            get => _nextExecutionDateTime;
            set
            {
                SetProperty(ref _nextExecutionDateTime, value);
            }
        }

        public string? LastExecutionDateTime
        {
            get => _lastExecutionDateTime;
            set
            {
                SetProperty(ref _lastExecutionDateTime, value);
            }
        }

        public string HeaderString
        {
            get { return _headerString; }
            set
            {
                SetProperty(ref _headerString, value);
            }
        }

        public string BrowserDescriptionString
        {
            get { return _browserDescriptionString; }
            set
            {
                SetProperty(ref _browserDescriptionString, value);
            }
        }

        public string BackupPath
        {
            get
            {
                return _backupPath;
            }
            set
            {
                SetProperty(ref _backupPath, value);
            }
        }

        public bool BackupWithPassword
        {
            get { return _backupWithPassword; }
            set
            {
                SetProperty(ref _backupWithPassword, value);
            }
        }

        public bool IsBackupTask
        {
            get { return _isBackupTask; }
            set
            {
                SetProperty(ref _isBackupTask, value);
            }
        }

        public bool WereAllBrowsersInactive
        {
            get { return _wereAllBrowsersInactive; }
            set
            {
                SetProperty(ref _wereAllBrowsersInactive, value);
            }
        }
        #endregion

        #region Constructors 

        /// <summary>
        /// Setup shared by both modes: it stores the services, subscribes to language and hub
        /// events and creates the commands. The public constructors then choose the mode.
        /// </summary>
        private ScheduledTaskViewModel
        (IAbLog log,
         ILanguage language,
         IMessageHub messageHub,
         AppSettings appSettings,
         IAutostartHelper autostartHelper,
         Action<bool> showCleanupPlanerCallback,
         BrowserSelectionViewModel.Factory browserSelectionVmFactory) : base(log, messageHub)
        {

            _language = language;
            _appSettings = appSettings;
            _autostartHelper = autostartHelper;
            _showPlanerCallback = showCleanupPlanerCallback;
            _createBrowserSelectionVm = browserSelectionVmFactory;

            _language.LanguageChanged += OnAppLanguageChanged;
            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>((message) => OnRecommendationChange(message));
            // The event's content is ignored; any RefreshTaskSchedulerViewEvent triggers a reread
            // of the active settings.
            _refreshTaskSchedulerViewSubscription = MessageHub.Subscribe<RefreshTaskSchedulerViewEvent>(_ => RefreshTaskSchedulerView());

            EditCommand = new RelayCommand(EditTask);
            DeleteCommand = new RelayCommand(DeleteTask);
        }

        public ScheduledTaskViewModel(IAbLog log,
                                      ILanguage language,
                                      IMessageHub messageHub,
                                      AppSettings appSettings,
                                      IBrowserManagementService browserManagementService,
                                      IAutostartHelper autostartHelper,
                                      Action<bool> showCleanupPlanerCallback,
                                      StorageEndpoint<ScheduledCleanupSettings> scheduledCleanupSettingsEndpoint,
                                      RecommendationService recommendationService,
                                      BrowserSelectionViewModel.Factory browserSelectionVmFactory) :
            this(log, language, messageHub, appSettings, autostartHelper, showCleanupPlanerCallback, browserSelectionVmFactory)
        {
            _browserManagementService = browserManagementService;
            _recommendationService = recommendationService;
            _scheduledCleanupSettingsEndpoint = scheduledCleanupSettingsEndpoint;
            // _scheduledBackupSettings is never assigned on this path, so it stays null and every
            // mode check takes the cleanup branch; the refresh below reads the endpoint again.
            _scheduledCleanupSettings = _scheduledCleanupSettingsEndpoint.Read();
            RefreshFromCleanupSettings();
        }

        public ScheduledTaskViewModel(IAbLog log,
                                      ILanguage language,
                                      IMessageHub messageHub,
                                      AppSettings appSettings,
                                      IBrowserManagementService browserManagementService,
                                      IAutostartHelper autostartHelper,
                                      Action<bool> showBackupPlanerCallback,
                                      StorageEndpoint<ScheduledBackupSettings> scheduledBackupSettingsEndpoint,
                                      BrowserSelectionViewModel.Factory browserSelectionVmFactory) :
            this(log, language, messageHub, appSettings, autostartHelper, showBackupPlanerCallback, browserSelectionVmFactory)
        {
            _browserManagementService = browserManagementService;
            _scheduledBackupSettingsEndpoint = scheduledBackupSettingsEndpoint;
            // Reading the backup settings before the refresh makes _scheduledBackupSettings
            // non-null when Read returns an object, which switches every mode check to backup.
            _scheduledBackupSettings = _scheduledBackupSettingsEndpoint.Read();
            RefreshFromBackupSettings();
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Order matters here. IsBackupTask must be true before the last and next run texts are
        /// built, because both choose their translation key from it. The settings field must
        /// already be set so that GetNextExecutionDateTime asks for the backup entry.
        /// </summary>
        public void RefreshFromBackupSettings()
        {
            _scheduledBackupSettings = _scheduledBackupSettingsEndpoint.Read();

            IsBackupTask = true;
            HeaderString = _language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.BackupScheduleHeader");
            BrowserDescriptionString = _language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.BrowserWillBeSaved");
            InitBrowserList(_scheduledBackupSettings.BrowserTypes);
            CreateScheduleString(_scheduledBackupSettings.ScheduleIntervalSetting);
            CreateLastExecutionDateTime(_scheduledBackupSettings.ScheduleIntervalSetting);
            GetNextExecutionDateTime(_scheduledBackupSettings.ScheduleIntervalSetting);
            BackupPath = _appSettings.BackupPath;
            // A password that decrypts to null, empty or whitespace counts as no password.
            BackupWithPassword = !string.IsNullOrWhiteSpace(_scheduledBackupSettings.GetDecryptedPassword());
            // True when LastExecution is null, or when it has a value and
            // TaskCompletedOnAllBrowsers is true; a task that ran but missed a browser gives
            // false.
            WereAllBrowsersInactive = !_scheduledBackupSettings.ScheduleIntervalSetting.LastExecution.HasValue || _scheduledBackupSettings.TaskCompletedOnAllBrowsers;
        }

        /// <summary>
        /// Mirrors the backup refresh for cleanup mode. InitCleaningDataItemList must run after
        /// InitBrowserList, because it reads the checked entries of the new BrowserList.
        /// </summary>
        public void RefreshFromCleanupSettings()
        {
            _scheduledCleanupSettings = _scheduledCleanupSettingsEndpoint.Read();

            IsBackupTask = false;
            HeaderString = _language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.CleanupScheduleHeader");
            BrowserDescriptionString = _language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.BrowserWillBeCleaned");
            InitBrowserList(_scheduledCleanupSettings.BrowserTypes);
            CreateScheduleString(_scheduledCleanupSettings.ScheduleIntervalSetting);
            CreateLastExecutionDateTime(_scheduledCleanupSettings.ScheduleIntervalSetting);
            GetNextExecutionDateTime(_scheduledCleanupSettings.ScheduleIntervalSetting);
            BackupPath = _appSettings.BackupPath;
            // Always false in cleanup mode, whatever the previous value was.
            BackupWithPassword = false;
            WereAllBrowsersInactive = !_scheduledCleanupSettings.ScheduleIntervalSetting.LastExecution.HasValue || _scheduledCleanupSettings.TaskCompletedOnAllBrowsers;
            InitCleaningDataItemList();
        }

        /// <summary>
        /// Without these calls, the language service and the message hub keep delivering to this
        /// object and keep it reachable.
        /// </summary>
        public void Dispose()
        {
            _language.LanguageChanged -= OnAppLanguageChanged; ;
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
            MessageHub.Unsubscribe(_refreshTaskSchedulerViewSubscription);
        }
        #endregion


        #region Eventhandlers
        /// <summary>
        /// Reruns the full refresh for the active mode so that every translated text is rebuilt;
        /// both refresh methods also reread the settings from storage.
        /// </summary>
        private void OnAppLanguageChanged(LanguageMeta newLanguage)
        {
            //refresh current view
            if (_scheduledBackupSettings != null)
                RefreshFromBackupSettings();
            else //_scheduledCleanupSettings != null
                RefreshFromCleanupSettings();
        }

        /// <summary>
        /// Lighter than a full refresh: it rereads only the active settings and rebuilds only the
        /// last and next run lines, leaving the header, schedule sentence and browser list as they
        /// were. The ?? picks the backup settings when present, otherwise the cleanup settings.
        /// </summary>
        private void RefreshTaskSchedulerView()
        {
            if(_scheduledBackupSettings != null)
                _scheduledBackupSettings = _scheduledBackupSettingsEndpoint.Read();
            else
                _scheduledCleanupSettings = _scheduledCleanupSettingsEndpoint.Read();

            CreateLastExecutionDateTime(_scheduledBackupSettings?.ScheduleIntervalSetting ?? _scheduledCleanupSettings.ScheduleIntervalSetting);
            GetNextExecutionDateTime(_scheduledBackupSettings?.ScheduleIntervalSetting ?? _scheduledCleanupSettings.ScheduleIntervalSetting);
        }

        /// <summary>
        /// A matching change reruns the whole cleanup refresh, which rereads the settings and
        /// queries the recommendation service again for each cleaning type.
        /// </summary>
        private void OnRecommendationChange(RecommendationChangedEvent message)
        {
            // Only cleanup tasks show recommended data, so a backup instance ignores
            // recommendation changes. Only a cleaning recommendation triggers a rebuild.
            if (_scheduledCleanupSettings != null && message.RecommendationChangeType == RecommendationChangeType.Cleaning)
            {
                //refresh current view
                RefreshFromCleanupSettings();
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Builds the same title and path as GetNextExecutionDateTime, e.g. "AntiBrowserSpy.Backup"
        /// with the application folder plus "AntiBrowserSpy.Backup.exe", so the entry removed is
        /// the one whose next run is shown.
        /// </summary>
        private void DeleteTask(object? obj)
        {
            string settingsTitle;
            string appPath;
            if (_scheduledBackupSettings != null)
            {
                appPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Backup.exe");
                settingsTitle = nameof(AntiBrowserSpy) + ".Backup";
            }
            else
            {
                appPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Cleanup.exe");
                settingsTitle = nameof(AntiBrowserSpy) + ".Cleanup";
            }

            // The entry is removed before the callback runs; the callback receives true here and
            // false from EditTask.
            _autostartHelper.DeleteAutostartEntry(settingsTitle, appPath);
            _showPlanerCallback.Invoke(true);
        }

        /// <summary>
        /// Changes nothing itself; it only signals through the callback with false.
        /// </summary>
        private void EditTask(object? obj)
        {
            _showPlanerCallback.Invoke(false);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sets NextExecutionDateTime rather than returning a value. At-restart tasks have no next
        /// run, so the text is null and the autostart helper is not queried.
        /// </summary>
        private void GetNextExecutionDateTime(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            if (scheduleIntervalSetting.ScheduleIntervalType == ScheduleIntervalType.AtRestart)
            {
                NextExecutionDateTime = null;
                return;
            }

            string settingsTitle;
            string appPath;
            if (_scheduledBackupSettings != null)
            {
                appPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Backup.exe");
                settingsTitle = nameof(AntiBrowserSpy) + ".Backup";
            }
            else
            {
                appPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Cleanup.exe");
                settingsTitle = nameof(AntiBrowserSpy) + ".Cleanup";
            }

            var nextExecutionDateTime = new StringBuilder();
            nextExecutionDateTime.Append(_language.GetTranslation(IsBackupTask ? "AntiBrowserSpy.ScheduledTaskView.NextBackup" : "AntiBrowserSpy.ScheduledTaskView.NextCleanup"));
            // "g" gives the culture's short date and short time. If GetNextRun returns null, ?.
            // yields null and the line reads label, a space and the suffix, with no date.
            nextExecutionDateTime.Append(" " + _autostartHelper.GetNextRun(settingsTitle, appPath)?.ToString("g"));
            nextExecutionDateTime.Append(_language.GetTranslation("AntiBrowserSpy.BackupEntryView.TimeSuffix"));

            NextExecutionDateTime = nextExecutionDateTime.ToString();
        }

        private void CreateScheduleString(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            // Only the hour and minute matter: today's date is used just to format the time with
            // "t", the culture's short time pattern, e.g. AtHour 7 and AtMinute 5 give 7:05 AM
            // under en-US. An hour outside 0–23 or a minute outside 0–59 makes the DateTime
            // constructor throw, and this happens before the switch, so it applies to AtRestart
            // too.
            var currentTime = DateTimeProvider.Now;
            var time = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, scheduleIntervalSetting.AtHour, scheduleIntervalSetting.AtMinute, 0, DateTimeKind.Local);

            var timeString = new StringBuilder();
            timeString.Append(time.ToString("t"));
            timeString.Append(_language.GetTranslation("AntiBrowserSpy.BackupEntryView.TimeSuffix"));

            switch (scheduleIntervalSetting.ScheduleIntervalType)
            {
                case ScheduleIntervalType.AtRestart:
                    ScheduleString = _language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.OnRestart");
                    break;

                case ScheduleIntervalType.Daily:
                    // The translated pattern receives the time as {0} and the day count as {1}.
                    ScheduleString = string.Format(_language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.EveryDayAt"), timeString.ToString(), scheduleIntervalSetting.RepeatEveryXDays);
                    break;

                case ScheduleIntervalType.Weekly:
                    // Days are collected in a fixed Monday-to-Sunday order, regardless of culture;
                    // with no day set, the joined list is empty.
                    var days = new List<string>();
                    if (scheduleIntervalSetting.OnMonday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Monday"));
                    if (scheduleIntervalSetting.OnTuesday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Tuesday"));
                    if (scheduleIntervalSetting.OnWednesday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Wednesday"));
                    if (scheduleIntervalSetting.OnThursday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Thursday"));
                    if (scheduleIntervalSetting.OnFriday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Friday"));
                    if (scheduleIntervalSetting.OnSaturday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Saturday"));
                    if (scheduleIntervalSetting.OnSunday)
                        days.Add(_language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Sunday"));

                    // Placeholders: {0} is the time, {1} the comma-separated day names and {2} the
                    // week count. A type other than these three cases leaves ScheduleString
                    // unchanged.
                    ScheduleString = string.Format(_language.GetTranslation("AntiBrowserSpy.ScheduledTaskView.EveryWeekAt"), timeString.ToString(), string.Join(", ", days), scheduleIntervalSetting.RepeatEveryXWeeks);
                    break;
            }
        }

        /// <summary>
        /// Produces an empty string, not null, when the task has never run. Otherwise it builds "|
        /// ", the translated label, a space, the "g" date and time, and the suffix.
        /// </summary>
        private void CreateLastExecutionDateTime(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            var lastExecutionDate = new StringBuilder();

            if (scheduleIntervalSetting.LastExecution.HasValue)
            {
                lastExecutionDate.Append("| ");
                lastExecutionDate.Append(_language.GetTranslation(IsBackupTask ? "AntiBrowserSpy.ScheduledTaskView.LastSuccessfulBackup" : "AntiBrowserSpy.ScheduledTaskView.LastSuccessfulCleanup"));
                lastExecutionDate.Append(" " + scheduleIntervalSetting.LastExecution?.ToString("g"));
                lastExecutionDate.Append(_language.GetTranslation("AntiBrowserSpy.BackupEntryView.TimeSuffix"));
            }

            LastExecutionDateTime = lastExecutionDate.ToString();
        }

        /// <summary>
        /// Replaces the whole collection on each refresh. Display order comes from the browser
        /// management service, and every entry is created with true as its second argument.
        /// </summary>
        private void InitBrowserList(List<BrowserType> browserTypes)
        {
            BrowserList = new ObservableCollection<BrowserSelectionViewModel>();

            foreach (var browserType in _browserManagementService.OrderBrowserTypesForDisplay(browserTypes))
            {
                BrowserList.Add(_createBrowserSelectionVm.Invoke(browserType, true));
            }
        }

        /// <summary>
        /// Only cleanup mode reaches this method, and it uses the recommendation service that only
        /// the cleanup constructor sets.
        /// </summary>
        private void InitCleaningDataItemList()
        {
            CleaningDataItemList = new ObservableCollection<CleaningDataTypeListItem>();

            // This is a deferred query, so it is re-evaluated against BrowserList each time
            // Contains runs below, once per installed browser.
            var selectedBrowserTypes = BrowserList.Where(x => x.IsChecked).Select(y => y.BrowserType);

            // Gathers the cleaning types offered by checked installed browsers, each type once;
            // e.g. browser A offering X and Y plus browser B offering X gives X and Y.
            var cleaningTypes = _browserManagementService.GetAllInstalledBrowsers()
                                                            .Where(x => selectedBrowserTypes.Contains(x.BrowserType))
                                                            .SelectMany(z => z.BrowserCleaningViewModels.Select(q => q.CleaningDataType))
                                                            .Distinct()
                                                            .ToList();

            // Walking the enum instead of cleaningTypes puts items in enum value order. A type is
            // listed only if some checked browser offers it and the service recommends it.
            foreach (CleaningDataType cleaningType in Enum.GetValues(typeof(CleaningDataType)))
            {
                if (cleaningTypes.Contains(cleaningType))
                {
                    // Passes false as the lookup's second argument. Each item is created with
                    // true, and its title key is "AntiBrowserSpy.Cleanings." plus the type's name
                    // plus ".Title".
                    if (_recommendationService.GetCleaningRecommendation(cleaningType, false))
                        CleaningDataItemList.Add(new CleaningDataTypeListItem(true, _language.GetTranslation("AntiBrowserSpy.Cleanings." + Enum.GetName(typeof(CleaningDataType), cleaningType) + ".Title"), cleaningType));
                }
            }
        }
        #endregion
    }
}
