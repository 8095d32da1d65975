/*
 * Drives the backup creation view, which offers a checkbox per installed browser and a password
 * that must be typed twice. CreateBackupAsync checks that the two passwords match and collects the
 * checked browsers that the session allows. If any of them is running, it shows the active-browser
 * dialog and stops; otherwise StartBackupAsync runs the backup inside a progress dialog. On
 * success it clears the password and publishes refresh, change and navigation events. On failure
 * it shows an error message. Retry and after-browser-closed messages re-enter this flow, and
 * Dispose detaches every subscription and the session event handler.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.Threading.Tasks;
using AlbeLix.Helpers;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Autofac;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorroVia.Core.Interfaces;
using AntiBrowserSpy.Helpers;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class DoCompleteBackupViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        private readonly MessageDialogService _messageDialogService;

        private readonly TorroVia.Core.Service.BackupService _backupService;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        private readonly BackupBrowserSelectionViewModel.Factory _createBrowserSelectionVm;

        private readonly Guid _showViewSubscription;
        private readonly Guid _retryBackupSubscription;
        private readonly Guid _abortBackupSubscription;
        private readonly Guid _backupAfterBrowserClosedSubscription;
        private readonly Guid _refreshBackupViewSubscription;
        private readonly Guid _isInstalledChangedSubscription;

        private string _password;
        private string _passwordRepeated;
        private bool _showWrongPasswordHint;
        private bool _interactionNeeded;

        public ICommand AbortCommand { get; set; }
        public ICommand CreateCommand { get; set; }

        public ObservableCollection<BackupBrowserSelectionViewModel> BrowserList { get; } = new();

        public string Password { get => _password; set => SetProperty(ref _password, value); }
        public string PasswordRepeated { get => _passwordRepeated; set => SetProperty(ref _passwordRepeated, value); }

        public bool ShowWrongPasswordHint { get => _showWrongPasswordHint; set => SetProperty(ref _showWrongPasswordHint, value); }
        public bool InteractionNeeded { get => _interactionNeeded; set => SetProperty(ref _interactionNeeded, value); }

        public DoCompleteBackupViewModel(
            IAbLog log,
            IMessageHub messageHub,
            MessageDialogService messageDialogService,
            TorroVia.Core.Service.BackupService backupService,
            IBrowserManagementService browserManagementService,
            ISessionBrowserSelectionService sessionBrowserSelectionService,
            BackupBrowserSelectionViewModel.Factory browserSelectionVmFactory)
            : base(log, messageHub)
        {
            _messageDialogService = messageDialogService;
            _backupService = backupService;
            _browserManagementService = browserManagementService;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            _createBrowserSelectionVm = browserSelectionVmFactory;

            // When the session browser choice is confirmed, the checkbox list is rebuilt and
            // InteractionNeeded is recomputed.
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;

            _showViewSubscription = MessageHub.Subscribe<ShowViewEvent>(OnShowView);
            // A retry reruns every check with the current Password. The call is fire-and-forget,
            // so exceptions are logged instead of propagated.
            _retryBackupSubscription = MessageHub.Subscribe<RetryBackupEvent>(_ => CreateBackupAsync().WithExceptionLogging(Log));
            _abortBackupSubscription = MessageHub.Subscribe<AbortBackupEvent>(_ => ResetPassword());
            _backupAfterBrowserClosedSubscription = MessageHub.Subscribe<BackupAfterBrowserClosedEvent>(OnBackupAfterBrowserClosed);
            _refreshBackupViewSubscription = MessageHub.Subscribe<RefreshBackupViewEvent>(_ => RefreshBackupView());
            // Rebuilding on install changes resets every checkbox to the session selection, so any
            // manual changes are lost.
            _isInstalledChangedSubscription = MessageHub.Subscribe<IsInstalledChangedEvent>(_ => InitializeBrowserSelection());

            AbortCommand = new RelayCommand(AbortBackup);
            // CanCreateBackup is the command's CanExecute, so the button is enabled only when the
            // passwords match and a browser is checked.
            CreateCommand = new RelayCommand(async _ => { await CreateBackupAsync(); }, CanCreateBackup);

            InitializeBrowserSelection();
        }

        public void Dispose()
        {
            _sessionBrowserSelectionService.SessionBrowserConfirmed -= OnSessionBrowserConfirmed;

            MessageHub.Unsubscribe(_showViewSubscription);
            MessageHub.Unsubscribe(_retryBackupSubscription);
            MessageHub.Unsubscribe(_abortBackupSubscription);
            MessageHub.Unsubscribe(_backupAfterBrowserClosedSubscription);
            MessageHub.Unsubscribe(_refreshBackupViewSubscription);
            MessageHub.Unsubscribe(_isInstalledChangedSubscription);
        }

        private void OnShowView(ShowViewEvent message)
        {
            // The password fields are cleared each time this view is shown, so earlier input never
            // carries over.
            if (message.ViewName == "DoCompleteBackupView")
            {
                ResetPassword();
            }
        }

        private void OnBackupAfterBrowserClosed(BackupAfterBrowserClosedEvent message)
        {
            // Skips the password and active-browser checks and uses the browsers and password
            // carried in the message.
            StartBackupAsync(message.BrowserViewModels, message.Password).WithExceptionLogging(Log);
        }

        private void RefreshBackupView()
        {
            // InteractionNeeded is true when the service reports no current backup for the allowed
            // installed browsers.
            InteractionNeeded = !_backupService.HasCurrentBackup(_browserManagementService.GetAllowedInstalledBrowsers(_sessionBrowserSelectionService));
        }

        private void OnSessionBrowserConfirmed(object sender, EventArgs e)
        {
            InitializeBrowserSelection();
            RefreshBackupView();
        }

        private void InitializeBrowserSelection()
        {
            // Clearing first keeps repeated rebuilds from adding duplicate entries.
            BrowserList.Clear();

            foreach (var browserVm in _browserManagementService.GetAllInstalledBrowsersOrdered())
            {
                // Each browser starts checked only if the session service allows it.
                var newBrowserVm = _createBrowserSelectionVm.Invoke(browserVm.BrowserType, IsBrowserCheckedForBackup(browserVm.BrowserType));
                BrowserList.Add(newBrowserVm);
            }
        }

        private bool IsBrowserCheckedForBackup(BrowserType browserType)
        {
            return _sessionBrowserSelectionService.IsBrowserAllowed(browserType);
        }

        private void ResetPassword()
        {
            ShowWrongPasswordHint = false;
            Password = string.Empty;
            PasswordRepeated = string.Empty;
        }

        //IsBrowserActive Check
        private static bool IsBrowserActiveCheck(IEnumerable<BrowserViewModel> selectedBrowserViewModels)
        {
            return selectedBrowserViewModels.Any(x => x.IsActive);
        }

        //IsPasswordOk Check
        private bool IsPasswordOkCheck()
        {
            // Two empty strings count as a match, so after ResetPassword this check passes.
            return Password == PasswordRepeated;
        }

        private void AbortBackup(object obj)
        {
            MessageHub.PublishOnUIThread(new ShowViewEvent("BackupView"));
        }

        /// <summary>
        /// Has a side effect: each evaluation updates ShowWrongPasswordHint, so the hint follows
        /// the typed text.
        /// </summary>
        private bool CanCreateBackup(object obj)
        {
            ShowWrongPasswordHint = !IsPasswordOkCheck();
            return IsPasswordOkCheck() && BrowserList.Any(b => b.IsChecked);
        }

        private async Task CreateBackupAsync()
        {
            // This guard is needed because the retry message calls this method without going
            // through CanExecute.
            if (!IsPasswordOkCheck())
            {
                ShowWrongPasswordHint = true;
                return;
            }

            // Returns browsers that are both allowed and checked. With Chrome and Firefox allowed
            // and Firefox and Edge checked, only Firefox is backed up. The query is deferred, so
            // each enumeration reads the current checkbox state.
            var selectedBrowserViewModels = GetBrowsersForBackup();

            if (IsBrowserActiveCheck(selectedBrowserViewModels))
            {
                // The dialog receives a materialized list and the password; no backup starts from
                // this path.
                await _messageDialogService.ShowActiveBrowserMessage(DateTimeProvider.Now, selectedBrowserViewModels.ToList(), Password, MessageActionType.Backup);
                return;
            }
            await StartBackupAsync(selectedBrowserViewModels, Password);
        }

        private IEnumerable<BrowserViewModel> GetBrowsersForBackup()
        {
            return _browserManagementService.GetAllowedInstalledBrowsers(_sessionBrowserSelectionService)
                .Where(x => BrowserList.Any(b => b.IsChecked && b.BrowserType == x.BrowserType));
        }

        private async Task StartBackupAsync(IEnumerable<BrowserViewModel> selectedBrowserViewModels, string password)
        {
            // The local function captures this flag and sets it, and it is read after the dialog
            // completes.
            var backupCreatedSuccessfully = false;

            void Action()
            {
                backupCreatedSuccessfully = _backupService.CreateBackup(selectedBrowserViewModels.Select(bvm => bvm.GetBrowser()).ToList(), password, false);
            }

            // The success check below relies on the dialog having run Action before its task
            // completes.
            await _messageDialogService.ShowBackupInProgressMessage(Action);

            if (backupCreatedSuccessfully)
            {
                // The password is cleared only on success; after a failure it is kept, so a retry
                // can reuse it.
                ResetPassword();
                // The refresh is published on a background thread, while the change and navigation
                // events are published on the UI thread before the done message is awaited.
                MessageHub.PublishOnBackgroundThread(new RefreshBackupViewEvent());
                MessageHub.PublishOnUIThread(new BackupChangedEvent(selectedBrowserViewModels.Select(x => x.BrowserType).ToList()));
                MessageHub.PublishOnUIThread(new ShowViewEvent("BackupView"));
                await _messageDialogService.ShowDoneMessage(MessageActionType.Backup);
            }
            else
            {
                // On failure nothing is published, and the view and password stay as they were.
                await _messageDialogService.ShowOopsyDaisyMessage(OopsyDaisyMessageType.Backup, DateTimeProvider.Now);
            }
        }
    }
}
