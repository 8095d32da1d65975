/*
 * Backs the backup scheduling screen. It loads the stored backup settings from BackupSettings.json
 * and mirrors them into bindable properties: browser checkboxes, the password pair, the interval
 * editor and the active flag. On create or update it writes them back and registers an autostart
 * entry that runs AntiBrowserSpy.Backup.exe on the chosen interval. Init rebuilds all of this
 * state from disk on construction, whenever a ShowViewEvent names this view, and on abort, so
 * unsaved edits are dropped each time. A ScheduledTaskViewModel shares the same settings endpoint
 * and calls back into ShowBackupPlaner to enter edit mode or delete the task.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AlbeLix.Helpers;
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
    /// Until Dispose is called, the two hub subscriptions keep running Init and the BackupPath
    /// notification on this instance.
    /// </summary>
    public sealed class BackupSchedulerViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// Tokens returned by MessageHub.Subscribe; Dispose passes them back to unsubscribe.
        /// </summary>
        private readonly Guid _resetBackupPathSubscription;
        private readonly Guid _showViewSubscription;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly IAutostartHelper _autostartHelper;
        private readonly ScheduleIntervalSettingViewModel.Factory _createScheduleIntervalSettingVm;
        private readonly ScheduledTaskViewModel.BackupFactory _createScheduledBackupTaskVm;
        private readonly BrowserSelectionViewModel.Factory _createBrowserSelectionVm;
        private readonly StorageEndpoint<ScheduledBackupSettings>.Factory _createScheduledBackupSettingsEndpoint;
        private readonly AppSettings _appSettings;

        private ObservableCollection<BrowserSelectionViewModel> _browserList;
        private string _password;
        private string _passwordRepeated;
        private bool _showWrongPasswordHint;
        private bool _backupTaskActive;
        private ScheduleIntervalSettingViewModel _backupIntervalSettingView;
        /// <summary>
        /// Both are replaced on every Init. The endpoint object is also handed to the
        /// ScheduledTaskViewModel, so both sides read and write through the same endpoint.
        /// </summary>
        private StorageEndpoint<ScheduledBackupSettings> _scheduledBackupSettingsEndpoint;
        private ScheduledBackupSettings _scheduledBackupSettings;
        /// <summary>
        /// True while the user is editing an existing task. ShowBackupPlaner sets it; Init and task
        /// deletion clear it.
        /// </summary>
        private bool _changingTask;

        public ObservableCollection<BrowserSelectionViewModel> BrowserList
        {
            get => _browserList;
            set => SetProperty(ref _browserList, value);
        }

        /// <summary>
        /// Stored in AppSettings rather than in the schedule settings. Each assignment saves
        /// AppSettings immediately and broadcasts ResetBackupPathEvent, which this instance also
        /// receives through its own subscription.
        /// </summary>
        public string BackupPath
        {
            get => _appSettings.BackupPath;
            set
            {
                _appSettings.BackupPath = value;
                _appSettings.Save();
                MessageHub.PublishOnUIThread(new ResetBackupPathEvent(_appSettings.BackupPath));
                InvokePropertyChanged();
            }
        }

        public bool ChangingTask
        {
            get => _changingTask;
            set => SetProperty(ref _changingTask, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string PasswordRepeated
        {
            get => _passwordRepeated;
            set => SetProperty(ref _passwordRepeated, value);
        }

        public bool ShowWrongPasswordHint
        {
            get => _showWrongPasswordHint;
            set => SetProperty(ref _showWrongPasswordHint, value);
        }

        public bool BackupTaskActive
        {
            get => _backupTaskActive;
            set => SetProperty(ref _backupTaskActive, value);
        }

        public ScheduleIntervalSettingViewModel BackupIntervalSettingView
        {
            get => _backupIntervalSettingView;
            set => SetProperty(ref _backupIntervalSettingView, value);
        }

        public ICommand CreateTaskCommand { get; set; }
        public ICommand UpdateTaskCommand { get; set; }
        public ICommand BackupTargetCommand { get; set; }
        public ICommand AbortCommand { get; set; }
        public ScheduledTaskViewModel ScheduledTaskViewModel { get; private set; }

        public BackupSchedulerViewModel(
            IAbLog log,
            IMessageHub messageHub,
            AppSettings appSettings,
            IBrowserManagementService browserManagementService,
            IAutostartHelper autostartHelper,
            ScheduleIntervalSettingViewModel.Factory scheduleIntervalSettingVmFactory,
            ScheduledTaskViewModel.BackupFactory scheduledBackupTaskVmFactory,
            BrowserSelectionViewModel.Factory browserSelectionVmFactory,
            StorageEndpoint<ScheduledBackupSettings>.Factory scheduledBackupSettingsEndpointFactory) : base(log, messageHub)
        {
            _appSettings = appSettings;
            _browserManagementService = browserManagementService;
            _autostartHelper = autostartHelper;
            _createScheduleIntervalSettingVm = scheduleIntervalSettingVmFactory;
            _createScheduledBackupTaskVm = scheduledBackupTaskVmFactory;
            _createBrowserSelectionVm = browserSelectionVmFactory;
            _createScheduledBackupSettingsEndpoint = scheduledBackupSettingsEndpointFactory;
            
            // The event payload is ignored. The handler only re-raises BackupPath, so bindings
            // reread the current AppSettings value whichever publisher sent the event.
            _resetBackupPathSubscription = MessageHub.Subscribe<ResetBackupPathEvent>((ResetBackupPathEvent _) => ResetBackupPath());
            _showViewSubscription = MessageHub.Subscribe((ShowViewEvent message) => OnShowView(message));

            // Both commands share one can-execute predicate, which also updates
            // ShowWrongPasswordHint as a side effect.
            CreateTaskCommand = new RelayCommand(CreateTask, CanCreateOrUpdateTask);
            UpdateTaskCommand = new RelayCommand(UpdateTask, CanCreateOrUpdateTask);
            BackupTargetCommand = new RelayCommand(GetBackupTarget);
            AbortCommand = new RelayCommand(AbortChanging);

            // Loads the stored settings at once, so the bound properties hold stored values by the
            // time construction ends.
            Init();
        }

        private void ResetBackupPath()
        {
            InvokePropertyChanged(nameof(BackupPath));
        }
        
        private void OnShowView(ShowViewEvent message)
        {
            // Matched by the literal view name, and any other ShowViewEvent is ignored. Reloading
            // here discards edits left over from a previous visit.
            if(message.ViewName == "BackupSchedulerView")
            {
                Init();
            }
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_resetBackupPathSubscription);
            MessageHub.Unsubscribe(_showViewSubscription);
        }

        private void AbortChanging(object obj)
        {
            // Abort just reloads everything from disk, which also resets ChangingTask to false.
            Init();
        }

        private void GetBackupTarget(object obj)
        {
            using (var browserDialog = new FolderBrowserDialog())
            {
                // The current folder is preselected only if it still exists; otherwise the dialog
                // opens at its default location.
                if (Directory.Exists(BackupPath))
                {
                    browserDialog.SelectedPath = BackupPath;
                }

                var result = browserDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Assigning through the property saves AppSettings and notifies listeners of
                    // the new path.
                    BackupPath = browserDialog.SelectedPath;
                    MessageHub.PublishOnUIThread(new ResetBackupPathEvent(BackupPath));
                }
            }
        }

        private void Init()
        {
            // A fresh endpoint and a fresh read on each call, so the in-memory settings reflect
            // the file rather than earlier unsaved edits.
            _scheduledBackupSettingsEndpoint = _createScheduledBackupSettingsEndpoint("BackupSettings.json");
            _scheduledBackupSettings = _scheduledBackupSettingsEndpoint.Read();

            // Every browser is created checked here; the loop below then sets each checkbox from
            // the saved BrowserTypes list.
            InitialiseBrowserSelection();

            foreach (var browserSelectionViewModel in BrowserList)
            {
                browserSelectionViewModel.IsChecked =
                    _scheduledBackupSettings.BrowserTypes.Contains(browserSelectionViewModel.BrowserType);
            }

            // Both fields get the same decrypted value, so the password pair starts out matching
            // and does not block the create and update commands until the user edits one of them.
            Password = _scheduledBackupSettings.GetDecryptedPassword();
            PasswordRepeated = _scheduledBackupSettings.GetDecryptedPassword();
            BackupTaskActive = _scheduledBackupSettings.TaskActive;
            
            BackupIntervalSettingView = _createScheduleIntervalSettingVm(
                _scheduledBackupSettings.ScheduleIntervalSetting,
                IntervalSettingsTarget.Backup
            );

            // ShowBackupPlaner is the callback the task view uses to enter edit mode or delete the
            // task. The property has a private auto-setter, hence the explicit
            // InvokePropertyChanged.
            ScheduledTaskViewModel = _createScheduledBackupTaskVm(ShowBackupPlaner, _scheduledBackupSettingsEndpoint);
            InvokePropertyChanged(nameof(ScheduledTaskViewModel));
            ChangingTask = false;
        }

        /// <summary>
        /// Always marks the task inactive first. With deleteTask, that inactive state is persisted
        /// through SaveScheduledBackupSettings and edit mode ends; without it, nothing is saved and
        /// the screen only switches into edit mode.
        /// </summary>
        private void ShowBackupPlaner(bool deleteTask)
        {
            BackupTaskActive = false;
            if (deleteTask)
            {
                SaveScheduledBackupSettings();
                ChangingTask = false;
                return;
            }

            ChangingTask = true;
        }

        private void SaveScheduledBackupSettings()
        {
            // The current Password, not PasswordRepeated, is what gets stored in encrypted form.
            _scheduledBackupSettings.SetEncryptedPassword(Password);

            // Only checked browsers are kept, ordered by BrowserType so the stored list does not
            // follow the display order. With none checked, an empty list is written.
            _scheduledBackupSettings.BrowserTypes = BrowserList
                .Where(browser => browser.IsChecked)
                .Select(browser => browser.BrowserType)
                .OrderBy(browserType => browserType)
                .ToList();

            // The interval comes from the editor view model, so edits made there reach disk only
            // at this point.
            _scheduledBackupSettings.ScheduleIntervalSetting = BackupIntervalSettingView.ScheduleIntervalSetting;
            _scheduledBackupSettings.TaskActive = BackupTaskActive;
            _scheduledBackupSettingsEndpoint.Write(_scheduledBackupSettings);
        }

        private void InitialiseBrowserSelection()
        {
            BrowserList = new ObservableCollection<BrowserSelectionViewModel>();
            // Every installed browser gets a row, in the order the service returns them. Browsers
            // in the saved list that are no longer installed get no row, so the next save drops
            // them.
            foreach (var browserManagementViewModel in _browserManagementService.GetAllInstalledBrowsersOrdered())
            {
                BrowserList.Add(_createBrowserSelectionVm(browserManagementViewModel.BrowserType, true));
            }
        }

        private bool CanCreateOrUpdateTask(object obj)
        {
            // The hint is refreshed each time this predicate is queried. Example: Password "a" and
            // PasswordRepeated "ab" set the hint to true and return false, whatever the browser
            // selection.
            ShowWrongPasswordHint = !IsPasswordOkCheck();
            if (IsPasswordOkCheck())
            {
                if (BrowserList.Any(b => b.IsChecked))
                {
                    // Non-weekly intervals pass as they are. A WeeklyOnDays interval also needs at
                    // least one weekday, which the autostart helper checks on the interval stored
                    // in _scheduledBackupSettings.
                    return (_scheduledBackupSettings.ScheduleIntervalSetting.ScheduleIntervalType != ScheduleIntervalType.WeeklyOnDays)
                            || _autostartHelper.AnyWeekDaySelected(_scheduledBackupSettings.ScheduleIntervalSetting);
                }
            }

            return false;
        }

        private bool IsPasswordOkCheck()
        {
            // Plain string equality: two nulls, or two empty strings, count as matching.
            return Password == PasswordRepeated;
        }

        private void CreateTask(object obj)
        {
           CreateOrUpdateTask();
        }

        private void UpdateTask(object obj)
        {
            CreateOrUpdateTask(true);
        }

        private void CreateOrUpdateTask(bool updateTask = false)
        {
            // Rechecked here; on a mismatch nothing is saved or scheduled and only the hint is
            // shown.
            if (IsPasswordOkCheck())
            {
                BackupTaskActive = true;
                InvokePropertyChanged(nameof(BackupTaskActive));

                // Clearing LastExecution before the save means the new or changed schedule starts
                // with no previous run recorded.
                _scheduledBackupSettings.ScheduleIntervalSetting.LastExecution = null;
                SaveScheduledBackupSettings();
                var backupExecutablePath = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Backup.exe");
                // The entry name and the executable path next to the application are fixed.
                // updateTask is true only when reached from UpdateTaskCommand.
                _autostartHelper.SettingAutostartEntryByScheduleIntervalSetting("AntiBrowserSpy.Backup", backupExecutablePath, _scheduledBackupSettings.ScheduleIntervalSetting, updateTask);
                // Lets the task summary pick up the settings just written.
                ScheduledTaskViewModel.RefreshFromBackupSettings();
                InvokePropertyChanged(nameof(ScheduledTaskViewModel));
            }
            else
            {
                ShowWrongPasswordHint = true;
            }
        }
    }
}
