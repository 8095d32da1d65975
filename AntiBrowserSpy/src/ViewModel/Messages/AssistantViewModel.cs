/*
 * Runs a step-by-step settings assistant inside a message view. It collects the user's answers as
 * AssistantResult entries and applies them only when the user confirms. SelectedView moves from
 * the introduction through password, form data and cookie questions, then to automatic backup,
 * automatic cleanup and a summary. Each answer command calls one of the StoreResults overloads,
 * which appends a result and picks the next view. Reaching the backup and cleanup steps loads
 * their scheduled settings from JSON storage endpoints; StoreAndClose later writes changed
 * cleaning recommendations, creates the chosen scheduled tasks from those loaded settings and
 * closes the view, while Cancel closes without applying anything.
 */
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class AssistantViewModel : MessageContentViewModelBase
    {
        /// <summary>
        /// Shared settings object; DontShowAgain reads and writes HideSettingsAssistant on it
        /// directly.
        /// </summary>
        private readonly AppSettings _appSettings;
        private readonly IAppVariantInfoProvider _appVariantInfoProvider;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly IAutostartHelper _autostartHelper;
        private readonly RecommendationService _recommendationService;
        /// <summary>
        /// Factories that take a file name and return a storage endpoint; they are called when the
        /// backup and cleanup steps are reached, not in the constructor.
        /// </summary>
        private readonly StorageEndpoint<ScheduledBackupSettings>.Factory _createScheduledBackupSettingsEndpoint;
        private readonly StorageEndpoint<ScheduledCleanupSettings>.Factory _createScheduledCleanupSettingsEndpoint;
        /// <summary>
        /// Factories for the entries added to Results: one for cleaning answers, one for scheduling
        /// answers.
        /// </summary>
        private readonly AssistantResult.CleaningFactory _createCleaningAssistantResult;
        private readonly AssistantResult.OptimizationFactory _createOptimizationAssistantResult;
        /// <summary>
        /// Supplied by the creator of the message view; Cancel and StoreAndClose both end by
        /// calling it.
        /// </summary>
        private readonly Action _closeMessageViewAction;

        /// <summary>
        /// Taken from the app resources "Assistant.Bad" and "Assistant.Good"; each result carries
        /// one of them, and a brush stays null if its resource is missing or is not a Brush.
        /// </summary>
        private readonly Brush _redBrush;
        private readonly Brush _greenBrush;

        /// <summary>
        /// Mirrors the TaskActive flag of the stored backup settings, read when the auto-backup
        /// step is reached; nothing else in this class sets it.
        /// </summary>
        private bool _backupTaskActive;
        public bool BackupTaskActive
        {
            get
            {
                return _backupTaskActive;
            }
            set
            {
                SetProperty(ref _backupTaskActive, value);
            }
        }

        /// <summary>
        /// Same as BackupTaskActive, but for the stored cleanup settings, read when the
        /// auto-cleanup step is reached.
        /// </summary>
        private bool _cleanupTaskActive;
        public bool CleanupTaskActive
        {
            get
            {
                return _cleanupTaskActive;
            }
            set
            {
                SetProperty(ref _cleanupTaskActive, value);
            }
        }

        /// <summary>
        /// Name of the step currently shown; it holds one of the view-name fields below and starts
        /// at the introduction.
        /// </summary>
        private string _selectedView;
        public string SelectedView
        {
            get
            {
                return _selectedView;
            }
            set
            {
                SetProperty(ref _selectedView, value);
            }
        }

        /// <summary>
        /// One entry per answered step, in answer order; StoreAndClose reads it to decide what to
        /// apply.
        /// </summary>
        public ObservableCollection<AssistantResult> Results { get; set; } = new ObservableCollection<AssistantResult>();

        /// <summary>
        /// Only changes the in-memory AppSettings flag and raises change notification; no
        /// settings-update event is published here.
        /// </summary>
        public bool DontShowAgain
        {
            get
            {
                return _appSettings.HideSettingsAssistant;
            }
            set
            {
                _appSettings.HideSettingsAssistant = value;
                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// True only when scheduling is unavailable in the current app variant and pro badges are
        /// shown; it is computed on every read and raises no change notification.
        /// </summary>
        public bool IsScheduleBackupAndCleanupProBadgeVisible
        {
            get
            {
                return !_appVariantInfoProvider.Capabilities.CanScheduleBackupAndCleanup &&
                        _appVariantInfoProvider.AreProBadgesVisible;
            }
        }

        public ICommand ActivateAutoBackupCommand { get; }
        public ICommand ActivateAutoCleanupCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand CleanPasswordsCommand { get; }
        public ICommand CleanFormDataCommand { get; }
        public ICommand CleanCookiesCommand { get; }
        public ICommand ShowPasswordViewCommand { get; }
        public ICommand ShowSummaryViewCommand { get; }
        public ICommand StoreAndCloseCommand { get; }

        /// <summary>
        /// Step names assigned to SelectedView; the assistant's order is Introduction, Password,
        /// FormData, CookieManager, AutoBackup, AutoCleanup, Summary.
        /// </summary>
        private readonly string _introductionView = "Introduction";
        private readonly string _passwordView = "Password";
        private readonly string _formDataView = "FormData";
        private readonly string _cookieManagerView = "CookieManager";
        private readonly string _autoBackupView = "AutoBackup";
        private readonly string _autoCleanupView = "AutoCleanup";
        private readonly string _summaryView = "Summary";

        /// <summary>
        /// Set by InitAutoBackupSettings and InitAutoCleanupSettings, and null until those steps
        /// are reached; the Create...Task methods depend on them being set.
        /// </summary>
        private StorageEndpoint<ScheduledBackupSettings> _scheduledBackupSettingsEndpoint;
        private StorageEndpoint<ScheduledCleanupSettings> _scheduledCleanupSettingsEndpoint;

        private ScheduledBackupSettings _scheduledBackupSettings;
        private ScheduledCleanupSettings _scheduledCleanupSettings;

        public AssistantViewModel(IAbLog log,
                                  IMessageHub messageHub,
                                  AppSettings appSettings,
                                  IAppVariantInfoProvider appVariantInfoProvider,
                                  IAppResourceProvider appResourceProvider,
                                  IBrowserManagementService browserManagementService,
                                  IAutostartHelper autostartHelper,
                                  RecommendationService recommendationService,
                                  StorageEndpoint<ScheduledBackupSettings>.Factory scheduledBackupSettingsEndpointFactory,
                                  StorageEndpoint<ScheduledCleanupSettings>.Factory scheduledCleanupSettingsEndpointFactory,
                                  AssistantResult.CleaningFactory cleaningAssistantResultFactory,
                                  AssistantResult.OptimizationFactory optimizationAssistantResultFactory,
                                  Action closeMessageViewAction) : base(log, messageHub)
        {
            _appSettings = appSettings;
            _appVariantInfoProvider = appVariantInfoProvider;
            _browserManagementService = browserManagementService;
            _autostartHelper = autostartHelper;
            _recommendationService = recommendationService;
            _createScheduledBackupSettingsEndpoint = scheduledBackupSettingsEndpointFactory;
            _createScheduledCleanupSettingsEndpoint = scheduledCleanupSettingsEndpointFactory;
            _createCleaningAssistantResult = cleaningAssistantResultFactory;
            _createOptimizationAssistantResult = optimizationAssistantResultFactory;
            _closeMessageViewAction = closeMessageViewAction;

            _greenBrush = appResourceProvider.FindResource("Assistant.Good") as Brush;
            _redBrush = appResourceProvider.FindResource("Assistant.Bad") as Brush;

            ActivateAutoBackupCommand = new RelayCommand(ActivateAutoBackup);
            ActivateAutoCleanupCommand = new RelayCommand(ActivateAutoCleanup);
            CancelCommand = new RelayCommand(Cancel);
            CleanPasswordsCommand = new RelayCommand(CleanPasswords);
            CleanFormDataCommand = new RelayCommand(CleanFormData);
            CleanCookiesCommand = new RelayCommand(CleanCookies);
            ShowPasswordViewCommand = new RelayCommand(ShowPasswordView);
            ShowSummaryViewCommand = new RelayCommand(ShowSummaryView);
            StoreAndCloseCommand = new RelayCommand(StoreAndClose);

            // Every run starts on the introduction step.
            SelectedView = _introductionView;
        }

        private void Cancel(object obj)
        {
            _closeMessageViewAction();
        }

        /// <summary>
        /// Applies the collected answers; results whose Result is null, such as a scheduling step
        /// answered with no value, are skipped entirely.
        /// </summary>
        private void StoreAndClose(object obj)
        {
            var results = Results.Where(x => x.Result.HasValue);
            foreach (var result in results)
            {
                if (result.CleaningDataType.HasValue)
                {
                    var cleaningDataType = result.CleaningDataType.Value;
                    // A cleaning answer is written only when it differs from the current
                    // recommendation, so an unchanged answer neither rewrites the setting nor
                    // raises RecommendationChangedEvent. Example: current recommendation false,
                    // answer true gives SetCleaningRecommendation(type, true) and one event for
                    // that type.
                    bool recommendationEnabled = _recommendationService.GetCleaningRecommendation(cleaningDataType, false);
                    bool assistantResult = result.Result.HasValue && result.Result.Value;

                    if (recommendationEnabled != assistantResult)
                    {
                        _recommendationService.SetCleaningRecommendation(cleaningDataType, assistantResult);

                        MessageHub.BeginPublishOnUIThread(new RecommendationChangedEvent(cleaningDataType));
                    }
                }
                else if (result.OptimizationType.HasValue)
                {
                    // Value is safe to read because of the HasValue filter above; a false answer
                    // creates nothing and does not remove an existing task.
                    if (result.Result.Value)
                    {
                        switch (result.OptimizationType.Value)
                        {
                            case OptimizationType.Cleanings:
                                // These use the endpoints and settings loaded by
                                // InitAutoCleanupSettings and InitAutoBackupSettings, which run as
                                // the user advances past the cookie and backup steps.
                                CreateAutoCleanupTask();
                                break;
                            case OptimizationType.Backup:
                                CreateAutoBackupTask();
                                break;
                        }
                    }
                }
            }

            // The view closes only after every result has been applied.
            _closeMessageViewAction();
        }

        private void ShowPasswordView(object obj)
        {
            SelectedView = _passwordView;
        }

        private void ShowSummaryView(object obj)
        {
            SelectedView = _summaryView;
        }

        private void CleanPasswords(object obj)
        {
            // The command parameter must be text that bool.Parse accepts ("True" or "False", any
            // case); a null parameter throws on ToString. For passwords, true is shown with the
            // red brush.
            bool deactivateClearing = bool.Parse(obj.ToString());
            StoreResults(CleaningDataType.Passwords, deactivateClearing, deactivateClearing ? _redBrush : _greenBrush);
        }

        private void CleanFormData(object obj)
        {
            bool deactivateClearing = bool.Parse(obj.ToString());
            // Here true is shown green and false red, the reverse of the password step.
            StoreResults(CleaningDataType.FormData, deactivateClearing, deactivateClearing ? _greenBrush : _redBrush);
        }

        private void CleanCookies(object obj)
        {
            bool deactivateClearing = bool.Parse(obj.ToString());
            StoreResults(CleaningDataType.Cookies, deactivateClearing, deactivateClearing ? _greenBrush : _redBrush);
        }

        private void ActivateAutoCleanup(object obj)
        {
            // A null parameter becomes a null answer instead of being parsed; it is drawn green
            // and later skipped by StoreAndClose.
            bool? activateCleaning = obj == null ? null : new bool?(bool.Parse(obj.ToString()));

            // Choosing scheduling without the capability shows the buy screen and returns, so no
            // result is added and the step stays on screen.
            if (activateCleaning == true)
            {
                if (!_appVariantInfoProvider.Capabilities.CanScheduleBackupAndCleanup)
                {
                    MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());

                    return;
                }
            }

            // Example: "False" gives result false with the red brush; null, or "True" when the
            // capability is present, gives the green brush.
            StoreResults(OptimizationType.Cleanings, activateCleaning, !activateCleaning.HasValue || activateCleaning.Value ? _greenBrush : _redBrush);
        }

        private void ActivateAutoBackup(object obj)
        {
            var activateBackup = obj == null ? null : new bool?(bool.Parse(obj.ToString()));

            // Same capability check as in ActivateAutoCleanup.
            if (activateBackup == true)
            {
                if (!_appVariantInfoProvider.Capabilities.CanScheduleBackupAndCleanup)
                {
                    MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());

                    return;
                }
            }

            StoreResults(OptimizationType.Backup, activateBackup, !activateBackup.HasValue || activateBackup.Value ? _greenBrush : _redBrush);
        }

        /// <summary>
        /// Reads the stored backup settings into the fields that CreateAutoBackupTask later
        /// modifies and writes back.
        /// </summary>
        private void InitAutoBackupSettings()
        {
            _scheduledBackupSettingsEndpoint = _createScheduledBackupSettingsEndpoint("BackupSettings.json");
            _scheduledBackupSettings = _scheduledBackupSettingsEndpoint.Read();

            BackupTaskActive = _scheduledBackupSettings.TaskActive;
        }

        private void CreateAutoBackupTask()
        {
            // Replaces the stored browser list with every installed browser and sets the schedule
            // to run after close, with no previous execution recorded.
            _scheduledBackupSettings.BrowserTypes = _browserManagementService.GetInstalledBrowserTypes().ToList();
            _scheduledBackupSettings.ScheduleIntervalSetting = new ScheduleIntervalSetting()
            {
                ScheduleIntervalType = ScheduleIntervalType.AfterClose,
                LastExecution = null
            };
            _scheduledBackupSettings.TaskActive = true;

            // The settings are written before the autostart entry is registered.
            _scheduledBackupSettingsEndpoint.Write(_scheduledBackupSettings);

            // The backup executable is expected in the application folder; the autostart entry is
            // named "AntiBrowserSpy.Backup" because nameof yields just the namespace name.
            var backupPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Backup.exe");
            _autostartHelper.SettingAutostartEntryByScheduleIntervalSetting(
                nameof(AntiBrowserSpy) + ".Backup",
                backupPath,
                _scheduledBackupSettings.ScheduleIntervalSetting,
                false);
        }

        private void InitAutoCleanupSettings()
        {
            _scheduledCleanupSettingsEndpoint = _createScheduledCleanupSettingsEndpoint("CleanupSettings.json");
            _scheduledCleanupSettings = _scheduledCleanupSettingsEndpoint.Read();

            CleanupTaskActive = _scheduledCleanupSettings.TaskActive;
        }

        /// <summary>
        /// Same steps as CreateAutoBackupTask, applied to the cleanup settings and the cleanup
        /// executable, with the entry name "AntiBrowserSpy.Cleanup".
        /// </summary>
        private void CreateAutoCleanupTask()
        {
            _scheduledCleanupSettings.BrowserTypes = _browserManagementService.GetInstalledBrowserTypes().ToList();
            _scheduledCleanupSettings.ScheduleIntervalSetting = new ScheduleIntervalSetting()
            {
                ScheduleIntervalType = ScheduleIntervalType.AfterClose,
                LastExecution = null
            };
            _scheduledCleanupSettings.TaskActive = true;

            _scheduledCleanupSettingsEndpoint.Write(_scheduledCleanupSettings);

            var cleanupPath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Cleanup.exe");
            _autostartHelper.SettingAutostartEntryByScheduleIntervalSetting(
                nameof(AntiBrowserSpy) + ".Cleanup",
                cleanupPath,
                _scheduledCleanupSettings.ScheduleIntervalSetting,
                false);
        }

        /// <summary>
        /// Appends a cleaning answer and advances: Passwords goes to FormData, FormData to
        /// CookieManager, Cookies to AutoBackup. Any other data type adds the result but leaves the
        /// view unchanged.
        /// </summary>
        private void StoreResults(CleaningDataType cleaningDataType, bool result, Brush brush)
        {
            Results.Add(_createCleaningAssistantResult(cleaningDataType, result, brush));

            switch (cleaningDataType)
            {
                case CleaningDataType.Passwords:
                    SelectedView = _formDataView;
                    break;
                case CleaningDataType.FormData:
                    SelectedView = _cookieManagerView;
                    break;
                case CleaningDataType.Cookies:
                    SelectedView = _autoBackupView;
                    // The backup settings are loaded as the backup step opens, so BackupTaskActive
                    // reflects the stored state.
                    InitAutoBackupSettings();
                    break;
            }
        }

        /// <summary>
        /// Appends a scheduling answer: after backup, the cleanup settings are loaded and the
        /// cleanup step is shown; after cleanup, the summary is shown.
        /// </summary>
        private void StoreResults(OptimizationType optimizationType, bool? result, Brush brush)
        {
            Results.Add(_createOptimizationAssistantResult(optimizationType, result, brush));

            switch (optimizationType)
            {
                case OptimizationType.Cleanings:
                    SelectedView = _summaryView;
                    // Raises a change for the Results property itself so that summary bindings
                    // re-read the whole collection.
                    InvokePropertyChanged(nameof(Results));
                    break;
                case OptimizationType.Backup:
                    // Loaded before switching views so that CleanupTaskActive is already set when
                    // the cleanup step appears.
                    InitAutoCleanupSettings();
                    SelectedView = _autoCleanupView;
                    break;
            }
        }

        /// <summary>
        /// Creation signature that needs only the close action from the caller.
        /// </summary>
        public delegate AssistantViewModel Factory(Action closeMessageViewAction);
    }
}
