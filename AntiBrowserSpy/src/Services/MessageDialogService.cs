// ReSharper disable ArrangeObjectCreationWhenTypeEvident
namespace AntiBrowserSpy.Services;

/// <summary>
/// Shows each kind of modal message through one shared MessageViewModel. Each public method builds
/// a content view model and creates its view with that view model as DataContext. It then sets the
/// view model's View to the view, passes the view model to PrepareViewModel with a MessageViewType,
/// and awaits ShowMessage. The content view models, apart from the one the advertisement view
/// carries, receive the shared view model's CloseMessageView method as a callback.
/// </summary>
public sealed class MessageDialogService
{
    #region Private Variables
    private readonly IAbLog _log;
    private readonly ILanguage _language;
    private readonly IMessageHub _messageHub;
    private readonly AppSettings _appSettings;
    /// <summary>
    /// The same instance is prepared on every call and becomes the DataContext of each MessageView
    /// built in ShowMessage.
    /// </summary>
    private readonly MessageViewModel _messageViewModel;
    private readonly ExtensionWizardViewModel.Factory _createExtensionWizardVm;
    private readonly BrowserActiveViewModel.Factory _createBrowserActiveVm;
    private readonly AssistantViewModel.Factory _createAssistantVm;
    private readonly WorkInProgressViewModel.Factory _createWorkInProgressVm;
    private readonly OptimizeBrowserViewModel.Factory _createOptimizeBrowserVm;
    private readonly ScoreDetailsViewModel.Factory _createScoreDetailsVm;
    private readonly CookieDetailsViewModel.Factory _createCookieDetailsVm;
    #endregion

    public MessageDialogService(IAbLog log, ILanguage language, IMessageHub messageHub,
        AppSettings appSettings,
        MessageViewModel messageViewModel,
        ExtensionWizardViewModel.Factory extensionWizardVmFactory,
        BrowserActiveViewModel.Factory browserActiveVmFactory,
        AssistantViewModel.Factory assistantVmFactory,
        WorkInProgressViewModel.Factory workInProgressVmFactory,
        OptimizeBrowserViewModel.Factory optimizeBrowserVmFactory,
        ScoreDetailsViewModel.Factory scoreDetailsVmFactory,
        CookieDetailsViewModel.Factory cookieDetailsVmFactory)
    {
        _log = log;
        _language = language;
        _messageHub = messageHub;
        _appSettings = appSettings;
        _messageViewModel = messageViewModel;
        _createExtensionWizardVm = extensionWizardVmFactory;
        _createBrowserActiveVm = browserActiveVmFactory;
        _createAssistantVm = assistantVmFactory;
        _createWorkInProgressVm = workInProgressVmFactory;
        _createOptimizeBrowserVm = optimizeBrowserVmFactory;
        _createScoreDetailsVm = scoreDetailsVmFactory;
        _createCookieDetailsVm = cookieDetailsVmFactory;
    }

    #region Public Methods

