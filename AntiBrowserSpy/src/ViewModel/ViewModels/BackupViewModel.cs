/*
 * Backs the backup page: title and description texts, the age in days of the newest relevant
 * backup, whether the user needs to act, and one entry view model per backup, newest first. Which
 * backups and browsers count depends on the session browser selection. In multi-browser mode all
 * of them count, in single mode only those for the session browser, and none if no session browser
 * is set. RefreshBackupView recomputes all three parts, and it runs on session browser
 * confirmation and on RefreshBackupViewEvent. A language change refreshes only the header texts,
 * since entries reformat their own timestamps.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BackupViewModel : AntiBrowserSpyBaseViewModel
    {
        /// <summary>
        /// A suffix is appended to the base keys, so in multi-browser mode the title key becomes
        /// "AntiBrowserSpy.BackupView.TitleBackup.MultipleBrowsers".
        /// </summary>
        private const string _titleKeyBase = "AntiBrowserSpy.BackupView.TitleBackup";
        private const string _descriptionKeyBase = "AntiBrowserSpy.BackupView.Description";
        private const string _multipleBrowsersSuffix = ".MultipleBrowsers";
        private const string _singleBrowserSuffix = ".SingleBrowser";

        public static readonly int BackupAgeThreshold = 3;

        private readonly IBrowserManagementService _browserManagementService;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        private readonly BackupService _backupService;
        private readonly BackupMetaDataViewModel.Factory _backupMetaDataVmFactory;
        private readonly AppSettings _appSettings;
        private readonly ILanguage _language;
        private readonly Dispatcher _uiThreadDispatcher;
        

        public ObservableCollection<BackupMetaDataViewModel> BackupMetaDataViewModels { get; private set; }

        private int _backupAgeDays;
        /// <summary>
        /// Whole days since the newest relevant backup, or -1 when there is none.
        /// </summary>
        public int BackupAgeDays
        {
            get => _backupAgeDays;
            set => SetProperty(ref _backupAgeDays, value);
        }

        private bool _interactionNeeded;
        public bool InteractionNeeded
        {
            get => _interactionNeeded;
            set => SetProperty(ref _interactionNeeded, value);
        }

        private string _titleText;
        public string TitleText
        {
            get => _titleText;
            private set => SetProperty(ref _titleText, value);
        }

        private string _descriptionText;
        public string DescriptionText
        {
            get => _descriptionText;
            private set => SetProperty(ref _descriptionText, value);
        }

        public ICommand DoBackupCommand { get; }
        public ICommand OpenBackupPathCommand { get; }
        public ICommand GoToSettingsCommand { get; }

        public BackupViewModel(Dispatcher dispatcher,
                               IAbLog log,
                               ILanguage language,
                               IMessageHub messageHub,
                               AppSettings appSettings,
                               IBrowserManagementService browserManagementService,
                               ISessionBrowserSelectionService sessionBrowserSelectionService,
                               BackupService backupService,
                               BackupMetaDataViewModel.Factory backupMetaDataVmFactory) : base(log, messageHub)
        {
            _uiThreadDispatcher = dispatcher;
            _language = language;
            _appSettings = appSettings;
            _browserManagementService = browserManagementService;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            _backupService = backupService;
            _backupMetaDataVmFactory = backupMetaDataVmFactory;

            //Force refresh if App Settings session browser type changed
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;

            DoBackupCommand = new RelayCommand(DoBackup);
            OpenBackupPathCommand = new RelayCommand(OpenBackupPath, CanOpenBackupPath);
            GoToSettingsCommand = new RelayCommand(GoToSettings);

            _language.LanguageChanged += OnLanguageChanged;
            // The event payload is ignored, and any refresh request rebuilds the whole page state.
            MessageHub.Subscribe<RefreshBackupViewEvent>(_ => RefreshBackupView());

            RefreshHeaderTexts();
            SetDaysSinceLastBackup();
            // Each of the three steps reads services independently, so their order here only
            // affects the order of change notifications.
            RefreshBackupMetaDataViewModels();
        }

        private void OnSessionBrowserConfirmed(object sender, EventArgs e)
        {
            RefreshBackupView();
        }

        private void OnLanguageChanged(LanguageMeta newLanguage)
        {
            RefreshHeaderTexts();
        }

        private void RefreshBackupView()
        {
            RefreshHeaderTexts();
            RefreshBackupMetaDataViewModels();
            SetDaysSinceLastBackup();
        }

        private void RefreshHeaderTexts()
        {
            var suffix = _sessionBrowserSelectionService.CanUseMultipleBrowsers ? _multipleBrowsersSuffix : _singleBrowserSuffix;

            TitleText = _language.GetTranslation(_titleKeyBase + suffix);
            DescriptionText = _language.GetTranslation(_descriptionKeyBase + suffix);
        }

        private void DoBackup(object obj)
        {
            // Navigation goes by view name over the hub. This view model does not open the backup
            // view itself.
            MessageHub.Publish(new ShowViewEvent("DoCompleteBackupView"));
        }

        private bool CanOpenBackupPath(object obj)
        {
            // Keeps the command disabled while the configured backup folder is missing.
            return Directory.Exists(_appSettings.BackupPath);
        }

        private void OpenBackupPath(object obj)
        {
            // UseShellExecute lets the shell open the folder path with its default handler instead
            // of trying to run it as a program.
            Process.Start(new ProcessStartInfo(_appSettings.BackupPath) { UseShellExecute = true });
        }

        private void GoToSettings(object obj)
        {
            MessageHub.Publish(new ShowViewEvent("ApplicationSettingsView"));
        }

        private void SetDaysSinceLastBackup()
        {
            var backups = GetBackupsForRestoreView().ToList();

            // An empty backup list and a list whose timestamps are all null both end as -1.
            if(backups.Count == 0)
            {
                BackupAgeDays = -1;
            }
            else
            {
                // Max over nullable values skips nulls, and the null-conditional also tolerates
                // null entries.
                var newestBackup = backups.Max(x => x?.TimeStamp);

                if(newestBackup is not null)
                {
                    // TimeSpan.Days truncates, so a backup 2 days and 23 hours old gives 2.
                    BackupAgeDays = (DateTimeProvider.Now - newestBackup.Value).Days;
                }
                else
                {
                    BackupAgeDays = -1;
                }
            }

            // Judged against the browsers from GetBrowsersForBackupHealthCheck, not against the
            // backups listed on the page.
            InteractionNeeded = !OptimizationHelper.HasCurrentBackup(_backupService, GetBrowsersForBackupHealthCheck());
        }

        /// <summary>
        /// Only installed browsers are returned. In single mode that is the session browser if it
        /// is installed, and otherwise an empty list.
        /// </summary>
        private List<BrowserViewModel> GetBrowsersForBackupHealthCheck()
        {
            var allInstalled = _browserManagementService.GetAllInstalledBrowsers();

            if(_sessionBrowserSelectionService.CanUseMultipleBrowsers)
            {
                return allInstalled;
            }
            else
            {
                if(!_sessionBrowserSelectionService.SessionBrowserType.HasValue)
                {
                    return new List<BrowserViewModel>();
                }

                var sessionBrowser = _sessionBrowserSelectionService.SessionBrowserType.Value;

                return allInstalled
                    .Where(b => b.BrowserType == sessionBrowser)
                    .ToList();
            }
        }

        /// <summary>
        /// Only applies to backups which contain any data type for the current session browser
        /// </summary>
        private IEnumerable<BackupMetaData> GetBackupsForRestoreView()
        {
            var backups = _backupService.GetBackups();

            if(_sessionBrowserSelectionService.CanUseMultipleBrowsers)
            {
                return backups;
            }
            else
            {
                if(!_sessionBrowserSelectionService.SessionBrowserType.HasValue)
                {
                    return Enumerable.Empty<BackupMetaData>();
                }

                var sessionBrowser = _sessionBrowserSelectionService.SessionBrowserType.Value;

                // Keeps a backup if it holds at least one data type for the session browser,
                // whatever else it contains.
                return backups
                    .Where(b => b
                        .GetBackupDataTypes(sessionBrowser)
                        .Any());
            }
        }
        
        private void RefreshBackupMetaDataViewModels()
        {
            // GetBackups runs now, but the filter and the ordering are deferred and are evaluated
            // by ToList inside the dispatcher call.
            var backups = GetBackupsForRestoreView()
                .OrderByDescending(x => x.TimeStamp);

            // A synchronous Invoke, so the collection the view binds to is replaced on the UI
            // thread before this method returns.
            _uiThreadDispatcher.Invoke(() =>
            {
                var vms = backups
                    .Select(bmd => _backupMetaDataVmFactory(bmd))
                    .ToList();

                if (BackupMetaDataViewModels is not null)
                {
                    foreach (var bmdvm in BackupMetaDataViewModels)
                    {
                        // Old entries are disposed so their hub subscriptions stop answering
                        // events meant for backups now shown by the new entries.
                        bmdvm.Dispose();
                    }

                    BackupMetaDataViewModels.Clear();
                }

                BackupMetaDataViewModels = new ObservableCollection<BackupMetaDataViewModel>(vms);
                
                // The collection is replaced, not refilled, and its setter raises nothing, so the
                // notification has to be sent by hand.
                InvokePropertyChanged(nameof(BackupMetaDataViewModels));
            });
        }
    }
}
