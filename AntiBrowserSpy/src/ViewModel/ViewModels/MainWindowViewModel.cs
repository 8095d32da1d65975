/*
 * Backs the main window shell: SelectedView chooses the content shown, and message hub events
 * change it, blur the panel behind message overlays, and bring the window forward. The startup
 * blocking flow coordinator decides the initial view, and while it names a blocked view, every
 * request for any other view is ignored. The Settings and subscription commands are disabled
 * during that flow and re-queried when it changes. Closing from the title bar hides the window to
 * the tray, but during the blocking flow it requests application shutdown instead.
 */
using AlbeLix.Commands;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class MainWindowViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        private readonly Guid _showViewSubscription;
        private readonly Guid _hideMessageViewSubscription;
        private readonly Guid _showMessageViewSubscription;
        private readonly Guid _showApplicationSubscription;
        private readonly Guid _mainWindowContentRenderedSubscription;
        /// <summary>
        /// Used in BringMainWindowToFront to run the window changes on the UI thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private readonly MessageDialogService _messageDialogService;
        private readonly AppSettings _appSettings;
        private readonly ApplicationShutdownService _applicationShutdownService;
        private readonly StartupBlockingFlowCoordinator _startupBlockingFlowCoordinator;
        private string _selectedView;
        private bool _showMessage;
        private Effect _panelEffect;
        private bool _hasOpenDialogs;

        public bool ShowBuyFullVersionButton { get; }

        public bool HasOpenDialogs
        {
            get => _hasOpenDialogs;
            set => SetProperty(ref _hasOpenDialogs, value);
        }

        public Effect PanelEffect
        {
            get => _panelEffect;
            set => SetProperty(ref _panelEffect, value);
        }

        public string SelectedView
        {
            get => _selectedView;
            set => SetProperty(ref _selectedView, value);
        }

        public bool ShowMessage
        {
            get => _showMessage;
            set => SetProperty(ref _showMessage, value);
        }

        public string ApplicationName { get; }

        public ICommand ShowSettingsCommand { get; private set; }

        public ICommand MinimizeCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand BuyFullVersionCommand { get; private set; }

        public ICommand GoToSubscriptionSettingsCommand { get; private set; }

        public MainMenuViewModel MainMenuViewModel { get; }

        /// <summary>
        /// Read live from the coordinator. Its change notification is raised in
        /// NotifyBlockingFlowStateChanged.
        /// </summary>
        public bool IsBlockingFlowActive => _startupBlockingFlowCoordinator.IsBlockingFlowActive;

        public MainWindowViewModel(
            IAbLog log,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            Dispatcher dispatcher,
            AppSettings appSettings,
            MessageDialogService messageDialogService,
            ApplicationShutdownService applicationShutdownService,
            StartupBlockingFlowCoordinator startupBlockingFlowCoordinator,
            MainMenuViewModel mainMenuViewModel)
            : base(log, messageHub)
        {
            _dispatcher = dispatcher;
            _appSettings = appSettings;
            _messageDialogService = messageDialogService;
            _applicationShutdownService = applicationShutdownService;
            _startupBlockingFlowCoordinator = startupBlockingFlowCoordinator;
            MainMenuViewModel = mainMenuViewModel;
            _startupBlockingFlowCoordinator.PropertyChanged += OnStartupBlockingFlowCoordinatorPropertyChanged;

            // ShowViewEvent is also handled by MainMenuViewModel, so one published view request
            // can update both view models.
            _showViewSubscription = MessageHub.Subscribe<ShowViewEvent>(OnShowView);
            _hideMessageViewSubscription = MessageHub.Subscribe<HideMessageViewEvent>((e) => HideMessageView());
            _showMessageViewSubscription = MessageHub.Subscribe<ShowMessageViewEvent>((e) => ShowMessageView());
            _showApplicationSubscription = MessageHub.Subscribe<ShowApplicationEvent>(OnShowApplication);
            _mainWindowContentRenderedSubscription = MessageHub.Subscribe<MainWindowContentRenderedEvent>(_ => OnMainWindowContentRendered());

            InitCommands();
            // The startup view is written to both the menu's CurrentView and SelectedView, so the
            // menu and the content area start on the same view.
            var startupBlockingViewName = _startupBlockingFlowCoordinator.ResolveStartupContentViewName();
            MainMenuViewModel.CurrentView = startupBlockingViewName;
            SelectedView = startupBlockingViewName;
            LogIfBlockingContentViewShown(startupBlockingViewName);
            ApplicationName = appVariantInfoProvider.AppDisplayName;
            ShowBuyFullVersionButton = appVariantInfoProvider.ShowBuyFullVersionButton;
        }

        public void Dispose()
        {
            _startupBlockingFlowCoordinator.PropertyChanged -= OnStartupBlockingFlowCoordinatorPropertyChanged;
            MessageHub.Unsubscribe(_showViewSubscription);
            MessageHub.Unsubscribe(_hideMessageViewSubscription);
            MessageHub.Unsubscribe(_showMessageViewSubscription);
            MessageHub.Unsubscribe(_showApplicationSubscription);
            MessageHub.Unsubscribe(_mainWindowContentRenderedSubscription);
        }

        private void InitCommands()
        {
            // The CanExecute predicates read IsBlockingFlowActive. They are only re-evaluated when
            // WPF requeries commands, which NotifyBlockingFlowStateChanged forces.
            ShowSettingsCommand = new RelayCommand(ShowSettingsCommandInternal, _ => !IsBlockingFlowActive);
            MinimizeCommand = new RelayCommand(Minimize);
            CloseCommand = new RelayCommand(Close);
            BuyFullVersionCommand = new RelayCommand(_ => MessageHub.PublishOnUIThread(new ShowBuyScreenEvent()));
            GoToSubscriptionSettingsCommand = new RelayCommand(_ => MessageHub.PublishOnUIThread(new ShowViewEvent("SubscriptionInfoView")), _ => !IsBlockingFlowActive);
        }

        /// <summary>
        /// Expects the window as the command parameter. Any other parameter, or none, does nothing.
        /// </summary>
        private static void Minimize(object obj)
        {
            var window = obj as Window;
            if (window == null)
            {
                return;
            }

            window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// If the main window has been closed, it is recreated first. The window changes then run
        /// synchronously on the UI thread at Send priority.
        /// </summary>
        private void BringMainWindowToFront(bool showTrialScreen)
        {
            if (Application.Current.MainWindow == null)
            {
                ((App)Application.Current).ReopenMainWindow();
            }
            
            _dispatcher.InvokeIfRequiredSync(() =>
            {
                Application.Current.MainWindow.ShowInTaskbar = true;
                Application.Current.MainWindow.Visibility = Visibility.Visible;
                Application.Current.MainWindow.Activate();
                SystemCommands.RestoreWindow(Application.Current.MainWindow);
                // The trial screen event is published from a background task after a 500 ms pause,
                // so the UI thread is not blocked while the restored window appears.
                if (showTrialScreen)
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(500);
                        MessageHub.PublishOnUIThread(new ShowTrialScreenEvent());
                    });
                }
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// During the blocking startup flow the title bar close requests application shutdown with
        /// a specific reason and logs the blocked view. Otherwise the app stays running: the window
        /// is minimized, hidden and removed from the taskbar, and a tray notification is requested.
        /// </summary>
        private void Close(object obj)
        {
            if (IsBlockingFlowActive)
            {
                Log?.Info($"Title bar close during blocking startup flow — requesting application shutdown\nblockedView: {_startupBlockingFlowCoordinator.GetBlockedContentViewNameOrNull()}");
                _applicationShutdownService.TryRequestShutdown(ApplicationShutdownReasons.TitlebarCloseDuringBlockingFlow);
                return;
            }

            Log?.Info("Main window hidden to tray (title bar close).");
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            Application.Current.MainWindow.Visibility = Visibility.Hidden;
            Application.Current.MainWindow.ShowInTaskbar = false;
            MessageHub.PublishOnUIThread(new ShowCloseToTrayNotificationEvent(false));
        }


        private void ShowSettingsCommandInternal(object sender)
        {
            // Checked again here because the CanExecute state may not have been re-queried yet.
            if (IsBlockingFlowActive)
            {
                return;
            }

            MessageHub.PublishOnUIThread(new ShowViewEvent("SettingsView"));
        }

        private void OnStartupBlockingFlowCoordinatorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StartupBlockingFlowCoordinator.IsBlockingFlowActive))
            {
                NotifyBlockingFlowStateChanged();
            }
        }

        /// <summary>
        /// Besides raising the property change, this forces WPF to re-run every command's
        /// CanExecute, so the Settings and subscription commands update at once.
        /// </summary>
        private void NotifyBlockingFlowStateChanged()
        {
            InvokePropertyChanged(nameof(IsBlockingFlowActive));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The assistant is shown at most once. The setting is set only after the dialog's task
        /// completes, so if that await does not finish, the assistant appears on a later render.
        /// </summary>
        private async void OnMainWindowContentRendered()
        {
            if (!_appSettings.HideSettingsAssistant)
            {
                await _messageDialogService.ShowAssistantMessage();
                _appSettings.HideSettingsAssistant = true;
            }
        }


        /// <summary>
        /// Blank view names are ignored. When the coordinator names a blocked view, only that exact
        /// name is accepted. For example, while "SupportedBrowsersView" is blocked, a request for
        /// "DashboardView" leaves SelectedView unchanged.
        /// </summary>
        public void OnShowView(ShowViewEvent message)
        {
            if (string.IsNullOrWhiteSpace(message.ViewName))
            {
                return;
            }

            var blockedContentViewName = _startupBlockingFlowCoordinator.GetBlockedContentViewNameOrNull();
            if (blockedContentViewName != null && message.ViewName != blockedContentViewName)
            {
                return;
            }

            SelectedView = message.ViewName;
            LogIfBlockingContentViewShown(message.ViewName);
        }

        /// <summary>
        /// Only these two view names are logged as blocking startup content.
        /// </summary>
        private void LogIfBlockingContentViewShown(string viewName)
        {
            if (viewName == "SessionBrowserSelectionView" || viewName == "SupportedBrowsersView")
            {
                Log?.Info($"Blocking startup content shown: {viewName}");
            }
        }

        /// <summary>
        /// Blurs the panel behind the message overlay with a box kernel. HideMessageView reverses
        /// this by clearing the effect.
        /// </summary>
        public void ShowMessageView()
        {
            PanelEffect = new BlurEffect { KernelType = KernelType.Box };
            ShowMessage = true;
        }

        public void HideMessageView()
        {
            ShowMessage = false;
            PanelEffect = null;
        }

        public void OnShowApplication(ShowApplicationEvent message)
        {
            BringMainWindowToFront(message.ShowTrialScreen);
        }
    }
}