    public async Task<MessageBoxResult> ShowRecommendationChangeInProgressMessage(Action doStuff)
    {
        // Passes string.Empty as the description key, whereas the backup dialog passes one.
        // doStuff is handed to the view model rather than run here.
        var vm = _createWorkInProgressVm.Invoke("AntiBrowserSpy.MessageView.WorkInProgress.ResetRecommendations.Title", string.Empty, doStuff, _messageViewModel.CloseMessageView);

        var p = new WorkInProgressView() { DataContext = vm };
        // The view and view model are linked both ways: the view gets the view model as
        // DataContext, and the view model gets the view.
        vm.View = p;

        // PrepareViewModel has to run before ShowMessage, because ShowMessage displays whatever
        // the shared view model holds at that moment.
        _messageViewModel.PrepareViewModel(vm, MessageViewType.WorkInProgressMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowBackupInProgressMessage(Action doStuff)
    {
        var vm = _createWorkInProgressVm.Invoke("AntiBrowserSpy.MessageView.WorkInProgress.Backup.Title", "AntiBrowserSpy.MessageView.WorkInProgress.BackupRestore.Description", doStuff, _messageViewModel.CloseMessageView);

        var p = new WorkInProgressView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.WorkInProgressMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowRestoreInProgressMessage(Action doStuff)
    {
        var vm = _createWorkInProgressVm.Invoke("AntiBrowserSpy.MessageView.WorkInProgress.Restore.Title", string.Empty, doStuff, _messageViewModel.CloseMessageView);

        var p = new WorkInProgressView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.WorkInProgressMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowDoneMessage(MessageActionType messageActionType)
    {
        // Built with new rather than through an injected factory, so its dependencies are passed
        // in here by hand.
        var vm = new DoneViewModel(_language, messageActionType, _messageViewModel.CloseMessageView);

        var p = new DoneView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.DoneMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowEnterPasswordMessage(DateTime? timeStamp)
    {
        var vm = new PasswordViewModel(_messageHub, timeStamp, _messageViewModel.CloseMessageView);

        var p = new PasswordView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.PasswordMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowDeleteBackupMessage(DateTime timeStamp)
    {
        var vm = new DeleteBackupViewModel(_messageHub, timeStamp, _messageViewModel.CloseMessageView);

        var p = new DeleteBackupView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.DeleteBackupMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowCleanupQuestionMessage(BrowserType browserType, CleaningDataType cleaningDataType)
    {
        var vm = new CleanupQuestionViewModel(_messageHub, browserType, cleaningDataType, _messageViewModel.CloseMessageView);

        var p = new CleanupQuestionView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.CleanupQuestion);
        return await ShowMessage();
    }

    /// <summary>
    /// If callers omit them, password defaults to an empty string and actionType to the enum's
    /// default value.
    /// </summary>
    public async Task<MessageBoxResult> ShowActiveBrowserMessage(DateTime timeStamp, List<BrowserViewModel> browserViewModels, string password = "", MessageActionType actionType = default)
    {
        var vm = _createBrowserActiveVm.Invoke(timeStamp, browserViewModels, password, actionType, _messageViewModel.CloseMessageView);

        var p = new BrowserActiveView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.ActiveBrowserMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowAssistantMessage()
    {
        var vm = _createAssistantVm.Invoke(_messageViewModel.CloseMessageView);

        var p = new AssistantView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.Assistant);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowExtensionWizardMessage(string titleKey, IEnumerable<ExtensionWizardPage> pages)
    {
        var vm = _createExtensionWizardVm.Invoke(pages, _messageViewModel.CloseMessageView);

        var p = new ExtensionWizardView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.ExtensionWizard);
        // Only this dialog sets HeaderText, using the translation of titleKey after the content
        // has been prepared.
        _messageViewModel.HeaderText = _language.GetTranslation(titleKey);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowOopsyDaisyMessage(OopsyDaisyMessageType type, DateTime timeStamp)
    {
        var vm = new OopsyDaisyViewModel(_language, _messageHub, type, timeStamp, _messageViewModel.CloseMessageView);

        var p = new OopsyDaisyView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.OopsyDaisyMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowBrowserNotInstalledMessage()
    {
        var vm = new BrowserNotInstalledViewModel(_messageViewModel.CloseMessageView);

        var p = new BrowserNotInstalledView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.BrowserNotInstalledMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowBrowserCustomizeMessage(BrowserViewModel browserViewModel)
    {
        var vm = new BrowserCustomizeViewModel(_log, browserViewModel, _messageViewModel.CloseMessageView);

        var p = new BrowserCustomizeView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.BrowserCustomize);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowPreferenceSyncActiveMessage(IEnumerable<BrowserViewModel> browserViewModels)
    {
        // Sorted with BrowserViewModelComparer before the view model receives it: the default
        // browser first, then installed ones, then by name. ToList fixes that order once, so it is
        // not re-sorted on each enumeration.
        var sortedBrowserViewModels = browserViewModels.OrderBy(vm => vm, BrowserViewModelComparer.Instance).ToList();
        var vm = new PreferenceSyncViewModel(_messageHub, _appSettings, _messageViewModel.CloseMessageView, sortedBrowserViewModels);

        var p = new PreferenceSyncView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.PreferenceSyncMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowHackCheckAdvertisementMessage()
    {
        var v = new HackCheckAdvertisementView();
        // This view supplies its own DataContext. The view is linked and the shared view model
        // prepared only when that DataContext is a MessageContentViewModelBase; otherwise
        // ShowMessage runs with whatever the shared view model already holds.
        if (v.DataContext is MessageContentViewModelBase vm)
        {
            vm.View = v;
            _messageViewModel.PrepareViewModel(vm, MessageViewType.Advertisement);
        }

        // The telemetry event is recorded whether or not the view model was prepared, and before
        // the dialog is awaited.
        AbTelemetryFacade.AddLocalEventTelemetry("advertisement", "hackcheck_banner_clicked", false);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowOptimizeBrowserMessage(List<BrowserViewModel> browserViewModels)
    {
        var vm = _createOptimizeBrowserVm.Invoke(browserViewModels, _messageViewModel.CloseMessageView);

        var p = new OptimizeBrowserView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.OptimizeBrowserMessage);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowScoreDetailsMessage(List<BrowserViewModel> browserViewModels)
    {
        var vm = _createScoreDetailsVm.Invoke(browserViewModels, _messageViewModel.CloseMessageView);

        var p = new ScoreDetailsView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.ScoreDetails);
        return await ShowMessage();
    }

    public async Task<MessageBoxResult> ShowCookieDetailsMessage(List<BrowserViewModel> browserViewModels)
    {
        var vm = _createCookieDetailsVm.Invoke(browserViewModels, _messageViewModel.CloseMessageView);

        var p = new CookieDetailsView() { DataContext = vm };
        vm.View = p;

        _messageViewModel.PrepareViewModel(vm, MessageViewType.CookieDetails);
        return await ShowMessage();
    }
    #endregion

    #region Private Methods

    private async Task<MessageBoxResult> ShowMessage()
    {
        // A new MessageView is built on every call, but its DataContext is always the same shared
        // view model.
        var view = new MessageView();
        view.DataContext = _messageViewModel;

        // The show and hide events bracket the await: subscribers get ShowMessageViewEvent before
        // the box opens and HideMessageViewEvent once the await completes.
        _messageHub.PublishOnUIThread(new ShowMessageViewEvent());

        // The box is awaited with an OK button, and its result goes back unchanged to the public
        // method's caller. If the await throws, the hide event is skipped and the exception
        // reaches the caller.
        var result = await AbMessageBox.ShowInternalAsync(view, null, MessageBoxButton.OK);

        _messageHub.PublishOnUIThread(new HideMessageViewEvent());
        return result;
    }
    #endregion
}
