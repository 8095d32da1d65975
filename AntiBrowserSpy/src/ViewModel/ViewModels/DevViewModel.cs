/*
 * Backs a developer panel. Bound properties hold demo inputs: browser type, message action,
 * oopsy-daisy kind and trial days. Commands read these inputs to raise sample dialogs through the
 * message dialog service, or sample tray notifications over the message hub. Other commands act on
 * login state: logout and clear registration both end in Restart, which sets the registration type
 * to Free, starts a launcher with a restart argument if that file exists, and shuts the
 * application down. The login manager is an optional constructor argument, so every login-related
 * member handles its absence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AlbeLix.Models.Enums;
using AbLogin.Interfaces;
using AbLogin.Model;
using AbRegistration;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Enums;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    /// <summary>
    /// Setters go through SetProperty, so views bound to these values are told of each change.
    /// </summary>
    public sealed class DevViewModel : AntiBrowserSpyBaseViewModel
    {
        private readonly IAppPathProvider _appPathProvider;
        private readonly IAbLoginManager _loginManager;
        private readonly AppInformation _appInformation;
        private readonly MessageDialogService _messageDialogService;
        private readonly IBrowserFactory _browserFactory;
        /// <summary>
        /// Wraps a browser made by _browserFactory into a BrowserViewModel; GetBrowserVm is the
        /// only caller and uses the two together.
        /// </summary>
        private readonly BrowserViewModel.Factory _createBrowserVm;

        /// <summary>
        /// IsChecked and Recommendation start true; the trial day count starts at 3 and is what the
        /// Trial tray demo sends unless the user edits it.
        /// </summary>
        private bool _isChecked = true;
        private bool _autostart;
        private bool _recommendation = true;
        private MessageActionType _messageActionType;
        private TorroVia.Core.Enums.CleaningDataType _cleaningDataType;
        private TorroVia.Core.Enums.BrowserType _browserType;
        private int _trialNotificationDaysLeft = 3;
        private OopsyDaisyMessageType _oopsyDaisyMessageType;

        public bool Autostart
        {
            get => _autostart;
            set => SetProperty(ref _autostart, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public bool Recommendation
        {
            get => _recommendation;
            set => SetProperty(ref _recommendation, value);
        }

        public MessageActionType MessageActionType
        {
            get => _messageActionType;
            set => SetProperty(ref _messageActionType, value);
        }

        public OopsyDaisyMessageType OopsyDaisyMessageType
        {
            get => _oopsyDaisyMessageType;
            set => SetProperty(ref _oopsyDaisyMessageType, value);
        }

        public TorroVia.Core.Enums.CleaningDataType CleaningDataType
        {
            get => _cleaningDataType;
            set => SetProperty(ref _cleaningDataType, value);
        }

        public TorroVia.Core.Enums.BrowserType BrowserType
        {
            get => _browserType;
            set => SetProperty(ref _browserType, value);
        }

        public int TrialNotificationDaysLeft
        {
            get => _trialNotificationDaysLeft;
            set => SetProperty(ref _trialNotificationDaysLeft, value);
        }

        /// <summary>
        /// Gives "N/A" when no login manager was injected, otherwise the name of the current
        /// connection state; bindings re-read it when ClearRegistration raises change notification
        /// for it.
        /// </summary>
        public string ConnectionState => _loginManager?.CurrentConnectionState.ToString() ?? "N/A";

        /// <summary>
        /// Null when no login manager was injected.
        /// </summary>
        public SubscriptionData SubscriptionData => _loginManager?.GetSubscriptionData();

        public bool IsLoginAvailable => _loginManager != null;

        public ICommand ToggleCommand { get; set; }

        public ICommand ToggleRecommendationCommand { get; set; }

        public ICommand ToggleSettingDescriptionCommand { get; set; }

        public ICommand ClearRegistrationCommand { get; }

        public ICommand LogoutCommand { get; }

        public ICommand ShowMessageDialogCommand { get; }

        public ICommand ShowTrayNotificationCommand { get; }

        /// <summary>
        /// loginManager defaults to null, so this model can be built without login support.
        /// </summary>
        public DevViewModel(IMessageHub messageHub, IAppPathProvider appPathProvider, AppInformation appInformation,
            MessageDialogService messageDialogService, IBrowserFactory browserFactory, BrowserViewModel.Factory browserVmFactory,
            IAbLoginManager loginManager = null) : base(messageHub)
        {
            _appPathProvider = appPathProvider;
            _loginManager = loginManager;
            _appInformation = appInformation;
            _messageDialogService = messageDialogService;
            _browserFactory = browserFactory;
            _createBrowserVm = browserVmFactory;

            ToggleCommand = new RelayCommand(Toggle);
            ToggleRecommendationCommand = new RelayCommand(ToggleRecommendation);
            ToggleSettingDescriptionCommand = new RelayCommand(ToggleSettingDescription);
            ClearRegistrationCommand = new RelayCommand(async _ => await ClearRegistration());
            // Logout is enabled only while CanLogout sees a login manager whose connection state
            // is not None.
            LogoutCommand = new RelayCommand(async _ => await Logout(), _ => CanLogout());
            ShowMessageDialogCommand = new RelayCommandGeneric<MessageDialogDemo>(async d => await ShowMessageDialog(d));
            ShowTrayNotificationCommand = new RelayCommandGeneric<TrayNotificationDemo>(ShowTrayNotification);
        }



        /// <summary>
        /// Each handled demo value publishes one event on the UI thread; any other value publishes
        /// nothing. Trial sends TrialNotificationDaysLeft, for example 3 by default, and
        /// ScoreReminder wraps the selected BrowserType in a one-item list.
        /// </summary>
        private void ShowTrayNotification(TrayNotificationDemo demo)
        {
            switch (demo)
            {
                case TrayNotificationDemo.Trial:
                    MessageHub.PublishOnUIThread(new ShowTrialNotificationEvent(TrialNotificationDaysLeft));
                    break;
                case TrayNotificationDemo.CloseToTray:
                    MessageHub.PublishOnUIThread(new ShowCloseToTrayNotificationEvent(true));
                    break;
                case TrayNotificationDemo.SessionBrowserPending:
                    MessageHub.PublishOnUIThread(new ShowSessionBrowserPendingNotificationEvent());
                    break;
                case TrayNotificationDemo.ScoreReminder:
                    MessageHub.PublishOnUIThread(new ShowScoreReminderNotificationEvent(new List<TorroVia.Core.Enums.BrowserType> { BrowserType }));
                    break;
            }
        }

        /// <summary>
        /// Maps each demo selection to one dialog call and feeds it sample inputs. Progress dialogs
        /// get an action that blocks for 3000 ms, so they stay up for about three seconds.
        /// Date-based dialogs get the current time from DateTimeProvider. Browser-based dialogs get
        /// a view model built from the selected BrowserType. Values not listed fall to default and
        /// show nothing.
        /// </summary>
        private async Task ShowMessageDialog(MessageDialogDemo demo)
        {
            switch (demo)
            {
                case MessageDialogDemo.RecommendationChangeInProgress:
                    await _messageDialogService.ShowRecommendationChangeInProgressMessage(() => Thread.Sleep(3000));
                    break;
                case MessageDialogDemo.BackupInProgress:
                    await _messageDialogService.ShowBackupInProgressMessage(() => Thread.Sleep(3000));
                    break;
                case MessageDialogDemo.RestoreInProgress:
                    await _messageDialogService.ShowRestoreInProgressMessage(() => Thread.Sleep(3000));
                    break;
                case MessageDialogDemo.Done:
                    await _messageDialogService.ShowDoneMessage(MessageActionType);
                    break;
                case MessageDialogDemo.EnterPassword:
                    await _messageDialogService.ShowEnterPasswordMessage(DateTimeProvider.Now);
                    break;
                case MessageDialogDemo.DeleteBackup:
                    await _messageDialogService.ShowDeleteBackupMessage(DateTimeProvider.Now);
                    break;
                case MessageDialogDemo.ActiveBrowser:
                    // The "password" literal and the selected MessageActionType are sample
                    // arguments; the browser list holds one entry for the selected type.
                    await _messageDialogService.ShowActiveBrowserMessage(DateTimeProvider.Now, new List<BrowserViewModel> { GetBrowserVm(BrowserType) }, "password",
                        MessageActionType);
                    break;
                case MessageDialogDemo.Assistant:
                    await _messageDialogService.ShowAssistantMessage();
                    break;
                case MessageDialogDemo.ExtensionWizard:
                    MessageBox.Show("Demo Not Implemented ATM");
                    break;
                case MessageDialogDemo.OopsyDaisy:
                    await _messageDialogService.ShowOopsyDaisyMessage(OopsyDaisyMessageType, DateTimeProvider.Now);
                    break;
                case MessageDialogDemo.BrowserNotInstalled:
                    await _messageDialogService.ShowBrowserNotInstalledMessage();
                    break;
                case MessageDialogDemo.BrowserCustomize:
                    await _messageDialogService.ShowBrowserCustomizeMessage(GetBrowserVm(BrowserType));
                    break;
                case MessageDialogDemo.PreferenceSyncActive:
                    await _messageDialogService.ShowPreferenceSyncActiveMessage(new[] { GetBrowserVm(BrowserType) });
                    break;
                case MessageDialogDemo.HackCheckAdvertisement:
                    await _messageDialogService.ShowHackCheckAdvertisementMessage();
                    break;
                case MessageDialogDemo.OptimizeBrowser:
                    await _messageDialogService.ShowPreferenceSyncActiveMessage(new List<BrowserViewModel> { GetBrowserVm(BrowserType) });
                    break;
                case MessageDialogDemo.ScoreDetails:
                    await _messageDialogService.ShowScoreDetailsMessage(new List<BrowserViewModel> { GetBrowserVm(BrowserType) });
                    break;
                case MessageDialogDemo.CookieDetails:
                    await _messageDialogService.ShowCookieDetailsMessage(new List<BrowserViewModel> { GetBrowserVm(BrowserType) });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Asks the factory for a browser of the given type; if none comes back it returns null
        /// without calling the view-model delegate, so browser-based demos can pass a null entry
        /// on.
        /// </summary>
        private BrowserViewModel GetBrowserVm(BrowserType browserType)
        {
            var browser = _browserFactory.CreateBrowser(browserType);
            if (browser == null) return null;
            return _createBrowserVm(browser);
        }

        private void Toggle(object obj)
        {
            IsChecked = !IsChecked;
        }

        private void ToggleSettingDescription(object obj)
        {
            IsChecked = !IsChecked;
        }

        private void ToggleRecommendation(object obj)
        {
            Recommendation = !Recommendation;
            InvokePropertyChanged("Recommendation");
        }


        /// <summary>
        /// False when there is no login manager or the state is None; the Logout command uses this
        /// to stay disabled in those cases.
        /// </summary>
        private bool CanLogout()
        {
            return _loginManager != null && _loginManager.CurrentConnectionState != AbLogin.Enums.ConnectionState.None;
        }

        /// <summary>
        /// The steps run in order: the logout call is awaited first, then the registration window
        /// is forced to show, and only then does Restart end this process.
        /// </summary>
        private async Task Logout()
        {
            if (_loginManager == null) return;
            await _loginManager.LogoutAsync();
            AbRegistrationFacade.ForceShowRegistrationWindow();
            Restart();
        }

        /// <summary>
        /// Stops unless the user answers Yes. The prompt names the company from AppInformation
        /// because the deleted file sits in the company-wide local app data folder.
        /// </summary>
        private async Task ClearRegistration()
        {
            if (MessageBox.Show(
                    $"Do you really want to clear the registration for all '{_appInformation.CompanyName}' programs?",
                    "Clear Registration", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                return;

            // Deleting ".programData" removes the stored registration; if the file is already gone
            // the delete is skipped, so nothing throws here.
            var programDataFile = Path.Combine(_appPathProvider.GetCompanyLocalAppDataPath(), ".programData");
            if (File.Exists(programDataFile)) File.Delete(programDataFile);
            // Bindings re-read ConnectionState and SubscriptionData here, before Restart shuts
            // down.
            InvokePropertyChanged(nameof(ConnectionState));
            InvokePropertyChanged(nameof(SubscriptionData));

            Restart();
        }

        /// <summary>
        /// Shared by Logout and ClearRegistration. In debug mode the launcher is taken from the
        /// application folder; otherwise the path provider supplies it. If the launcher file is
        /// missing, no new process starts, but the application still shuts down.
        /// </summary>
        private void Restart()
        {
            AbRegistrationFacade.SetApplicationType(ApplicationType.Free);
            var launcher = _appInformation.DebugMode
                ? Path.Combine(_appPathProvider.GetApplicationPath(), "NordaZa.exe")
                : _appPathProvider.GetNordaZaPath(true);
            if (File.Exists(launcher))
            {
                Process.Start(new ProcessStartInfo(launcher) { Arguments = "-restart" });
            }

            Application.Current.Shutdown();
        }
    }
}
