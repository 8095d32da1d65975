/*
 * Presents one backup entry: its timestamp, browser icons and one selectable list of data types
 * per browser, and it drives deletion and restore of that backup. A restore first runs a chain of
 * checks (a selected browser is installed, none is running, a password is needed), and each check
 * that fails hands off to a MessageDialogService dialog. Every hub event handled here carries a
 * timestamp, and an instance reacts only when it equals its own backup's timestamp, so many
 * entries can share one hub. RestoreInternallyAsync does the actual restore inside the progress
 * dialog and then reports success or failure. The hub subscriptions last until Dispose, so whoever
 * discards an instance must dispose it.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Autofac.Features.Indexed;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static AlbeLix.Extensions.System.Threading.Tasks.TaskExtensions;
using AlbeLix.Helpers;
using System.Windows.Threading;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BackupMetaDataViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// Takes only the metadata, and the other constructor arguments are supplied elsewhere.
        /// BackupViewModel calls it once for each backup it lists.
        /// </summary>
        public delegate BackupMetaDataViewModel Factory(BackupMetaData backupMetaData);

        private readonly BackupMetaData _backupMetaData;
        private readonly ILanguage _language;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly BackupService _backupService;

        /// <summary>
        /// These tokens are kept only so Dispose can remove the five hub handlers again. Without
        /// that, a discarded entry would go on reacting to hub events.
        /// </summary>
        private readonly Guid _deleteBackupQuestionResponseSubscription;
        private readonly Guid _restoreAfterBrowserClosedSubscription;
        private readonly Guid _restoreWithPasswordSubscription;
        private readonly Guid _retryRestoreSubscription;
        private readonly Guid _abortRestoreSubscription;

        private readonly MessageDialogService _messageDialogService;
        private readonly BackupBrowserDataViewModel.Factory _createBackupBrowserDataVm;
        private readonly Dispatcher _dispatcher;

        #region View Properties
        /// <summary>
        /// Recomputed on every read: short date, a bar, short time, then a translated suffix.
        /// Because it is recomputed, raising PropertyChanged is enough to reformat it after a
        /// language switch.
        /// </summary>
        public string Timestamp => $"{_backupMetaData.TimeStamp:d} | {_backupMetaData.TimeStamp:t}{_language.GetTranslation($"AntiBrowserSpy.BackupEntryView.TimeSuffix")}";
        
        public bool IsPasswordProtected => _backupMetaData.HasPassword;

        private bool _isAutomatic;
        public bool IsAutomatic
        {
            get => _isAutomatic;
            set => SetProperty(ref _isAutomatic, value);
        }

        private List<IconToolTipViewModel> _browserIcons;
        public List<IconToolTipViewModel> BrowserIcons
        {
            get => _browserIcons;
            set => SetProperty(ref _browserIcons, value);
        }

        /// <summary>
        /// Holds one child per browser type in the backup. It is built once in the constructor and
        /// never replaced, so no change notification is raised for it.
        /// </summary>
        public ObservableCollection<BackupBrowserDataViewModel> BackupBrowserDataViewModels { get; private set; }

        private bool _detailsVisible;
        public bool DetailsVisible
        {
            get => _detailsVisible;
            set => SetProperty(ref _detailsVisible, value);
        }
        #endregion

        #region Commands
        public ICommand AbortCommand { get; }
        public ICommand ShowDetailsCommand { get; }
        public ICommand RestoreCommand { get; }
        public ICommand RestoreDetailsCommand { get; }
        public ICommand DeleteCommand { get; }
        #endregion

        public BackupMetaDataViewModel(IAbLog log, 
                                       Dispatcher dispatcher,
                                       ILanguage language, 
                                       IMessageHub messageHub, 
                                       IBrowserManagementService browserManagementService, 
                                       BackupService backupService,
                                       MessageDialogService messageDialogService,
                                       BackupBrowserDataViewModel.Factory backupBrowserDataVmFactory,
                                       BackupMetaData backupMetaData) : base(log, messageHub)
        {
            _dispatcher = dispatcher;
            _language = language;
            _browserManagementService = browserManagementService;
            _backupService = backupService;
            _messageDialogService = messageDialogService;
            _createBackupBrowserDataVm = backupBrowserDataVmFactory;
            // All fields must be set before InitBrowserIcons and InitBackupBrowserDataViewModels
            // run, because both read the metadata, the language and the factory.
            _backupMetaData = backupMetaData;

            _deleteBackupQuestionResponseSubscription = MessageHub.Subscribe<DeleteBackupQuestionResponseEvent>(OnDeleteBackupQuestionResponse);
            _restoreAfterBrowserClosedSubscription = MessageHub.Subscribe<RestoreAfterBrowserClosedEvent>(OnRestoreAfterBrowserClosed);
            _restoreWithPasswordSubscription = MessageHub.Subscribe<RestoreWithPasswordEvent>(OnRestoreWithPassword);
            _retryRestoreSubscription = MessageHub.Subscribe<RetryRestoreEvent>(OnRetryRestore);
            _abortRestoreSubscription = MessageHub.Subscribe<AbortRestoreEvent>(OnAbortRestore);

            AbortCommand = new RelayCommand(Abort);
            ShowDetailsCommand = new RelayCommand(ShowDetails, CanShowDetails);
            RestoreCommand = new RelayCommand(async _ => await RestoreAsync(), CanRestore);
            RestoreDetailsCommand = new RelayCommand(async _ => await RestoreDetailsAsync(), CanRestoreDetails);
            DeleteCommand = new RelayCommand(async _ => await DeleteAsync());

            InitBrowserIcons();
            InitBackupBrowserDataViewModels();

            _language.LanguageChanged += LanguageChanged;

            IsAutomatic = _backupMetaData.IsAutomatic;

            // Tells bindings that already exist to read the formatted timestamp.
            InvokePropertyChanged(nameof(Timestamp));
        }

        private void LanguageChanged(LanguageMeta newLanguage)
        {
            InvokePropertyChanged(nameof(Timestamp));
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_deleteBackupQuestionResponseSubscription);
            MessageHub.Unsubscribe(_restoreAfterBrowserClosedSubscription);
            MessageHub.Unsubscribe(_restoreWithPasswordSubscription);
            MessageHub.Unsubscribe(_retryRestoreSubscription);
            MessageHub.Unsubscribe(_abortRestoreSubscription);
        }

        private void OnRestoreWithPassword(RestoreWithPasswordEvent message)
        {
            // The backup's timestamp works as its key here: the event reaches every entry, but
            // only the matching one restores.
            if (message.Timestamp == _backupMetaData.TimeStamp)
            {
                // The handler itself is synchronous, so the restore runs without being awaited,
                // and any exception from it is only logged.
                RestoreInternallyAsync(message.Password).WithExceptionLogging(Log);
            }
        }

        private void OnRestoreAfterBrowserClosed(RestoreAfterBrowserClosedEvent message)
        {
            if (message.Timestamp == _backupMetaData.TimeStamp)
            {
                // Passes an empty password on purpose. For a protected backup,
                // RestoreInternallyAsync then shows the password prompt instead of restoring.
                RestoreInternallyAsync(string.Empty).WithExceptionLogging(Log);
            }
        }

        private void OnDeleteBackupQuestionResponse(DeleteBackupQuestionResponseEvent message)
        {
            // A response that declines deletion, or one meant for another backup, is ignored.
            if (message.Delete && message.TimeStamp == _backupMetaData.TimeStamp)
            {
                _backupService.DeleteBackup(_backupMetaData);

                // Sends the list of browser types in this backup, then asks the page to rebuild
                // its list. That rebuild disposes this instance along with the others.
                MessageHub.PublishOnUIThread(new BackupChangedEvent(_backupMetaData.BrowserVersions.Select(x => x.Key).ToList()));
                MessageHub.PublishOnUIThread(new RefreshBackupViewEvent());
            }
        }

        private void OnRetryRestore(RetryRestoreEvent message)
        {
            if (message.TimeStamp == _backupMetaData.TimeStamp)
            {
                // A retry runs the whole check chain again, so a browser that is still running is
                // caught once more.
                StartRestoreAsync().WithExceptionLogging(Log);
            }
        }

        private void OnAbortRestore(AbortRestoreEvent message)
        {
            if (message.TimeStamp == _backupMetaData.TimeStamp)
            {
                DetailsVisible = false;
            }
        }


        private void InitBrowserIcons()
        {
            BrowserIcons = new List<IconToolTipViewModel>();
            foreach (var browserType in _backupMetaData.BrowserVersions.Keys)
            {
                // Uses the dictionary value (the stored browser version) for the icon's tooltip.
                BrowserIcons.Add(new IconToolTipViewModel(_language, browserType, _backupMetaData.BrowserVersions[browserType]));
            }
        }
        private void InitBackupBrowserDataViewModels()
        {
            BackupBrowserDataViewModels = new ObservableCollection<BackupBrowserDataViewModel>();
            foreach (var browserType in _backupMetaData.BrowserVersions.Keys)
            {
                // Only the data types stored for this browser in the backup become selectable
                // entries.
                var dataTypes = _backupMetaData.GetBackupDataTypes(browserType);

                var bdvm = _createBackupBrowserDataVm(
                    browserType,
                    _backupMetaData.BrowserVersions[browserType],
                    dataTypes);

                BackupBrowserDataViewModels.Add(bdvm);
            }
        }

        #region Commands
        private void Abort(object obj)
        {
            DetailsVisible = false;
        }
        /// <summary>
        /// Showing details and the quick restore are both offered only while the details panel is
        /// closed.
        /// </summary>
        private bool CanShowDetails(object obj)
        {
            return !DetailsVisible;
        }
        private void ShowDetails(object obj)
        {
            DetailsVisible = true;
        }
        private bool CanRestore(object obj)
        {
            return !DetailsVisible;
        }
        /// <summary>
        /// Quick restore checks every data type of every browser and then takes the same path as a
        /// detail restore. The checkboxes stay checked afterwards.
        /// </summary>
        private async Task RestoreAsync()
        {
            foreach (var backupBrowserDataVm in BackupBrowserDataViewModels)
            {
                foreach (var backupDataVm in backupBrowserDataVm.BackupDataTypeViewModels)
                {
                    backupDataVm.IsChecked = true;
                }
            }
            await StartRestoreAsync();
        }
        private bool CanRestoreDetails(object obj)
        {
            // True once any browser has at least one data type checked. With nothing checked, the
            // detail restore cannot start.
            return BackupBrowserDataViewModels.Any(x => x.BackupDataTypeViewModels.Any(y => y.IsChecked));
        }
        private Task RestoreDetailsAsync()
        {
            return StartRestoreAsync();
        }
        private async Task DeleteAsync()
        {
            await _messageDialogService.ShowDeleteBackupMessage(_backupMetaData.TimeStamp);
        }
        #endregion
        private async Task StartRestoreAsync()
        {
            // Browsers with no checked data type are left out of the checks below.
            var browserList = BackupBrowserDataViewModels
                    .Where(x => x.BackupDataTypeViewModels.Any(y => y.IsChecked))
                    .Select(x => x.BrowserType)
                    .ToList();

            // Stops only when none of the selected browsers is installed, so one installed browser
            // is enough to go on. An empty selection also ends here, because Any on an empty list
            // is false.
            if (!browserList.Any(x => _browserManagementService.GetBrowserViewModelByBrowserType(x).IsInstalled))
            {
                //Not installed
                await _messageDialogService.ShowBrowserNotInstalledMessage();
                return;
            }
            // If any selected browser is running, the dialog gets the installed browsers among the
            // selection, and the restore stops here.
            if (browserList.Any(x => _browserManagementService.GetBrowserViewModelByBrowserType(x).IsActive))
            {
                //Active
                var browserViewModels = _browserManagementService.GetAllInstalledBrowsers().Where(x => browserList.Contains(x.BrowserType)).ToList();
                await _messageDialogService.ShowActiveBrowserMessage(_backupMetaData.TimeStamp, browserViewModels, string.Empty, MessageActionType.Restore);
                return;
            }
            if (_backupMetaData.HasPassword)
            {
                //Protected
                await _messageDialogService.ShowEnterPasswordMessage(_backupMetaData.TimeStamp);
            }
            else
            {
                await RestoreInternallyAsync(string.Empty);
            }
        }

        /// <summary>
        /// The final step of a restore, reached from StartRestoreAsync and from the password and
        /// browser-closed events.
        /// </summary>
        private async Task RestoreInternallyAsync(string password)
        {
            // An empty password on a protected backup is read as "not yet asked for", so the
            // prompt is shown again instead of trying the restore.
            if (_backupMetaData.HasPassword && password == string.Empty)
            {
                await _messageDialogService.ShowEnterPasswordMessage(_backupMetaData.TimeStamp);
                return;
            }

            // The local function assigns this value. If it has not run by the time the dialog's
            // await finishes, the value stays NotSet and the general error branch is taken.
            RestoreResult result = RestoreResult.NotSet;

            void action()
            {
                var restoreDataRequest = new List<RestoreDataRequest>();

                // Makes a request for every browser in the backup, and a browser with nothing
                // checked gets an empty data type list.
                foreach (var backupBrowserDataViewModel in BackupBrowserDataViewModels)
                {
                    var dataTypes = new List<BackupDataType>();
                    foreach (var backupDataType in backupBrowserDataViewModel.BackupDataTypeViewModels.Where(x => x.IsChecked))
                    {
                        dataTypes.Add(backupDataType.BackupDataType);
                    }

                    restoreDataRequest.Add(
                        new RestoreDataRequest(_browserManagementService.GetBrowserViewModelByBrowserType(backupBrowserDataViewModel.BrowserType).GetBrowser(),
                                               dataTypes));
                }

                result = _backupService.RestoreBackup(_backupMetaData, restoreDataRequest, password);
            }

            // The restore itself runs inside the action handed to the progress dialog. The result
            // is read only after this await.
            await _messageDialogService.ShowRestoreInProgressMessage(action);

            if (result == RestoreResult.Success)
            {
                foreach (var backupBrowserDataVm in BackupBrowserDataViewModels)
                {
                    // Marks every browser in the backup as not running, not only those that had
                    // data types checked.
                    MessageHub.PublishOnUIThread(new BrowserActiveEvent(backupBrowserDataVm.BrowserType, false));
                }

                await _messageDialogService.ShowDoneMessage(MessageActionType.Restore);

                // Marshalled to the UI thread with the stored dispatcher, because this point may
                // be reached after awaits from a hub handler.
                _dispatcher.Invoke(() =>
                {
                    DetailsVisible = false;
                });
            }
            else
            {
                // A password failure gets its own message. Any other non-success result, NotSet
                // included, gets the general one.
                await _messageDialogService.ShowOopsyDaisyMessage(
                    result == RestoreResult.PasswordFailure 
                        ? OopsyDaisyMessageType.Password 
                        : OopsyDaisyMessageType.General,
                    _backupMetaData.TimeStamp);
            }
        }
       
    }
}
